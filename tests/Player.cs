using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// A first start of the game for a new player: an empty save folder, the game's statics as a new process has them,
// and the host's scene 0 loaded.
static class Player
{
    public static string Folder { get { return Application.persistentDataPath; } }

    public static void StartFresh()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")));
        Restart();
    }

    // The same player starting the game again: what lives in memory is gone, the saved files stay.
    public static void Restart()
    {
        HighScoreService.Instance = null;
        typeof(HighScoreService).GetProperty("LocalScoreList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        CardsService.Instance = null;
        typeof(CardsService).GetProperty("NextSync", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        AchievementsService.Instance = null;
        typeof(ItemFactory).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ApplicationModel.UserInfo = null;
        MenuScreenController.isInitialized = false;
        Driver.Exceptions.Clear();
        Scenes.Register();
        Driver.LoadScene(0);
    }

    // A new player starts the daily run and gives a name in the name field.
    public static void SignUp(string name)
    {
        StartFresh();
        Driver.Step(60);
        Program.Click("MenuScreenController.StartGameDaily", null);
        Driver.Step(60);
        UnityEngine.Object.FindObjectOfType<MenuScreenController>().nameInput.text = name;
        Program.Click("MenuScreenController.OnCreateManualUserBtnClicked", null);
        Driver.Step(60);
    }
}
