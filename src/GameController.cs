/*
 * Runs one game session as a scene-wide singleton. Awake sets up services, lists and UI caches;
 * Start seeds and generates the levels, then starts the first room. From there, control loops
 * through StartNextWave, the room-scroll tweens, StartWave and MinionSpawner until EnemyGotKilled
 * sees the room cleared and schedules HandleNextRoom. The counters currentLevelNumber,
 * currentRoomNumber and currentSubwave choose which wave or boss config in levelConfig is used
 * next. The kill and pickup counters feed the score, the combo display, the timed achievement
 * reports and the score submitted on quit. Pause and the final boss outro move CurrentGamePhase
 * and Time.timeScale through iTween and Invoke callbacks named by string.
 */
global using GamePhase = GameController.GamePhase;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using Fenrirex.BulletML;
using UnityEngine.UI;
using System;
using Assets.Scripts.Json;
using Assets.Scripts.Networking;
using System.Xml;

public class GameController : MonoBehaviour {

	#region SCORE_VARIABLES

	//Score variables
	public const int pointsPerMinion = 100;
	/// <summary>
	/// These weights feed the GetXScore methods. For example, 3 minions, 1 boss and a longest combo
	/// of 4 give 300 + 10000 + 4 * 50 = 10500. pointsPerMinion also sets the kill interval at which
	/// EnemyGotKilled shows the RAMPAGE text.
	/// </summary>
	public const int pointsPerBoss = 10000;
	public const int pointsPerPassive = 500;
	public const int pointsPerActive = 1000;
	public const int bonusMultiplier = 50;

	#endregion

	#region DEVELOPMENT_VARS
	/// <summary>
	/// When above zero, StartWave writes this into the file number of every wave it loads, and the
	/// first-room boss introduction is skipped. Under testBoss it becomes the level number loaded
	/// straight into a boss fight. Awake and Start can fill it from ApplicationModel.DevInput.Room.
	/// </summary>
	public int forceLoadMinionFile;
	/// <summary>
	/// When above zero, StartNextWave begins each room at this subwave instead of 1.
	/// </summary>
	public int forceSubwave;

	/// <summary>
	/// When set, RegenerateLevels keeps the current level and room numbers instead of resetting
	/// both to 1.
	/// </summary>
	public bool overWriteStartLevel;

	//test level difficulty
	public bool testLevelEasy;
	/// <summary>
	/// Start checks these flags from Insane down to Easy and applies only the first one set.
	/// Medium, Hard and Insane also add 0.15, 0.3 and 0.45 to the bullet difficulty.
	/// </summary>
	public bool testLevelMedium;
	public bool testLevelHard;
	public bool testLevelInsane;

	/// <summary>
	/// When set, StartNextWave bypasses rooms entirely and loads the boss of level
	/// forceLoadMinionFile.
	/// </summary>
	public bool testBoss;
	/// <summary>
	/// Only passed through to levelConfig.GenerateLevelConfig.
	/// </summary>
	public bool godMode;

	/// <summary>
	/// When set, RegenerateLevels picks a seed but generates no levels and no level config.
	/// </summary>
	public bool writeLevelGenToFile;
	/// <summary>
	/// Start places a fixed set of five passive items and one active item at the origin.
	/// </summary>
	public bool generateStartItems;
	/// <summary>
	/// Start overwrites this with ApplicationModel.DevInput.GenerateRandomLoot before reading it.
	/// </summary>
	public bool generateRandomStartItems;
	#endregion

	#region INSPECTOR_VARIABLES

	[Header("Backgrounds")]
	public Transform bgContainer;
	public Transform bgContainer1;
	/// <summary>
	/// Hidden in Awake and shown again once TileGenerator has been initialised in Start, and each
	/// time LoadNextRoom prepares a room.
	/// </summary>
	public GameObject staticBackground;
	public Light ambientLight;

	[Header("Enemy Prefabs")]
	public GameObject[] enemyPrefabs;

	[Header("Next Level Overlay")]
	public NextLevelOverlay nextLevelOverlay;

	[Header("Action Texts")]
	public GameObject rampageContainer;

	[Header("Development UI")]
	public InputField itemIdInput;

	[Header("Loading UI")]
	public GameObject tauntScenePrefab;
	public GameObject firstBossOverlay; //遮盖第一个boss

	[Header("Pause UI")]
	//Pause Variables
	public float inactiveTime;
	public bool openPause;
	public PauseSceneController pauseSceneController;
	public GameObject pauseOverlay;
	public Button pauseBtn;
	public Animator pauseBtnAnim;

	[Header("HighScore")]
	public Text highScoreTxt;
	public Text comboTxt;
	public Text comboLabelTxt;

	[Header("Unicorn Speechbubble")]
	public GameObject unicornBubbleContainer;
	public GameObject unicornBubble;
	public Text unicornBubbleTxt;
	public Animator unicornBubbleAnim;
	public GameObject lightbeamOverlayPrefab;

	[Header("Audio")]
	public AudioMixerGroup musicMixerGroup;
	public AudioMixerGroup sfxMixerGroup;
	public BGMusicHandler bgMusicHandler;

	#endregion

	#region PRIVATE_MEMBERS

	//Private variables
	private int currentSubwave;
	/// <summary>
	/// Number of enemies that must die before the next subwave spawns. It is set from the return
	/// value of SpawnMinions and decremented only for enemies whose count4Subwave equals
	/// currentSubwave + 1.
	/// </summary>
	private int enemiesToKill4NextWave;

	/// <summary>
	/// World-space top-right corner of the screen, set once in Start. The out-of-screen checks
	/// treat the visible area as symmetric about the origin, from -MaximumScreen to +MaximumScreen.
	/// </summary>
	public static Vector2 MaximumScreen;

	/// <summary>
	/// Number of enemy configs in the current room or boss config. The room counts as cleared when
	/// EnemiesKilled reaches exactly this value.
	/// </summary>
	private int enemiesToKill;
	public bool isBossFight;
	/// <summary>
	/// Minion sprites keyed by sprite name, built in Start by createPNGMap.
	/// </summary>
	public Dictionary<string, Sprite> allMinionPngsMap;
	private Vector3 cameraStartPosition;
	private Text rampageText;
	private Vector2 backgroundMovement;
	private SpriteRenderer rendererBG;
	private SpriteRenderer rendererBG1;
	private BulletManagerScript bulletManagerScript;
	private GameObject tauntSceneGO;
	private float currentInactiveTime;
	private bool isPausable;

	//Enemy shoot Audio counter
	public int enemyShootAudioCounter = 0;
	public float enemyShootAudioCounterTime = 0;

	private int seed;

	/// <summary>
	/// Translated continue messages loaded from XML in Awake.
	/// </summary>
	private List<string> continueTexts;
	private int tauntTextCounter;

	private TauntSceneTest tauntScene;

	private bool isPrePausePhase;
	private bool isPostPausePhase;

	#endregion

	#region PUBLIC_VARIABLES
	[Header("For Alex & Sam")]
	public bool spawnEnemies = true;
	//current level number !
	public int currentLevelNumber = 1;
	public int currentRoomNumber = 1;
	public int difficulty = 1;

	/// <summary>
	/// Recomputed from score on every RefreshHighScoreTxt, so it always tracks the current score
	/// rather than accumulating.
	/// </summary>
	public static int gold;
	public int score;
	public GameObject hamburg;

	public GameObject onceTips;
	public Text tipsText;
	public GameObject guide;
	public GameObject _shop;

	#endregion

	#region PROPERTIES

	/// <summary>
	/// Set by the first GameController to run Awake.
	/// </summary>
	public static GameController Instance { get; private set; }
	public enum GamePhase { Playing, Pause, DeathScene, TauntScene, PreTauntScene, PostTauntScene, FinalBossOutro }
	public GamePhase CurrentGamePhase { get; set; }

	/// <summary>
	/// Per-room kill count, reset by ResetRoomAttributes at each StartNextWave. TotalEnemiesKilled
	/// keeps counting across the whole run.
	/// </summary>
	public int EnemiesKilled { get; private set; }
	public int EnemiesSpawned { get; private set; }

	public ScreenShake ScreenShake { get; private set; }

	public int TotalEnemiesKilled { get; set; }

	/// <summary>
	/// True between StartMoveRooms and RoomMoveComplete. Pausing is refused while it is set.
	/// </summary>
	public bool IsRoomMoving { get; private set; }

	/// <summary>
	/// EnemyGotKilled moves enemies from AliveEnemies to DeadEnemies. DeadEnemies is recycled one
	/// frame after each room move completes.
	/// </summary>
	public List<EnemyController> AliveEnemies { get; private set; }
	public List<EnemyController> DeadEnemies { get; private set; }

	public int CurrentCombo { get; set; }
	public int LongestCombo { get; set; }

	public int MinionsKilled { get; set; } //Minions killed  (not boss)
	public int BossesKilled { get; set; } //Bosses killed (not minions)
	public int PassiveCollected { get; set; } //Number of passive item collected
	public int ActiveCollected { get; set; } //Number of active item collected

	/// <summary>
	/// Tracked drops that ClearItemsFromInActive and ClearItems destroy and remove.
	/// </summary>
	public List<GameObject> DroppedItems { get; private set; }
	public List<GameObject> DroppedRefills { get; private set; }
	public List<GameObject> DroppedCards { get; private set; }

	/// <summary>
	/// Set when a boss room is cleared, and cleared again when the next room finishes scrolling in.
	/// </summary>
	public bool IsPostBossPhase { get; private set; }
	/// <summary>
	/// Keeps QuitNormalRun from storing the local score more than once.
	/// </summary>
	private bool IsScoreSubmitted { get; set; }

	/// <summary>
	/// Initialised from the static defaults in Awake.
	/// </summary>
	public int MaxCorpses { get; set; }
	public float CorpseStayRate { get; set; }

	public static int DEFAULT_MAX_CORPSES = 20;
	public static float DEFAULT_CORPSE_STAY_RATE = 0.2f;

	#endregion

	/// <summary>
	/// Holds the wave, boss and tile configs for a single level at a time. Each GenerateLevelConfig
	/// call replaces them.
	/// </summary>
	public LevelConfig levelConfig = new LevelConfig();
	private EncryptionUtil encUtil = new EncryptionUtil();
	#region UNITY_METHODS

	void Awake() {
		Debug.Log("startgameatnow!!!");
		// Frame rate is capped at 45 for the whole session.
		Application.targetFrameRate = 45;

		// Only the first instance becomes Instance and creates the enemy lists. A later instance
		// still runs the rest of Awake against its own fields.
		if(Instance == null) {
			Instance = this;
			AliveEnemies = new List<EnemyController>();
			DeadEnemies = new List<EnemyController>();
		}

		// With this dev flag set, all Game Center achievements are reset. The result of the reset
		// is ignored.
		if(ApplicationModel.DevInput.GenerateMoreRandomLoot) {
			GameCenterPlatform.ResetAllAchievements((bool resetResult) => {
			});
		}

		// Convert.ToInt16 throws FormatException for non-numeric room or difficulty text, and
		// OverflowException outside the short range.
		if(ApplicationModel.DevInput.Room != null && ApplicationModel.DevInput.Room.Length > 0) {
			forceLoadMinionFile = Convert.ToInt16(ApplicationModel.DevInput.Room);
			if (ApplicationModel.DevInput.Difficulty != null && ApplicationModel.DevInput.Difficulty.Length> 0) {
				difficulty = Convert.ToInt16(ApplicationModel.DevInput.Difficulty);
			}
			generateRandomStartItems = ApplicationModel.DevInput.GenerateRandomLoot;
			testBoss = ApplicationModel.DevInput.IsTestBoss;
		}

		// If the scene is entered without the menu having initialised, settings, language, the
		// saved user and the services are loaded here so later code can rely on them.
		if(!MenuScreenController.isInitialized) {
			ApplicationModel.Settings.Load();
			I18N.Instance.SetLanguage(ApplicationModel.Settings.Language);

			ApplicationModel.UserInfo = LoadUserPrefs();
			ItemDropChanceConfig.Init();

			// CardsService is only created when missing, while AchievementsService is
			// re-initialised every time this branch runs.
			if(CardsService.Instance == null) {
				CardsService.Init(ApplicationModel.UserInfo, false);
			}
			AchievementsService.Init(ApplicationModel.UserInfo);
		}

		ItemFactory.Instance.Reset();

		// The shake is anchored at the camera's start position and advanced each LateUpdate.
		ScreenShake = new ScreenShake(Camera.main.gameObject.transform.position);

		// The container is enabled briefly because GetComponentInChildren skips inactive objects
		// by default.
		rampageContainer.SetActive(true);
		rampageText = rampageContainer.GetComponentInChildren<Text>();
		rampageContainer.SetActive(false);

		staticBackground.SetActive(false);

		LongestCombo = 0;

		// Each "text" element's inner text is used as a translation key. If the resource is
		// missing, xmlFile is null and the next lines throw.
		TextAsset xmlFile = Resources.Load<TextAsset>("Config/TauntScene/TauntTextContinueMessages");
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlFile.text);
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("text");
		continueTexts = new List<string>();
		for(int i = 0; i < nodes.Count; i++) {
			continueTexts.Add(I18N.Instance.Get(nodes[i].InnerText));
		}

		DroppedItems = new List<GameObject>();
		DroppedRefills = new List<GameObject>();
		DroppedCards = new List<GameObject>();

		firstBossOverlay.SetActive(true);

		MaxCorpses = DEFAULT_MAX_CORPSES;
		CorpseStayRate = DEFAULT_CORPSE_STAY_RATE;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// The combo display stays hidden until the first kill enables it.
		comboTxt.text = "0X";
		comboTxt.enabled = false;
		comboLabelTxt.enabled = false;
	}

	string level;
	int labelWorld = 1, labelLevel = 1;
	/// <summary>
	/// Rebuilds the user from PlayerPrefs. Missing keys fall back to the PlayerPrefs defaults, so a
	/// fresh install gets user ID 0.
	/// </summary>
	UserInfo LoadUserPrefs() {
		return new UserInfo(PlayerPrefs.GetInt("UserIDV1"), PlayerPrefs.GetString("UserNameV1"),
			UserInfo.LoginMode.GetByString(PlayerPrefs.GetString("LoginMode")), PlayerPrefs.GetString("Alias"), false);
	}

	//create a map with all the available pngs
	void createPNGMap() {
		// Dictionary.Add throws ArgumentException if two sprites in this folder share a name.
		Sprite[] minionPngs = Resources.LoadAll<Sprite>("Minions/characters");

		allMinionPngsMap = new Dictionary<string, Sprite>();

		for(int i = 0; i < minionPngs.Length; i++)
			allMinionPngsMap.Add(minionPngs[i].name, minionPngs[i]);
	}

	// Use this for initialization
	void Start() {
		// The "level<world>-<level>" label used for the analytics start, finish and fail events,
		// for example "level1-1".
		level = "level" + labelWorld + "-" + labelLevel;
		Umeng.GA.StartLevel(level);

		Time.timeScale = 1f;
		// The game stays in TauntScene until the wave or spawn path below switches it to Playing.
		CurrentGamePhase = GamePhase.TauntScene;

		// Screens with an aspect below 0.59 get a larger orthographic size so more of the world
		// fits across. For example, 9:16 is 0.5625 and gets 2.125.
		if(Camera.main.aspect < 0.59) {
			Camera.main.orthographicSize = 2.125f;
		} else {
			Camera.main.orthographicSize = 2f;
		}

		// This must come after the orthographic size is set, because the conversion uses the
		// current camera settings.
		MaximumScreen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		bulletManagerScript = gameObject.GetComponent<BulletManagerScript>();
		// This runs before the test-difficulty flags below change difficulty, so the level seed
		// uses the value set in the inspector or in Awake.
		RegenerateLevels();

		createPNGMap();
		AtlasHolder.Instance.loadAllAtlanten();

		if(testLevelInsane) {
			difficulty = 4;
			BulletManagerScript.Instance.gameDifficulty += 0.45f;
		} else if(testLevelHard) {
			difficulty = 3;
			BulletManagerScript.Instance.gameDifficulty += 0.3f;
		} else if(testLevelMedium) {
			difficulty = 2;
			BulletManagerScript.Instance.gameDifficulty += 0.15f;
		} else if(testLevelEasy) {
			difficulty = 1;
		}

		// Uses the tile design that GenerateNextLevel has just put in levelConfig.
		TileGenerator.Instance.Init(levelConfig.TileDesign);
		staticBackground.SetActive(true);

		// With spawning off, play starts immediately and no waves are ever loaded.
		if(spawnEnemies) {
			HandleLevelStart();
		} else {
			CurrentGamePhase = GamePhase.Playing;
		}

		RefreshHighScoreTxt();

		System.GC.Collect();
		generateRandomStartItems = ApplicationModel.DevInput.GenerateRandomLoot;

		// If a difficulty is given without a room, the earlier levels are pre-generated and their
		// drops are laid out on screen, so play can start further into the run.
		if(ApplicationModel.DevInput.Room != null && ApplicationModel.DevInput.Room.Length > 0) {
			forceLoadMinionFile = Convert.ToInt16(ApplicationModel.DevInput.Room);
			if(ApplicationModel.DevInput.Difficulty != null && ApplicationModel.DevInput.Difficulty.Length > 0) {
				difficulty = Convert.ToInt16(ApplicationModel.DevInput.Difficulty);
			}
			generateRandomStartItems = ApplicationModel.DevInput.GenerateRandomLoot;
			testBoss = ApplicationModel.DevInput.IsTestBoss;
		} else if(ApplicationModel.DevInput.Difficulty != null && ApplicationModel.DevInput.Difficulty.Length > 0) {
			int devDifficulty = Convert.ToInt16(ApplicationModel.DevInput.Difficulty);
			isBossFight = true;
			if(devDifficulty == 2) {
				// For devDifficulty 2, this loops 6 * (2 - 1) = 6 times and sets level 6. With
				// isBossFight already true, StartNextWave then advances to level 7, which raises
				// difficulty and bullet difficulty. For devDifficulty 5, it starts from level 5
				// and moves to 6.
				for(int i = 0; i < 6 * (devDifficulty - 1); i++) {
					levelConfig.GenerateLevelConfig(LevelGenerator.Instance.levels[i], i + 1, devDifficulty - 1, forceLoadMinionFile, godMode, testBoss);
					dropPastItems(i);
				}
				currentLevelNumber = 6;
			}
			if(devDifficulty == 5) {
				for(int i = 0; i < 5; i++) {
					levelConfig.GenerateLevelConfig(LevelGenerator.Instance.levels[i], i + 1, devDifficulty - 1, forceLoadMinionFile, godMode, testBoss);
					dropPastItems(i);
				}
				currentLevelNumber = 5;
			}


			// Passing true forces the next-level overlay even for level 1, room 1.
			StartNextWave(true);
			nextLevelOverlay.gameObject.SetActive(false);
		}

		//Items
		if(generateStartItems) {
			GameObject go = ItemFactory.Instance.GetPassiveItem("p11");
			go.transform.position = Vector2.zero;

			go = ItemFactory.Instance.GetPassiveItem("p12");
			go.transform.position = Vector2.zero;

			go = ItemFactory.Instance.GetPassiveItem("p13");
			go.transform.position = Vector2.zero;

			go = ItemFactory.Instance.GetPassiveItem("p18");
			go.transform.position = Vector2.zero;

			go = ItemFactory.Instance.GetPassiveItem("p16");
			go.transform.position = Vector2.zero;

			GameObject activeItem = ItemFactory.Instance.GetActiveItem("a14");
			activeItem.transform.position = Vector2.zero;
		}

		if(generateRandomStartItems) {
			Vector2 dpos = new Vector3(-1f, 0);
			// The upper bound of Random.Range is exclusive for ints, so this picks from "a1" to
			// "a15".
			int activeRandom = UnityEngine.Random.Range(1, 16);
			GameObject activeItem = ItemFactory.Instance.GetActiveItem("a" + activeRandom);
			activeItem.transform.position = dpos;

			// Shuffling 1 to 28 and taking the first numPassives gives distinct passive IDs.
			// numPassives is 3, 4 or 5, and the items are laid out at y = -1 with x = -1, -0.8,
			// -0.6 and so on.
			List<int> possibleNumbers = new List<int>();
			for(int i = 1; i <= 28; i++) {
				possibleNumbers.Add(i);
			}
			Shuffle(possibleNumbers);

			int numPassives = UnityEngine.Random.Range(3, 6);
			for(int i = 0; i < numPassives; i++) {
				GameObject passiveItem = ItemFactory.Instance.GetPassiveItem("p" + (possibleNumbers[i]));
				dpos.x = -1 + i * .2f;
				dpos.y = -1;
				passiveItem.transform.position = dpos;
			}
		}

		pauseBtn.gameObject.SetActive(true);

		// Both reporters loop for as long as this behaviour runs coroutines.
		StartCoroutine(HandleEnemyKillsAchievement());
		StartCoroutine(HandleEnemyKillStreakAchievement());

		KingOfFrightFood();
		RandomFood();
	}

	//添加食物
	public static string foodName;
	public static string foodName_1;
	public static string foodName_2;
	public static string foodName_3;
	public static string foodName_4;
	public static string foodName_5;
	private void KingOfFrightFood()//获得诸神食物
	{
		// When this start option is bought, p1, p2 and p3 are placed in a row at y = 0, and their
		// object names are stored in the static foodName_3 to foodName_5.
		if(StartGameBuyProps.isFright) {
			//添加食物
			GameObject p1 = ItemFactory.Instance.GetPassiveItem("p1");
			p1.transform.position = new Vector2(-0.7f, 0);

			GameObject p2 = ItemFactory.Instance.GetPassiveItem("p2");
			p2.transform.position = new Vector2(0f, 0);

			GameObject p3 = ItemFactory.Instance.GetPassiveItem("p3");
			p3.transform.position = new Vector2(0.7f, 0);

			foodName_3 = p1.name;
			foodName_4 = p2.name;
			foodName_5 = p3.name;
		}
	}

	//随机获得食物
	private void RandomFood() {
		// Picks one passive from each of the exclusive ranges 4–11, 12–20 and 21–28. They are
		// placed in a row at y = -0.7, and their names are stored in foodName to foodName_2.
		if(StartGameBuyProps.isRandom) {
			int random1 = UnityEngine.Random.Range(4, 12);
			GameObject food1 = ItemFactory.Instance.GetPassiveItem("p" + random1);
			food1.transform.position = new Vector2(-0.7f, -0.7f);

			int random2 = UnityEngine.Random.Range(12, 21);
			GameObject food2 = ItemFactory.Instance.GetPassiveItem("p" + random2);
			food2.transform.position = new Vector2(0f, -0.7f);

			int random3 = UnityEngine.Random.Range(21, 29);
			GameObject food3 = ItemFactory.Instance.GetPassiveItem("p" + random3);
			food3.transform.position = new Vector2(0.7f, -0.7f);

			foodName = food1.name;
			foodName_1 = food2.name;
			foodName_2 = food3.name;
		}
	}

	//物品随机排序
	public void Shuffle<T>(List<T> list) {
		// This is a Fisher–Yates shuffle in place. Each index swaps with a random index from
		// itself to the end, so every order is equally likely, and an empty list is left
		// unchanged.
		for(int i = 0; i < list.Count; i++) {
			T temp = list[i];
			int randomIndex = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[randomIndex];
			list[randomIndex] = temp;
		}
	}

	/// <summary>
	/// Forces a collection every half second, and keeps doing so until the coroutine is stopped or
	/// the object is disabled.
	/// </summary>
	public IEnumerator Cleanup() {
		while(true) {
			yield return new WaitForSeconds(0.5f);
			System.GC.Collect();
		}
	}

	public void RegenerateLevels() {

		if(!overWriteStartLevel) {
			currentLevelNumber = currentRoomNumber = 1;
		}

		if(ApplicationModel.CurrentGameMode == GameMode.DailyRun) {
			// Daily runs take the seed from the hex string ApplicationModel.Seed instead of a
			// random one. int.Parse throws FormatException if that string is not hex.
			seed = int.Parse(ApplicationModel.Seed, System.Globalization.NumberStyles.HexNumber);
			Debug.Log("REGEN LEVELS !");
		} else {
			seed = UnityEngine.Random.Range(1, int.MaxValue);
		}

		if(!writeLevelGenToFile) {
			// Adding difficulty changes the generation between difficulties for the same seed. For
			// example, seed 26 at difficulty 2 generates with 28.
			LevelGenerator.Instance.GenerateLevels(seed + difficulty);
			GenerateNextLevel();
			System.GC.Collect();
		}
	}

	void GenerateNextLevel() {
		// currentLevelNumber is 1-based, while the levels list is 0-based.
		levelConfig.GenerateLevelConfig(LevelGenerator.Instance.levels[currentLevelNumber - 1], currentLevelNumber, difficulty, forceLoadMinionFile, godMode, testBoss);
	}

	void dropPastItems(int levelNo) {
		// Lays out one column of drops per level, starting at x = -1 + 0.3 * levelNo, with each
		// drop 0.3 lower than the last and a 0.6 gap between the boss drops and the wave drops.
		// For example, level index 2 puts its column at x = -0.4 with the first drop at y = 0.7.
		// levelConfig must have just been generated for this same level.
		Vector2 dpos = new Vector2(-1f + levelNo * .3f, 1f);

		Level tmpLevel = LevelGenerator.Instance.levels[levelNo];
		for(int k = 0; k < levelConfig.BossConfig.EnemyConfigs.Count; k++) {
			EnemyConfig config = levelConfig.BossConfig.EnemyConfigs[k];

			if(config.ItemsToDrop.Count > 0) {
				for(int j = 0; j < config.ItemsToDrop.Count; j++) {
					dpos.y -= .3f;
					config.ItemsToDrop[j].transform.position = dpos;
				}
			}
			if(config.RefillsToDrop.Count > 0) {
				for(int j = 0; j < config.RefillsToDrop.Count; j++) {
					dpos.y -= .3f;
					config.RefillsToDrop[j].transform.position = dpos;
				}
			}
		}
		dpos.y -= .6f;
		// Assumes levelConfig.WaveConfigs has at least as many entries as this level has waves.
		for(int j = 0; j < tmpLevel.waves.Count; j++) {
			WaveConfig wConfig = levelConfig.WaveConfigs[j];
			for(int k = 0; k < wConfig.EnemyConfigs.Count; k++) {
				EnemyConfig config = wConfig.EnemyConfigs[k];

				if(config.ItemsToDrop.Count > 0) {
					for(int l = 0; l < config.ItemsToDrop.Count; l++) {
						dpos.y -= .3f;
						config.ItemsToDrop[l].transform.position = dpos;
					}
				}
				if(config.RefillsToDrop.Count > 0) {
					for(int l = 0; l < config.RefillsToDrop.Count; l++) {
						dpos.y -= .3f;
						config.RefillsToDrop[l].transform.position = dpos;
					}
				}
			}
		}
	}
	//for "simulating" a run. rough stuff, just to check for
	//particular seeds if there are unfair generations
	//so, it writes every seed in a file.
	void writeLevelAndDropsToFile(int levelNo) {

		// Reads levelConfig, so it must follow GenerateLevelConfig for the same level. Each drop
		// is written with its ToString.
		Level tmpLevel = LevelGenerator.Instance.levels[levelNo];

		string dropsText = "\nCurrentLevel: " + (levelNo + 1) + "\nbossNo: " + tmpLevel.fileNumber + "\n";
		for(int k = 0; k < levelConfig.BossConfig.EnemyConfigs.Count; k++) {
			EnemyConfig config = levelConfig.BossConfig.EnemyConfigs[k];

			if(config.ItemsToDrop.Count > 0) {
				for(int j = 0; j < config.ItemsToDrop.Count; j++) {
					dropsText += "Drop: " + config.ItemsToDrop[j] + "\n";
				}
			}
			if(config.RefillsToDrop.Count > 0) {
				for(int j = 0; j < config.RefillsToDrop.Count; j++) {
					dropsText += "Drop: " + config.RefillsToDrop[j] + "\n";
				}
			}
		}
		// Appends to ShuffledLevels.txt in the working directory: the boss block first, then one
		// block per wave.
		System.IO.File.AppendAllText("ShuffledLevels.txt", dropsText);

		for(int j = 0; j < tmpLevel.waves.Count; j++) {
			Wave wave = tmpLevel.waves[j];
			WaveConfig wConfig = levelConfig.WaveConfigs[j];
			dropsText = ((j + 1) + " roomNo: " + wave.fileNumber) + "\n";
			for(int k = 0; k < wConfig.EnemyConfigs.Count; k++) {
				EnemyConfig config = wConfig.EnemyConfigs[k];

				if(config.ItemsToDrop.Count > 0) {
					for(int l = 0; l < config.ItemsToDrop.Count; l++) {
						dropsText += "Drop: " + config.ItemsToDrop[l] + "\n";
					}
				}
				if(config.RefillsToDrop.Count > 0) {
					for(int l = 0; l < config.RefillsToDrop.Count; l++) {
						dropsText += "Drop: " + config.RefillsToDrop[l] + "\n";
					}
				}
			}
			System.IO.File.AppendAllText("ShuffledLevels.txt", dropsText);
		}
	}

	public void HandleLevelStart() {
		StartNextWave(false);
	}

	public void StartNextWave(bool isForTesting) {
		// Chooses what comes next: a direct boss test, a move to the next level after a boss, a
		// wrap after the last level, this level's boss once its rooms run out, or the next
		// ordinary room.
		currentSubwave = 1;
		if(forceSubwave > 0) {
			currentSubwave = forceSubwave;
		}
		// The boss test returns early and skips the room reset and all room routing.
		if(testBoss) {
			CurrentGamePhase = GamePhase.Playing;
			isBossFight = true;
			currentLevelNumber = forceLoadMinionFile;
			LoadBossFight();
			return;
		}
		// A finished boss fight moves to the next level. When the level becomes 7, 13 or 18,
		// difficulty goes up by one and bullet difficulty by 0.15; for example, leaving level 6
		// goes from difficulty 1 to 2.
		if(isBossFight) {
			currentLevelNumber++;
			if(currentLevelNumber == 7 || currentLevelNumber == 13 || currentLevelNumber == 18) {
				difficulty++;
				bulletManagerScript.gameDifficulty += 0.15f;
			}

			// Past the last generated level, the run wraps to level 1 with a fresh seed.
			if(currentLevelNumber > LevelGenerator.Instance.levels.Count) {
				currentLevelNumber = 1;
				RegenerateLevels();
			}
			currentRoomNumber = 1;
			isBossFight = false;
			HeroShoot.shoot = GameShooting.Stop;
			Debug.Log("---------------------------------------BOSS结束时调用(下一关时)----------------------------------");
			Umeng.GA.FinishLevel(level);

			// The analytics label counts six levels per world, independent of currentLevelNumber,
			// so the level after "level1-6" is "level2-1".
			labelLevel++;
			if(labelLevel > 6) {
				labelWorld++;
				labelLevel = 1;
			}
			level = "level" + labelWorld + "-" + labelLevel;
			Umeng.GA.StartLevel(level);

			GenerateNextLevel();
		}

		ResetRoomAttributes();

		// This wrap also raises difficulty before regenerating, then starts the wave directly
		// without the overlay.
		if(currentLevelNumber > LevelGenerator.Instance.levels.Count) {
			difficulty++;
			currentLevelNumber = 1;
			RegenerateLevels();
			StartCoroutine(StartWave());
		} else if(currentRoomNumber > LevelGenerator.Instance.levels[currentLevelNumber - 1].waves.Count) {
			isBossFight = true;
			bgMusicHandler.SwitchToBossTracks();
			Invoke("LoadBossFight", 1.0f);
		} else {
			isBossFight = false;
			// Only the very first room of the run, when not testing, starts directly. Every other
			// room goes through the overlay and room change first.
			if(currentLevelNumber != 1 || currentRoomNumber != 1 || isForTesting) {
				ShowNextLevelOverlay();
			} else {
				StartCoroutine(StartWave());
			}
			Debug.Log("BOSS开始进来的下一个显示的BOSS的是something-------------------------------");
			// Hero shooting stays off until StartLevelPlaying turns it back on.
			HeroShoot.shoot = GameShooting.Stop;
		}
	}

	void TeachInNextLevel() {
		// The PlayerPrefs key "level" defaults to 1, so the tips show only until this sets it to
		// another value. After that, the guide tween loops toward half the screen height every 2
		// seconds.
		if(PlayerPrefs.GetInt("level", 1) == 1) {
			this.onceTips.SetActive(true);
			this.guide.SetActive(true);
			if(guide.activeSelf) {
				var position = guide.GetComponent<RectTransform>().position.y;//获取原本的位置
				iTween.MoveTo(guide, iTween.Hash("y", (Screen.height / 2), "time", 2.0f, "loopType", "loop"));
			}
			PlayerPrefs.SetInt("level", 20);
		}
	}
	void ShowNextLevelOverlay() {
		
		TeachInNextLevel();

		nextLevelOverlay.gameObject.SetActive(true);
		// The overlay is parented to the active tile container at its origin, so it scrolls out
		// along with that room.
		nextLevelOverlay.transform.SetParent(TileGenerator.Instance.GetActiveContainer());
		nextLevelOverlay.transform.localPosition = new Vector2(0, 0);

		StartCoroutine(LoadNextRoom());
	}

	public void StartMoveRooms(bool bossIntro) {
		// Unlooted drops still parented to the container about to slide in are removed before it
		// comes into view.
		ClearItemsFromInActive();

		// On the first room of any level after the first, the boss is introduced once. The phase
		// check keeps the introduction from repeating.
		if(currentLevelNumber > 1 && currentRoomNumber == 1 && CurrentGamePhase != GamePhase.PreTauntScene) {
			CurrentGamePhase = GamePhase.PreTauntScene;
			MinionSpawner.Instance.IntroduceBoss(levelConfig.BossConfig);
		}

		IsRoomMoving = true;

		// Both containers tween for 3 seconds, linear for a boss intro and easeInOutExpo
		// otherwise. Only the second tween calls RoomMoveComplete when it finishes.
		iTween.MoveTo(TileGenerator.Instance.GetInactiveContainer().gameObject, iTween.Hash("position", Vector3.zero, "time", 3f, "easetype", (bossIntro ? iTween.EaseType.linear : iTween.EaseType.easeInOutExpo)));
		iTween.MoveTo(TileGenerator.Instance.GetActiveContainer().gameObject, iTween.Hash("position", TileGenerator.Instance.WaitPositionBottom, "time", 3f, "oncompletetarget", gameObject, "oncomplete", "RoomMoveComplete", "easetype", (bossIntro ? iTween.EaseType.linear : iTween.EaseType.easeInOutExpo)));
	}

	public IEnumerator LoadNextRoom() {
		// Waits one frame, then builds the next room from the current levelConfig.TileDesign.
		yield return null;
		TileGenerator.Instance.PrepareChangeRoom(levelConfig.TileDesign);
		staticBackground.SetActive(true);
	}

	/// <summary>
	/// Called by iTween by name when the room scroll ends. The next wave starts only in the Playing
	/// phase, so an intro or taunt phase holds the wave back.
	/// </summary>
	public void RoomMoveComplete() {
		IsRoomMoving = false;
		IsPostBossPhase = false;
		nextLevelOverlay.gameObject.SetActive(false);
		TileGenerator.Instance.ResetInactiveBackground();
		//携程
		StartCoroutine(ClearDeadEnemies());

		if(CurrentGamePhase == GamePhase.Playing) {
			StartCoroutine(StartWave());
		}
	}
	//清除掉落物
	void ClearItemsFromInActive() {
		Item item;
		// Iterates backwards so that Remove does not shift the indexes still to be visited.
		// Entries whose object is already destroyed are removed without another Destroy, and
		// looted items are kept.
		for(int i = DroppedItems.Count - 1; i >= 0; i--) {
			if(DroppedItems[i]) {
				item = DroppedItems[i].GetComponent<Item>();
				if(item && DroppedItems[i].transform.parent == TileGenerator.Instance.GetInactiveContainer() && !item.IsLooted) {
					if(DroppedItems[i] && DroppedItems[i].GetComponent<Item>() != null) {
						DroppedItems[i].GetComponent<Item>().Clear();
					}
					Destroy(DroppedItems[i]);
					DroppedItems.Remove(DroppedItems[i]);
				}
			} else {
				DroppedItems.Remove(DroppedItems[i]);
			}
		}
		for(int i = DroppedRefills.Count - 1; i >= 0; i--) {
			if(DroppedRefills[i]) {
				if(DroppedRefills[i].transform.parent == TileGenerator.Instance.GetInactiveContainer()) {
					Destroy(DroppedRefills[i]);
					DroppedRefills.Remove(DroppedRefills[i]);
				}
			} else {
				DroppedRefills.Remove(DroppedRefills[i]);
			}
		}
		for(int i = DroppedCards.Count - 1; i >= 0; i--) {
			if(DroppedCards[i]) {
				if(DroppedCards[i].transform.parent == TileGenerator.Instance.GetInactiveContainer()) {
					Destroy(DroppedCards[i]);
					DroppedCards.Remove(DroppedCards[i]);
				}
			} else {
				DroppedCards.Remove(DroppedCards[i]);
			}
		}
	}

	public IEnumerator ClearItems() {
		// After one frame, destroys every unlooted item and every refill and card, whatever
		// container it is in.
		yield return null;
		for(int i = DroppedItems.Count - 1; i >= 0; i--) {
			Item item = DroppedItems[i].GetComponent<Item>();
			if(item && !item.IsLooted) {
				if(DroppedItems[i] && DroppedItems[i].GetComponent<Item>() != null) {
					DroppedItems[i].GetComponent<Item>().Clear();
				}
				Destroy(DroppedItems[i]);
				DroppedItems.Remove(DroppedItems[i]);
			}
		}
		for(int i = DroppedRefills.Count - 1; i >= 0; i--) {
			Destroy(DroppedRefills[i]);
			DroppedRefills.Remove(DroppedRefills[i]);
		}
		for(int i = DroppedCards.Count - 1; i >= 0; i--) {
			Destroy(DroppedCards[i]);
			DroppedCards.Remove(DroppedCards[i]);
		}
	}

	IEnumerator ClearDeadEnemies() {
		// Dead enemies are recycled one frame later, and the list is cleared afterwards so no
		// entry is recycled twice.
		yield return null;
		for(int i = 0; i < DeadEnemies.Count; i++) {
			DeadEnemies[i].gameObject.Recycle();
		}
		DeadEnemies.Clear();
	}

	#endregion

	/**
	 * Boss Section
	 */

	void LoadBossFight() {
		isBossFight = true;
		Debug.Log(" -- im load boss Fight");
		// Spawns the current subwave of the boss config. enemiesToKill counts every enemy in that
		// config, so the boss room ends only when all of them across all subwaves are dead.
		enemiesToKill4NextWave = MinionSpawner.Instance.SpawnMinions(levelConfig.BossConfig, currentSubwave, difficulty);
		enemiesToKill = levelConfig.BossConfig.EnemyConfigs.Count;
	}

	/**
	 * Wave Start
	 */

	public void StartLevelPlaying() {
		// Turns back on the hero shooting that StartNextWave turned off.
		CurrentGamePhase = GamePhase.Playing;
		HeroShoot.shoot = GameShooting.Start;
		StaticData.isQuik = true;
	}

	EnemyController GetBossEnemy() {
		// Returns the first alive enemy whose sprite changer marks it as the boss, or null when
		// there is none.
		for(int i = 0; i < AliveEnemies.Count; i++) {
			if(AliveEnemies[i].minionSpriteChanger.IsBoss) {
				return AliveEnemies[i];
			}
		}
		return null;
	}

	void DisableAllEnemies(bool enable) {
		for(int i = 0; i < AliveEnemies.Count; i++) {
			AliveEnemies[i].gameObject.SetActive(enable);
		}
	}

	void makeBossIntroduction() {
		Debug.Log("makeBossIntro");

		// Used only for the very first room: it shows the boss with a "<name>?" speech bubble from
		// the first boss enemy config, then scrolls in the room with linear easing. The boss
		// config must have at least one enemy.
		CurrentGamePhase = GamePhase.PreTauntScene;
		MinionSpawner.Instance.IntroduceBoss(levelConfig.BossConfig);
		HeroController.Instance.ShowSpeechBubble(levelConfig.BossConfig.EnemyConfigs[0].displayName + "?", 0, 3, false);
		StartCoroutine(LoadNextRoom());
		StartMoveRooms(true);
	}

	IEnumerator StartWave() {
		// Waits one frame. Forcing a file number changes the generated wave itself, so the change
		// stays in place for later visits.
		yield return null;
		Wave currentWave = LevelGenerator.Instance.levels[currentLevelNumber - 1].waves[currentRoomNumber - 1];

		//handle forceLoad
		if(forceLoadMinionFile > 0) {
			currentWave.fileNumber = forceLoadMinionFile;
		}
		Debug.Log("n: " + currentWave.fileNumber);
		if(currentRoomNumber == 1 && currentLevelNumber == 1 && forceLoadMinionFile == 0) {
			makeBossIntroduction();
		} else {
			StartWaveAfterBossIntroduction();
			CurrentGamePhase = GamePhase.Playing;
		}
	}

	public void StartTauntScene() {
		// Restores normal time, sets the taunt text from the boss name, then moves to
		// PostTauntScene 0.5 seconds later. GetBossConfig must find a boss here, or
		// bossConfig.name throws.
		Time.timeScale = 1f;
		CurrentGamePhase = GamePhase.TauntScene;
		ScreenShake.Stop();

		EnemyConfig bossConfig = GetBossConfig();
		TauntSceneUtil.Instance.SetTauntSceneText(bossConfig.name);
		int bossIndex = currentLevelNumber % 6;
		if(bossIndex == 0) {
			bossIndex = 6;
		}
		handleTauntSceneText();
	}

	void handleTauntSceneText() {
		Invoke("setPostTauntScene", .5f);
	}

	void setPostTauntScene() {
		CurrentGamePhase = GamePhase.PostTauntScene;
	}

	public void StartWaveAfterBossIntroduction() {
		// Uses the wave config for the current 1-based room number. enemiesToKill covers every
		// subwave of that room.
		enemiesToKill4NextWave = MinionSpawner.Instance.SpawnMinions(levelConfig.WaveConfigs[currentRoomNumber - 1], currentSubwave, difficulty);
		enemiesToKill = levelConfig.WaveConfigs[currentRoomNumber - 1].EnemyConfigs.Count;

		StartLevelPlaying();

		System.GC.Collect();
	}

	public void HandleNextTauntSceneText() {
		handleTauntSceneText();
	}

	EnemyConfig GetBossConfig() {
		// Returns the first enemy config flagged IsBoss, or null if there is none.
		for(int i = 0; i < levelConfig.BossConfig.EnemyConfigs.Count; i++) {
			if(levelConfig.BossConfig.EnemyConfigs[i].IsBoss) {
				return levelConfig.BossConfig.EnemyConfigs[i];
			}
		}
		return null;
	}

	public void RefreshHighScoreTxt() {
		// For example, an addScore of 1 and a total of 10500 with the score option bought give
		// (int)(10500 * 1.3) = 13650. That displays as "00013650" and sets gold to 13650 / 2400 =
		// 5 by integer division.
		if(StartGameBuyProps.isScore) {
			score = (int)(StaticData.addScore * GetTotalScore() * 1.3f);
		} else {
			score = (int)(StaticData.addScore * GetTotalScore());
		}
		gold = score / 2400;
		highScoreTxt.text = score.ToString("D8");
	}

	IEnumerator delayedWaveSpawner() {
		// After one second, spawns the now-current subwave from the boss config or from the
		// current room's config.
		yield return new WaitForSeconds(1f);
		enemiesToKill4NextWave = MinionSpawner.Instance.SpawnMinions(isBossFight ? levelConfig.BossConfig : levelConfig.WaveConfigs[currentRoomNumber - 1], currentSubwave, difficulty);
	}

	public void EnemyGotKilled(EnemyController enemy, bool addToList) {
		// Only enemies tagged for the next subwave count down. For example, if SpawnMinions
		// returned 3 at subwave 1, the third kill of an enemy tagged 2 moves to subwave 2 and
		// spawns it one second later.
		if(enemy.enemyConfig.count4Subwave == currentSubwave + 1) {
			enemiesToKill4NextWave--;
			if(enemiesToKill4NextWave == 0) {
				currentSubwave++;
				StartCoroutine(delayedWaveSpawner());
			}
		}

		EnemiesKilled++;
		TotalEnemiesKilled++;

		HeroController.Instance.EnemyGotKilled(enemy);

		if(enemy.IsBoss) {
			LogBossKillWithFlurry(enemy.enemyConfig.name);
			BossesKilled++;
		} else {
			MinionsKilled++;
		}

		CurrentCombo++;

		if(CurrentCombo > LongestCombo) {
			LongestCombo = CurrentCombo;
		}

		comboLabelTxt.enabled = true;
		comboTxt.enabled = true;
		comboTxt.text = CurrentCombo + "X";

		if(enemy.IsBoss) {
			StartCoroutine(HandleBossKillAchievement(enemy.enemyConfig.name));

			// A boss killed on a level divisible by 6 reports the final-boss count as level / 6;
			// for example, level 12 reports 2.
			if(currentLevelNumber % 6 == 0) {
				StartCoroutine(HandleItemFinalBossAchievement(Mathf.FloorToInt(currentLevelNumber / 6f)));
			}
			if(enemy.enemyConfig.name == "CameoBoss") {
				StartCoroutine(HandleKilledPridalix());
			}
		}

		AliveEnemies.Remove(enemy);
		// Callers pass false when they recycle the enemy themselves, as the final boss outro does.
		if(addToList) {
			DeadEnemies.Add(enemy);
		}

		// Exact equality means the room-clear path fires once per room. HandleNextRoom runs one
		// second later, and a boss room also switches the music back and marks the post-boss
		// phase.
		if(EnemiesKilled == enemiesToKill) {
			if(isBossFight) {
				bgMusicHandler.SwitchToRoomTracks();
				IsPostBossPhase = true;
			}
			Invoke("HandleNextRoom", 1f);
		}

		// Every 100th kill of the run shows the RAMPAGE text, for example "RAMPAGE" and then " 200
		// KILLS", unless a text is already on screen.
		if(TotalEnemiesKilled % pointsPerMinion == 0) {
			DisplayActionText("RAMPAGE" + Environment.NewLine + " " + TotalEnemiesKilled + " KILLS");
		}
		RefreshHighScoreTxt();
	}

	void LogBossKillWithFlurry(string bossName) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Boss Name", bossName);
	}

	void LogHeroDeathWithFlurry() {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		EnemyConfig bossConfig = GetBossConfig();
		if(bossConfig != null) {
			parameters.Add("Boss Name", bossConfig.name);
		}
		parameters.Add("Difficulty", difficulty.ToString());
	}

	IEnumerator HandleEnemyKillsAchievement() {
		// Reports the total kills every 15 seconds. In Manual login mode the coroutine ends at
		// once without reporting.
		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			while(true) {
				yield return new WaitForSeconds(15f);
				AchievementsService.Instance.ReportKills(MinionsKilled + BossesKilled);
			}
		}
	}

	IEnumerator HandleEnemyKillStreakAchievement() {

		// Reports the longest combo every 10 seconds, except in Manual login mode.
		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			while(true) {
				yield return new WaitForSeconds(10f);
				AchievementsService.Instance.ReportKillStreak(LongestCombo);
			}
		}
	}

	IEnumerator HandleKilledPridalix() {
		// Each of these one-shot reporters waits one frame, then reports only when the login mode
		// is not Manual.
		yield return null;

		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			AchievementsService.Instance.ReportPridalixKill();
		}
	}

	IEnumerator HandleSawPridalix() {
		yield return null;

		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			AchievementsService.Instance.ReportSawPridalix();
		}
	}

	public IEnumerator HandleCardFoundAchievement(string cardID) {
		yield return null;

		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			AchievementsService.Instance.ReportCardFound(cardID);
		}
	}

	public IEnumerator HandleItemPickUpAchievement(string itemID) {
		yield return null;

		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			AchievementsService.Instance.ReportItemPickUp(itemID);
		}
	}

	public IEnumerator HandleItemFinalBossAchievement(int kills) {
		yield return null;

		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			AchievementsService.Instance.ReportFinalBossKills(kills, ApplicationModel.CurrentGameMode);
		}
	}

	public IEnumerator HandleBossKillAchievement(string bossID) {
		yield return null;

		if(ApplicationModel.UserInfo.Mode != UserInfo.LoginMode.Manual) {
			AchievementsService.Instance.ReportBossKill(bossID);
		}
	}

	public void DisplayActionText(string text) {
		// New text is dropped while the container is still active, so only one action text shows
		// at a time.
		if(!rampageContainer.activeSelf) {
			rampageText.text = text;
			rampageContainer.SetActive(true);
		}
	}

	public void HeroGotKilled() {
		LogHeroDeathWithFlurry();
		CurrentGamePhase = GamePhase.DeathScene;
		bgMusicHandler.SwitchToGameOver();
	}

	public void HeroRessurects() {
		bgMusicHandler.SwitchToRessurect();
	}

	public void HeroRessurected() {
		bgMusicHandler.SwitchBackFromRessurect();
	}

	void HandleNextRoom() {
		// Invoked by name one second after a room is cleared. StartNextWave then sends play to the
		// boss if this room number is past the level's wave count.
		currentRoomNumber++;
		StartNextWave(false);
	}

	void ResetRoomAttributes() {
		EnemiesKilled = 0;
	}

	public void SpawnItem() {
		// Dev spawner: the exact codes "shotModifier", "h", "hh", "hc" and "s" are checked first,
		// then the prefixes "a", "c" and "p". A card ID drops its leading "c", so "c12" asks for
		// card "12". Text that matches none of these spawns nothing.
		string itemId = itemIdInput.text;

		if(itemId.Equals("shotModifier")) {
			GameObject shotModifier = ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel);
			shotModifier.transform.position = Vector2.zero;
			shotModifier.transform.rotation = Quaternion.identity;
		}
		//heart
		else if(itemId == "h") {
			GameObject heart = ItemFactory.Instance.GetHeart();
			heart.transform.position = Vector2.zero;
			heart.transform.rotation = Quaternion.identity;
		}
		//half heart
		else if(itemId == "hh") {
			GameObject halfHeart = ItemFactory.Instance.GetHalfHeart();
			halfHeart.transform.position = Vector2.zero;
			halfHeart.transform.rotation = Quaternion.identity;
		}
		//heart container
		else if(itemId == "hc") {
			GameObject heartContainer = ItemFactory.Instance.GetHeartContainer();
			heartContainer.transform.position = Vector2.zero;
			heartContainer.transform.rotation = Quaternion.identity;
		}
		//shield
		else if(itemId == "s") {
			GameObject shield = ItemFactory.Instance.GetShield();
			shield.transform.position = Vector2.zero;
			shield.transform.rotation = Quaternion.identity;
		}
		//active item
		else if(itemId.StartsWith("a")) {
			GameObject activeItem = ItemFactory.Instance.GetActiveItem(itemId);

			if(activeItem != null) {
				activeItem.transform.position = Vector2.zero;
				activeItem.transform.rotation = Quaternion.identity;
			}
		}
		//card
		else if(itemId.StartsWith("c")) {
			GameObject card = CardsService.Instance.GetDroppableCard(itemId.Substring(1));

			if(card != null) {
				card.transform.position = Vector2.zero;
				card.transform.rotation = Quaternion.identity;
			}
		}
		//passive item
		else if(itemId.StartsWith("p")) {
			GameObject passiveItem = ItemFactory.Instance.GetPassiveItem(itemId);

			if(passiveItem != null) {
				passiveItem.transform.position = Vector2.zero;
				passiveItem.transform.rotation = Quaternion.identity;
			}
		}
	}

	void Update() {
		// Reports the level failure once per death and clears the flag, so the event is not
		// repeated every frame.
		if(HeroDie.heroIsDead) {
			level = "level" + labelWorld + "-" + labelLevel;
			Umeng.GA.FailLevel(level);
			HeroDie.heroIsDead = false;
		}

		// Forces a garbage collection every 20th frame.
		if(Time.frameCount % 20 == 0) {
			System.GC.Collect();
		}
	}

	void LateUpdate() {
		// Runs in LateUpdate so the shake is applied after every Update of the frame.
		ScreenShake.Refresh();

	}

	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus && !HeroController.Instance.HeroHealth.IsDead) {
		}
	}

	#region PauseUI

	void StartPrePausePhase() {
		pauseBtn.gameObject.SetActive(false);

		isPrePausePhase = true;

		// Ramps timeScale from 1 to 0 over 0.1 seconds. ignoretimescale keeps the tween running as
		// timeScale falls, and OnPrePauseComplete then enters the Pause phase.
		iTween.ValueTo(gameObject, iTween.Hash("name", "prePause", "time", .1f, "from", 1f, "to", 0f, "onupdate", "TimeScaleUpdate", "oncomplete", "OnPrePauseComplete", "ignoretimescale", true, "easetype", iTween.EaseType.linear));
	}

	void TimeScaleUpdate(float value) {
		Time.timeScale = value;
	}

	void OnPrePauseComplete() {
		CurrentGamePhase = GamePhase.Pause;
		Time.timeScale = 0f;
		pauseOverlay.SetActive(true);
		ScreenShake.Stop();
	}

	void StartPostPausePhase() {
		// Ramps timeScale back from 0 to 1 over 1 second, reusing the tween name "prePause".
		// OnPostPauseComplete ends the post-pause phase.
		iTween.ValueTo(gameObject, iTween.Hash("name", "prePause", "time", 1f, "from", 0f, "to", 1f, "onupdate", "TimeScaleUpdate", "oncomplete", "OnPostPauseComplete", "ignoretimescale", true, "easetype", iTween.EaseType.linear));
		HeroController.Instance.DoubleTapTimeD = 0f; //双击的间隔是0
	}

	void OnPostPauseComplete() {
		Time.timeScale = 1f;
		isPostPausePhase = false;
	}

	public void OnPauseBtnClicked() {
		// The button is ignored while the hero is dead or a room is scrolling. Otherwise it shows
		// an ad and then starts the pause ramp.
		if(!HeroController.Instance.HeroHealth.IsDead && !IsRoomMoving) {
			AndroidManager.GetInstance().ShowAD();
			StartPrePausePhase();
		}
	}

	public void ExitBtnClicked() {
		// Normal runs store the score locally; every other mode submits it online.
		StaticData.isQuik = true;
		if(ApplicationModel.CurrentGameMode == GameMode.NormalRun) {
			StartCoroutine(QuitNormalRun());
		} else {
			QuitDailyRun();
		}
	}

	bool IsPauseBtnShowable() {
		// The button may show only while playing, with Fire1 not held and no pause transition in
		// progress.
		return CurrentGamePhase == GamePhase.Playing && !Input.GetButton("Fire1") && !isPostPausePhase && !isPrePausePhase;
	}

	public void ResumeBtnClicked() {
		StartPostPausePhase();
		pauseOverlay.SetActive(false);
		// Gameplay resumes at once, while timeScale is still ramping up. isPostPausePhase stays
		// true until that ramp finishes.
		CurrentGamePhase = GamePhase.Playing;
		isPrePausePhase = false;
		isPostPausePhase = true;

		currentInactiveTime = 0f;
		HeroController.Instance.ResetMovement();
		pauseBtn.gameObject.SetActive(true);
	}

	#endregion

	#region QUIT

	void QuitDailyRun() {
		// Loads scene 0 right after starting the submission. The callback only shows an error
		// dialog when the submission fails.
		HighScoreService.Instance.AddScore(ApplicationModel.UserInfo.UserID, GetTotalScore(), QuitDailyRunCallback);
		Application.LoadLevelAsync(0);
	}

	public void QuitDailyRunCallback(bool success) {
		if(!success) {
			DialogManager.Instance.ShowSubmitDialog(I18N.Instance.Get("error.title"), I18N.Instance.Get("error.no_inet_connection"), (bool result) => {
				//callback only for error display
			});
		}
	}

	IEnumerator QuitNormalRun() {
		// The flag makes repeated exits store the local score only once.
		if(!IsScoreSubmitted) {
			IsScoreSubmitted = true;
			HighScoreService.Instance.AddLocalScore(GetTotalScore());
		}
		Application.LoadLevelAsync(0);
		yield return null;
	}

	#endregion

	#region UTIL

	private bool IsBgOutOfScreen(Transform bg, Renderer bgRenderer) {
		// True once the top edge is below the screen bottom. For example, with MaximumScreen.y at
		// 2, a height of 4 and a y of -4.5: -4.5 + 2 = -2.5, which is below -2.
		if(bg.position.y + bgRenderer.bounds.size.y / 2f < -MaximumScreen.y) {
			return true;
		} else {
			return false;
		}
	}

	public GameObject GetEnemyPrefabByName(string name) {
		// A linear search by prefab name that returns null when nothing matches.
		for(int i = 0; i < enemyPrefabs.Length; i++) {
			if(enemyPrefabs[i].name == name) {
				return enemyPrefabs[i];
			}
		}
		return null;
	}

	public void DisplayUnicornBubble(string text, float duration) {
		// A call made while the bubble is already shown is ignored. Without a positive duration,
		// the bubble stays until HideUnicornBubble() is called.
		if(!unicornBubbleContainer.activeSelf) {

			unicornBubbleContainer.SetActive(true);

			unicornBubbleAnim.SetTrigger("show");

			float screenMargin = unicornBubbleContainer.GetComponent<RectTransform>().rect.size.x * 0.66f;//screenMargin to holder/chuck

			float bubbleSidesWidthAll = 30f;//no dependency
			float bubbleSidesHeightAll = 30f;//no dependency
			float charWidth = 9f;
			float lineHeight = 15f;
			//text length depending.
			int charsPerLine = 30; //3 chars leftover space
			// Sizing at 30 characters per line: 45 characters give 2 lines, a width of 30 * 9 + 30
			// = 300 and a height of 2 * 15 + 30 = 60. 10 characters give a width of 10 * 9 + 30 =
			// 120 and a height of 45. The width never exceeds 66% of the container width.
			int lineCount = Mathf.CeilToInt((float)text.Length / (float)charsPerLine);

			float width = 0f;
			if(lineCount > 1) {
				width = charsPerLine * charWidth + bubbleSidesWidthAll;
			} else {
				width = (text.Length * charWidth) + bubbleSidesWidthAll;
			}
			//can't be wider than screen
			if(width > screenMargin) {
				width = screenMargin;
			}

			unicornBubble.GetComponent<RectTransform>().sizeDelta = new Vector2(width,
				lineCount * lineHeight + bubbleSidesHeightAll);

			if(duration > 0) {
				StartCoroutine(HideUnicornBubble(duration));
			}
		}
	}

	IEnumerator HideUnicornBubble(float duration) {
		// Waits in scaled time, so a pause delays the hide.
		yield return new WaitForSeconds(duration);
		unicornBubbleAnim.SetTrigger("hide");
	}

	public void HideUnicornBubble() {
		if(unicornBubbleContainer.activeSelf) {
			unicornBubbleAnim.SetTrigger("hide");
		}
	}

	public void StartFinalBossOutro(EnemyController enemy) {

		bgMusicHandler.SwitchToAfterChuckFight();

		CurrentGamePhase = GamePhase.FinalBossOutro;

		HeroController.Instance.IsIndestructable = true;

		if(HeroController.Instance.LootedActiveItem != null && HeroController.Instance.LootedActiveItem is TimedItem) {
			((TimedItem)HeroController.Instance.LootedActiveItem).StopItem();
		}

		iTween.MoveTo(HeroController.Instance.gameObject, iTween.Hash("time", .5f, "position", new Vector3(.5f, -1f, 0), "easetype", iTween.EaseType.linear));
		iTween.MoveTo(enemy.gameObject, iTween.Hash("time", .5f, "position", new Vector3(-.5f, .5f, 0), "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "CharactersMoveComplete"));

		StartCoroutine(HandleFinalBossOutroConversation(enemy));
	}

	IEnumerator HandleFinalBossOutroConversation(EnemyController enemy) {
		// Timeline: 1.5 s, then the alien line; 3.5 s, then the death animation; 1 s, then the
		// light beam; 0.3 s, then the bubble shows and hides; 2 s, then the kill is counted; 2 s,
		// then the overlay is removed. Phase returns to Playing before EnemyGotKilled, so the
		// normal room-clear flow follows.
		yield return new WaitForSeconds(1.5F);

		enemy.ShowSpeechBubble(I18N.Instance.Get("game_finished_alien.1"));
		yield return new WaitForSeconds(3.5f);

		enemy.HideSpeechBubble();
		enemy.EnemyAnimator.SetDie();
		enemy.shadowGO.SetActive(false);
		yield return new WaitForSeconds(1f);

		GameObject lightbeamOverlayGO = Instantiate(lightbeamOverlayPrefab);

		yield return new WaitForSeconds(0.3f);

		unicornBubbleContainer.SetActive(true);
		unicornBubbleAnim.SetTrigger("show");

		HeroController.Instance.HideSpeechBubble();
		unicornBubbleAnim.SetTrigger("hide"); lightbeamOverlayGO.GetComponent<Animator>().SetTrigger("hide");

		yield return new WaitForSeconds(2f);

		CurrentGamePhase = GamePhase.Playing;

		// Passes false because the enemy is recycled on the next line instead of waiting in
		// DeadEnemies.
		EnemyGotKilled(enemy, false);
		enemy.Recycle();

		HeroController.Instance.IsIndestructable = false;

		unicornBubbleContainer.SetActive(false);

		yield return new WaitForSeconds(2f);

		Destroy(lightbeamOverlayGO);

		bgMusicHandler.SwitchToNextLevelAfterChuckFight();
	}

	IEnumerator EnterText(string text, Text field) {
		// Typewriter effect at 0.04 s per character, so a 25-character text takes about a second.
		// It uses scaled time, so it freezes while the game is paused.
		field.text = string.Empty;

		for(int i = 0; i < text.Length; i++) {
			field.text += text[i];
			yield return new WaitForSeconds(0.04f);
		}
	}

	#endregion

	#region TEST
	public void OnCameraZoom(float value) {
		Camera.main.orthographicSize = value;
	}

	#endregion

	#region Static members
	public static bool IsOutOfScreen(Vector3 position) {
		// True if the position is beyond any of the four edges set by MaximumScreen.
		if(IsLeftOutOfScreen(position) || IsRightOutOfScreen(position) || IsTopOutOfScreen(position) || IsBottomOutOfScreen(position)) {
			return true;
		}
		return false;
	}

	public static bool IsLeftOutOfScreen(Vector3 position) {
		return position.x < -MaximumScreen.x;
	}

	public static bool IsRightOutOfScreen(Vector3 position) {
		return position.x > MaximumScreen.x;
	}

	public static bool IsTopOutOfScreen(Vector3 position) {
		return position.y > MaximumScreen.y;
	}

	public static bool IsBottomOutOfScreen(Vector3 position) {
		return position.y < -MaximumScreen.y;
	}
	#endregion

	#region SCORE_CALCULATION

	public int GetTotalScore() {
		// Raw score without the multiplier that RefreshHighScoreTxt applies. Both quit paths
		// submit this value.
		return GetMinionsScore() + GetBossScore() + GetPassiveScore() + GetActiveScore() + GetBonusScore();
	}

	public int GetMinionsScore() {
		return MinionsKilled * pointsPerMinion;
	}

	public int GetBossScore() {
		return BossesKilled * pointsPerBoss;
	}

	public int GetPassiveScore() {
		return PassiveCollected * pointsPerPassive;
	}

	public int GetActiveScore() {
		return ActiveCollected * pointsPerActive;
	}

	public int GetBonusScore() {
		// For example, a longest combo of 12 adds 12 * 50 = 600.
		return LongestCombo * bonusMultiplier;
	}

	#endregion

}
