/*
 * Picks a random death-screen message and image. GetDeathScene parses the DeathScenes XML from
 * Resources and chooses one deathscene element at random. GetTextDetails then picks one of that
 * element's localized texts at random, and the element's image attribute names the sprite to load.
 * DeathSceneDetails carries the chosen text and sprite back to the caller.
 */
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
			// Turns the two-character sequence backslash-n from the XML into real line breaks; a
			// null value throws here.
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
		XmlNodeList deathSceneNodes = xmlDocument.GetElementsByTagName("deathscene");
		XmlNode deathSceneNode = deathSceneNodes[UnityEngine.Random.Range(0, deathSceneNodes.Count)];
		DeathSceneDetails textDetails = GetTextDetails(deathSceneNode);
		string imageName = deathSceneNode.Attributes.GetNamedItem("image").Value;
		textDetails.Image = Resources.Load<Sprite>("Graphics/UI/DeathScenes/Memes/" + imageName);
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
				XmlNodeList textNodes = childNodes[i].ChildNodes;
				for (int j = 0; j < textNodes.Count; j++)
				{
					if (textNodes[j].Name == "text")
					{
						DeathSceneDetails deathSceneDetails = new DeathSceneDetails();
						deathSceneDetails.Text = I18N.Instance.Get(textNodes[j].InnerText);
						list.Add(deathSceneDetails);
					}
				}
			}
		}
		// An element with no text children leaves the list empty, and indexing it throws.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
