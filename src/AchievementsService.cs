/*
 * Tracks achievement progress for one player: gameplay code reports kills, boss kills, cards and
 * item pick-ups. Each report checks the achievement configs of the matching type against a
 * threshold. Configs come from an XML resource. Per-player stats and achievement flags live in
 * encrypted JSON files under the persistent data path, named by user ID. A met threshold goes
 * through SubmitAchievement. It reports the achievement to the platform when the user is online,
 * and otherwise records it as done but unsubmitted. Init must run before Instance is used, because
 * it builds the singleton and loads all three data sets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.Xml;
using System.Runtime.InteropServices;
using System.Threading;


public class AchievementsService
{
	#region Private Properties

	/// <summary>
	/// Keyed by achievement internal ID. After loading it holds an entry for every config, so the
	/// report methods index it without checking for a missing key.
	/// </summary>
	private Dictionary<string, PlayerAchievement> PlayerAchievements { get; set; }

	private Dictionary<string, AchievementConfig> AchievementConfigs { get; set; }

	private PlayerStats PlayerStatistics { get; set; }

	private string PlayerStatsFileName { get; set; }

	private string PlayerAchievementsFileName { get; set; }

	#endregion

	#region Static

	/// <summary>
	/// Set only by Init or the public Instance setter, and null until one of them runs.
	/// </summary>
	private static AchievementsService _instance { get; set; }

	private UserInfo UserInfo { get; set; }

    public bool InitDone { get; set; }

	public static AchievementsService Instance
	{
		get { return _instance; }
		set { _instance = value; }
	}

    /// <summary>
    /// Builds a fresh instance only when none exists or the existing one never finished loading. A
    /// later call after a successful load does nothing, even with a different user.
    /// </summary>
    public static void Init(UserInfo userInfo)
    {
        if (_instance == null || (!_instance.InitDone)) 
        {
			_instance = new AchievementsService();
			_instance.UserInfo = userInfo;
			_instance.PlayerStatsFileName = Application.persistentDataPath + "/playerStats_" + userInfo.UserID + ".txt";
			_instance.PlayerAchievementsFileName = Application.persistentDataPath + "/playerAchievements_" + userInfo.UserID + ".txt";

			// Stats saved under user ID -1 are taken over by a real user by renaming the file, but
			// only when that user has no stats file yet. A failed move is logged, and loading goes
			// on with whatever file exists.
			if (userInfo.UserID != -1 && File.Exists(Application.persistentDataPath + "/playerStats_-1.txt"))
			{
				try {
					if (!File.Exists(Application.persistentDataPath + "/playerStats_" + userInfo.UserID + ".txt"))
						File.Move(Application.persistentDataPath + "/playerStats_-1.txt", Application.persistentDataPath + "/playerStats_" + userInfo.UserID + ".txt");
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
			
			// Same takeover for the achievement flags file, with both existence checks made before
			// the move.
			if (userInfo.UserID != -1 && File.Exists(Application.persistentDataPath + "/playerAchievements_-1.txt") && !File.Exists(Application.persistentDataPath + "/playerAchievements_" + userInfo.UserID + ".txt"))
			{
				try {
					File.Move(Application.persistentDataPath + "/playerAchievements_-1.txt", Application.persistentDataPath + "/playerAchievements_" + userInfo.UserID + ".txt");
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}

			// Configs must load first, because LoadPlayerAchievements walks AchievementConfigs to
			// add a default entry for each achievement.
			_instance.AchievementConfigs = _instance.LoadAchievementConfigs();
			_instance.PlayerStatistics = _instance.LoadPlayerStats();
			_instance.PlayerAchievements = _instance.LoadPlayerAchievements();
			// Set last, so an exception from any load above leaves InitDone false and the next
			// Init call rebuilds the instance.
			_instance.InitDone = true;
        }
    }

	#endregion

	#region Public Methods

	public void ReportKills(int kills)
	{
		string configID;

		List<AchievementConfig> configs = GetConfigsForType(AchievementType.KillsPerRun);

		for (int i = 0; i < configs.Count; i++) 
		{
			configID = configs[i].InternalID;
			// Each config of this type is a separate tier, and one run can clear several: with
			// tiers of 10 and 50, kills = 60 submits both.
			if (kills >= configs[i].Amount) 
			{
				// Same as !(Done && Submitted): an achievement is skipped only once it is both
				// earned and confirmed. One earned offline (Done true, Submitted false) is
				// submitted again on the next qualifying report.
				if (!PlayerAchievements[configID].Done || (PlayerAchievements[configID].Done && !PlayerAchievements[configID].Submitted)) 
				{
					SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
				}
			}
		}
	}

	public void ReportKillStreak(int kills)
	{
		List<AchievementConfig> configs = GetConfigsForType(AchievementType.KillStreak);

		for (int i = 0; i < configs.Count; i++) 
		{
			if (kills >= configs[i].Amount) 
			{
				if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
				{
					SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
				}
			}
		}
	}

	public void ReportBossKill(string bossID)
	{
		// The count update holds the same lock that WritePlayerStats takes, so the background
		// writer never serializes a dictionary while it is being changed.
		lock (writePlayerStatsLock)
			if (PlayerStatistics.BossKills.ContainsKey(bossID))
				PlayerStatistics.BossKills[bossID] = (PlayerStatistics.BossKills[bossID] + 1);
			else
				PlayerStatistics.BossKills.Add(bossID, 1);

		// Each report starts a new thread to save, keeping the file write off the caller's thread.
		// Concurrent writers are serialized by writePlayerStatsLock.
		new Thread(()=>
		{
			WritePlayerStats();
		}).Start();

		List<AchievementConfig> configs = GetConfigsForType(AchievementType.UniqueBossKills);

		for (int i = 0; i < configs.Count; i++) 
		{
			// Compares the number of distinct boss IDs, not total kills: killing one boss five
			// times gives a count of 1.
			if (PlayerStatistics.BossKills.Count >= configs[i].Amount) 
			{
				if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
				{
					SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
				}
			}
		}
	}

	public void ReportCardFound(string cardID)
	{
		// Counts the card before the card service records it. If cardID is new, the total is one
		// higher than FoundCards currently holds; a card already found leaves it unchanged.
		int foundCards = CardsService.Instance.FoundCards.Count;

		if (!CardsService.Instance.FoundCards.ContainsKey(cardID))
			foundCards += 1;

		List<AchievementConfig> configs = GetConfigsForType(AchievementType.UniqueCards);

		for (int i = 0; i < configs.Count; i++) 
		{
			if (foundCards >= configs[i].Amount) 
			{
				if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
				{
					SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
				}
			}
		}
	}

	public void ReportItemPickUp(string itemID)
	{
		// Item IDs beginning with "a" count as active items. Every other ID, including an empty
		// one, counts as passive.
		if (itemID.StartsWith("a"))
		{
			lock (writePlayerStatsLock)
				if (PlayerStatistics.ActiveItemPickUps.ContainsKey(itemID))
					PlayerStatistics.ActiveItemPickUps[itemID] = (PlayerStatistics.ActiveItemPickUps[itemID] + 1);
				else
					PlayerStatistics.ActiveItemPickUps.Add(itemID, 1);

			new Thread(()=>
			{
				WritePlayerStats();
			}).Start();

			List<AchievementConfig> configs = GetConfigsForType(AchievementType.UniqueActiveItems);

			for (int i = 0; i < configs.Count; i++) 
			{
				if (PlayerStatistics.ActiveItemPickUps.Count >= configs[i].Amount) 
				{
					if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
					{
						SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
					}
				}
			}
		}
		else
		{
			lock (writePlayerStatsLock)
				if (PlayerStatistics.PassiveItemPickUps.ContainsKey(itemID))
					PlayerStatistics.PassiveItemPickUps[itemID] = (PlayerStatistics.PassiveItemPickUps[itemID] + 1);
				else
					PlayerStatistics.PassiveItemPickUps.Add(itemID, 1);

			new Thread(()=>
			{
				WritePlayerStats();
			}).Start();

			List<AchievementConfig> configs = GetConfigsForType(AchievementType.UniquePassiveItems);
	
			for (int i = 0; i < configs.Count; i++) 
			{
				if (PlayerStatistics.PassiveItemPickUps.Count >= configs[i].Amount) 
				{
					if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
					{
						SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
					}
				}
			}
		}
	}

    public void ReportFinalBossKills(int kills, GameMode mode)
    {
        PlayerStatistics.FinalBossKills++;

        new Thread(() =>           
        {
            WritePlayerStats();
        }).Start();

        List<AchievementConfig> configs = GetConfigsForType(AchievementType.KilledFinalBoss);

        for (int i = 0; i < configs.Count; i++) 
        {
			// Compared against the total of final boss kills across runs. The mode-specific tiers
			// below compare this run's kills argument instead.
			if (PlayerStatistics.FinalBossKills >= configs[i].Amount) 
			{
				if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
				{
					SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
				}
			}
		}

        // Any mode other than DailyRun, not only card hunt, uses the KilledFinalBossCardHunt
        // tiers.
        if (mode == GameMode.DailyRun) 
        {
            configs = GetConfigsForType(AchievementType.KilledFinalBossDailyRun);

			for (int i = 0; i < configs.Count; i++) 
			{
				if (kills >= configs[i].Amount) 
				{
					if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
					{
						SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
					}
				}
			}

        } 
        else 
        {
            configs = GetConfigsForType(AchievementType.KilledFinalBossCardHunt);

			for (int i = 0; i < configs.Count; i++) 
			{
				if (kills >= configs[i].Amount) 
				{
					if (!PlayerAchievements[configs[i].InternalID].Done || (PlayerAchievements[configs[i].InternalID].Done && !PlayerAchievements[configs[i].InternalID].Submitted)) 
					{
						SubmitAchievement(configs[i].InternalID, configs[i].ExternalID);
					}
				}
			}
        }

    }

	public void ReportSawPridalix()
	{
		// Expects at least one SawPridalix config: indexing an empty list throws
		// ArgumentOutOfRangeException, and any further configs of this type are ignored.
		AchievementConfig config = GetConfigsForType(AchievementType.SawPridalix)[0];

		if (!PlayerAchievements[config.InternalID].Done || (PlayerAchievements[config.InternalID].Done && !PlayerAchievements[config.InternalID].Submitted)) 
		{
			SubmitAchievement(config.InternalID, config.ExternalID);
		}
	}

	public void ReportPridalixKill()
	{
		// Same single-config rule as above, for KilledPridaLix.
		AchievementConfig config = GetConfigsForType(AchievementType.KilledPridaLix)[0];
		
		if (!PlayerAchievements[config.InternalID].Done || (PlayerAchievements[config.InternalID].Done && !PlayerAchievements[config.InternalID].Submitted)) 
		{
			SubmitAchievement(config.InternalID, config.ExternalID);
		}
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// Reports to the platform only for an online user with a real ID (not -1). Otherwise the
	/// achievement is stored as done but not submitted, so a later qualifying report retries it.
	/// </summary>
	private void SubmitAchievement(string internalID, string externalID)
	{
        if (this.UserInfo != null && this.UserInfo.IsOnline && this.UserInfo.UserID != -1) 
        {
            // Progress 100 marks the achievement complete on Unity's Social platform. The callback
            // stores the platform's success flag as Submitted and saves the flags file, so a
            // failed report stays eligible to be sent again.
            Social.ReportProgress(externalID, 100, (bool success) => {
                PlayerAchievements[internalID] = new PlayerAchievement(internalID, true, success);
                WritePlayerAchievements();
            });
        }
        // lets try so save that they were offline so we can attempt to log it itme when they are back online
        else 
        {
            PlayerAchievements[internalID] = new PlayerAchievement(internalID, true, false);
            WritePlayerAchievements();
        }
    }


	/// <summary>
	/// Linear scan over all configs. It returns a new list on each call, which is empty when no
	/// config has the type.
	/// </summary>
	private List<AchievementConfig> GetConfigsForType(AchievementType type)
	{
		List<AchievementConfig> configs = new List<AchievementConfig>();

		foreach (KeyValuePair<string, AchievementConfig> config in AchievementConfigs) 
		{
			if (config.Value.Type == type)
				configs.Add(config.Value);
		}

		return configs;
	}

    [DllImport("__Internal", EntryPoint = "_ReportAchievement")]
    static extern void _ReportAchievement(string achievementID, float progress);

    static Action<bool> ec;


    /// <summary>
    /// Reads the stats file, first creating it with empty dictionaries if it is absent. It then
    /// rebuilds the three dictionaries from the JSON arrays, which are decrypted with
    /// EncryptionUtil before parsing.
    /// </summary>
    private PlayerStats LoadPlayerStats()
	{
		PlayerStats playerStats = new PlayerStats();

		if (!File.Exists(PlayerStatsFileName))
		{
			playerStats.ActiveItemPickUps = new Dictionary<string, int>();
			playerStats.BossKills = new Dictionary<string, int>();
			playerStats.FinalBossKills = 0;
			playerStats.PassiveItemPickUps = new Dictionary<string, int>();
			// Written before the read below, so a first launch goes through the same parse path as
			// an existing file.
			WritePlayerStats(playerStats);
		}

		string raw = File.ReadAllText(PlayerStatsFileName);
		string decryptedJSON = EncryptionUtil.Decrypt(raw);

		JSONNode json = JSON.Parse(decryptedJSON);

		Dictionary<string, int> childStats = new Dictionary<string, int>();

		// Each array entry becomes one dictionary pair. A repeated boss ID in the file makes
		// Dictionary.Add throw and stops loading.
		for (int i = 0; i < json["uniqueBosses"].Count; i++)		
			childStats.Add(json["uniqueBosses"][i]["bossID"].Value, json["uniqueBosses"][i]["kills"].AsInt);

		playerStats.BossKills = childStats;

		childStats = new Dictionary<string, int>();

		for (int i = 0; i < json["uniqueActiveItems"].Count; i++)		
			childStats.Add(json["uniqueActiveItems"][i]["itemID"].Value, json["uniqueActiveItems"][i]["pickUps"].AsInt);
		
		playerStats.ActiveItemPickUps = childStats;

		childStats = new Dictionary<string, int>();
		
		for (int i = 0; i < json["uniquePassiveItems"].Count; i++)		
			childStats.Add(json["uniquePassiveItems"][i]["itemID"].Value, json["uniquePassiveItems"][i]["pickUps"].AsInt);

		playerStats.PassiveItemPickUps = childStats;

		return playerStats;
	}

	/// <summary>
	/// Guards the stats dictionaries and the stats file. Monitor locks are reentrant, so the
	/// parameterless WritePlayerStats can hold it while the overload it calls takes it again.
	/// </summary>
	private readonly object writePlayerStatsLock = new object();

	private void WritePlayerStats()
	{
		lock (writePlayerStatsLock) WritePlayerStats(this.PlayerStatistics);
	}

	/// <summary>
	/// Serializes the given stats into three JSON arrays of ID/count objects, then encrypts the
	/// text and overwrites the whole file.
	/// </summary>
	private void WritePlayerStats(PlayerStats _playerStats)
	{
		JSONClass parent = new JSONClass();

		JSONArray bossArray = new JSONArray();
		parent.Add("uniqueBosses", bossArray);

		JSONClass bossClass;

		foreach (KeyValuePair<string, int> bossKill in _playerStats.BossKills) 
		{
			bossClass = new JSONClass();
			bossClass.Add("bossID", new JSONData(bossKill.Key));
			bossClass.Add("kills", new JSONData(bossKill.Value));
			// LoadPlayerStats reads these entries back by index, so the label passed with each
			// array entry plays no part in loading.
			bossArray.Add("boss", bossClass);
		}

		JSONArray activeItemsArray = new JSONArray();
		parent.Add("uniqueActiveItems", activeItemsArray);

		JSONClass activeItemClass;

		foreach (KeyValuePair<string, int> activeItemPickUp in _playerStats.ActiveItemPickUps) 
		{
			activeItemClass = new JSONClass();
			activeItemClass.Add("itemID", new JSONData(activeItemPickUp.Key));
			activeItemClass.Add("pickUps", new JSONData(activeItemPickUp.Value));
			activeItemsArray.Add("item", activeItemClass);
		}

		JSONArray passiveItemsArray = new JSONArray();
		parent.Add("uniquePassiveItems", passiveItemsArray);

		JSONClass passiveItemClass;

		foreach (KeyValuePair<string, int> passiveItemPickUp in _playerStats.PassiveItemPickUps) 
		{
			passiveItemClass = new JSONClass();
			passiveItemClass.Add("itemID", new JSONData(passiveItemPickUp.Key));
			passiveItemClass.Add("pickUps", new JSONData(passiveItemPickUp.Value));
			passiveItemsArray.Add("boss", passiveItemClass);
		}

		lock (writePlayerStatsLock) 
		{
			File.WriteAllText(PlayerStatsFileName, EncryptionUtil.Encrypt(parent.ToString()));
		}
	}

	/// <summary>
	/// Keeps two achievement saves from writing the file at the same time.
	/// </summary>
	private readonly object writePlayerAchievementLock = new object();

	private void WritePlayerAchievements()
	{
		WritePlayerAchievements(this.PlayerAchievements);
	}

	/// <summary>
	/// Each entry becomes an object with acID, done and submitted fields. The whole file is
	/// rewritten, encrypted, on every save.
	/// </summary>
	private void WritePlayerAchievements(Dictionary<string, PlayerAchievement> _playerAchievements)
	{
		JSONClass parent = new JSONClass();
		JSONArray achievements = new JSONArray();
		parent.Add("achievements", achievements);

		JSONClass achievementClass;
		
		foreach (KeyValuePair<string, PlayerAchievement> playerAchievement in _playerAchievements) 
		{
			achievementClass = new JSONClass();
			achievementClass.Add("acID", new JSONData(playerAchievement.Key));
			achievementClass.Add("done", new JSONData(playerAchievement.Value.Done));
			achievementClass.Add("submitted", new JSONData(playerAchievement.Value.Submitted));
			achievements.Add("item", achievementClass);
		}

		lock (writePlayerAchievementLock) 
		{
			File.WriteAllText(PlayerAchievementsFileName, EncryptionUtil.Encrypt(parent.ToString()));
		}
	}

	private Dictionary<string, PlayerAchievement> LoadPlayerAchievements()
	{
		PlayerAchievement playerAchievement;

		Dictionary<string, PlayerAchievement> _playerAchievements = new Dictionary<string, PlayerAchievement>();

		// With no saved file, every config is added as not done and not submitted. The result is
		// written and then read back like an existing file.
		if (!File.Exists(PlayerAchievementsFileName))
		{
			foreach (KeyValuePair<string, AchievementConfig> singleConfig in AchievementConfigs) 
			{
				playerAchievement = new PlayerAchievement(singleConfig.Key, false, false);
				_playerAchievements.Add(singleConfig.Key, playerAchievement);
			}

			WritePlayerAchievements(_playerAchievements);
		}

		string raw = File.ReadAllText(PlayerAchievementsFileName);
		string decryptedJSON = EncryptionUtil.Decrypt(raw);

		JSONNode json = JSON.Parse(decryptedJSON);

		// Discards the dictionary built above, so from here the file contents are the only source.
		_playerAchievements = new Dictionary<string, PlayerAchievement>();

		for (int i = 0; i < json["achievements"].Count; i++)
		{
			playerAchievement = new PlayerAchievement();
			playerAchievement.ID = json["achievements"][i]["acID"].Value;
			playerAchievement.Done = json["achievements"][i]["done"].AsBool;
			playerAchievement.Submitted = json["achievements"][i]["submitted"].AsBool;
			_playerAchievements.Add(playerAchievement.ID, playerAchievement);
		}

		// Adds a fresh entry for any config missing from the file, for example an achievement
		// added to the XML after the save was made. This keeps every config ID present.
		foreach (KeyValuePair<string, AchievementConfig> singleConfig in AchievementConfigs) 
		{
			if (!_playerAchievements.ContainsKey(singleConfig.Key))
				_playerAchievements.Add(singleConfig.Key, new PlayerAchievement(singleConfig.Key, false, false));
		}

		return _playerAchievements;
	}

	/// <summary>
	/// Parses the Achievements XML text asset from Resources into configs keyed by their id
	/// attribute.
	/// </summary>
	private Dictionary<string, AchievementConfig> LoadAchievementConfigs()
	{
		Dictionary<string, AchievementConfig> configs = new Dictionary<string, AchievementConfig>();
		AchievementConfig config;

		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// The asset must exist at Config/Achievements/Achievements under a Resources folder. If
		// Resources.Load returns null, the cast yields null and reading .text throws.
		xmlDoc.LoadXml((Resources.Load("Config/Achievements/Achievements") as TextAsset).text); // load the file.
		XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("achievement"); // array of the achievement nodes.

		XmlAttributeCollection xmlAttributeCollection;

		for (int i = 0; i < xmlNodeList.Count; i++)
		{
			xmlAttributeCollection = xmlNodeList[i].Attributes;
		
			config = new AchievementConfig();
			// Every achievement element needs amount, googleID, iosID, id and type attributes. A
			// missing one makes GetNamedItem return null and .Value throw, and a non-numeric
			// amount makes Convert.ToInt32 throw.
			config.Amount = Convert.ToInt32(xmlAttributeCollection.GetNamedItem("amount").Value);
			config.GoogleID = xmlAttributeCollection.GetNamedItem("googleID").Value;
			config.IosID = xmlAttributeCollection.GetNamedItem("iosID").Value;
			config.InternalID = xmlAttributeCollection.GetNamedItem("id").Value;
			config.SetType(xmlAttributeCollection.GetNamedItem("type").Value);
			// A repeated id throws from Dictionary.Add.
			configs.Add(config.InternalID, config);
		}

		return configs;
	}
	#endregion
}
