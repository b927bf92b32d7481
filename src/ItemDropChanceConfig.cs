/*
 * Singleton that reads the drop-chance XML resource once, in its constructor, and splits it into
 * one table per reward category for level and boss drops. Each table maps a drop's number
 * attribute to a chance between 0 and 1. ItemFactory walks a table and makes one independent roll
 * per entry, so the count of entries caps how many of that category can drop. Both Init and
 * Instance create the object on first use, and the XML is never read again afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Equations;

public class ItemDropChanceConfig {
	private static ItemDropChanceConfig instance;

	public static ItemDropChanceConfig Instance {
		get {
			if (instance == null) {
				instance = new ItemDropChanceConfig ();
			}

			return instance;
		}
	}

	/// <summary>
	/// Lets callers trigger the resource load at a chosen moment rather than on the first drop
	/// roll; later calls do nothing.
	/// </summary>
	public static void Init () {
		if (instance == null) {
			instance = new ItemDropChanceConfig ();
		}
	}

	/// <summary>
	/// Each table stays null until an element of that category with a matching type is read.
	/// </summary>
	public Dictionary<string, float> ActiveLevel {
		get;
		private set;
	}

	public Dictionary<string, float> ActiveBoss {
		get;
		private set;
	}


	public Dictionary<string, float> PassiveLevel {
		get;
		private set;
	}

	public Dictionary<string, float> PassiveBoss {
		get;
		private set;
	}


	public Dictionary<string, float> HeartContainerLevel {
		get;
		private set;
	}

	public Dictionary<string, float> HeartContainerBoss{
		get;
		private set;
	}


	public Dictionary<string, float> HeartLevel {
		get;
		private set;
	}

	public Dictionary<string, float> HeartBoss{
		get;
		private set;
	}


	public Dictionary<string, float> HalfHeartLevel {
		get;
		private set;
	}

	public Dictionary<string, float> HalfHeartBoss{
		get;
		private set;
	}


	public Dictionary<string, float> ShieldLevel {
		get;
		private set;
	}

	public Dictionary<string, float> ShieldBoss{
		get;
		private set;
	}


	public Dictionary<string, float> CardLevel {
		get;
		set;
	}

	public Dictionary<string, float> CardBoss {
		get;
		set;
	}

	public ItemDropChanceConfig () {
		// Each Load method searches the whole document for its own tag, so the order of the calls
		// below does not matter.
		string dropChanceXml = Resources.Load<TextAsset>( "Config/Items/DropChanceConfig" ).text;
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (dropChanceXml);

		LoadActiveConfig (xmlDoc);
		LoadPassiveConfig (xmlDoc);

		LoadHeartContainersConfig (xmlDoc);
		LoadHeartsConfig (xmlDoc);
		LoadShieldsConfig (xmlDoc);
		LoadCardsConfig (xmlDoc);
		LoadHalfHeartsConfig (xmlDoc);
	}

	/// <summary>
	/// Any type value other than "level" fills the boss table. If several elements share a type,
	/// the last one read replaces the earlier ones. GetElementsByTagName matches elements at any
	/// depth.
	/// </summary>
	private void LoadActiveConfig (XmlDocument xmlDoc) {
		XmlNodeList activeItems = xmlDoc.GetElementsByTagName ("active");

		foreach (XmlNode activeItem in activeItems) {
			if (activeItem.Attributes.GetNamedItem ("type").Value == "level") {
				this.ActiveLevel = ReadDrops (activeItem);
			} else {
				this.ActiveBoss = ReadDrops (activeItem);
			}
		}
	}
		
	private void LoadPassiveConfig (XmlDocument xmlDoc) {
		XmlNodeList passiveItems = xmlDoc.GetElementsByTagName ("passive");

		foreach (XmlNode passiveItem in passiveItems) {
			if (passiveItem.Attributes.GetNamedItem ("type").Value == "level") {
				this.PassiveLevel = ReadDrops (passiveItem);
			} else {
				this.PassiveBoss = ReadDrops (passiveItem);
			}
		}
	}

	private void LoadHeartContainersConfig (XmlDocument xmlDoc) {
		XmlNodeList heartContainers = xmlDoc.GetElementsByTagName ("heartcontainer");

		foreach (XmlNode heartContainer in heartContainers) {
			if (heartContainer.Attributes.GetNamedItem ("type").Value == "level") {
				this.HeartContainerLevel = ReadDrops (heartContainer);
			} else {
				this.HeartContainerBoss = ReadDrops (heartContainer);
			}
		}
	}

	private void LoadHeartsConfig (XmlDocument xmlDoc) {
		XmlNodeList hearts = xmlDoc.GetElementsByTagName ("heart");

		foreach (XmlNode heart in hearts) {
			if (heart.Attributes.GetNamedItem ("type").Value == "level") {
				this.HeartLevel = ReadDrops (heart);
			} else {
				this.HeartBoss = ReadDrops (heart);
			}
		}
	}

	private void LoadHalfHeartsConfig (XmlDocument xmlDoc) {
		XmlNodeList halfHearts = xmlDoc.GetElementsByTagName ("halfheart");

		foreach (XmlNode halfHeart in halfHearts) {
			if (halfHeart.Attributes.GetNamedItem ("type").Value == "level") {
				this.HalfHeartLevel = ReadDrops (halfHeart);
			} else {
				this.HalfHeartBoss = ReadDrops (halfHeart);
			}
		}
	}

	private void LoadShieldsConfig (XmlDocument xmlDoc) {
		XmlNodeList shields = xmlDoc.GetElementsByTagName ("shield");

		foreach (XmlNode shield in shields) {
			if (shield.Attributes.GetNamedItem ("type").Value == "level") {
				this.ShieldLevel = ReadDrops (shield);
			} else {
				this.ShieldBoss = ReadDrops (shield);
			}
		}
	}

	private void LoadCardsConfig (XmlDocument xmlDoc) {
		XmlNodeList cards = xmlDoc.GetElementsByTagName ("card");

		foreach (XmlNode card in cards) {
			if (card.Attributes.GetNamedItem ("type").Value == "level") {
				this.CardLevel = ReadDrops (card);
			} else {
				this.CardBoss = ReadDrops (card);
			}
		}
	}

	/// <summary>
	/// Only direct children named "drop" are read. Each one adds its number attribute as the key
	/// and its chance attribute, parsed with Convert.ToSingle in the invariant culture, as the value.
	/// For example, a drop with number "1" and chance "0.5" becomes the entry "1" to 0.5. A repeated
	/// number makes Dictionary.Add throw, and a missing attribute throws as well.
	/// </summary>
	private Dictionary<string,float> ReadDrops (XmlNode node) {
		Dictionary<string,float> dic = new Dictionary<string,float> ();
		XmlNodeList dropChances = node.ChildNodes;

		foreach (XmlNode dropChance in dropChances) {
			if (dropChance.Name == "drop") {
				dic.Add (dropChance.Attributes.GetNamedItem ("number").Value, Convert.ToSingle(dropChance.Attributes.GetNamedItem ("chance").Value, CultureInfo.InvariantCulture));
			}
		}

		return dic;
	}
}
