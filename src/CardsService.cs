/*
 * Keeps the player's collection of found cards as a map from card id to found count, stored in an
 * encrypted JSON file per user and pushed to and merged with a backend. Init must run first: it
 * sets the shared file path, builds the singleton, loads the local file and the droppable card
 * pool. After that, CardFound records each new card locally and posts it when the user is online,
 * while Sync reloads the file, posts it, pulls the server copy and keeps the higher count per
 * card. The droppable pool, read from an XML resource, feeds the random card drops and the
 * collection view.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using SimpleJSON;
using System.Collections.Generic;

public class CardsService
{
	#region Properties

	public event Action<bool> OnSyncComplete;

	private static CardsService _Instance { get; set; }

	private static string CardsFileName { get; set; }

	/// <summary>
	/// Seconds between server syncs; with Unity's unscaledTime, 600 means at most one server round
	/// trip every ten minutes.
	/// </summary>
	private static float SyncRate = 600;

	/// <summary>
	/// Starts at zero, so the first Sync after launch reaches the server whenever the user is
	/// online.
	/// </summary>
	private static float NextSync { get; set; }

	public bool InitDone { get; set; }

	public static CardsService Instance
	{
		get
		{
			return _Instance;
		}
		set
		{
			_Instance = value;
		}
	}

	public Dictionary<string, CardData> FoundCards { get; private set; }

	public List<CardInfo> DroppableCards { get; private set; }

	private UserInfo UserInfo { get; set; }

	#endregion

	#region Methods

	public static void Init(UserInfo userInfo, bool sync)
	{
		// A second call after a successful init keeps the existing instance and file path, but
		// still syncs when asked and rebuilds the droppable pool.
		if (_Instance == null || _Instance.InitDone == false)
		{
			CardsFileName = UnityEngine.Application.persistentDataPath + "/playerCards_" + userInfo.UserID + ".txt";
			_Instance = new CardsService(userInfo);

			// Cards collected while logged out are stored under user id -1; on first login that
			// file is renamed to the user's file, but only if the user has none yet, and any move
			// error is ignored.
			if (userInfo.UserID != -1)
			{
				if (File.Exists(UnityEngine.Application.persistentDataPath + "/playerCards_-1.txt"))
				{
					try
					{
						if (!File.Exists(UnityEngine.Application.persistentDataPath + "/playerCards_" + userInfo.UserID + ".txt"))
						{
							File.Move(UnityEngine.Application.persistentDataPath + "/playerCards_-1.txt", UnityEngine.Application.persistentDataPath + "/playerCards_" + userInfo.UserID + ".txt");
						}
					}
					catch (Exception)
					{

					}
				}
			}

			// Local cards are loaded before any sync, so FoundCards is usable even when the device
			// is offline.
			_Instance.FoundCards = _Instance.GetLocalVersion();
			_Instance.InitDone = true;
		}

		if (sync)
		{
			Instance.Sync((success) =>
			{
				UnityEngine.Debug.Log("CardsService.Init -> Sync done: " + success);
			});
		}

		Instance.LoadDroppableCards();
	}

	private CardsService(UserInfo userInfo)
	{
		FoundCards = new Dictionary<string, CardData>();
		DroppableCards = new List<CardInfo>();
		this.UserInfo = userInfo;
	}

	public static void DeleteLocalFile()
	{
		if (File.Exists(CardsFileName))
		{
			File.Delete(CardsFileName);
		}
	}

	public bool MustSync()
	{
		// Unity's unscaledTime is not affected by time scale, so pausing the game does not delay
		// the next sync.
		return UnityEngine.Time.unscaledTime > NextSync;
	}

	public void Sync(Action<bool> callback)
	{
		bool success = true;
		try
		{
			FoundCards = GetLocalVersion();
			// All four conditions must hold to reach the server; otherwise the current cards are
			// just written back to the local file and the callback still reports true.
			if (UnityEngine.Time.unscaledTime > NextSync && this.UserInfo != null && this.UserInfo.IsOnline
					&& this.UserInfo.UserName != null)
			{
				// The post's outcome is not passed on: the callback runs once the post ends, and
				// the server copy is fetched and merged either way.
				PushToServer(this.FoundCards, () =>
				{
					try
					{
						var serverVersion = GetServerVersion();

						// Example: local {a:3} and server {a:5, b:1} merge to {a:5, b:1}.
						FoundCards = Merge(FoundCards, serverVersion);

						PushToLocal(FoundCards);
						// The next sync time moves forward only after a full merge and local
						// write, so a failed fetch leaves the server due again on the next call.
						NextSync = UnityEngine.Time.unscaledTime + SyncRate;

						callback(true);
					}
					catch (Exception)
					{
						callback(false);
					}
				});
			}
			else
			{
				PushToLocal(this.FoundCards);
				callback(true);
			}
		}
		catch (Exception)
		{
			success = false;
			callback(false);
		}

	}

	private Dictionary<string, CardData> GetServerVersion()
	{
		var url = BackendService.GetBaseDomain() + "/cards?userID=" + this.UserInfo.UserID;
		// This is a blocking request, unlike the coroutine-based HttpService calls, so it holds up
		// the calling thread until the response or the timeout.
		var readRequest = (HttpWebRequest)WebRequest.Create(url);
		readRequest.Timeout = BackendService.Default_Timeout;
		readRequest.Method = "GET";
		var response = (HttpWebResponse)readRequest.GetResponse();

		Stream streamResponse = null;
		StreamReader streamRead = null;

		try
		{
			streamResponse = response.GetResponseStream();
			streamRead = new StreamReader(streamResponse);
			string readPayload = streamRead.ReadToEnd();
			return ParseJSON(readPayload);
		}
		finally
		{
			// Closing both readers in finally releases the response stream even when parsing
			// throws.
			streamRead.Close();
			streamResponse.Close();
		}
	}

	private Dictionary<string, CardData> ParseJSON(string payload)
	{
		var root = JSON.Parse(payload);
		var map = new Dictionary<string, CardData>();
		// Expects {"cards":[{"cardId":..., "foundCount":...}]}, the same shape MapToJSON writes; a
		// repeated cardId makes Dictionary.Add throw, and a missing "cards" array gives an empty
		// map.
		for (int i = 0; i < root["cards"].Count; i++)
		{
			map.Add(root["cards"][i]["cardId"].Value, new CardData(root["cards"][i]["cardId"].Value, root ["cards"] [i] ["foundCount"].AsInt));
		}
		return map;
	}

	private Dictionary<string, CardData> GetLocalVersion()
	{
		// No file yet means no cards found, returned as an empty map rather than an error.
		if (!File.Exists(CardsFileName))
		{
			return new Dictionary<string, CardData>();
		}

		var payload = File.ReadAllText(CardsFileName);
		var decrypted = EncryptionUtil.Decrypt(payload);

		return ParseJSON(decrypted);
	}

	private Dictionary<string, CardData> ParseCSV(string payload)
	{
		// Reads one "id;count" pair per line, accepting both Windows and Unix line breaks and
		// skipping empty lines and lines without a separator.
		string[] cardList = payload.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
		Dictionary<string, CardData> map = new Dictionary<string, CardData>();
		for (int i = 0; i < cardList.Length; i++)
		{
			if (cardList [i] != null && cardList[i] != string.Empty)
			{
				var cardPair = cardList[i].Split(new[] { ";" }, StringSplitOptions.None);
				if (cardPair.Length >= 2)
				{
					map.Add(cardPair[0], new CardData(cardPair[0], System.Convert.ToInt32(cardPair[1])));
				}
			}
		}

		return map;
	}

	/// <summary>
	/// The local map is copied first and then each server entry either raises a lower local count
	/// or adds a card the device lacks, so counts never go down.
	/// </summary>
	private Dictionary<string, CardData> Merge(Dictionary<string, CardData> localVersion, Dictionary<string, CardData> serverVersion)
	{
		var mergedMap = new Dictionary<string, CardData>();
		foreach (var item in localVersion)
		{
			mergedMap.Add(item.Key, item.Value);
		}

		var hasChanged = false;
		foreach (var item in serverVersion)
		{
			if (mergedMap.ContainsKey(item.Key))
			{
				// This writes FoundCount on the object taken from the local map, so the CardData
				// instances in the local map carry the higher count too.
				if (mergedMap [item.Key].FoundCount < item.Value.FoundCount)
				{
					mergedMap [item.Key].FoundCount = item.Value.FoundCount;
					hasChanged = true;
				}
			}
			else
			{
				mergedMap.Add(item.Key, item.Value);
				hasChanged = true;
			}
		}
		
		return mergedMap;
	}

	private void PushToLocal(Dictionary<string, CardData> map)
	{
		var mapToStr = MapToJSON(map);
		File.WriteAllText(CardsFileName, EncryptionUtil.Encrypt(mapToStr));
	}

	private void PushToServer(Dictionary<string, CardData> map, Action callback)
	{
		var mapToStr = MapToJSON(map);
		HttpService.Instance.Post(BackendService.GetBaseDomain() + "/cards?userID=" + this.UserInfo.UserID, EncryptionUtil.Encrypt(mapToStr), (success, response) =>
			{
				callback();
			});
	}

	public void CardFound(string id)
	{
		if (FoundCards.ContainsKey(id))
		{
			// A new CardData replaces the entry rather than changing the old one in place.
			FoundCards[id] = new CardData(id, FoundCards[id].FoundCount + 1);
		}
		else
		{
			FoundCards.Add(id, new CardData(id, 1));
		}

		// The file is written on every find so that a crash or going offline does not lose the
		// card; the server post afterwards is fire-and-forget.
		PushToLocal(this.FoundCards);

		if (this.UserInfo != null && this.UserInfo.IsOnline && this.UserInfo.UserName != null)
		{
			PushToServer(this.FoundCards, () =>
				{

				});
		}
	}

	private string MapToString(Dictionary<string, CardData> map)
	{
		string finalString = string.Empty;
		foreach (var item in map)
		{
			finalString += item.Key + ";" + item.Value.FoundCount + Environment.NewLine;
		}
		return finalString;
	}

	private string MapToJSON(Dictionary<string, CardData> map)
	{
		JSONClass rootNode = new JSONClass();

		JSONArray cards = new JSONArray();
		rootNode.Add("cards", cards);
		foreach (var item in map)
		{
			JSONClass node = new JSONClass();
			node.Add("cardId", new JSONData(item.Value.ID));
			node.Add("foundCount", new JSONData(item.Value.FoundCount));
			cards.Add("card", node);
		}

		return rootNode.ToString();
	}

	#endregion

	#region Cards

	public void LoadDroppableCards()
	{
		DroppableCards.Clear();

		var cardsText = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Config/Cards/ActiveCards").text;

		var cardsDoc = new XmlDocument();
		cardsDoc.LoadXml(cardsText);
		var nodes = cardsDoc.GetElementsByTagName("card");
		for (int k = 0; k < nodes.Count; k++)
		{
			var attrs = nodes[k].Attributes;

			// Each card is added once per point of its rank attribute, so a rank 3 card is three
			// times as likely to be drawn as a rank 1 card.
			for (int i = 0; i < Convert.ToInt32(attrs.GetNamedItem("rank").Value); i++)
			{
				DroppableCards.Add(new CardInfo(attrs.GetNamedItem("id").Value, I18N.Instance.Get("cards." + attrs.GetNamedItem("id").Value)));
			}
		}
	}

	public List<UnityEngine.GameObject> GetCardsForLevel()
	{
		List<UnityEngine.GameObject> retList = new List<UnityEngine.GameObject>();
		foreach (var item in ItemDropChanceConfig.Instance.CardLevel)
		{
			// Each configured chance is rolled on its own, so one level can yield several cards;
			// an entry of 0.25 adds a card about a quarter of the time.
			if (UnityEngine.Random.value <= item.Value)
			{
				// The upper bound of the int overload of Random.Range is exclusive, so every index
				// in the pool can be picked, duplicates included.
				retList.Add(BuildCard(DroppableCards[UnityEngine.Random.Range(0, DroppableCards.Count)]));
			}
		}
		return retList;
	}

	public List<UnityEngine.GameObject> GetCardsForBoss()
	{
		List<UnityEngine.GameObject> retList = new List<UnityEngine.GameObject>();
		foreach (var item in ItemDropChanceConfig.Instance.CardBoss)
		{
			if (UnityEngine.Random.value <= item.Value)
			{
				retList.Add(BuildCard(DroppableCards[UnityEngine.Random.Range(0, DroppableCards.Count)]));
			}
		}
		return retList;
	}

	public UnityEngine.GameObject GetDroppableCard(string id)
	{
		for (int i = 0; i < DroppableCards.Count; i++)
		{
			if (DroppableCards[i].ID == id)
			{
				return BuildCard(DroppableCards[i]);
			}
		}
		// Returns null when the id is not in the droppable pool.
		return null;
	}

	private UnityEngine.GameObject BuildCard(CardInfo cardInfo)
	{
		var card = UnityEngine.Resources.Load<UnityEngine.GameObject>("Items/Card");
		// A new card instance is created on each call, placed at (-10, -10), and filled with its
		// sprite and localized name.
		var cardObject = UnityEngine.Object.Instantiate(card, new UnityEngine.Vector3(-10, -10), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
		
		var cardController = cardObject.GetComponent<CardController>();
		cardController.Card = cardInfo;
		cardController.cardImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Graphics/Cards/" + cardInfo.ID);
		cardController.cardText.text = cardInfo.Name;

		return cardObject;
	}

	public List<CardView> GetMyCards()
	{
		var cardsText = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Config/Cards/ActiveCards").text;

		var cardsDoc = new XmlDocument();
		cardsDoc.LoadXml(cardsText);
		var nodes = cardsDoc.GetElementsByTagName("card");

		var retList = new List<CardView>();
		for (int k = 0; k < nodes.Count; k++)
		{
			var attrs = nodes[k].Attributes;
			if (FoundCards.ContainsKey(attrs.GetNamedItem("id").Value))
			{
				retList.Add(new CardView(attrs.GetNamedItem("id").Value, FoundCards[attrs.GetNamedItem("id").Value].FoundCount, I18N.Instance.Get("cards." + attrs.GetNamedItem("id").Value)));
			}
			else
			{
				// Cards not found yet are listed with a count of 0, so the view covers every card
				// in the XML resource.
				retList.Add(new CardView(attrs.GetNamedItem("id").Value, 0, I18N.Instance.Get("cards." + attrs.GetNamedItem("id").Value)));
			}
		}
		return retList;
	}

	#endregion
}
