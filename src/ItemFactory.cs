/*
 * Singleton that loads the active and passive item catalogs from XML resources and builds item
 * GameObjects from prefabs. For each reward category, the ForLevel and ForBoss methods walk the
 * matching table in ItemDropChanceConfig, compare Random.value with each chance, and instantiate
 * one item per success. Active and passive picks are weighted by Ranking and skip any ID already
 * in droppedItems. That list builds up across calls until Reset, so a pick never repeats an
 * earlier one. Every built object starts at (-10,-10); active, passive and shot-modifier items get
 * their config before Prepare is called.
 */
using UnityEngine;
using System.Collections.Generic;
using Equations;
using System.Xml;

public class ItemFactory {
	private static ItemFactory instance;

	/// <summary>
	/// The active and passive picks share this list. An ID is added when the item is rolled,
	/// whether or not it is later looted.
	/// </summary>
	private List<string> droppedItems = new List<string>();
	private List<ActiveItemConfig> activeItems = new List<ActiveItemConfig>();
	private List<ItemConfig> passiveItems = new List<ItemConfig>();

	public static ItemFactory Instance {
		get {
			if (instance == null) {
				instance = new ItemFactory ();
			}

			return instance;
		}
	}

	public static void Init () {
		Init (false);
	}

	/// <summary>
	/// Init(true) replaces the instance, which rereads both catalogs and empties droppedItems.
	/// Active damage and cooldown include the StaticData values at load time, so only a new
	/// instance picks up later changes to them.
	/// </summary>
	public static void Init (bool forceNew) {
		if (forceNew) {
			instance = new ItemFactory ();
		} else if (instance == null) {
			instance = new ItemFactory ();
		}
	}

	private ItemFactory () {
		string activeItemXml = Resources.Load<TextAsset>("Config/Items/ActiveItems").text;
		string passiveItemXml = Resources.Load<TextAsset>( "Config/Items/PassiveItems" ).text;

		InitActiveItemConfig (activeItemXml);
		InitPassiveItemConfig (passiveItemXml);
	}

	/// <summary>
	/// Name and Text come from the I18N keys "item_&lt;id&gt;_name" and "item_&lt;id&gt;_text".
	/// Damage is multiplied by allSkillDamage and cooldown is reduced by allSkillColdTime. For
	/// example, dmg 2 with a multiplier of 1.5 gives 3, and cooldown 10 minus 2 gives 8. A missing
	/// attribute throws while the catalog loads.
	/// </summary>
	private void InitActiveItemConfig (string activeItemXml) {
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (activeItemXml);
		XmlNodeList items = xmlDoc.GetElementsByTagName ("item");

		foreach (XmlNode item in items) {
			XmlAttributeCollection attributes = item.Attributes;

			ActiveItemConfig activeItemConfig = new ActiveItemConfig ();
			activeItemConfig.Name = I18N.Instance.Get ("item_" + attributes.GetNamedItem ("id").Value + "_name");
			activeItemConfig.ID = attributes.GetNamedItem ("id").Value;
			activeItemConfig.Prefab = attributes.GetNamedItem ("prefab").Value;
			activeItemConfig.Text = I18N.Instance.Get ("item_" + attributes.GetNamedItem ("id").Value + "_text");
			activeItemConfig.Damage = System.Convert.ToSingle(attributes.GetNamedItem ("dmg").Value, System.Globalization.CultureInfo.InvariantCulture) * StaticData.allSkillDamage;
			activeItemConfig.Cooldown = System.Convert.ToSingle(attributes.GetNamedItem ("cooldown").Value, System.Globalization.CultureInfo.InvariantCulture) - StaticData.allSkillColdTime;
			activeItemConfig.Duration = System.Convert.ToSingle(attributes.GetNamedItem ("duration").Value, System.Globalization.CultureInfo.InvariantCulture);
			activeItemConfig.Ranking = System.Convert.ToInt32(attributes.GetNamedItem ("ranking").Value);

			activeItems.Add (activeItemConfig);
		}
	}

	/// <summary>
	/// Passive entries carry no combat numbers, and their text is uppercased here.
	/// </summary>
	private void InitPassiveItemConfig (string passiveItemXml) {
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (passiveItemXml);
		XmlNodeList items = xmlDoc.GetElementsByTagName ("item");

		foreach (XmlNode item in items) {
			XmlAttributeCollection attributes = item.Attributes;

			ItemConfig passiveItemConfig = new ItemConfig ();
			passiveItemConfig.Name = I18N.Instance.Get ("item_" + attributes.GetNamedItem ("id").Value + "_name");
			passiveItemConfig.ID = attributes.GetNamedItem ("id").Value;
			passiveItemConfig.Prefab = attributes.GetNamedItem ("prefab").Value;
			passiveItemConfig.Ranking = System.Convert.ToInt32(attributes.GetNamedItem ("ranking").Value);
			passiveItemConfig.Text = I18N.Instance.Get ("item_" + attributes.GetNamedItem ("id").Value + "_text").ToUpper();
			
			passiveItems.Add (passiveItemConfig);
		}
	}

	/// <summary>
	/// Only the exclusion list is cleared, so every catalog item can drop again; the catalogs
	/// themselves are kept.
	/// </summary>
	public void Reset () {
		droppedItems.Clear ();
	}

	/// <summary>
	/// Each table entry is its own roll; its key is not used. For example, entries with chances 0.5
	/// and 0.2 give zero, one or two items. Each picked ID is recorded before the next roll, so one
	/// call never returns the same item twice. Once every item has dropped, successful rolls yield
	/// nothing.
	/// </summary>
	public List<GameObject> GetActiveItemsForLevel () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.ActiveLevel) {
			if (Random.value <= dropChance.Value) {
				int itemIndex = this.GetRankedActiveItem ();

				if (itemIndex > -1) {
					ActiveItemConfig itemConfig = this.activeItems [itemIndex];
					this.droppedItems.Add (itemConfig.ID);
					items.Add (this.BuildActiveItem (itemConfig));
				}
			}
		}

		return items;
	}

	/// <summary>
	/// Same as the level roll, but reads the ActiveBoss table.
	/// </summary>
	public List<GameObject> GetActiveItemsForBoss () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.ActiveBoss) {
			if (Random.value <= dropChance.Value) {
				int itemIndex = this.GetRankedActiveItem ();

				if (itemIndex > -1) {
					ActiveItemConfig itemConfig = this.activeItems [itemIndex];
					this.droppedItems.Add (itemConfig.ID);
					items.Add (this.BuildActiveItem (itemConfig));
				}
			}
		}

		return items;
	}

	private bool IsItemAlreadyDropped (string id) {
		for (int i = 0; i < this.droppedItems.Count; i++) {
			if (this.droppedItems [i] == id) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Each not-yet-dropped item's index is added Ranking times, and one slot is drawn at random;
	/// the upper bound of Random.Range is exclusive. For example, A with ranking 3 and B with
	/// ranking 1 give [0,0,0,1], so A is picked 75% of the time. An item with ranking 0 or less is
	/// never picked. The method returns -1 when nothing is left.
	/// </summary>
	private int GetRankedActiveItem () {
		List<int> rankedItems = new List<int> ();

		for (int i = 0; i < this.activeItems.Count; i++) {
			if (!IsItemAlreadyDropped(this.activeItems [i].ID)) {
				for (int j = 0; j < this.activeItems [i].Ranking; j++) {
					rankedItems.Add (i);
				}
			}
		}

		if (rankedItems.Count > 0) {
			return rankedItems [Random.Range (0, rankedItems.Count)];
		}

		return -1;
	}

	/// <summary>
	/// Same weighted draw as GetRankedActiveItem, over the passive catalog.
	/// </summary>
	private int GetRankedPassiveItem () {
		List<int> rankedItems = new List<int> ();

		for (int i = 0; i < this.passiveItems.Count; i++) {
			if (!IsItemAlreadyDropped(this.passiveItems [i].ID)) {
				for (int j = 0; j < this.passiveItems [i].Ranking; j++) {
					rankedItems.Add (i);
				}
			}
		}

		if (rankedItems.Count > 0) {
			return rankedItems [Random.Range (0, rankedItems.Count)];
		}

		return -1;
	}

	/// <summary>
	/// Builds a specific item by ID, without a roll and without recording it in droppedItems;
	/// returns null for an unknown ID.
	/// </summary>
	public GameObject GetActiveItem (string id) {
		for (int i = 0; i < this.activeItems.Count; i++) {
			if (this.activeItems [i].ID == id) {
				return this.BuildActiveItem (i);
			}
		}

		return null;
	}

	private GameObject BuildActiveItem (int index) {
		return BuildActiveItem (this.activeItems [index]);
	}

	/// <summary>
	/// The prefab must carry an ActiveItem component. ItemConfig is set before Prepare so that
	/// Prepare can read it, and every item built from the same entry shares that one config object.
	/// </summary>
	private GameObject BuildActiveItem (ActiveItemConfig activeItemConfig) {
		GameObject item = Object.Instantiate(Resources.Load("Items/Active/" + activeItemConfig.Prefab), new Vector3(-10, -10), Quaternion.identity) as GameObject;
		ActiveItem itemComponent = item.GetComponent<ActiveItem> ();
		itemComponent.ItemConfig = activeItemConfig;
		itemComponent.Prepare ();
		return item;
	}

	/// <summary>
	/// Same roll-and-exclude pattern as the active items, over the PassiveLevel table.
	/// </summary>
	public List<GameObject> GetPassiveItemsForLevel () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.PassiveLevel) {
			if (Random.value <= dropChance.Value) {
				int itemIndex = this.GetRankedPassiveItem ();

				if (itemIndex > -1) {
					ItemConfig itemConfig = this.passiveItems [itemIndex];
					this.droppedItems.Add (itemConfig.ID);
					items.Add (this.BuildPassiveItem (itemConfig));
				}
			}
		}

		return items;
	}

	/// <summary>
	/// Same as the passive level roll, but reads the PassiveBoss table.
	/// </summary>
	public List<GameObject> GetPassiveItemsForBoss () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.PassiveBoss) {
			if (Random.value <= dropChance.Value) {
				int itemIndex = this.GetRankedPassiveItem ();

				if (itemIndex > -1) {
					ItemConfig itemConfig = this.passiveItems [itemIndex];
					this.droppedItems.Add (itemConfig.ID);
					items.Add (this.BuildPassiveItem (itemConfig));
				}
			}
		}

		return items;
	}

	public GameObject GetPassiveItem (string id) {
		for (int i = 0; i < this.passiveItems.Count; i++) {
			if (this.passiveItems [i].ID == id) {
				return this.BuildPassiveItem (i);
			}
		}

		return null;
	}

	private GameObject BuildPassiveItem (int index) {
		return BuildPassiveItem(this.passiveItems [index]);
	}

	/// <summary>
	/// Same steps as BuildActiveItem, but the prefab comes from Items/Passive and must carry a
	/// PassiveItem.
	/// </summary>
	private GameObject BuildPassiveItem (ItemConfig passiveItemConfig) {
		GameObject item = Object.Instantiate(Resources.Load("Items/Passive/" + passiveItemConfig.Prefab), new Vector3(-10, -10), Quaternion.identity) as GameObject;
		PassiveItem itemComponent = item.GetComponent<PassiveItem> ();
		itemComponent.ItemConfig = passiveItemConfig;
		itemComponent.Prepare ();
		return item;
	}

	/// <summary>
	/// Heart containers have no catalog or exclusion list: every successful roll adds a fresh one.
	/// </summary>
	public List<GameObject> GetHeartContainersForLevel () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.HeartContainerLevel) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildHeartContainer ());
			}
		}

		return items;
	}

	public List<GameObject> GetHeartContainersForBoss () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.HeartContainerBoss) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildHeartContainer ());
			}
		}

		return items;
	}

	public GameObject GetHeartContainer () {
		return this.BuildHeartContainer ();
	}

	private GameObject BuildHeartContainer () {
		return Object.Instantiate (Resources.Load ("Items/HeartContainer"), new Vector3 (-10, -10), Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Builds the shot modifier for the next level. For example, currentLevel 0 gives the ID "s1",
	/// the I18N keys "item_s1_name" and "item_s1_text", and the prefab
	/// Items/ShotModifier/ShotModifier1. Prefab is left empty because the path is built here, and
	/// the ID is not added to droppedItems.
	/// </summary>
	public GameObject BuildShotModifier (int currentLevel) {
		ItemConfig shotConfig = new ItemConfig ();
		shotConfig.Name = I18N.Instance.Get ("item_s" + (currentLevel + 1) + "_name");
		shotConfig.ID = "s" + (currentLevel + 1);
		shotConfig.Prefab = string.Empty;
		shotConfig.Ranking = 1;
		shotConfig.Text = I18N.Instance.Get ("item_s" + (currentLevel + 1) + "_text").ToUpper ();

		GameObject item = Object.Instantiate(Resources.Load("Items/ShotModifier/ShotModifier" + (currentLevel + 1)), new Vector3(-10, -10), Quaternion.identity) as GameObject;
		ShotModifier itemComponent = item.GetComponent<ShotModifier> ();
		itemComponent.ItemConfig = shotConfig;
		itemComponent.Prepare ();
		return item;
	}

	/// <summary>
	/// Hearts, half hearts and shields below follow the heart-container pattern: one plain instance
	/// for each successful roll.
	/// </summary>
	public List<GameObject> GetHeartsForLevel () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.HeartLevel) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildHeart ());
			}
		}

		return items;
	}

	public List<GameObject> GetHeartsForBoss () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.HeartBoss) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildHeart ());
			}
		}

		return items;
	}

	public GameObject GetHeart () {
		return this.BuildHeart ();
	}

	private GameObject BuildHeart () {
		return Object.Instantiate (Resources.Load ("Items/Heart"), new Vector3 (-10, -10), Quaternion.identity) as GameObject;
	}

	public List<GameObject> GetHalfHeartsForLevel () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.HalfHeartLevel) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildHalfHeart ());
			}
		}

		return items;
	}

	public List<GameObject> GetHalfHeartsForBoss () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.HalfHeartBoss) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildHalfHeart ());
			}
		}

		return items;
	}

	public GameObject GetHalfHeart () {
		return this.BuildHalfHeart ();
	}

	private GameObject BuildHalfHeart () {
		return Object.Instantiate (Resources.Load ("Items/HalfHeart"), new Vector3 (-10, -10), Quaternion.identity) as GameObject;
	}

	public List<GameObject> GetShieldsForLevel () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.ShieldLevel) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildShield ());
			}
		}

		return items;
	}

	public List<GameObject> GetShieldsForBoss () {
		List<GameObject> items = new List<GameObject> ();

		foreach (KeyValuePair<string, float> dropChance in ItemDropChanceConfig.Instance.ShieldBoss) {
			if (Random.value <= dropChance.Value) {
				items.Add (this.BuildShield ());
			}
		}

		return items;
	}

	public GameObject GetShield () {
		return this.BuildShield ();
	}

	private GameObject BuildShield () {
		return Object.Instantiate (Resources.Load ("Items/Shield"), new Vector3 (-10, -10), Quaternion.identity) as GameObject;
	}
}
