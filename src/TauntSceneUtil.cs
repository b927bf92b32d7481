/*
 * The lines a boss says in its taunt scene. Config/TauntScene/TauntScenes lists, per enemy name,
 * one or more conversations, each a list of I18N keys. SetTauntSceneText fills Texts with the
 * translated lines of one conversation, a random one when no number is given; an enemy without an
 * entry, or a conversation number it does not have, throws a NullReferenceException.
 * GetTauntSceneImage gives the picture the taunt scene shows, the standing sprite the boss
 * introduction uses as well.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class TauntSceneUtil {
	private static TauntSceneUtil instance;

	public static TauntSceneUtil Instance {
		get {
			if(instance == null) {
				instance = new TauntSceneUtil();
			}
			return instance;
		}
	}

	public List<string> Texts { get; private set; }

	private XmlDocument xmlDoc;

	private TauntSceneUtil() {
		TextAsset textAsset = Resources.Load("Config/TauntScene/TauntScenes") as TextAsset;
		xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);
		Texts = new List<string>();
	}

	public void SetTauntSceneText(string enemy) {
		XmlNodeList conversations = GetConversations(enemy);
		SetTexts(conversations[Random.Range(0, conversations.Count)]);
	}

	public void SetTauntSceneText(string enemy, int conversationNumber) {
		SetTexts(GetConversations(enemy)[conversationNumber]);
	}

	public Sprite GetTauntSceneImage(string enemy) {
		return Resources.Load<Sprite>("Graphics/UI/TauntScene/EnemyStand/" + enemy);
	}

	private XmlNodeList GetConversations(string enemy) {
		XmlNodeList tauntScenes = xmlDoc.GetElementsByTagName("tauntscene");
		for(int i = 0; i < tauntScenes.Count; i++) {
			if(tauntScenes[i].Attributes.GetNamedItem("enemy").Value == enemy) {
				return ((XmlElement)tauntScenes[i]).GetElementsByTagName("conversation");
			}
		}
		return null;
	}

	private void SetTexts(XmlNode conversation) {
		XmlNodeList lines = conversation.ChildNodes;
		Texts.Clear();
		for(int i = 0; i < lines.Count; i++) {
			if(lines[i].Name == "text") {
				Texts.Add(I18N.Instance.Get(lines[i].InnerText));
			}
		}
	}
}
