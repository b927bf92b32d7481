/*
 * Drives the menu scene by calling its handlers by name through Program.Click and stepping frames
 * through Driver, then reads the results from PlayerPrefs, StaticData, ApplicationModel and the
 * menu controller's fields. A Server made in a using block keeps the backend reachable until it is
 * disposed, so the code after the block shows how the menu behaves offline. Each test starts from
 * an empty save folder, through Player.StartFresh or SignedUp, and most tests end by checking that
 * no exception was recorded.
 */
extern alias backend;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Server = backend::Server;

// The menu scene's jobs (M1 to M12 of shared/JOBS.md), from the handlers that Unity and the buttons call.
public class MenuTests
{
    /// <summary>
    /// The lookup runs again on every read, so after a scene reload it gives the controller of the
    /// scene now loaded.
    /// </summary>
    static MenuScreenController Menu { get { return UnityEngine.Object.FindObjectOfType<MenuScreenController>(); } }

    /// <summary>
    /// Frames are stepped after the click so that work the handler starts over later frames has
    /// finished before the caller asserts.
    /// </summary>
    static void Click(string handler, int frames = 60)
    {
        Program.Click(handler, null);
        Driver.Step(frames);
    }

    // ... who is signed up, has played the daily run, and starts the game again.
    static void SignedUp(string name)
    {
        Player.SignUp(name);
        // Scene 1 and the daily mode show that the sign-up reached the game; only then does
        // Restart bring the same save back to the menu.
        Assert.Equal(1, Driver.LoadedScene);
        Assert.Equal(GameMode.DailyRun, ApplicationModel.CurrentGameMode);
        Player.Restart();
        Driver.Step(60);
    }

    /// <summary>
    /// This is null while the submit dialog is hidden, so Assert.Null(Dialog) checks that the
    /// dialog was closed.
    /// </summary>
    static string Dialog { get { return DialogManager.Instance.submitDialog.activeSelf ? DialogManager.Instance.messageTxt.text : null; } }

    [Fact]
    public void M1_AFirstStartWritesTheStartingDataAndLogsInAndAReturnFromTheGameChecksTheServerAgain()
    {
        using (new Server())
        {
            Player.StartFresh();
            Driver.Step(60);
            // These are the values a first start on an empty save folder leaves in prefs and in
            // the statics.
            Assert.Equal(520, PlayerPrefs.GetInt("indexData"));
            Assert.Equal(new[] { 6, 11, 21 }, new[] { StaticData.chainNumber, StaticData.shieldNumber, StaticData.movingSdlNumber });
            Assert.Equal(new[] { 300f, 1f }, new[] { StaticData.lifeBoold, StaticData.attackDamage });
            Assert.Equal("en", ApplicationModel.Settings.Language);
            Assert.True(ApplicationModel.UserInfo.IsOnline);
            Assert.True(Menu.startDailyGameBtn.interactable);
            // Reloading scene 0 while the server still runs stands for a return from the game; the
            // high-score button must be enabled.
            Driver.LoadScene(0);
            Driver.Step(60);
            Assert.True(Menu.highScoreBtn.interactable);
        }
        // The same reload after the server is disposed must mark the user offline and disable the
        // button, so the server is asked again on each return.
        Driver.LoadScene(0);
        Driver.Step(60);
        Assert.False(ApplicationModel.UserInfo.IsOnline);
        Assert.False(Menu.highScoreBtn.interactable);
        // Player.Restart clears Driver.Exceptions, so this covers everything recorded since the
        // last start.
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M2_ANameSignsUpAndLogsInNextTimeWhileABadTakenOrUnsentNameShowsItsError()
    {
        using (new Server())
        {
            SignedUp("bob");
            Assert.Equal("bob", PlayerPrefs.GetString("UserNameV1"));
            Assert.Equal(UserInfo.LoginMode.Manual, ApplicationModel.UserInfo.Mode);
            Assert.True(ApplicationModel.UserInfo.IsOnline && ApplicationModel.UserInfo.UserID > 0 && Menu.highScoreBtn.interactable);
            // a returning social user whose platform sign-in fails still ends the login
            PlayerPrefs.SetString("LoginMode", "GameCenter");
            Player.Restart();
            Driver.Step(60);
            Assert.True(AchievementsService.Instance != null && Menu.highScoreBtn.interactable);

            // SignUp begins with a fresh save folder, so the user is new again when the server
            // rejects the taken name.
            Player.SignUp("bob");
            Assert.Equal(I18N.Instance.Get("error.user_name_exists"), Dialog);
            Assert.True(UserService.Instance.IsNewUser());
            // A name made only of punctuation gets the format error instead of a request.
            Menu.nameInput.text = "!?";
            Click("MenuScreenController.OnCreateManualUserBtnClicked");
            Assert.Equal(I18N.Instance.Get("error.user_name_format"), Dialog);
        }
        // With the server gone, a valid name gets the no-connection error; 300 frames give the
        // failed request time to come back.
        Menu.nameInput.text = "amy";
        Click("MenuScreenController.OnCreateManualUserBtnClicked", 300);
        Assert.Equal(I18N.Instance.Get("error.no_inet_connection"), Dialog);
        // Submitting closes the dialog, which makes Dialog null.
        Click("DialogManager.OnSubmitBtnClicked");
        Assert.Null(Dialog);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M3_SettingsAreSavedWhenTheirPanelClosesAndLoadedAtTheNextStart()
    {
        Player.StartFresh();
        Driver.Step(60);
        Click("MenuScreenController.ShowSettingsContainer");
        Menu.musicVolumeSlider.value = -10f;
        Menu.sfxVolumeSlider.value = -40f;
        Menu.directToggle.isOn = true;
        Menu.vibrateOnToggle.isOn = false;
        // Settings are written when the panel is hidden, so this click must come before Restart
        // for the values to survive it.
        Click("MenuScreenController.HideSettingsContainer");
        Player.Restart();
        Driver.Step(60);
        Assert.Equal(new[] { -10f, -80f }, new[] { ApplicationModel.Settings.MusicVolume, ApplicationModel.Settings.SfxVolume });
        Assert.Equal(ApplicationModel.Settings.ControlType.Direct, ApplicationModel.Settings.Controls);
        Assert.Equal(0, ApplicationModel.Settings.Vibrate);
        // Reopening the panel puts the loaded settings back into the toggles and the slider.
        Click("MenuScreenController.ShowSettingsContainer");
        Assert.True(Menu.directToggle.isOn && Menu.vibrateOffToggle.isOn);
        Assert.Equal(-10f, Menu.musicVolumeSlider.value);
    }

    [Fact]
    public void M4_TheNextLanguageIsShownSavedAndEveryLabelRefreshedFromItsKey()
    {
        using Server server = new Server();
        Player.StartFresh();
        Driver.Step(60);
        Assert.Equal("PLAY", Menu.startGameBtnTxt.text);
        Click("MenuScreenController.ShowSettingsContainer");
        // The label is overwritten first, so "SPIELEN" can only come from the label being
        // refreshed from its key.
        Menu.startGameBtnTxt.text = "?";
        Click("MenuScreenController.OnNextLanguageClicked");
        Assert.Equal("DEUTSCH", Menu.languageTxt.text);
        Assert.Equal("SPIELEN", Menu.startGameBtnTxt.text);
        Assert.False(Menu.generalActivityIndicator.activeSelf);
        Click("MenuScreenController.HideSettingsContainer");
        // The language reaches prefs only when the panel closes.
        Assert.Equal("de", PlayerPrefs.GetString("Language"));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M5_TheDailyGiftShowsOnceADayAndItsRewardIsSaved()
    {
        Player.StartFresh();
        Driver.Step(60);
        // A first start shows the gift panel with the first day's marker.
        Assert.True(Menu.everyDayGiftContainer.activeSelf && Menu.todayImage[0].activeSelf);
        Click("MenuScreenController.GetEveryDayGifeClick");
        Assert.Equal(1000, PlayerPrefs.GetInt("gold"));
        Player.Restart();
        Driver.Step(60);
        Assert.False(Menu.everyDayGiftContainer.activeSelf);
        Assert.True(Menu.haveGfitImage[0].activeSelf);
        // After the restart the gold is split across two fields, so the test checks their sum.
        Assert.Equal(1000, StaticData.gold + StaticData.otherGold);

        // Resetting dayTime to 0 makes the next start treat the gift as due again. The second
        // claim is day two, and it takes shields from the 11 of a first start to 13.
        PlayerPrefs.SetInt("dayTime", 0);
        Player.Restart();
        Driver.Step(60);
        Click("MenuScreenController.GetEveryDayGifeClick");
        Assert.Equal(2, PlayerPrefs.GetInt("everyDay"));
        Assert.Equal(13, PlayerPrefs.GetInt("shieldNumber"));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M6_AnUpgradeCostsItsGoldAndItsLevelAndStatLastWhileTooLittleGoldBuysNothing()
    {
        Player.StartFresh();
        Driver.Step(60);
        StaticData.gold = 2000;
        Click("MenuScreenController.ShowInfoContainer");
        Click("AttributeUP.WeaponsUpClick");
        Click("AttributeUP.BloodAddClick");
        Player.Restart();
        Driver.Step(60);
        // 2000 gold buys the weapon level and leaves 500, which is too little for the health
        // upgrade. Its level therefore stays 0 and life stays at 300, while 2000 − 500 = 1500 was
        // spent.
        Assert.Equal(new[] { 1, 0 }, new[] { StrengthenData.Instance.GetAllIndex(0), StrengthenData.Instance.GetAllIndex(1) });
        Assert.Equal(new[] { 1.1f, 300f }, new[] { StaticData.attackDamage, StaticData.lifeBoold });
        Assert.Equal(500, StaticData.gold + StaticData.otherGold);
        // Each skill damage level sets the skills to its own multiplier.
        StaticData.gold = 7000;
        Click("MenuScreenController.ShowInfoContainer");
        // Two clicks raise the skill level twice; the 1.5 that follows is the second level's
        // multiplier.
        Click("AttributeUP.SkillTackClick");
        Click("AttributeUP.SkillTackClick");
        Assert.Equal(new[] { 1.5f, 1.5f, 1.5f }, new[] { StaticData.allSkillDamage, StaticData.chainSkill, StaticData.movingSDlSkill });
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M7_M13_APropBoughtWithGoldIsUsedByTheNextNormalRun()
    {
        Player.StartFresh();
        Driver.Step(60);
        StaticData.gold = 600;
        Click("MenuScreenController.ShowActionContainer");
        Click("StartGameBuyProps.ScoreAddProp");
        Click("StartGameBuyProps.ScoreAddProp");
        // Two purchases take gold from 600 to 100, at 250 each.
        Assert.Equal(new[] { 11, 100 }, new[] { PlayerPrefs.GetInt("scoreCount"), PlayerPrefs.GetInt("gold") });
        // Stepping one frame lets the checks see the state as the run starts: one prop has been
        // used, taking scoreCount from 11 to 10, and isScore is set.
        Click("MenuScreenController.StartGameNormal", 1);
        Assert.True(StartGameBuyProps.isScore);
        Assert.Equal(10, PlayerPrefs.GetInt("scoreCount"));
        Assert.Equal(new object[] { 1, GameMode.Normal }, new object[] { Driver.LoadedScene, ApplicationModel.CurrentGameMode });
    }

    [Fact]
    public void M8_PaidOffersAndTheGoldShopThatTooLittleGoldOpensGoToBillingWhichAnswersUnpaidSoNothingIsGranted()
    {
        Player.StartFresh();
        Driver.Step(60);
        Click("MenuScreenController.BuyVIPClick");
        Click("MenuScreenController.ShowInfoContainer");
        Click("AttributeUP.OneClick");
        Click("AttributeUP.WeaponsUpClick");
        // With no gold, the weapon upgrade opens the gold shop instead of buying.
        Assert.True(UnityEngine.Object.FindObjectOfType<BuyGoldButton>());
        Click("BuyGoldButton.TenYuanClick");
        // Billing reports STATE_PENDING, so the VIP offer, the one-click offer and the gold pack
        // all leave the level, the gold and the damage unchanged.
        Assert.Equal(new[] { 0, 0 }, new[] { StrengthenData.Instance.GetAllIndex(0), PlayerPrefs.GetInt("gold") });
        Assert.Equal(1f, PlayerPrefs.GetFloat("attackDamage"));
        Assert.Equal("STATE_PENDING", AndroidManager.Resulte);
    }

    [Fact]
    public void M9_TheHighScoresShowTheServersRowsBestFirstWithTheOwnRowLitAndTheLocalList()
    {
        using (new Server())
        {
            SignedUp("bob");
            // A second user is registered, and its 900 points are sent from the registration
            // callback, so the score carries that user's new ID.
            UserService.Instance.SaveUserInfo("amy", UserInfo.LoginMode.Manual, "amy", (id, error) => HighScoreService.Instance.AddScore(id, 900, ok => { }));
            HighScoreService.Instance.AddScore(ApplicationModel.UserInfo.UserID, 500, ok => { });
            HighScoreService.Instance.AddLocalScore(200);
            HighScoreService.Instance.AddLocalScore(700);
            // Ten frames let the score requests finish before the table loads.
            Driver.Step(10);
            Click("MenuScreenController.HighScoreBtnClicked");
            HighScoreRow[] rows = Menu.highScoreTableContainer.GetComponentsInChildren<HighScoreRow>();
            // Server rows come back best first with upper-cased aliases, and only the signed-in
            // user's row is highlighted.
            Assert.Equal(new[] { "1 AMY 900 False", "2 BOB 500 True" }, rows.Select(r => r.rankTxt.text + " " + r.aliasTxt.text + " " + r.pointsTxt.text + " " + r.highlight.activeSelf));
            Click("MenuScreenController.LoadLocalHighScore");
            rows = Menu.highScoreTableContainer.GetComponentsInChildren<HighScoreRow>();
            // The local list is also sorted best first, and it shows the saved name as typed.
            Assert.Equal(new[] { "1 bob 700", "2 bob 200" }, rows.Select(r => r.rankTxt.text + " " + r.aliasTxt.text + " " + r.pointsTxt.text));
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M10_TheCardsShowTheSyncedCollectionAndACardsDetailsOpenAndClose()
    {
        using (new Server())
        {
            SignedUp("bob");
            CardsService.Instance.CardFound("c02");
            CardsService.Instance.CardFound("c02");
            // Deleting the local cards file means the table can only be filled from the server's
            // copy of the collection.
            File.Delete(Path.Combine(Player.Folder, "playerCards_" + ApplicationModel.UserInfo.UserID + ".txt"));
            Click("MenuScreenController.ShowCards");
            Transform table = Menu.cardsTable.transform;
            Assert.Equal(4, table.childCount);
            CardUIController card = table.GetChild(1).GetComponent<CardUIController>();
            Assert.Equal("2 MOON", card.cardCount.text + " " + card.cardText.text);
            // The first child carries no card controller, so the found card is the second child.
            Assert.Null(table.GetChild(0).GetComponent<CardUIController>());
            card.ShowCardDetails();
            Driver.Step(60);
            Assert.Equal(Menu.cardDetailsPanel, Menu.CurrentCardDetails.transform.parent);
            Click("MenuScreenController.HideCardDetails");
            // Unity's bool conversion of an object is false once it is destroyed, so this checks
            // that the details view was removed.
            Assert.False(Menu.CurrentCardDetails);
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M11_AchievementsKeepTheirStateInEncryptedFiles()
    {
        Player.StartFresh();
        Driver.Step(60);
        // The -1 in the file name is the user ID of a player who has not signed in.
        string file = Path.Combine(Player.Folder, "playerAchievements_-1.txt");
        Assert.Contains("\"acID\":\"kills100\",\"done\":false", EncryptionUtil.Decrypt(File.ReadAllText(file)));
        AchievementsService.Instance.ReportKills(100);
        AchievementsService.Instance.ReportBossKill("Nuck");
        // This waits 200 ms of real time, not frames, before the files are read back.
        Thread.Sleep(200);
        Assert.Contains("\"acID\":\"kills100\",\"done\":true,\"submitted\":false", EncryptionUtil.Decrypt(File.ReadAllText(file)));
        Assert.Contains("Nuck", EncryptionUtil.Decrypt(File.ReadAllText(Path.Combine(Player.Folder, "playerStats_-1.txt"))));
        // a file from before streak20 was added; an online player's report that the sign-in service does not confirm
        File.WriteAllText(file, EncryptionUtil.Encrypt("{\"achievements\":[]}"));
        // Clearing Instance makes Init build a new service that reads the rewritten file, this
        // time for the online user with ID 5.
        AchievementsService.Instance = null;
        AchievementsService.Init(new UserInfo(5, "bob", UserInfo.LoginMode.Manual, "bob", true));
        AchievementsService.Instance.ReportKillStreak(20);
        Assert.Contains("\"acID\":\"streak20\",\"done\":true,\"submitted\":false", EncryptionUtil.Decrypt(File.ReadAllText(Path.Combine(Player.Folder, "playerAchievements_5.txt"))));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void M12_TheTenthStartAsksForARatingAndAYesTurnsThePopUpOff()
    {
        Player.StartFresh();
        Driver.Step(60);
        Assert.Equal(1, PlayerPrefs.GetInt("AppStarts"));
        // A start count of 9 makes the next start the tenth. That start shows the rating prompt
        // and resets the count to 0.
        PlayerPrefs.SetInt("AppStarts", 9);
        Player.Restart();
        Driver.Step(60);
        Assert.Equal(0, PlayerPrefs.GetInt("AppStarts"));
        // The argument "0" is the yes answer, which sets PopUpAgain to 0.
        Program.Click("MenuScreenController.RateAppReaction", "0");
        Assert.Equal(0, PlayerPrefs.GetInt("PopUpAgain"));
        PlayerPrefs.SetInt("AppStarts", 9);
        Player.Restart();
        Driver.Step(60);
        // With the pop-up off, a restart from 9 no longer counts, so the value stays 9.
        Assert.Equal(9, PlayerPrefs.GetInt("AppStarts"));
    }
}
