/*
 * Holds process-wide static state shared across scenes, backed by PlayerPrefs for the parts that
 * must survive a restart. RateApp counts app starts, decides when a rating prompt is due and
 * records the player's answer. Settings reads audio, control, language, vibration and GooglePlay
 * preferences into static properties with Load. Save writes back only the values that differ from
 * those properties, so Load should run first. DevInput, HighScore, Seed, the game mode and the
 * user info are plain in-memory values that other code sets and reads.
 */
using System;
using UnityEngine;

public class ApplicationModel {

	public static GameMode CurrentGameMode { get; set; }

	public static UserInfo UserInfo { get; set; }

	public class HighScore {
		public static int LastRound { get; set; }
	}

	public static bool IsFirstStart { get; private set; }

	public class RateApp {
		/// <summary>
		/// Number of counted starts after which AppOpenend returns true; an AskLater reaction
		/// restarts the count toward it.
		/// </summary>
		private const int RateAppInterval = 10;

		public enum RateAppReaction {
			Yes, AskLater, NeverAgain
		}

		public static void Reset() {
			PlayerPrefs.SetInt("AppStarts", 0);
			PlayerPrefs.SetInt("PopUpAgain", 1);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Call once per launch: it increments the stored start count and reports whether the
		/// prompt should show. Example: a stored count of 9 gives currentStarts 10, which meets the
		/// interval; with PopUpAgain at 1 the count resets to 0 and true is returned. With
		/// prompting disabled the count is not written, so it stays at 9 and every later launch
		/// computes 10 and returns false.
		/// </summary>
		public static bool AppOpenend() {
			int currentStarts = PlayerPrefs.GetInt("AppStarts", 0) + 1;
			bool openAgain = PlayerPrefs.GetInt("PopUpAgain", 1) == 1;
			Debug.Log("ApplicationModel.AppOpenend -> currentStarts: " + currentStarts + ", openAgain: " + openAgain);

			try {

				if (currentStarts >= RateAppInterval) {
					if (openAgain) {
						PlayerPrefs.SetInt("AppStarts", 0);
						return true;
					}

					return false;
				} else {
					PlayerPrefs.SetInt("AppStarts", currentStarts);
					return false;
				}
			} finally {
				PlayerPrefs.Save();
			}

		}

		/// <summary>
		/// Yes and NeverAgain both turn the prompt off for good. Any other reaction (AskLater)
		/// leaves it on and zeroes the counter, so another full interval of starts must pass.
		/// </summary>
		public static void PopUpReaction(RateAppReaction reaction) {
			if(reaction == RateAppReaction.Yes) {
				// Opens the app's store listing, then disables further prompts.
				Application.OpenURL("market://details?id=com.zalmevel.shootingstars");
				PlayerPrefs.SetInt("PopUpAgain", 0);
			} else if(reaction == RateAppReaction.NeverAgain) {
				PlayerPrefs.SetInt("PopUpAgain", 0);
			} else {
				PlayerPrefs.SetInt("AppStarts", 0);
			}

			PlayerPrefs.Save();
		}

	}

	public class Settings {

		public enum ControlType {
			Relative, Direct
		};

		/// <summary>
		/// Defaults that Load writes on first run; both volumes start at 0.
		/// </summary>
		private const ControlType DEFAULT_CONTROLS = ControlType.Relative;
		private const float DEFAULT_MUSIC_VOLUME = 0f;
		private const float DEFAULT_SFX_VOLUME = 0f;
		private const int DEFAULT_VIBRATE = 1;

		public static float MusicVolume { get; private set; }

		public static float SfxVolume { get; private set; }

		public static ControlType Controls { get; private set; }

		public static string Language { get; private set;}

		public static int Vibrate { get; private set; }

		public static bool GooglePlay { get; private set; }
		
		/// <summary>
		/// Each setting is persisted and copied into its property only if it differs from the
		/// current value. Before Load has run, a value equal to the property's zero default (for
		/// example music volume 0) is therefore not written. A changed language is also passed to
		/// I18N so text switches at once. PlayerPrefs.Save runs even when nothing changed.
		/// </summary>
		public static void Save(float musicVolume, float sfxVolume, ControlType controls, string language, int vibrate, bool googlePlay) {
			if(musicVolume != MusicVolume) {
				PlayerPrefs.SetFloat("MusicVolume", musicVolume);
				MusicVolume = musicVolume;
			}

			if(sfxVolume != SfxVolume) {
				PlayerPrefs.SetFloat("SfxVolume", sfxVolume);
				SfxVolume = sfxVolume;
			}

			// Controls are stored as the strings direct and relative, which Load maps back.
			if(Controls != controls) {
				if(controls == ControlType.Direct) {
					PlayerPrefs.SetString("Controls", "direct");
				} else {
					PlayerPrefs.SetString("Controls", "relative");
				}
				Controls = controls;
			}

			if(Language != language) {
				PlayerPrefs.SetString("Language", language);
				Language = language;
				I18N.Instance.SetLanguage(language);
			}

			if(Vibrate != vibrate) {
				PlayerPrefs.SetInt("Vibrate", vibrate);
				Vibrate = vibrate;
			}

			if(GooglePlay != googlePlay) {
				GooglePlay = googlePlay;
				PlayerPrefs.SetInt("GooglePlay", Convert.ToInt32(googlePlay));
			}

			Debug.Log("**************************************** GOING TO USE GOOGLE PLAY: " + GooglePlay);
			PlayerPrefs.Save();
		}

		public static void Load() {

			// An empty or missing Language key marks a first run. Defaults are written only then,
			// so saved settings are not overwritten.
			if(string.IsNullOrEmpty(PlayerPrefs.GetString("Language", null))){
				PlayerPrefs.SetFloat("MusicVolume", DEFAULT_MUSIC_VOLUME);
				PlayerPrefs.SetFloat("SfxVolume", DEFAULT_SFX_VOLUME);
				PlayerPrefs.SetString("Controls", "relative");

				SystemLanguage sysLang = Application.systemLanguage;
				// Maps the device language to a two-letter code; any language not listed falls
				// back to en.
				switch(sysLang) {
				case SystemLanguage.German:
					PlayerPrefs.SetString("Language", "de");
					break;
				case SystemLanguage.English:
					PlayerPrefs.SetString("Language", "en");
					break;
				case SystemLanguage.Portuguese:
					PlayerPrefs.SetString("Language", "pt");
					break;
				case SystemLanguage.Italian:
					PlayerPrefs.SetString("Language", "it");
					break;
				case SystemLanguage.French:
					PlayerPrefs.SetString("Language", "fr");
					break;
				case SystemLanguage.Spanish:
					PlayerPrefs.SetString("Language", "es");
					break;
				case SystemLanguage.Russian:
					PlayerPrefs.SetString("Language", "ru");
					break;
				default:
					PlayerPrefs.SetString("Language", "en");
					break;
				}

				PlayerPrefs.SetInt("Vibrate", DEFAULT_VIBRATE);
			}

            PlayerPrefs.Save();
			
			MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
			SfxVolume = PlayerPrefs.GetFloat("SfxVolume");

			// Any stored value other than direct, including a missing key, reads as Relative.
			if(PlayerPrefs.GetString("Controls") == "direct") {
				Controls = ControlType.Direct;
			} else {
				Controls = ControlType.Relative;
			}
			
			Language = PlayerPrefs.GetString("Language");
			Vibrate = PlayerPrefs.GetInt("Vibrate");
			// GooglePlay is not written on first run, so the missing key reads as 0 and the flag
			// starts false.
			GooglePlay = Convert.ToBoolean(PlayerPrefs.GetInt("GooglePlay"));
			Debug.Log("**************************************** GOING TO USE GOOGLE PLAY ON LOAD: " + GooglePlay);
		}

	}

	public class DevInput {
		public static string Room { get; set; }

		public static string Difficulty { get; set; }

		public static bool GenerateRandomLoot { get; set; }

		public static bool GenerateMoreRandomLoot { get; set; }

        public static bool IsTestBoss { get; set; }
	}

	public static string Seed { get; set; }

}
