/*
 * Decides at startup how the player is signed in, and keeps ApplicationModel.UserInfo and the user
 * keys in PlayerPrefs in step with that. DoLogin first probes the backend with DoHealthCheck. It
 * then branches on new versus existing user and online versus offline, authenticating through
 * Social.localUser and registering social accounts through UserService. The result reaches the
 * caller only through the actions it passes in. HandleShowAchievements lets a manual or
 * unauthenticated player switch to a social account before the achievements UI opens, moving their
 * per-user offline files to the new user ID.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

public class LoginController : MonoBehaviour {

	public bool testDummySocialLogin;

	/// <summary>
	/// Coroutine that requests the backend's /health path and reports true only when the request
	/// finished with no error string.
	/// </summary>
	public IEnumerator DoHealthCheck(Action<bool> callback) {
		Debug.Log("useLocalServer:" + BackendService.useLocalServer);
		Debug.Log("userLANServer:" + BackendService.userLANServer);
		// Make sure the server is online
		WWW www = new WWW(BackendService.GetBaseDomain() + "/health");
		yield return www;
		Debug.Log ("HealthCheck: " + www.error);
		callback(www.error == null);
	}

	/// <summary>
	/// Coroutine whose every branch ends in one of the six success or failure actions.
	/// friendsLoaded comes in addition, from the LoadFriends callback whatever its success flag, so
	/// it may arrive after the success action.
	/// </summary>
	public IEnumerator DoLogin(
		Action socialRegisterFailed, Action socialRegisterSuccess,
		Action socialLoginFailed, Action socialLoginSuccess,
		Action manualLoginFailed, Action manualLoginSuccess,
		Action friendsLoaded)
	{
		// Waits for the end of the current frame before starting the health check.
		yield return new WaitForEndOfFrame ();

		StartCoroutine (DoHealthCheck (delegate(bool success) {
			if (success) {

				Debug.Log ("Online");

				if (UserService.Instance.IsNewUser ()) {

					Debug.Log ("New User");

					if (IsSocialLogin ()){

						Debug.Log ("SocialRegister");

						Social.localUser.Authenticate (delegate(bool authenticateSuccess) {
							if (authenticateSuccess) {
								SaveSocialUserInfo (
									Social.localUser.id,
									GetRightLoginMode (),
									Social.localUser.userName,
									delegate(BackendService.ErrorType error) {
										// UserExists counts as success: SaveSocialUserInfo has
										// stored the returned ID in both cases.
										if (error == BackendService.ErrorType.OK || error == BackendService.ErrorType.UserExists) {
											Social.localUser.LoadFriends (delegate(bool friendsSuccess) {
												friendsLoaded ();
											});
											socialRegisterSuccess ();
										} else {
											socialRegisterFailed ();
										}
									}
								);
							} else {
								// Failed authentication leaves a placeholder user with ID -1 that
								// is still flagged online.
								SetUserInfo (-1, null, null, null, true);
								socialRegisterFailed ();
							}
						});
					} else {
						SetUserInfo (-1, null, null, null, true);
						socialRegisterFailed ();
					}

				} else {

					Debug.Log ("Existing User");

					UserInfo userInfo = LoadUserPrefs();
					// LoadUserPrefs returns IsOnline false; it is raised here because the health
					// check passed.
					userInfo.IsOnline = true;

					// A PlayGames user is treated as social only when the GooglePlay setting is
					// on; otherwise the stored user takes the manual branch.
					if (userInfo.Mode == UserInfo.LoginMode.GameCenter || (userInfo.Mode == UserInfo.LoginMode.PlayGames && ApplicationModel.Settings.GooglePlay)) {

						Debug.Log ("Social User");

                        Social.localUser.Authenticate (delegate(bool authenticateSuccess) {
							if (authenticateSuccess) {
								// The stored UserName holds the social id saved at registration,
								// so a mismatch means another account is signed in on the device
								// and must be registered.
								if (userInfo.UserName != Social.localUser.id) {

									Debug.Log("Different User");

									SaveSocialUserInfo(
										Social.localUser.id,
										GetRightLoginMode(),
										Social.localUser.userName,
										delegate(BackendService.ErrorType callbackError) {
											if (callbackError == BackendService.ErrorType.OK || callbackError == BackendService.ErrorType.UserExists) {
												Social.localUser.LoadFriends(delegate(bool friendsSuccess) {
													friendsLoaded ();
												});
												socialRegisterSuccess ();
											} else {
												// The previous account's keys are removed, so a
												// later LoadUserPrefs returns the defaults (ID -1,
												// null name).
												DeleteUserPrefs();
												socialRegisterFailed ();
											}
										}
									);
								} else {

									Debug.Log("Same User");

									ApplicationModel.UserInfo = userInfo;
									Social.localUser.LoadFriends (delegate(bool friendsSuccess) {
										friendsLoaded ();
									});
									socialLoginSuccess ();
								}
							} else {
								// Failed authentication keeps the stored identity, flagged online,
								// so the player can go on with it.
								ApplicationModel.UserInfo = userInfo;
								socialLoginFailed ();
							}
						});
					} else {

						Debug.Log ("Manual User");

						ApplicationModel.UserInfo = userInfo;
						manualLoginSuccess ();
					}
				}

			} else {
				Debug.Log ("Offline");
				
				// Offline, a new user cannot register, so leftover user keys are cleared and an
				// offline placeholder with ID -1 is set.
				if (UserService.Instance.IsNewUser()) {

					Debug.Log ("New User");

					DeleteUserPrefs();
					SetUserInfo(-1, null, null, null, false);
					socialRegisterFailed();
				} else {

					Debug.Log ("Existing User");

					// The stored identity is used as it is, with IsOnline false from
					// LoadUserPrefs.
					ApplicationModel.UserInfo = LoadUserPrefs();
					if (ApplicationModel.UserInfo.Mode == UserInfo.LoginMode.Manual) {

						Debug.Log ("Manual User");

						manualLoginFailed();
					} else {

						Debug.Log ("Social User");


						socialLoginFailed();
					}
				}
			}
		}));
	}

	/// <summary>
	/// Manual users, and social users whose session is not authenticated, must authenticate first.
	/// On success they are switched to the social account and the achievements UI opens once the
	/// backend call returns. If authentication fails, the UI opens anyway.
	/// </summary>
	public void HandleShowAchievements(Action socialSwitchSuccess, Action socialSwitchFailed, Action friendsLoaded) {

		if (ApplicationModel.UserInfo.Mode == UserInfo.LoginMode.Manual || !Social.localUser.authenticated) {

			Debug.Log ("HandleShowAchievements -> ManualUser");

			Debug.Log("1111111111111111111111111111111111:#if UNITY_ANDROID && !AMAZON_MARKETPLACE");
            Social.localUser.Authenticate(delegate (bool authenticateSuccess) {
                if (authenticateSuccess) {

					Debug.Log("UserName: " + Social.localUser.id + ", Mode: " + GetRightLoginMode());

					SwitchToSocialUser (Social.localUser.id, GetRightLoginMode (), Social.localUser.userName, (callbackError) => {
						Debug.Log("HandleShowAchievements -> Error: " + callbackError.ToString());

						if (callbackError == BackendService.ErrorType.OK || callbackError == BackendService.ErrorType.UserExists) {
							Social.localUser.LoadFriends (delegate(bool friendsSuccess) {
								friendsLoaded ();
							});
							socialSwitchSuccess ();
						} else {
							socialSwitchFailed ();
						}
						Social.ShowAchievementsUI();
					});
                }
                else {
                    Social.ShowAchievementsUI();
                }

             });

		} else {

			Debug.Log ("HandleShowAchievements -> SocialUser");

			Debug.Log("1111111111111111111111111111111111:#if UNITY_ANDROID && !AMAZON_MARKETPLACE");
			Social.ShowAchievementsUI ();
		}
	}

	/// <summary>
	/// Registers the social account and, on OK or UserExists, moves the current user's offline
	/// files to the returned ID before saving and setting the new identity. The moves must come
	/// before SetUserInfo, because the source paths are built from
	/// ApplicationModel.UserInfo.UserID, which still holds the old ID. Example: old ID -1 and
	/// returned ID 42 move playerStats_-1.txt to playerStats_42.txt. The callback receives the
	/// error in every case.
	/// </summary>
	void SwitchToSocialUser(string userName, UserInfo.LoginMode mode, string alias, Action<BackendService.ErrorType> callback) {

		UserService.Instance.SaveUserInfo (userName, mode, alias, delegate(int userID, BackendService.ErrorType error) {
			if (error == BackendService.ErrorType.OK || error == BackendService.ErrorType.UserExists) {

				// update offline stats
				if (File.Exists (Application.persistentDataPath + "/playerStats_" + ApplicationModel.UserInfo.UserID + ".txt")) {
					try {
						if(!File.Exists(Application.persistentDataPath + "/playerStats_" + userID + ".txt")){
							File.Move (Application.persistentDataPath + "/playerStats_" + ApplicationModel.UserInfo.UserID + ".txt", Application.persistentDataPath + "/playerStats_" + userID + ".txt");
						}
					} catch (Exception) {}
				}

				// update offline achievements
				if (File.Exists (Application.persistentDataPath + "/playerAchievements_" + ApplicationModel.UserInfo.UserID + ".txt") && !File.Exists (Application.persistentDataPath + "/playerAchievements_" + userID + ".txt")) {
					try {
						File.Move(Application.persistentDataPath + "/playerAchievements_" + ApplicationModel.UserInfo.UserID + ".txt", Application.persistentDataPath + "/playerAchievements_" + userID + ".txt");
					} catch (Exception) {}
				}

				// update offline cards
				if (File.Exists (Application.persistentDataPath + "/playerCards_" + ApplicationModel.UserInfo.UserID + ".txt") && !File.Exists (Application.persistentDataPath + "/playerCards_" + userID + ".txt")) {
					try {
						File.Move(Application.persistentDataPath + "/playerCards_" + ApplicationModel.UserInfo.UserID + ".txt", Application.persistentDataPath + "/playerCards_" + userID + ".txt");
					} catch (Exception) {}
				}

				SaveUserPrefs (userID, userName, mode, alias);
				SetUserInfo (userID, userName, mode, alias, true);
			}

			callback (error);
		});
	}

	/// <summary>
	/// Same registration as SwitchToSocialUser but without moving files; on failure the user
	/// becomes an online placeholder with ID -1 before the callback runs.
	/// </summary>
	void SaveSocialUserInfo(string userName, UserInfo.LoginMode mode, string alias, Action<BackendService.ErrorType> callback) {
		UserService.Instance.SaveUserInfo (userName, mode, alias, delegate(int userID, BackendService.ErrorType error) {
			if (error == BackendService.ErrorType.OK || error == BackendService.ErrorType.UserExists) {
				SaveUserPrefs (userID, userName, mode, alias);
				SetUserInfo (userID, userName, mode, alias, true);
				callback (error);
			} else {
				SetUserInfo (-1, null, null, null, true);
				callback (error);
			}
		});
	}

	/// <summary>
	/// Writes the keys that LoadUserPrefs reads back; the mode is stored as its ToString text and
	/// parsed again with LoginMode.GetByString.
	/// </summary>
	void SaveUserPrefs(int userID, string userName, UserInfo.LoginMode mode, string alias) {
		PlayerPrefs.SetInt ("UserIDV1", userID);
		PlayerPrefs.SetString ("UserNameV1", userName);
		PlayerPrefs.SetString ("LoginMode", mode.ToString());
		PlayerPrefs.SetString ("Alias", alias);
		PlayerPrefs.Save ();
	}

	void DeleteUserPrefs() {
		PlayerPrefs.DeleteKey ("UserIDV1");
		PlayerPrefs.DeleteKey ("UserNameV1");
		PlayerPrefs.DeleteKey ("LoginMode");
		PlayerPrefs.DeleteKey ("Alias");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Missing keys give ID -1 and a null name and alias. IsOnline is false here, and callers raise
	/// it when the backend is reachable.
	/// </summary>
	public UserInfo LoadUserPrefs() {
		return new UserInfo (
			PlayerPrefs.GetInt ("UserIDV1", -1),
			PlayerPrefs.GetString ("UserNameV1", null),
			UserInfo.LoginMode.GetByString (PlayerPrefs.GetString ("LoginMode")),
			PlayerPrefs.GetString ("Alias", null),
			false);
	}

	void SetUserInfo(int userID, string userName, UserInfo.LoginMode mode, string alias, bool isOnline) {
		ApplicationModel.UserInfo = new UserInfo (userID, userName, mode, alias, isOnline);
	}

	/// <summary>
	/// Login mode sent to the backend for social accounts; it returns PlayGames.
	/// </summary>
	UserInfo.LoginMode GetRightLoginMode() {
		if (testDummySocialLogin) {
			return UserInfo.LoginMode.PlayGames;
		}

		return UserInfo.LoginMode.PlayGames;
	}

	bool IsSocialLogin()
	{
        return true;
	}

}
