/*
 * Drives the main menu scene: on the first load it runs one-time setup and login, and on later
 * loads it runs a health check. It then slides the home, start-game, high-score, cards, settings,
 * credits, info and action panels in and out with iTween, runs the daily and VIP gift popups, and
 * finally loads build scene 1 for a normal or daily run. Each Show/Hide call places the target
 * panel one screen away and tweens the visible panels by one screen. A completion method, named as
 * a string, then deactivates the panel left behind and sets the matching *Active flag. High scores
 * are paged into a table, with page, row counter and moreDataAvailable shared by the loader
 * coroutine, its callback and the scroll handler. Settings round-trip through
 * ApplicationModel.Settings, and daily-gift progress lives in the PlayerPrefs keys everyDay and
 * dayTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Overrides InitStaticI18N with an empty body; menu texts are refreshed explicitly by RefreshI18N
/// after a language change.
/// </summary>
public class MenuScreenController : SceneController
{
    [Header("Home")]
    public IconButton startGameBtn;
    public TextI18N startGameBtnTxt;
    public IconButton highScoreBtn;
    public Text highScoreBtnTxt;
    public IconButton showAchievementsBtn;
    public IconButton showCardsBtn;
    public RectTransform unicornSpeechBubble;
    public Text unicornSpeechBubbleTxt;

    [Header("Start Game")]
    public TextI18N startGameHeaderTxt;
    public IconButton startNormalGameBtn;
    public TextI18N startNormalGameBtnTxt;
    public IconButton startDailyGameBtn;
    public TextI18N startDailyGameBtnTxt;
    public TextI18N startNormalGameDescTxt;
    public TextI18N startDailyGameDescTxt;
    public Animator startDailyGameBtnAnim;
    public Sprite startDailyGameBtnDoneSprite;
    public Image startDailyGameBtnImage;

    [Header("Highscore Game")]
    public TextI18N highscoreHeaderTxt;
    public TextI18N globalBtnTxt;
    public TextI18N dailyBtnTxt;
    public TextI18N localBtnTxt;
    /// <summary>
    /// Index into languageList for the language shown in settings; it is set when the settings
    /// panel opens, moved by the next/previous buttons, and read by SaveSettings.
    /// </summary>
    private int currentLanguageIndex;
    /// <summary>
    /// Index into friendsOptionsList: 0 selects the friends filter, 1 the all filter.
    /// </summary>
    private int currenthighScoreTopOptionIndex;

    [Header("Settings")]
    public TextI18N settingsHeaderTxt;
    public TextI18N settingsVolumeTxt;
    public TextI18N settingsMusicTxt;
    public TextI18N settingsSFXTxt;
    public TextI18N settingsControlsTxt;
    public TextI18N settingsControlsAbsoluteTxt;
    public TextI18N settingsControlsRelativeTxt;
    public TextI18N settingsVibrateTxt;
    public TextI18N settingsVibrateOnTxt;
    public TextI18N settingsVibrateOffTxt;
    public TextI18N settingsLanguageTxt;
    public AudioMixerGroup musicMixerGroup;
    public AudioMixerGroup sfxMixerGroup;
    public TextI18N moreGamesBtnTxt;
    public TextI18N settingsGooglePlaySignInOutTxt;

    [Header("Credits")]
    public TextI18N creditsHeaderTxt;
    public TextI18N creditsBtnTxt;
    public Text namesTxt;

    [Header("Container")]
    public GameObject homeContainer;
    public GameObject highscoreContainer;
    public GameObject startGameContainer;
    public GameObject cardsContainer;
    public GameObject settingsContainer;
    public GameObject creditsContainer;
    public GameObject nameChangeContainer;
    public GameObject levelLoadingContainer;
    public GameObject generalActivityIndicator;
    public GameObject infoContainer;
    public GameObject actionContainer;
    public GameObject vipGiftContainer;
    public GameObject everyDayGiftContainer;

    [Header("Moving Panels")]
    public RectTransform homePanel;
    public RectTransform highscorePanel;
    public RectTransform startGamePanel;
    public RectTransform cardsPanel;
    public RectTransform settingsPanel;
    public RectTransform creditsPanel;
    public RectTransform infoPanel;
    public RectTransform actionPanel;
    public RectTransform vipGiftPanel;
    public GameObject everyDayGiftPanel;

    [Header("Name Change")]
    public bool deleteUserName;
    public InputField nameInput;
    public GameObject nameChangeActivity;

    [Header("HighScore")]
    public GameObject highScoreRowPrefab;
    public GameObject highScoreTableContainer;
    public GameObject highScoreActivity;
    public ScrollRect highScoreScrollRect;
    /// <summary>
    /// When set, Awake deletes the local cards file through CardsService on every awake of this
    /// scene.
    /// </summary>
    public bool deleteCardsFile;
    public GameObject friendsOptions;
    public Text friendsOptionsTxt;
    public RectTransform highScoreTableWrapper;

    [Header("Cards")]
    public RectTransform cardsRelativeDimensions;
    public GameObject cardsTable;
    public GameObject cardsActivityIndicator;
    public Transform cardDetailsPanel;
    public Image cardDetailsPanelImage;
    public TextI18N cardsHeaterTxt;
    /// <summary>
    /// HideCardDetails calls HideMe on this, so it must be set before that button is used.
    /// </summary>
    public CardDetailsController CurrentCardDetails { get; set; }

    [Header("Prefabs")]
    public GameObject cardPrefab;
    public GameObject unknownCardPrefab;

    [Header("DevInput")]
    public InputField room;
    public Toggle generateRandomLoot;
    public Toggle isTestBoss;
    public InputField difficulty;
    public Toggle generateMoreRandomLoot;

    [Header("Settings")]
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;
    public Toggle directToggle;
    public Toggle relativeToggle;
    public Text languageTxt;
    public Toggle vibrateOnToggle;
    public Toggle vibrateOffToggle;

    [Header("LoginController")]
    public LoginController loginController;

    [Header("LoadingOverlay")]
    public Text loadingDisclaimer;
    /// <summary>
    /// Languages cycled in settings. ID is passed to I18N.SetLanguage and saved, and Name
    /// (upper-cased by LanguageEntry) is displayed. List order defines next/previous cycling.
    /// </summary>
    public List<LanguageEntry> languageList = new List<LanguageEntry>(new LanguageEntry[] { new LanguageEntry("en", "English"), new LanguageEntry("de", "Deutsch"), new LanguageEntry("fr", "français"), new LanguageEntry("es", "español"), new LanguageEntry("it", "italiano"), new LanguageEntry("ru", "русский"), new LanguageEntry("pt", "português") });

    [Header("LandScape")]
    public GameObject landScapeContainer;
    public GameObject landScapeFront;
    public GameObject landScapeMid;
    public GameObject landScapeBack;
    public GameObject landsCapeStars;
    public GameObject ufoMover;

    [Header("Rate App")]	
    public GameObject rateAppOverlay;
    /// <summary>
    /// When set, Awake resets the rate-app state each time the scene wakes.
    /// </summary>
    public bool resetRateApp;

    [Header("EveryDayGift")]
    public GameObject[] haveGfitImage;
    public GameObject[] todayImage;
    public Button getGift;
    public Text getGiftText;
    /// <summary>
    /// GetEveryDayGife sets at most one of these seven flags, the one matching the stored everyDay
    /// index; GetEveryDayGifeClick pays the reward for whichever flag is set.
    /// </summary>
    bool isOneDay;
    bool isTwoDay;
    bool isThreeDay;
    bool isFourDay;
    bool isFiveDay;
    bool isSixDay;
    bool isSevenDay;
    /// <summary>
    /// Captured once in GetEveryDayGife; its Day is compared with the dayTime key and later stored
    /// in it.
    /// </summary>
    public DateTime time;
    public GameObject blackBg;

    [Header("VIPgift")]
    public Button VIPButton;
    public Text VIPButtonText;

    /// <summary>
    /// Next server page to request. It is reset to 1 when a list reloads and advanced right after
    /// each request is sent.
    /// </summary>
    private int page = 1;
    /// <summary>
    /// Rank printed in the next row. It keeps counting across pages, e.g. ranks 1–20 on page one,
    /// then 21 onward.
    /// </summary>
    private int currentScoreRow = 1;
    /// <summary>
    /// Cleared when a successful page comes back empty; StartLoadHighScore then sends nothing more
    /// until a reload sets it again.
    /// </summary>
    private bool moreDataAvailable = true;
    /// <summary>
    /// Set when social registration fails while online; StartGameDaily then opens the name-entry
    /// overlay instead of starting the run.
    /// </summary>
    private bool openManualUserOverlay;

    /// <summary>
    /// Static, so it outlives scene reloads. It is false only on the first menu load, which does
    /// the one-time setup and login; later loads take the health-check path.
    /// </summary>
    public static bool isInitialized = false;

    /// <summary>
    /// Unscaled time before which the scroll handler will not request another page.
    /// </summary>
    private float nextHighScorePage;

    private bool homeActive = false;
    private bool highScoreActive;
    private bool settingsActive;

    private bool startGameActive = false;
    private bool creditsActive = false;
    private bool cardsActive = false;
    public GameObject pro;


    /// <summary>
    /// The shared easing and 0.5 s duration keep every panel and landscape tween moving in step.
    /// </summary>
    private iTween.EaseType panelEaseType = iTween.EaseType.easeOutCirc;
    private float panelMoveTime = 0.5f;
    /// <summary>
    /// Holds homePanel.rect.x and .y, which Unity gives as the lower-left corner relative to the
    /// pivot. With a centered pivot these are minus half the width and height, so twice them is one
    /// full screen, e.g. an 800-tall panel gives 2 × -400 = -800.
    /// </summary>
    private Vector2 panelSize;

    /// <summary>
    /// Ensures that only the first row matching the current user ID is highlighted and stored; it
    /// is reset on each online list reload.
    /// </summary>
    private bool bestUserScoreFound = false;
    private RectTransform bestUserScorePosition;

    /// <summary>
    /// True while a page request is pending; it keeps the scroll handler from stacking requests.
    /// </summary>
    private bool highScoreLoading;
    public static bool isStartShop;
    /// <summary>
    /// Current list: "general", "daily" or "local". The scroll handler skips paging for local, and
    /// the friend-option buttons reload daily, or general for any other value.
    /// </summary>
    private string mode;

    /// <summary>
    /// Keys cycled by the friend-option buttons. They are also used as I18N suffixes
    /// ("friendsOptions.&lt;key&gt;") and compared with friendsMode in StartLoadHighScore.
    /// </summary>
    public List<string> friendsOptionsList = new List<string>(new string[] { "friends", "all" });
    private string friendsMode = "all";

    /// <summary>
    /// Static, so the result of FriendsLoaded survives scene reloads. The friends switch shows only
    /// when this is true and the local user still has friends.
    /// </summary>
    private static bool friendsAvailable = false;
    /// <summary>
    /// Top offsets for the table wrapper: the larger value leaves room for the friends switch row,
    /// and the smaller one is used when the switch is hidden.
    /// </summary>
    private float highScoreWrapperFriends = 120f;
    private float highScoreWrapperNoFriends = 85f;

    private void Awake()
    {
        // Order matters. Persistent data is created first, then debug resets run before login
        // reads saved prefs, and only then does the first-load or reopen path run.
        StartCreateData();
        Debug.Log("MenuScreenController -> Awake");
        // Credit names are always shown upper-case.
        namesTxt.text = namesTxt.text.ToUpper();
        // Time.timeScale is global and survives scene loads; Update and onclosegame here change
        // it, so it is restored to 1 on entry.
        Time.timeScale = 1;
        Application.targetFrameRate = 45;
        if (deleteUserName)
        {
            PlayerPrefs.DeleteKey("UserNameV1");
            PlayerPrefs.DeleteKey("UserIDV1");
        }
        if (resetRateApp)
        {
            ApplicationModel.RateApp.Reset();
        }
        if (deleteCardsFile)
        {
            CardsService.DeleteLocalFile();
        }
        if (!isInitialized)
        {
            Debug.Log("MenuScreenController -> First");
            // User info must be loaded before settings, language and services. The login coroutine
            // receives every result callback, and each one initializes services and sets the daily
            // and high-score buttons.
            ApplicationModel.UserInfo = loginController.LoadUserPrefs();
            isInitialized = true;
            ApplicationModel.Settings.Load();
            I18N.Instance.SetLanguage(ApplicationModel.Settings.Language);
            GeneralConfig.Init();
            UmengDataManager();
            ItemFactory.Init();
            ItemDropChanceConfig.Init();
            StartCoroutine(loginController.DoLogin(SocialRegisterFailed, SocialRegisterSuccess, SocialLoginFailed, SocialLoginSuccess, ManualLoginFailed, ManualLoginSuccess, FriendsLoaded));            
        }
        else
        {
            Debug.Log("MenuScreenController -> Reopen");
            HandleMenuSceneOpen();
        }
        Init();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartCoroutine(ShowUnicornSpeechBubble());
        homeActive = true;
    }
    void StartCreateData()
    {
        // PlayerPrefs returns the default 100 only while indexData was never written. On the first
        // run the data is initialized and the key set to 520; on later runs 520 ≠ 100, so
        // initialization is skipped.
        if (PlayerPrefs.GetInt("indexData", 100) == 100)
        {
            StrengthenData.Instance.DataInitialization();
            PlayerPrefs.SetInt("indexData", 520);
        }
        // Static data is loaded on every awake, after the one-time initialization.
        StrengthenData.Instance.InitializationStaticData();
    }

    /// <summary>
    /// 友盟统计插件的初始化方法
    /// </summary>
    void UmengDataManager()
    {
        // Starts the analytics session with the app key and a fixed channel name; it is called
        // only from the first-load path in Awake.
        string bindingKey = "YOUR_UMENG_APP_KEY";
        Umeng.Analytics.StartWithAppKeyAndChannelId(bindingKey, "App Store");
    }

    private void HandleMenuSceneOpen()
    {
        Debug.Log("HandleMenuSceneOpen");
        // Reopen path: the health-check result decides IsOnline, and the button state follows in
        // the callback.
        StartCoroutine(loginController.DoHealthCheck(delegate (bool success) {
            ApplicationModel.UserInfo.IsOnline = success;
            // A new user or an offline device gets the daily button disabled with its waiting
            // animation, and login runs again; the login callbacks re-enable the button.
            if (UserService.Instance.IsNewUser() || !ApplicationModel.UserInfo.IsOnline)
            {
                startDailyGameBtn.SetInteractable(false);
                startDailyGameBtnAnim.enabled = true;
                StartCoroutine(loginController.DoLogin(SocialRegisterFailed, SocialRegisterSuccess, SocialLoginFailed, SocialLoginSuccess, ManualLoginFailed, ManualLoginSuccess, FriendsLoaded));
            }
            else
            {
                startDailyGameBtnAnim.enabled = false;
                startDailyGameBtn.SetInteractable(true);
                startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
            }
            // High scores need the server, so the button follows the online state.
            if (ApplicationModel.UserInfo.IsOnline)
            {
                highScoreBtn.SetInteractable(true);
            }
            else
            {
                highScoreBtn.SetInteractable(false);
            }
        }));
    }

    void Start()
    {
        // The exposed mixer parameter names "MusicVolume" and "SfxVolume" must match the mixer
        // asset; saved values are applied directly as decibels.
        musicMixerGroup.audioMixer.SetFloat("MusicVolume", ApplicationModel.Settings.MusicVolume);
        sfxMixerGroup.audioMixer.SetFloat("SfxVolume", ApplicationModel.Settings.SfxVolume);
        // Panel moves read panelSize, and it is filled here, after layout has given homePanel its
        // rect.
        panelSize = new Vector2(homePanel.rect.x, homePanel.rect.y);

        // Invoke resolves the method by name, so renaming GetEveryDayGife breaks this without a
        // compile error.
        Invoke("GetEveryDayGife", 0.5f);
    }
    /// <summary>
    /// 移动到下面
    /// </summary>
    /// <param name="callback"></param>
    private void MovePanelsDown(string callback)
    {
        // Tweens the home panel by twice panelSize.y, plus the start-game and cards panels when
        // their containers are active. With rect.y = -400 everything moves by -800, one screen
        // down. The callback name is attached only to the home tween, so it fires once. A null
        // callback is turned into an empty string before it goes into the hash.
        if (callback == null)
        {
            callback = string.Empty;
        }
        MoveLandScapeDown();
        // onupdate and oncomplete are method names resolved by message on this GameObject, so each
        // Move*PanelUpdate and completion method must keep its exact name and stay on this object.
        iTween.ValueTo(gameObject, iTween.Hash("from", homePanel.anchoredPosition, "to", new Vector2(homePanel.anchoredPosition.x, homePanel.anchoredPosition.y + (panelSize.y * 2f)), "time", panelMoveTime, "onupdate", "MoveHomePanelUpdate", "oncomplete", callback, "easetype", panelEaseType));
        if (startGameContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", startGamePanel.anchoredPosition, "to", new Vector2(startGamePanel.anchoredPosition.x, startGamePanel.anchoredPosition.y + (panelSize.y * 2f)), "time", panelMoveTime, "onupdate", "MoveStartGamePanelUpdate", "easetype", panelEaseType));
        }
        if (cardsContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", cardsPanel.anchoredPosition, "to", new Vector2(cardsPanel.anchoredPosition.x, cardsPanel.anchoredPosition.y + (panelSize.y * 2f)), "time", panelMoveTime, "onupdate", "MoveCardsPanelUpdate", "easetype", panelEaseType));
        }
    }
    /// <summary>
    /// 移动到上面
    /// </summary>
    /// <param name="callback"></param>
    private void MovePanelsUp(string callback)
    {
        // Mirror of MovePanelsDown: it subtracts twice panelSize.y, so with rect.y = -400 the
        // panels move up by 800. The start-game and cards panels follow only when their containers
        // are active.
        if (callback == null)
        {
            callback = string.Empty;
        }
        MoveLandScapeUp();
        iTween.ValueTo(gameObject, iTween.Hash("from", homePanel.anchoredPosition, "to", new Vector2(homePanel.anchoredPosition.x, homePanel.anchoredPosition.y - (panelSize.y * 2f)), "time", panelMoveTime, "onupdate", "MoveHomePanelUpdate", "oncomplete", callback, "easetype", panelEaseType));
        if (startGameContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", startGamePanel.anchoredPosition, "to", new Vector2(startGamePanel.anchoredPosition.x, startGamePanel.anchoredPosition.y - (panelSize.y * 2f)), "time", panelMoveTime, "onupdate", "MoveStartGamePanelUpdate", "easetype", panelEaseType));
        }
        if (cardsContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", cardsPanel.anchoredPosition, "to", new Vector2(cardsPanel.anchoredPosition.x, cardsPanel.anchoredPosition.y - (panelSize.y * 2f)), "time", panelMoveTime, "onupdate", "MoveCardsPanelUpdate", "easetype", panelEaseType));
        }
    }

    private void MovePanelsLeft(string callback)
    {
        // Shifts home by twice panelSize.x (negative for a centered pivot, so leftward). Any
        // active high-score, settings, credits, info or action panel shifts by the same amount,
        // and the callback rides on the home tween.
        if (callback == null)
        {
            callback = string.Empty;
        }
        MoveLandScapeLeft();
        iTween.ValueTo(gameObject, iTween.Hash("from", homePanel.anchoredPosition, "to", new Vector2(homePanel.anchoredPosition.x + (panelSize.x * 2f), homePanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveHomePanelUpdate", "oncomplete", callback, "easetype", panelEaseType));
        if (highscoreContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", highscorePanel.anchoredPosition, "to", new Vector2(highscorePanel.anchoredPosition.x + (panelSize.x * 2f), highscorePanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveHighScorePanelUpdate", "easetype", panelEaseType));
        }
        if (settingsContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", settingsPanel.anchoredPosition, "to", new Vector2(settingsPanel.anchoredPosition.x + (panelSize.x * 2f), settingsPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveSettingsPanelUpdate", "easetype", panelEaseType));
        }
        if (creditsContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", creditsPanel.anchoredPosition, "to", new Vector2(creditsPanel.anchoredPosition.x + (panelSize.x * 2f), creditsPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveCreditsPanelUpdate", "easetype", panelEaseType));
        }
        if (infoContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", infoPanel.anchoredPosition, "to", new Vector2(infoPanel.anchoredPosition.x + (panelSize.x * 2f), infoPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveInfoPanelUpdate", "easetype", panelEaseType));
        }
        if (actionContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", actionPanel.anchoredPosition, "to", new Vector2(actionPanel.anchoredPosition.x + (panelSize.x * 2f), actionPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveActionPanelUpdate", "easetype", panelEaseType));
        }
    }

    /// <summary>
    /// Opposite shift to MovePanelsLeft. Here the high-score panel is tweened without checking its
    /// container; the other panels move only when their containers are active.
    /// </summary>
    private void MovePanelsRight(string callback)
    {
        if (callback == null)
        {
            callback = string.Empty;
        }
        MoveLandScapeRight();
        iTween.ValueTo(gameObject, iTween.Hash("from", homePanel.anchoredPosition, "to", new Vector2(homePanel.anchoredPosition.x - (panelSize.x * 2f), homePanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveHomePanelUpdate", "oncomplete", callback, "easetype", panelEaseType));
        iTween.ValueTo(gameObject, iTween.Hash("from", highscorePanel.anchoredPosition, "to", new Vector2(highscorePanel.anchoredPosition.x - (panelSize.x * 2f), highscorePanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveHighScorePanelUpdate", "easetype", panelEaseType));
        if (settingsContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", settingsPanel.anchoredPosition, "to", new Vector2(settingsPanel.anchoredPosition.x - (panelSize.x * 2f), settingsPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveSettingsPanelUpdate", "easetype", panelEaseType));
        }
        if (creditsContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", creditsPanel.anchoredPosition, "to", new Vector2(creditsPanel.anchoredPosition.x - (panelSize.x * 2f), creditsPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveCreditsPanelUpdate", "easetype", panelEaseType));

        }
        if (infoContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", infoPanel.anchoredPosition, "to", new Vector2(infoPanel.anchoredPosition.x - (panelSize.x * 2f), infoPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveInfoPanelUpdate", "easetype", panelEaseType));
        }
        if (actionContainer.activeSelf)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", actionPanel.anchoredPosition, "to", new Vector2(actionPanel.anchoredPosition.x - (panelSize.x * 2f), actionPanel.anchoredPosition.y), "time", panelMoveTime, "onupdate", "MoveActionPanelUpdate", "easetype", panelEaseType));
        }
    }

    private void MoveLandScapeUp()
    {
        // Moves the whole landscape container 2 world units along y over the panel duration, so
        // the background travels with the UI.
        iTween.MoveTo(landScapeContainer, iTween.Hash("position", new Vector3(landScapeContainer.transform.position.x, landScapeContainer.transform.position.y + 2f), "time", panelMoveTime, "easetype", panelEaseType));
    }
    private void MoveLandScapeDown()
    {
        iTween.MoveTo(landScapeContainer, iTween.Hash("position", new Vector3(landScapeContainer.transform.position.x, landScapeContainer.transform.position.y - 2f), "time", panelMoveTime, "easetype", panelEaseType));
    }

    private void MoveLandScapeLeft()
    {
        // Parallax: the front layer moves 1 unit, mid 0.5, back and stars 0.25, so nearer layers
        // appear to move faster.
        iTween.MoveTo(landScapeFront, iTween.Hash("position", new Vector3(landScapeFront.transform.position.x - 1f, landScapeFront.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
        iTween.MoveTo(landScapeMid, iTween.Hash("position", new Vector3(landScapeMid.transform.position.x - 0.5f, landScapeMid.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
        iTween.MoveTo(landScapeBack, iTween.Hash("position", new Vector3(landScapeBack.transform.position.x - 0.25f, landScapeBack.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
        iTween.MoveTo(landsCapeStars, iTween.Hash("position", new Vector3(landsCapeStars.transform.position.x - 0.25f, landsCapeStars.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
    }

    private void MoveLandScapeRight()
    {
        iTween.MoveTo(landScapeFront, iTween.Hash("position", new Vector3(landScapeFront.transform.position.x + 1f, landScapeFront.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
        iTween.MoveTo(landScapeMid, iTween.Hash("position", new Vector3(landScapeMid.transform.position.x + 0.5f, landScapeMid.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
        iTween.MoveTo(landScapeBack, iTween.Hash("position", new Vector3(landScapeBack.transform.position.x + 0.25f, landScapeBack.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
        iTween.MoveTo(landsCapeStars, iTween.Hash("position", new Vector3(landsCapeStars.transform.position.x + 0.25f, landsCapeStars.transform.position.y), "time", panelMoveTime, "easetype", panelEaseType));
    }


    /// <summary>
    /// ValueTo update targets: iTween passes the interpolated Vector2 each frame, and each of these
    /// writes it to its panel.
    /// </summary>
    private void MoveHomePanelUpdate(Vector2 value)
    {
        homePanel.anchoredPosition = value;
    }

    private void MoveStartGamePanelUpdate(Vector2 value)
    {
        startGamePanel.anchoredPosition = value;
    }

    private void MoveHighScorePanelUpdate(Vector2 value)
    {
        highscorePanel.anchoredPosition = value;
    }
    private void MoveCardsPanelUpdate(Vector2 value)
    {
        cardsPanel.anchoredPosition = value;
    }
    private void MoveSettingsPanelUpdate(Vector2 value)
    {
        settingsPanel.anchoredPosition = value;
    }

    private void MoveCreditsPanelUpdate(Vector2 value)
    {
        creditsPanel.anchoredPosition = value;
    }

    private void MoveInfoPanelUpdate(Vector2 value)
    {
        infoPanel.anchoredPosition = value;
    }

    private void MoveActionPanelUpdate(Vector2 value)
    {
        actionPanel.anchoredPosition = value;
    }

    IEnumerator ShowUnicornSpeechBubble()
    {
        // Timeline from scene start: the bubble appears at 2.5 s, gets the hide trigger at 5.5 s
        // and is deactivated at 6.5 s, which gives the animator 1 s to play its hide.
        yield return new WaitForSeconds(2.5f);
        unicornSpeechBubble.gameObject.SetActive(true);
        unicornSpeechBubbleTxt.text = I18N.Instance.Get("unicorn.conversation.5");
        ContentSizeFitter sizeFitter = unicornSpeechBubble.GetComponent<ContentSizeFitter>();
        // Width is capped at 130. A wider bubble stops fitting horizontally and is pinned to 130,
        // while a narrower one keeps preferred-size fitting.
        if (unicornSpeechBubble.sizeDelta.x > 130f)
        {
            sizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            unicornSpeechBubble.sizeDelta = new Vector2(130f, unicornSpeechBubble.sizeDelta.y);
        }
        else
        {
            sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        yield return new WaitForSeconds(3f);
        unicornSpeechBubble.GetComponent<Animator>().SetTrigger("hide");
        yield return new WaitForSeconds(1f);
        unicornSpeechBubble.gameObject.SetActive(false);
    }

    private void HandleDevInput()
    {
        // Copies the developer inputs into ApplicationModel.DevInput just before a normal run; the
        // text fields are passed as raw strings.
        ApplicationModel.DevInput.Room = room.text;
        ApplicationModel.DevInput.Difficulty = difficulty.text;
        ApplicationModel.DevInput.GenerateRandomLoot = generateRandomLoot.isOn;
        ApplicationModel.DevInput.GenerateMoreRandomLoot = generateMoreRandomLoot.isOn;
        ApplicationModel.DevInput.IsTestBoss = isTestBoss.isOn;
    }

    // ==========================________- Social_Login -_________============================
    public override void InitStaticI18N()
    {
    }

    public void SocialRegisterFailed()
    {
        // Online: the daily button is enabled, but openManualUserOverlay makes StartGameDaily ask
        // for a manual name first. Offline: the daily and high-score buttons are disabled. Both
        // paths initialize services and swap the waiting animation for the done sprite.
        if (ApplicationModel.UserInfo.IsOnline)
        {
            InitServices();
            startDailyGameBtn.SetInteractable(true);
            startDailyGameBtnAnim.enabled = false;
            startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
            openManualUserOverlay = true;
        }
        else
        {
            InitServices();
            startDailyGameBtnAnim.enabled = false;
            startDailyGameBtn.SetInteractable (false);
            startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
            highScoreBtn.SetInteractable(false);
        }
    }

    public void SocialRegisterSuccess()
    {
        // Successful social registration enables both the high-score and daily buttons without
        // checking online state.
        highScoreBtn.SetInteractable(true);
        InitServices();
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtn.SetInteractable(true);
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
    }

    public void SocialLoginFailed()
    {
        // After a failed social login, both the high-score and daily buttons follow the current
        // online state.
        InitServices();
        highScoreBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
    }

    public void SocialLoginSuccess()
    {
        // High scores are enabled unconditionally here, while daily availability still follows the
        // online state.
        InitServices();
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
        highScoreBtn.SetInteractable(true);
    }

    public void ManualLoginFailed()
    {
        // High scores stay disabled after a failed manual login, even when online.
        highScoreBtn.SetInteractable(false);
        InitServices();
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
    }

    public void ManualLoginSuccess()
    {
        highScoreBtn.SetInteractable(true);
        InitServices();
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
    }

    public void ManualRegisterFailed()
    {
        // Also reached from the name overlay's cancel button with a guest whose online flag is
        // true, so both buttons end up enabled on that path.
        InitServices();
        highScoreBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
    }

    public void ManualRegisterSuccess()
    {
        // Reached after a new manual name is saved. It ends by starting the daily run, completing
        // the StartGameDaily request that opened the name overlay.
        InitServices();
        highScoreBtn.SetInteractable(true);
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
        StartGameDailyInternal();
    }

    public void SocialSwitchFailed()
    {

    }

    public void SocialSwitchSuccess()
    {
        // Success callback of HandleShowAchievements; its failure counterpart above leaves
        // everything unchanged.
        InitServices();
        highScoreBtn.SetInteractable(true);
        startDailyGameBtn.SetInteractable(ApplicationModel.UserInfo.IsOnline);
        startDailyGameBtnAnim.enabled = false;
        startDailyGameBtnImage.sprite = startDailyGameBtnDoneSprite;
    }

    public void FriendsLoaded()
    {
        // Picks the default leaderboard filter: friends when the social user has at least one
        // friend, otherwise all. A null friends array counts as no friends.
        if (Social.localUser.friends != null && Social.localUser.friends.Length > 0)
        {
            friendsAvailable = true;
            friendsMode = "friends";
        }
        else
        {
            friendsAvailable = false;
            friendsMode = "all";
        }
    }

    /// <summary>
    /// 初始化应用内的各种Service
    /// </summary>
    private void InitServices()
    {
        // Every login outcome funnels through here. The rate-app check runs each time, but its
        // result only selects which log line is written.
        AchievementsService.Init(ApplicationModel.UserInfo);
        CardsService.Init(ApplicationModel.UserInfo, false);
        if (ApplicationModel.RateApp.AppOpenend())
        {
            Debug.Log("Rate me popup time!!!");
        }
        else
        {
            Debug.Log("No rate me popup");
        }
    }
    //        +++++++++++++++++++++++++++++>Social_end<+++++++++++++++++++++++++++++++++
    

    public void RateAppReaction(int reaction)
    {
        // Wired to the overlay buttons: 0 yes, 1 ask later, 2 never again. Any other value records
        // nothing, but the overlay still closes.
        switch (reaction)
        {
            case 0:
                ApplicationModel.RateApp.PopUpReaction(ApplicationModel.RateApp.RateAppReaction.Yes);
                break;
            case 1:
                ApplicationModel.RateApp.PopUpReaction(ApplicationModel.RateApp.RateAppReaction.AskLater);
                break;
            case 2:
                ApplicationModel.RateApp.PopUpReaction(ApplicationModel.RateApp.RateAppReaction.NeverAgain);
                break;
        }
        rateAppOverlay.SetActive(false);
    }

    public void OnCreateManualUserBtnClicked()
    {
        // A name must be one or more ASCII letters or digits. An empty field, or any space, accent
        // or symbol, shows the format error and sends nothing.
        if (Regex.IsMatch(nameInput.text, @"^[a-zA-Z0-9]+$", RegexOptions.IgnoreCase))
        {
            CreateManualUser();
        }
        else
        {
            DialogManager.Instance.ShowSubmitDialog(I18N.Instance.Get("error.title"), I18N.Instance.Get("error.user_name_format"), delegate(bool result) {});
        }
    }

    public void OnCreateManualUserCancelBtnClicked()
    {
        // Cancel continues as a guest: ID -1, no name or mode, online flag true, then the failure
        // path enables the buttons.
        ApplicationModel.UserInfo = new UserInfo(-1, null, null, null, true);
        ManualRegisterFailed();
    }

    private void CreateManualUser()
    {
        // The activity overlay stays up until the service callback, which hides it for every
        // outcome.
        nameChangeActivity.SetActive(true);
        string name = nameInput.text;
        UserService.Instance.SaveUserInfo(name, UserInfo.LoginMode.Manual, name, delegate(int userID, BackendService.ErrorType error) {
            nameChangeActivity.SetActive(false);
            Debug.Log("UserID: " + userID);
            if (error == BackendService.ErrorType.OK)
            {
                // These are the same ID and name keys that Awake deletes when deleteUserName is
                // set.
                PlayerPrefs.SetInt("UserIDV1", userID);
                PlayerPrefs.SetString("UserNameV1", name);
                PlayerPrefs.SetString("LoginMode", UserInfo.LoginMode.Manual.ToString());
                PlayerPrefs.SetString("Alias", name);
                ApplicationModel.UserInfo = new UserInfo(userID, name, UserInfo.LoginMode.Manual, name, true);
                nameChangeContainer.SetActive(false);
                ManualRegisterSuccess();
            }
            else if (error == BackendService.ErrorType.UserExists)
            {
                // A taken name keeps the overlay open so another name can be tried; any other
                // error is reported as a connection problem.
                DialogManager.Instance.ShowSubmitDialog(I18N.Instance.Get("error.title"), I18N.Instance.Get("error.user_name_exists"), delegate(bool result) {});
            }
            else
            {
                DialogManager.Instance.ShowSubmitDialog(I18N.Instance.Get("error.title"), I18N.Instance.Get("error.no_inet_connection"), delegate(bool result) {});
            }
        });
    }

    public void ShowStartGameContainer()
    {
        // Places the start-game panel one screen above (y = -2·rect.y, e.g. +800) and activates
        // it, then MovePanelsDown brings it to 0 while home slides away. The banner shown here is
        // closed in HideStartGameCotnainer.
        Debug.Log("开始游戏进入游戏！！");
        AndroidManager.GetInstance().ShowBannerAD();
        homeActive = false;
        startGamePanel.anchoredPosition = new Vector2(0f, (-homePanel.rect.y) * 2f);
        startGameContainer.SetActive(true);
        MovePanelsDown("ShowStartGameContainerComplete");
    }

    public void ShowStartGameContainerComplete()
    {
        // Called by name as the slide's oncomplete; home is hidden only after it has left the
        // screen.
        homeContainer.SetActive(false);
        startGameActive = true;
    }

    public void HideStartGameCotnainer()
    {
        // The back target depends on static flags: AttributeUP.IsInfoShow returns to the info
        // panel and StartGameBuyProps.isAction to the action panel. Each of those swaps containers
        // instantly and restores a stored world position, and clears its flag after use. Otherwise
        // the panels slide back to home.
        AndroidManager.GetInstance().CloseBannerAD();
        if (AttributeUP.IsInfoShow)
        {
            infoContainer.SetActive(true);
            startGameContainer.SetActive(false);
            startGamePanel.position = AttributeUP.panelSize;
            AttributeUP.IsInfoShow = false;
        }
        else if (StartGameBuyProps.isAction)
        {
            actionContainer.SetActive(true);
            startGameContainer.SetActive(false);
            startGamePanel.position = StartGameBuyProps.shopPanelSize;
            StartGameBuyProps.isAction = false;
        }
        else
        {
            homeContainer.SetActive(true);
            MovePanelsUp("HideStartGameContainerComplete");
            startGameActive = false;
        }
    }  

        private void HideStartGameContainerComplete()
    {
        // The start-game container is deactivated only here, so it stays visible during the slide
        // back.
        startGameContainer.SetActive(false);
        homeActive = true;
    }

    private void CardsContainerVisible()
    {
        // Completion of ShowCards: home is hidden after the slide, and only then do the cards
        // load.
        homeContainer.SetActive(false);
        StartCoroutine(LoadMyCards());
        cardsActive = true;
    }

    public IEnumerator LoadMyCards()
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every old card is removed.
        for (int i = 0; i < cardsTable.transform.childCount; i++)
        {
            Destroy(cardsTable.transform.GetChild(i).gameObject);
        }

        // The spinner is shown only when a sync is needed; the end-of-frame wait lets it render
        // before Sync is called.
        if (CardsService.Instance.MustSync())
        {
            cardsActivityIndicator.SetActive(true);
        }
        yield return new WaitForEndOfFrame();

        CardsService.Instance.Sync(delegate(bool success)
        {
            // The grid is rebuilt in the Sync callback whether or not success is true, from
            // whatever GetMyCards returns.
            List<CardView> cardList = CardsService.Instance.GetMyCards();
            GridLayoutGroup layout = cardsTable.GetComponent<GridLayoutGroup>();
            // Four columns: cell width is a quarter of the reference rect, e.g. 600 wide gives
            // 150. The cell height is kept from the layout.
            layout.cellSize = new Vector2(cardsRelativeDimensions.rect.width / 4f, layout.cellSize.y);
            GameObject newCard;
            foreach (CardView cv in cardList)
            {
                // Found cards get the full prefab, wired to this controller and the shared details
                // panel. Unfound cards get the placeholder prefab with no wiring.
                if (cv.FoundCount > 0)
                {
                    newCard = Instantiate(cardPrefab);
                    CardUIController controller = newCard.GetComponent<CardUIController>();
                    controller.menuController = this;
                    controller.CardView = cv;
                    controller.CardDetailsPanel = cardDetailsPanel;
                }
                else
                {
                    newCard = Instantiate(unknownCardPrefab);
                }
                newCard.transform.SetParent(cardsTable.transform);
                // SetParent keeps the world transform by default, so the scale is reset to 1 to
                // match the grid's canvas.
                newCard.transform.localScale = new Vector2(1f, 1f);
            }

            cardsActivityIndicator.SetActive(false);
        });
    }

    public void HideCards()
    {
        // Cards came in with MovePanelsUp, so they leave with MovePanelsDown; the cards container
        // is deactivated in the completion.
        homeContainer.SetActive(true);
        MovePanelsDown("HideCardsComplete");
        cardsActive = false;
    }

    private void HideCardsComplete()
    {
        cardsContainer.SetActive(false);
        homeActive = true;
    }

    public void ShowMoreGames()
    {
        NoodleNews.OpenMoreGames();
    }

    public void ShowCards()
    {
        cardsContainer.SetActive(true);
        // Places the cards panel one screen below (y = 2·rect.y, e.g. -800) and slides everything
        // up; loading starts only when the slide completes.
        cardsPanel.anchoredPosition = new Vector2(0f, homePanel.rect.y * 2f);
        MovePanelsUp("CardsContainerVisible");
        homeActive = false;
    }


    public void ShowCreditsContainer()
    {
        // Credits open from settings: the credits panel starts one screen to the right
        // (-2·panelSize.x) and MovePanelsLeft brings it in as settings slides out.
        creditsContainer.SetActive(true);
        creditsPanel.anchoredPosition = new Vector2(-panelSize.x * 2f, 0f);
        MovePanelsLeft("ShowCreditsContainerComplete");
        settingsActive = false;
    }

    private void ShowCreditsContainerComplete()
    {
        settingsContainer.SetActive(false);
        creditsActive = true;
    }

    public void HideCreditsContainer()
    {
        // Settings is reactivated before the slide so it is visible while it returns; credits is
        // deactivated in the completion.
        settingsContainer.SetActive(true);
        MovePanelsRight("HideCreditsContainerComplete");
        creditsActive = false;
    }

    private void HideCreditsContainerComplete()
    {
        creditsContainer.SetActive(false);
        settingsActive = true;
    }

    public void HighScoreBtnClicked()
    {
        highscoreContainer.SetActive(true);
        // Places the high-score panel one screen to the left (2·rect.x) and slides everything
        // right. The filter is chosen now, and the list loads in HighScorePanelVisible.
        highscorePanel.anchoredPosition = new Vector2(homePanel.rect.x * 2f, 0f);
        MovePanelsRight("HighScorePanelVisible");
        highScoreActivity.SetActive(true);
        // The friends filter needs both the cached flag and a current non-empty friends list. In
        // that case the switch is shown, defaults to friends, and the table top leaves 120 units
        // for it. Otherwise the filter is all, the switch is hidden and the offset is 85.
        if (friendsAvailable && (Social.localUser.friends != null && Social.localUser.friends.Length > 0))
        {
            currenthighScoreTopOptionIndex = 0;
            friendsMode = friendsOptionsList[currenthighScoreTopOptionIndex];
            friendsOptions.SetActive(true);
            friendsOptionsTxt.text = I18N.Instance.Get("friendsOptions." + friendsOptionsList[currenthighScoreTopOptionIndex]);

            highScoreTableWrapper.offsetMax = new Vector2(highScoreTableWrapper.offsetMax.x, -highScoreWrapperFriends);
        }
        else
        {
            highScoreTableWrapper.offsetMax = new Vector2(highScoreTableWrapper.offsetMax.x, -highScoreWrapperNoFriends);
            currenthighScoreTopOptionIndex = 1;
            friendsMode = friendsOptionsList[currenthighScoreTopOptionIndex];
            friendsOptions.SetActive(false);
        }
        homeActive = false;
    }

    public void ExitHighScore()
    {
        // Home is reactivated before sliding back left; the high-score container is deactivated in
        // the completion.
        homeContainer.SetActive(true);
        MovePanelsLeft("ExitHighScoreComplete");
        highScoreActive = false;
    }

    private void ExitHighScoreComplete()
    {
        highscoreContainer.SetActive(false);
        homeActive = true;
    }

    private void HighScorePanelVisible()
    {
        // The panel always opens on the general list after the slide; daily and local are chosen
        // with buttons.
        homeContainer.SetActive(false);
        LoadGeneralHighScore();
        highScoreActive = true;
    }

    private IEnumerator StartLoadHighScore(string mode)
    {
        // The flag is raised before the first yield so the scroll handler cannot start a second
        // load while this waits. The two yields let the activity indicator appear before the
        // request is sent.
        highScoreLoading = true;
        yield return null;
        highScoreActivity.SetActive(true);
        yield return new WaitForEndOfFrame();

        if (moreDataAvailable)
        {
            // The friends filter sends the user's name, login mode and friend list; otherwise the
            // plain list for the given mode is requested.
            if (friendsMode == "friends")
            {
                HighScoreService.Instance.GetFriendsHighScore(ApplicationModel.UserInfo.UserName, ApplicationModel.UserInfo.Mode, Social.localUser.friends, mode, page, LoadHighScoreCallback);
            }
            else
            {
                HighScoreService.Instance.GetHighScore(mode, page, LoadHighScoreCallback);
            }
            // Advanced right after sending, so the next call fetches the following page even
            // before this one returns.
            page++;
        }
        else
        {
            highScoreLoading = false;
            highScoreActivity.SetActive(false);
        }
    }

    public void LoadHighScoreCallback(bool success, List<ScoreData> scores)
    {
        // Appends one row per score and continues the rank numbering. Only an empty successful
        // page stops paging; a failed request leaves moreDataAvailable set, so a later scroll
        // retries. The loading flag and indicator are cleared in every case.
        if (success)
        {
            if (scores.Count > 0)
            {
                GameObject newScoreRow;
                HighScoreRow scoreRowController;
                for (int i = 0; i < scores.Count; i++)
                {
                    newScoreRow = Instantiate(highScoreRowPrefab);
                    scoreRowController = newScoreRow.GetComponent<HighScoreRow>();
                    scoreRowController.rankTxt.text = "" + currentScoreRow;
                    scoreRowController.aliasTxt.text = scores[i].Alias.ToUpper();
                    scoreRowController.pointsTxt.text = "" + scores[i].Points;
                    newScoreRow.transform.SetParent(highScoreTableContainer.transform);
                    newScoreRow.transform.localScale = Vector2.one;
                    // Only the first row whose user ID matches is highlighted and remembered in
                    // bestUserScorePosition.
                    if (scores[i].UserID == ApplicationModel.UserInfo.UserID && !bestUserScoreFound)
                    {
                        bestUserScorePosition = newScoreRow.GetComponent<RectTransform>();
                        bestUserScoreFound = true;
                        scoreRowController.highlight.SetActive(true);
                    }
                    currentScoreRow++;
                }
            }
            else
            {
                moreDataAvailable = false;
            }
        }
        highScoreLoading = false;
        highScoreActivity.SetActive(false);
    }

    public void LoadLocalHighScore()
    {
        // Local scores come from the device, with no request. They are sorted descending by
        // negating CompareTo, e.g. [120, 300, 50] becomes [300, 120, 50], and every row shows the
        // user's own alias. mode = "local" turns off scroll paging.
        for (int j = 0; j < highScoreTableContainer.transform.childCount; j++)
        {
            Destroy(highScoreTableContainer.transform.GetChild(j).gameObject);
        }

        currentScoreRow = 1;
        mode = "local";

        List<Int32> localHighScores = HighScoreService.Instance.GetLocalHighScores();
        localHighScores.Sort(delegate(int a, int b)
        {
            return -1 * a.CompareTo(b);
        });

        for (int i = 0; i < localHighScores.Count; i++)
        {
            GameObject newScoreRow = Instantiate(highScoreRowPrefab);
            HighScoreRow scoreRowController = newScoreRow.GetComponent<HighScoreRow>();
            scoreRowController.rankTxt.text = "" + currentScoreRow;
            scoreRowController.aliasTxt.text = ApplicationModel.UserInfo.Alias;
            scoreRowController.pointsTxt.text = "" + localHighScores[i];
            newScoreRow.transform.SetParent(highScoreTableContainer.transform);
            newScoreRow.transform.localScale = Vector2.one;
            currentScoreRow++;
        }
    }

    public void LoadGeneralHighScore()
    {
        // Clears the table and resets paging, rank, highlight and end-of-data state before
        // fetching page 1; LoadDailyHighScore below does the same for the daily list.
        for (int i = 0; i < highScoreTableContainer.transform.childCount; i++)
        {
            Destroy(highScoreTableContainer.transform.GetChild(i).gameObject);
        }
        bestUserScoreFound = false;
        bestUserScorePosition = null;
        page = 1;
        currentScoreRow = 1;
        moreDataAvailable = true;
        mode = "general";
        StartCoroutine(StartLoadHighScore(mode));
    }

    public void LoadDailyHighScore()
    {
        for (int i = 0; i < highScoreTableContainer.transform.childCount; i++)
        {
            Destroy(highScoreTableContainer.transform.GetChild(i).gameObject);
        }
        bestUserScoreFound = false;
        bestUserScorePosition = null;
        page = 1;
        currentScoreRow = 1;
        moreDataAvailable = true;
        mode = "daily";
        StartCoroutine(StartLoadHighScore(mode));
    }

    public void NextFriendOptionClicked()
    {
        // Cycles the filter forward with wrap-around (last → 0), so with two entries it toggles
        // friends/all. The list then reloads from page 1: daily stays daily, and any other mode,
        // local included, reloads general.
        if (currenthighScoreTopOptionIndex == friendsOptionsList.Count - 1)
        {
            currenthighScoreTopOptionIndex = 0;
        }
        else
        {
            currenthighScoreTopOptionIndex++;
        }
        friendsMode = friendsOptionsList[currenthighScoreTopOptionIndex];
        friendsOptionsTxt.text = I18N.Instance.Get("friendsOptions." + friendsOptionsList[currenthighScoreTopOptionIndex]);
        if (mode == "daily")
        {
            LoadDailyHighScore();
        }
        else
        {
            LoadGeneralHighScore();
        }
    }

    public void PreviousFriendOptionClicked()
    {
        // Same as the next button, but steps backward with wrap-around (0 → last).
        if (currenthighScoreTopOptionIndex == 0)
        {
            currenthighScoreTopOptionIndex = friendsOptionsList.Count - 1;
        }
        else
        {
            currenthighScoreTopOptionIndex--;
        }
        friendsMode = friendsOptionsList[currenthighScoreTopOptionIndex];
        friendsOptionsTxt.text = I18N.Instance.Get("friendsOptions." + friendsOptionsList[currenthighScoreTopOptionIndex]);
        if (mode == "daily")
        {
            LoadDailyHighScore();
        }
        else
        {
            LoadGeneralHighScore();
        }
    }


    public void HighScoreScrollbarValueChanged()
    {
        // The vertical scrollbar is 1 at the top and 0 at the bottom, so ≤ 0.2 means near the end.
        // A load is skipped while one is pending, in local mode, and within 2 s of the last
        // trigger, e.g. a trigger at 10 s blocks further loads until after 12 s.
        if (!highScoreLoading && highScoreScrollRect.verticalScrollbar.value <= 0.2f && mode != "local" && Time.unscaledTime > nextHighScorePage)
        {
            StartCoroutine(StartLoadHighScore(mode));
            nextHighScorePage = Time.unscaledTime + 2f;
        }
    }

    IEnumerator ScrollToUserPosition(RectTransform position)
    {
        // Waits 0.1 s for layout, then tweens the scrollbar from the top to 1 - (-y /
        // tableHeight); a row at local y -300 in a 1500-tall table gives 0.8.
        yield return new WaitForSeconds(0.1f);
        float tableHeight = highScoreTableContainer.GetComponent<RectTransform>().rect.height;
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 1f - (position.localPosition.y * -1 / tableHeight), "onUpdate", "ScrollSmooth", "time", 0.5f));
    }

    private void ScrollSmooth(float value)
    {
        // Canvases are updated before and after the write so the scrollbar value is applied
        // against the current layout.
        Canvas.ForceUpdateCanvases();
        highScoreScrollRect.verticalScrollbar.value = value;
        Canvas.ForceUpdateCanvases();
    }

    public void StartGameNormal()
    {
        // Clearing isQuik stops Escape from opening the exit prompt in Update. The steps that
        // follow spend one charge of each pre-run prop, copy developer input, show the loading
        // overlay, initialize services (as a guest with ID -1 when no user is set) and load build
        // scene 1 asynchronously.
        StaticData.isQuik = false;
        FrightProAction();
        HandleDevInput();
        Time.timeScale = 1;       
        SetRandomLoadingText();
        levelLoadingContainer.SetActive(true);
        if (ApplicationModel.UserInfo != null)
        {
            AchievementsService.Init(ApplicationModel.UserInfo);
            CardsService.Init(ApplicationModel.UserInfo, false);
        }
        else
        {
            AchievementsService.Init(new UserInfo(-1, null, UserInfo.LoginMode.Manual, null, false));
            CardsService.Init(new UserInfo(-1, null, UserInfo.LoginMode.Manual, null, false), false);
        }
        ApplicationModel.CurrentGameMode = GameMode.Normal;
        Application.LoadLevelAsync(1);
    }   

    private void FrightProAction()
    {
        // Each count is read with a default of 10, offset by a constant and compared with that
        // same constant, so the test is just stored count > 0. Example: scoreCount 3 gives 18 >
        // 15, so the flag turns on and 18 - 1 - 15 = 2 is stored. A stored 0 or less turns the
        // flag off and leaves the key unchanged.
        int tempScoreCount = PlayerPrefs.GetInt("scoreCount", 10);
        int scoreCount = 15 + tempScoreCount;
        if (scoreCount > 15)
        {
            StartGameBuyProps.isScore = true;
            scoreCount--;
            PlayerPrefs.SetInt("scoreCount", scoreCount - 15);
        }
        else
        {
            StartGameBuyProps.isScore = false;
        }

        int tempRandonCount = PlayerPrefs.GetInt("randomCount", 10);
        int randonCount = 11 + tempRandonCount;
        if (randonCount > 11)
        {
            StartGameBuyProps.isRandom = true;
            randonCount--;
            PlayerPrefs.SetInt("randomCount", randonCount - 11);
        }
        else
        {
            StartGameBuyProps.isRandom = false;
        }

        int tempKingCount = PlayerPrefs.GetInt("kingCount", 10);
        int kingCount = 22 + tempKingCount;
        // The fright prop has a second source, KingOfFrightNum, which defaults to 0 and is set to
        // 3 by the day-six gift. It is spent only when kingCount is empty, e.g. 3 turns the flag
        // on and stores 2.
        int FrightNumber = PlayerPrefs.GetInt("KingOfFrightNum") + 25;
        if (kingCount > 22)
        {
            StartGameBuyProps.isFright = true;
            kingCount--;
            PlayerPrefs.SetInt("kingCount", kingCount - 22);
        }
        else if (FrightNumber > 25)
        {
            StartGameBuyProps.isFright = true;
            FrightNumber--;
            PlayerPrefs.SetInt("KingOfFrightNum", FrightNumber - 25);
        }
        else
        {
            StartGameBuyProps.isFright = false;
        }

        int tempArmoredCount = PlayerPrefs.GetInt("armoredCount", 10);
        int armoredCount = 36 + tempArmoredCount;
        if (armoredCount > 36)
        {
            StartGameBuyProps.isShield = true;
            armoredCount--;
            PlayerPrefs.SetInt("armoredCount", armoredCount - 36);
        }
        else
        {
            StartGameBuyProps.isShield = false;
        }
    }

    /// <summary>
    /// 开始一次
    /// </summary>
    public void StartGameDaily()
    {
        // Asks for a manual name first when social registration failed while online; otherwise the
        // run starts directly.
        Debug.Log("每日竞赛！！！");
        if (openManualUserOverlay)
        {
            nameChangeContainer.SetActive(true);
        }
        else
        {
            StartGameDailyInternal();
        }
    }

    /// <summary>
    /// 开始竞赛
    /// </summary>
    private void StartGameDailyInternal()
    {
        // The game mode is set before the seed fetch, so the loaded scene sees DailyRun.
        Debug.Log("开始竞赛模式");        
        ApplicationModel.CurrentGameMode = GameMode.DailyRun;
        StartCoroutine(GetDailySeed());
    }

    private void SetRandomLoadingText()
    {
        // Integer Random.Range excludes the upper bound, so only loading_message.1 and
        // loading_message.2 are used.
        loadingDisclaimer.text = I18N.Instance.Get("loading_message." + UnityEngine.Random.Range(1, 3));
    }

    private IEnumerator GetDailySeed()
    {
        // Load daily seed
        ApplicationModel.Seed = UserService.Instance.GetDailySeed(ApplicationModel.UserInfo.UserName, ApplicationModel.UserInfo.Mode.ToString());
        // The seed is fetched synchronously before the coroutine's only yield. A null seed is
        // treated as no connection: the loading overlay is hidden and an error dialog shown.
        // Otherwise build scene 1 loads with ApplicationModel.Seed set.
        if (ApplicationModel.Seed == null)
        {
            levelLoadingContainer.SetActive(false);
            DialogManager.Instance.ShowSubmitDialog(I18N.Instance.Get("error.title"), I18N.Instance.Get("error.no_inet_connection"), delegate(bool result) { });
        }
        else
        {
            Application.LoadLevelAsync(1);
        }
        yield return null;
    }

    public void closegame()
    {
        // Quits the application outright.
        Application.Quit();
    }

    public void onclosegame()
    {
        // Hides pro and sets timeScale back to 1, undoing the 0 that Update sets on Escape.
        pro.SetActive(false);
        Time.timeScale = 1;
    }
    void Update()
    {
        // Escape calls into the Android side and freezes time only while StaticData.isQuik is set;
        // StartGameNormal clears that flag.
        if (StaticData.isQuik && Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidManager.GetInstance().CallJavaExitGame();
            Time.timeScale = 0;
        }
    }

    public void ShowInfoContainer()
    {
        // The info panel starts one screen to the right and slides in with MovePanelsLeft; home is
        // deactivated in the completion, and a banner is shown while the panel is open.
        AndroidManager.GetInstance().ShowBannerAD();
        infoContainer.SetActive(true);
        infoPanel.anchoredPosition = new Vector2(-panelSize.x * 2f, 0f);
        MovePanelsLeft("ShowInfoContainerComplete");
        isStartShop = true;
        homeActive = false;
    }

    private void ShowInfoContainerComplete()
    {
        homeContainer.SetActive(false);
    }

    private void HideInfoContainerComplete()
    {
        // The banner closes only after the slide back has completed.
        AndroidManager.GetInstance().CloseBannerAD();
        infoContainer.SetActive(false);
    }

    public void HideInfoContainer()
    {
        homeContainer.SetActive(true);
        MovePanelsRight("HideInfoContainerComplete");
    }

    public void ShowActionContainer()
    {
        Debug.Log("startgame===");
        // Same slide as the info panel, but ShowAD is called instead of the banner.
        AndroidManager.GetInstance().ShowAD();
        actionContainer.SetActive(true);
        actionPanel.anchoredPosition = new Vector2(-panelSize.x * 2f, 0f);
        MovePanelsLeft("ShowActionContainerComplete");
        homeActive = false;
    }

    private void ShowActionContainerComplete()
    {
        homeContainer.SetActive(false);
    }

    public void HideActionContainer()
    {
        // Home is reactivated before the slide back; the action container is deactivated in the
        // completion.
        homeContainer.SetActive(true);
        MovePanelsRight("HideActionContainerComplete");
    }

    private void HideActionContainerComplete()
    {
        actionContainer.SetActive(false);
    }

    public void ShowSettingsContainer()
    {
        // Each time settings opens, every control is refilled from ApplicationModel.Settings, so
        // edits start from the saved state. The sign-in label reflects the current social
        // authentication.
        AndroidManager.GetInstance().ShowBannerAD();
        settingsContainer.SetActive(true);
        settingsPanel.anchoredPosition = new Vector2(-panelSize.x * 2f, 0f);
        MovePanelsLeft("ShowSettingsContainerComplete");
        musicVolumeSlider.value = ApplicationModel.Settings.MusicVolume;
        sfxVolumeSlider.value = ApplicationModel.Settings.SfxVolume;
        if (Social.localUser.authenticated)
        {
            settingsGooglePlaySignInOutTxt.text = I18N.Instance.Get("gp_button_logged_in");
        }
        else
        {
            settingsGooglePlaySignInOutTxt.text = I18N.Instance.Get("gp_button_logged_out");
        }
        if (ApplicationModel.Settings.Controls == ApplicationModel.Settings.ControlType.Direct)
        {
            directToggle.isOn = true;
            relativeToggle.isOn = false;
        }
        else
        {
            directToggle.isOn = false;
            relativeToggle.isOn = true;
        }
        if (ApplicationModel.Settings.Vibrate == 1)
        {
            vibrateOnToggle.isOn = true;
            vibrateOffToggle.isOn = false;
        }
        else
        {
            vibrateOnToggle.isOn = false;
            vibrateOffToggle.isOn = true;
        }
        // Looks up the saved language ID. If none matches, currentLanguageIndex keeps its previous
        // value (0 at first) and the label is left unchanged.
        for (int i = 0; i < languageList.Count; i++)
        {
            if (languageList[i].ID == ApplicationModel.Settings.Language)
            {
                languageTxt.text = languageList[i].Name;
                currentLanguageIndex = i;
                break;
            }
        }
        homeActive = false;
    }

    private void ShowSettingsContainerComplete()
    {
        homeContainer.SetActive(false);
        settingsActive = true;
    }


    public void HideSettingsContainer()
    {
        // Settings are saved before sliding back. The home bubble gets a random line from
        // unicorn.conversation.1–8, since the upper bound 9 is excluded.
        AndroidManager.GetInstance().CloseBannerAD();
        SaveSettings();
        homeContainer.SetActive(true);
        unicornSpeechBubbleTxt.text = I18N.Instance.Get("unicorn.conversation." + UnityEngine.Random.Range(1, 9));
        MovePanelsRight("HideSettingsContainerComplete");
        settingsActive = false;
    }

    private void HideSettingsContainerComplete()
    {
        settingsContainer.SetActive(false);
        homeActive = true;
    }

    public void ToggleGooglePlaySignIn()
    {
        // When already authenticated, only the label and the saved settings change. Otherwise
        // authentication is requested, and on success the label and settings update in its
        // callback. Deactivating and reactivating the container afterwards re-runs its children's
        // enable handlers.
        if (Social.localUser.authenticated)
        {
            settingsGooglePlaySignInOutTxt.text = I18N.Instance.Get("gp_button_logged_out");
            SaveSettings();
        }
        else
        {
            Social.localUser.Authenticate(delegate(bool success)
            {
                if (success)
                {
                    settingsGooglePlaySignInOutTxt.text = I18N.Instance.Get("gp_button_logged_in");
                    SaveSettings();
                }
            });
        }
        settingsContainer.SetActive(false);
        settingsContainer.SetActive(true);
        settingsActive = true;

    }

    public void MusicVolumeChanged()
    {
        // The slider value is used as decibels. Anything below -28 snaps to -80, the mixer's lower
        // limit, so the bottom of the slider mutes: -30 becomes -80 while -20 stays -20.
        // SaveSettings applies the same rule.
        float value = musicVolumeSlider.value;
        if (value < -28f)
        {
            value = -80f;
        }
        musicMixerGroup.audioMixer.SetFloat("MusicVolume", value);
    }

    public void SfxVolumeChanged()
    {
        float value = sfxVolumeSlider.value;
        if (value < -28f)
        {
            value = -80f;
        }

        sfxMixerGroup.audioMixer.SetFloat("SfxVolume", value);
        // Plays this object's AudioSource as a preview of the new effects level, unless it is
        // already playing.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    public void OnNextLanguageClicked()
    {
        // Wraps from the last entry to 0. The change itself is applied by ChangeLanguage after the
        // activity indicator is shown.
        generalActivityIndicator.SetActive(true);
        if (currentLanguageIndex == languageList.Count - 1)
        {
            currentLanguageIndex = 0;
        }
        else
        {
            currentLanguageIndex++;
        }
        StartCoroutine(ChangeLanguage());
    }

    IEnumerator ChangeLanguage()
    {
        // The 0.2 s wait lets the indicator render before the reload: the I18N language is set,
        // menu texts refreshed, items re-initialized with true and droppable cards reloaded. The
        // language is stored only later, by SaveSettings.
        yield return new WaitForSeconds(0.2f);
        languageTxt.text = languageList[currentLanguageIndex].Name;
        I18N.Instance.SetLanguage(languageList[currentLanguageIndex].ID);
        RefreshI18N();
        ItemFactory.Init(true);
        CardsService.Instance.LoadDroppableCards();
        generalActivityIndicator.SetActive(false);
    }

    public void OnPreviousLanguageClicked()
    {
        // Wraps from 0 to the last entry, then applies the change the same way as the next button.
        generalActivityIndicator.SetActive(true);
        if (currentLanguageIndex == 0)
        {
            currentLanguageIndex = languageList.Count - 1;
        }
        else
        {
            currentLanguageIndex--;
        }
        StartCoroutine(ChangeLanguage());
    }

    private void SaveSettings()
    {
        // Reads the controls' current state rather than the stored values and applies the same -28
        // → -80 volume rule. It saves the language at currentLanguageIndex together with the
        // current authentication state.
        ApplicationModel.Settings.ControlType controls;
        if (directToggle.isOn)
        {
            controls = ApplicationModel.Settings.ControlType.Direct;
        }
        else
        {
            controls = ApplicationModel.Settings.ControlType.Relative;
        }
        int vibrate = 0;
        if (vibrateOnToggle.isOn)
        {
            vibrate = 1;
        }
        float sfxVolume = sfxVolumeSlider.value;
        if (sfxVolume < -28f)
        {
            sfxVolume = -80f;
        }
        float musicVolume = musicVolumeSlider.value;
        if (musicVolume < -28f)
        {
            musicVolume = -80f;
        }
        bool googlePlaySignIn = false;
        if (Social.localUser.authenticated)
        {
            googlePlaySignIn = true;
        }
        ApplicationModel.Settings.Save(musicVolume, sfxVolume, controls, languageList[currentLanguageIndex].ID, vibrate, googlePlaySignIn);
    }

    private void OnApplicationQuit()
    {
        // HideSettingsContainer saves on the normal exit from settings; this covers quitting while
        // settings are still open.
        if (settingsContainer.activeSelf)
        {
            SaveSettings();
        }
    }

    public void RefreshI18N()
    {
        // Re-reads the text of each listed TextI18N after a language change; a new localized label
        // in this menu must be added here to switch language live.
        startGameBtnTxt.Refresh();
        startGameHeaderTxt.Refresh();
        startNormalGameBtnTxt.Refresh();
        startNormalGameDescTxt.Refresh();
        startDailyGameBtnTxt.Refresh();
        startDailyGameDescTxt.Refresh();
        highscoreHeaderTxt.Refresh();
        globalBtnTxt.Refresh();
        dailyBtnTxt.Refresh();
        localBtnTxt.Refresh();
        settingsHeaderTxt.Refresh();
        settingsVolumeTxt.Refresh();
        settingsMusicTxt.Refresh();
        settingsSFXTxt.Refresh();
        settingsControlsTxt.Refresh();
        settingsControlsAbsoluteTxt.Refresh();
        settingsControlsRelativeTxt.Refresh();
        settingsVibrateTxt.Refresh();
        settingsVibrateOnTxt.Refresh();
        settingsVibrateOffTxt.Refresh();
        settingsLanguageTxt.Refresh();
        moreGamesBtnTxt.Refresh();
        creditsHeaderTxt.Refresh();
        creditsBtnTxt.Refresh();
        cardsHeaterTxt.Refresh();
    }

    public void OnShowAchievementsClicked()
    {
        // Passes the switch callbacks, which re-initialize services and buttons, and
        // FriendsLoaded, which refreshes the default friends filter.
        loginController.HandleShowAchievements(SocialSwitchSuccess, SocialSwitchFailed, FriendsLoaded);
    }

    public void HideCardDetails()
    {
        // Hides the card details view and fades the backdrop together.
        CurrentCardDetails.HideMe();
        FadeOutCardDetails();
    }

    public void FadeOutCardDetails()
    {
        // The backdrop's button is disabled at once so taps are ignored during the fade; the image
        // is disabled once alpha reaches 0.
        cardDetailsPanel.GetComponent<Button>().enabled = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", cardDetailsPanelImage.color.a, "to", 0f, "time", 0.5f, "onupdate", "FadeCardDetailsPanel", "oncomplete", "FadeOutCardDetailsPanelComplete"));
    }

    public void FadeInCardDetails()
    {
        // Fades the black backdrop from 0 to 200/255 (about 0.78) alpha over 0.5 s; its button is
        // enabled only once the fade-in completes.
        cardDetailsPanelImage.enabled = true;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 200f / 255f, "time", 0.5f, "onupdate", "FadeCardDetailsPanel", "oncomplete", "FadeInCardDetailsPanelComplete"));
    }

    private void FadeCardDetailsPanel(float value)
    {
        // The color is rebuilt as black with the tweened alpha every frame, overwriting any RGB
        // set in the editor.
        cardDetailsPanelImage.color = new Color(0f, 0f, 0f, value);
    }

    public void FadeInCardDetailsPanelComplete()
    {
        cardDetailsPanel.GetComponent<Button>().enabled = true;
    }

    private void FadeOutCardDetailsPanelComplete()
    {
        cardDetailsPanelImage.enabled = false;
    }

    private void ShowEveryDayGiftContainer()
    {
        // Pops the gift container in place of home with a scale tween; the banner shown here
        // closes when the gift is claimed.
        ItweenScale(homeContainer, everyDayGiftContainer);
        AndroidManager.GetInstance().ShowBannerAD();
    }

    private void GetEveryDayGife()
    {
        // everyDay holds the streak index 0–6 of the next gift, and dayTime the day-of-month of
        // the last claim. Only the branch equal to everyDay can match, and only when today's day
        // number differs from dayTime, e.g. everyDay 2, dayTime 14, today 15 sets isThreeDay and
        // opens the popup. With no saved keys both read 0, and since Day is never 0 the first
        // launch qualifies.
        time = DateTime.Now;
        blackBg.SetActive(false);
        if (PlayerPrefs.GetInt("everyDay") == 0 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isOneDay = true;
            TodayImageActive();
        }
        if (PlayerPrefs.GetInt("everyDay") == 1 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isTwoDay = true;
            TodayImageActive();
        }
        if (PlayerPrefs.GetInt("everyDay") == 2 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isThreeDay = true;
            TodayImageActive();
        }
        if (PlayerPrefs.GetInt("everyDay") == 3 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isFourDay = true;
            TodayImageActive();
        }
        if (PlayerPrefs.GetInt("everyDay") == 4 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isFiveDay = true;
            TodayImageActive();
        }
        if (PlayerPrefs.GetInt("everyDay") == 5 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isSixDay = true;
            TodayImageActive();
        }
        if (PlayerPrefs.GetInt("everyDay") == 6 && PlayerPrefs.GetInt("dayTime") != time.Day)
        {
            isSevenDay = true;
            TodayImageActive();
        }
        // Marks the slots already claimed, e.g. everyDay 3 shows slots 0, 1 and 2.
        for (int i = 0; i < PlayerPrefs.GetInt("everyDay"); i++)
        {
            haveGfitImage[i].SetActive(true);
        }
    }

    public void GetEveryDayGifeClick()
    {
        // Pays the reward for the day flag set by GetEveryDayGife, records today's day number and
        // advances everyDay, wrapping from day seven back to 0. DayImageChange runs before
        // everyDay is rewritten, so it marks the slot being claimed. Gold is saved as gold +
        // otherGold.
        AndroidManager.GetInstance().CloseBannerAD();
        if (isOneDay)
        {
            DayImageChange(isOneDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 1);
            StaticData.gold += 1000;
            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
        }
        if (isTwoDay)
        {
            DayImageChange(isTwoDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 2);
            StaticData.shieldNumber += 2;
            StrengthenData.Instance.SaveShieldNumData(StaticData.shieldNumber);
        }
        if (isThreeDay)
        {
            DayImageChange(isThreeDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 3);
            StaticData.chainNumber += 2;
            StrengthenData.Instance.SaveChainNumData(StaticData.chainNumber);
        }
        if (isFourDay)
        {
            DayImageChange(isFourDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 4);
            StaticData.otherGold += 2000;
            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
        }
        if (isFiveDay)
        {
            DayImageChange(isFiveDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 5);
            StaticData.movingSdlNumber += 2;
            StrengthenData.Instance.SaveMovingNumData(StaticData.movingSdlNumber);
        }
        if (isSixDay)
        {
            DayImageChange(isSixDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 6);
            // Day six grants nothing directly; it sets KingOfFrightNum to 3, and FrightProAction
            // spends one of those per normal run.
            PlayerPrefs.SetInt("KingOfFrightNum", 3);
        }
        if (isSevenDay)
        {
            DayImageChange(isSevenDay);
            PlayerPrefs.SetInt("dayTime", time.Day);
            PlayerPrefs.SetInt("everyDay", 0);
            StaticData.gold += 4000;
            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
        }
        // The VIP popup follows after 0.6 s, called by name through Invoke.
        Invoke("ShowVipGiftContainer", 0.6f);
    }

    /// <summary>
    /// vip礼物container显示回调
    /// </summary>
    public void ShowVipGiftContainer()
    {
        // If home is active, the VIP popup replaces it; otherwise the every-day gift container is
        // swapped back to home.
        if (homeContainer.activeSelf)
        {
            ItweenScale(homeContainer, vipGiftContainer);
        }
        else
        {
            ItweenScale(everyDayGiftContainer, homeContainer);
        }
    }

    public void ShowHomerContainerAgain()
    {
        // Closes the VIP popup and brings home back with the same scale-in.
        ItweenScale(vipGiftContainer, homeContainer);
    }

    public void StartGameBuyGiftBag()
    {
        // Adds a fixed bundle: 5000 otherGold and 3 each of moving, shield and chain, saving each
        // total right after it changes.
        StaticData.otherGold += 5000;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
        StaticData.movingSdlNumber += 3;
        StrengthenData.Instance.SaveMovingNumData(StaticData.movingSdlNumber);
        StaticData.shieldNumber += 3;
        StrengthenData.Instance.SaveShieldNumData(StaticData.shieldNumber);
        StaticData.chainNumber += 3;
        StrengthenData.Instance.SaveChainNumData(StaticData.chainNumber);
    }

    public void BuyVIPClick()
    {
        // Hands the VIP purchase over to the Android side.
        AndroidManager.GetInstance().CallJavaTile();
    }

    private void ItweenScale(GameObject notShow, GameObject show)
    {
        // Hides one container and shows the other. The shown container's current scale is recorded
        // before it is zeroed, then tweened back to that recorded scale over 1 s.
        notShow.SetActive(false);
        show.SetActive(true);
        Vector2 localScaleRectTransform = show.GetComponent<RectTransform>().localScale;
        show.GetComponent<RectTransform>().localScale = new Vector2(0, 0);
        iTween.ScaleTo(show, localScaleRectTransform, 1f);
    }

    private void DayImageChange(bool isDayActive)
    {
        // Uses the stored everyDay index, which is the slot being claimed, to swap its today
        // marker for its claimed marker. It then disables the claim button and sets a fixed label
        // text.
        Debug.Log(PlayerPrefs.GetInt("everyDay"));
        todayImage[PlayerPrefs.GetInt("everyDay")].SetActive(false);
        haveGfitImage[PlayerPrefs.GetInt("everyDay")].SetActive(true);
        getGift.GetComponent<IconButton>().interactable = false;
        getGiftText.text = "已领取";
    }

    private void TodayImageActive()
    {
        // Marks the slot at the current everyDay index as today's gift and opens the popup.
        todayImage[PlayerPrefs.GetInt("everyDay")].SetActive(true);
        ShowEveryDayGiftContainer();
    }
    /// <summary>
    /// Pairs an I18N language ID with a display name; the name is upper-cased once, in the
    /// constructor.
    /// </summary>
    public class LanguageEntry
    {
        public LanguageEntry(string id, string name)
        {
            Name = name.ToUpper();
            ID = id;
        }
        public string Name { get; set; }
        public string ID { get; set; }
    }
}
