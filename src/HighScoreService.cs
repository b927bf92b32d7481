/*
 * Fetches global and friends' leaderboards and posts scores to the backend through HttpService,
 * and keeps a list of local scores in a JSON file. The singleton is created lazily, and the local
 * file path is set only at that point, so the local methods depend on Instance having been read.
 * Local scores are loaded from the file on first use and the whole list is rewritten each time a
 * score is added. Network results come back through callbacks with a success flag and the parsed
 * score list.
 */
using System;
using System.IO;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class HighScoreService
{
	public HighScoreService()
	{

	}

	#region Properties

	private static HighScoreService _Instance {get;set;}

	private static List<int> LocalScoreList {get;set;}

	private static string LocalScoreFileName {get;set;}

	public static HighScoreService Instance
	{
		get
		{
			// The file path is only set here, so an instance assigned through the setter leaves it
			// unset.
			if (_Instance == null) 
			{
				_Instance = new HighScoreService ();
				LocalScoreFileName = UnityEngine.Application.persistentDataPath + "/localScores.txt";
			}
			return _Instance;
		}
		set
		{
			_Instance = value;
		}
	}

	#endregion

	#region Methods

	public void GetHighScore(string mode, int page, Action<bool, List<ScoreData>> callback)
	{
		var scoreList = new List<ScoreData>();
		HttpService.Instance.Get(BackendService.GetBaseDomain() + "/highscore?mode=" + mode + "&format=json&page=" + page, (success, response) =>
			{
				// A failed request is parsed as "{}", which has no scores, so the callback gets
				// false and an empty list instead of throwing.
				var root = JSON.Parse(success ? response : "{}");
				for (int i = 0; i < root["scores"].Count; i++)
				{
					scoreList.Add(new ScoreData(root["scores"][i]["userID"].AsInt, root["scores"][i]["alias"].Value, root["scores"][i]["points"].AsInt));
				}
				callback(success, scoreList);
			});
	}

	public void GetFriendsHighScore(string userName, UserInfo.LoginMode loginMode, IUserProfile[] friends, string mode, int page, Action<bool, List<ScoreData>> callback)
	{
		JSONClass rootNode = new JSONClass();

		JSONArray friendsNode = new JSONArray();
		rootNode.Add ("friends", friendsNode);
		// Only each friend's id is sent, wrapped as {"friends":[{"friendID":...}]}.
		foreach (var item in friends)
		{
			JSONClass node = new JSONClass();
			node.Add("friendID", new JSONData(item.id));
			friendsNode.Add("friend", node);
		}
		
		var scoreList = new List<ScoreData>();
		// The user name is escaped because it comes from the user, while mode and login mode are
		// added as given.
		HttpService.Instance.Post(BackendService.GetBaseDomain() + "/highscore?userName=" + Uri.EscapeDataString(userName) + "&loginMode=" + loginMode.ToString() + "&mode=" + mode + "&format=json&page=" + page, rootNode.ToString(), (success, response) =>
			{
				var root = JSON.Parse(success ? response : "{}");
				for (int i = 0; i < root["scores"].Count; i++)
				{
					scoreList.Add(new ScoreData(root["scores"][i]["userID"].AsInt, root["scores"][i]["alias"].Value, root["scores"][i]["points"].AsInt));
				}
				callback(success, scoreList);
			});
	}

	public void AddScore(int userID, int points, Action<bool> callback)
	{
		JSONClass rootNode = new JSONClass();
		rootNode.Add("userID", new JSONData(userID));
		rootNode.Add("points", new JSONData(points));

		// The score body is encrypted before posting, and the callback receives only the success
		// flag.
		HttpService.Instance.Post(BackendService.GetBaseDomain() + "/addscore", EncryptionUtil.Encrypt(rootNode.ToString()), (success, response) =>
			{
				callback(success);
			});
	}

	public List<int> GetLocalHighScores()
	{
		// The list is loaded from the file on first access and then cached for the rest of the
		// session.
		if (LocalScoreList == null)
		{
			LoadLocalScore();
		}
		return LocalScoreList;
	}

	public bool AddLocalScore(int points)
	{
		bool success = true;
		try
		{
			if (LocalScoreList == null)
			{
				LoadLocalScore();
			}

			// The new score is appended unsorted, so callers must order the list themselves.
			LocalScoreList.Add(points);
			WriteLocalScores();
		}
		catch (Exception)
		{
			// Any exception, including a failed file write, gives false; the score added to the
			// list before the write stays in memory.
			success = false;
		}
		return success;
	}

	private void WriteLocalScores()
	{
		JSONClass rootNode = new JSONClass();
		JSONArray arrayNode = new JSONArray();
		rootNode.Add ("scores", arrayNode);
		for (int i = 0; i < LocalScoreList.Count; i++)
		{
			JSONClass node = new JSONClass();
			node.Add("points", new JSONData(LocalScoreList[i]));
			arrayNode.Add ("score", node);
		}

		// The whole list is written as {"scores":[{"points":...}]}, replacing the file each time.
		File.WriteAllText(LocalScoreFileName, rootNode.ToString());

	}

	private void LoadLocalScore()
	{
		// A missing file starts an empty list so later additions create the file.
		if (!File.Exists(LocalScoreFileName))
		{
			LocalScoreList = new List<int>();
			return;
		}


		var payload = File.ReadAllText(LocalScoreFileName);
		var rootNode = JSON.Parse(payload);
		if (LocalScoreList == null)
		{
			LocalScoreList = new List<int>();
		}
		for (int i = 0; i < rootNode["scores"].Count; i++)
		{
			LocalScoreList.Add(rootNode["scores"][i]["points"].AsInt);
		}
	}

	#endregion
}

/// <summary>
/// One leaderboard row: the player's id, display alias and points.
/// </summary>
public class ScoreData
{
	public ScoreData(int userID, string alias, int points)
	{
		this.UserID = userID;
		this.Alias = alias;
		this.Points = points;
	}

	public int UserID { get; set; }

	public string Alias { get; set; }

	public int Points { get; set; }
}
