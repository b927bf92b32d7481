using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class DeathSceneDetails
{
	private string _text;

	public string Text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value.Replace("\\n", Environment.NewLine);
		}
	}

	public Sprite Image { get; set; }

	public override string ToString()
	{
		return string.Format("[DeathSceneDetails: Text={0}, Image={1}]", Text, Image);
    }
}
public class DeathSceneUtil
{
	public static DeathSceneDetails GetDeathScene()
	{
		TextAsset textAsset = Resources.Load("Config/DeathScenes/DeathScenes") as TextAsset;
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(textAsset.text);
		XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("deathscene");
		XmlNode deathSceneNode = elementsByTagName[UnityEngine.Random.Range(0, elementsByTagName.Count)];
		DeathSceneDetails textDetails = GetTextDetails(deathSceneNode);
		string value = deathSceneNode.Attributes.GetNamedItem("image").Value;
		textDetails.Image = Resources.Load<Sprite>("Graphics/UI/DeathScenes/Memes/" + value);
		return textDetails;
	}

	private static DeathSceneDetails GetTextDetails(XmlNode deathSceneNode)
	{
		List<DeathSceneDetails> list = new List<DeathSceneDetails>();
		XmlNodeList childNodes = deathSceneNode.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (childNodes[i].Name == "texts")
			{
				XmlNodeList childNodes2 = childNodes[i].ChildNodes;
				for (int j = 0; j < childNodes2.Count; j++)
				{
					if (childNodes2[j].Name == "text")
					{
						DeathSceneDetails deathSceneDetails = new DeathSceneDetails();
						deathSceneDetails.Text = I18N.Instance.Get(childNodes2[j].InnerText);
						list.Add(deathSceneDetails);
					}
				}
			}
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
