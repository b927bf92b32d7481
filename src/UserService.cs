/*
 * Registers users with the backend and checks name availability, fetches the daily seed, and tells
 * whether a user name is stored locally. SaveUserInfo posts encrypted JSON through HttpService and
 * turns the reply into a user id and error type. The availability check and seed fetch are
 * blocking HttpWebRequest calls that return straight to the caller.
 */
using System;
using System.IO;
using SimpleJSON;
using System.Net;
using UnityEngine;

public class UserService
{
	public UserService()
	{
	}

	#region Properties

	private static UserService _Instance {get;set;}

	public static UserService Instance 
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new UserService();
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

	public void SaveUserInfo(string userName, UserInfo.LoginMode mode, string alias, Action<int, BackendService.ErrorType> callback)
	{
		JSONClass rootNode = new JSONClass();
		rootNode.Add("userName", new JSONData(userName));
		rootNode.Add("loginMode", new JSONData(mode.ToString()));
		rootNode.Add("alias", new JSONData(alias));
		Debug.Log("rootNode" + rootNode.ToString());
		HttpService.Instance.Post(BackendService.GetBaseDomain() + "/user", EncryptionUtil.Encrypt(rootNode.ToString()), (success, response) =>
			{
				Debug.Log(response);
			
				// The reply is parsed before success is checked, but is only read on success.
				var root = JSON.Parse(response);
				
				if (success)
				{
					int userId;
					BackendService.ErrorType ErrorType;
					// For manual login any error gives user id -1, while for other login modes a
					// UserExists error still returns the server's user id, so an existing account
					// is reused.
					if (mode == UserInfo.LoginMode.Manual)
					{
						if (String.IsNullOrEmpty(root["error"]))
						{
							ErrorType = BackendService.ErrorType.OK;
							userId = root["userID"].AsInt;
							Debug.Log("userID" + userId);
						}
						else
						{
							ErrorType = GetErrorType(root["error"].Value);
							userId = -1;
						}
						
					}
					else
					{
						if (String.IsNullOrEmpty(root["error"]))
						{
							ErrorType = BackendService.ErrorType.OK;
							userId = root["userID"].AsInt;
						}
						else
						{
							if (GetErrorType(root["error"]) == BackendService.ErrorType.UserExists)
							{
								ErrorType = GetErrorType(root["error"].Value);
								userId = root["userID"].AsInt;
							}
							else
							{
								ErrorType = GetErrorType(root["error"].Value);
								userId = -1;
							}
						}
					}
					callback(userId, ErrorType);
				}
				else
				{
					callback(-1, BackendService.ErrorType.Unknown);
				}
			});
	}

	/// <summary>
	/// Only the error code "1" is recognized, as UserExists; every other code maps to Unknown.
	/// </summary>
	private BackendService.ErrorType GetErrorType(string error)
	{
		switch (error)
		{
		case "1":
			return BackendService.ErrorType.UserExists;
		default:
			return BackendService.ErrorType.Unknown;
		}
	}

	public bool CheckUserAvailability(string userName, string loginMode)
	{
		// Blocks until the response or BackendService.Default_Timeout; network and parse errors
		// are not caught here and reach the caller.
		var readRequest = (HttpWebRequest) WebRequest.Create(BackendService.GetBaseDomain() + "/user?userName=" + Uri.EscapeDataString(userName) + "&loginMode=" + loginMode);
		readRequest.Timeout = BackendService.Default_Timeout;
		readRequest.Method = "GET";
		var response = (HttpWebResponse) readRequest.GetResponse();

		using (StreamReader reader = new StreamReader(response.GetResponseStream()))
		{
			string payload = reader.ReadToEnd();
			var root = JSON.Parse(payload);
			return root["available"].AsBool;
		}
	}

	public string GetDailySeed(string userName, string loginMode)
	{
		try
		{
			var readRequest = (HttpWebRequest)WebRequest.Create(BackendService.GetBaseDomain() + "/seed?userName=" + Uri.EscapeDataString(userName) + "&loginMode=" + loginMode);
			// This call uses a fixed 6000 ms timeout instead of the shared default.
			readRequest.Timeout = 6000;
			readRequest.Method = "GET";
			var response = (HttpWebResponse)readRequest.GetResponse();

			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				string payload = reader.ReadToEnd();
				var root = JSON.Parse(payload);
				return root["seed"].Value;
			}
		}
		catch(Exception)
		{
			// Any failure returns null, so callers must treat null as no seed available.
			return null;
		}
	}

	public bool IsNewUser()
	{
		// A user counts as new when the stored "UserNameV1" preference is missing or empty.
		if (String.IsNullOrEmpty(PlayerPrefs.GetString("UserNameV1", null)))
		{
			return true;
		}

		return false;
	}
	#endregion
}
