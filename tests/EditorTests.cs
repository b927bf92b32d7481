/*
 * Plays the taunt test scene and the level editor through their button handlers. T1 reads the boss
 * name, bubble text and progress sprite and steps the taunt lines with the button. T2 builds two
 * waves and saves them as level 9003 in the build output's Resources folder, then parses that file
 * with the game's MinionConfigMaker and loads it back into the editor, both under a German locale.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tools' scenes (T1, T2 of shared/JOBS.md): the host's taunt test scene and level editor.
public class EditorTests
{
    [Fact]
    public void T1_TheTauntTestSceneShowsTheEnemysPictureNameAndFirstLineAndItsButtonShowsTheNextLines()
    {
        Player.StartFresh();
        Driver.LoadScene(Scenes.Named["TauntSceneTest"]);
        Program.Click("TauntSceneTestController.StartTauntScene", null);
        TauntSceneTest scene = UnityEngine.Object.FindObjectOfType<TauntSceneTest>();
        Assert.Equal("Bodyguard", scene.bossName.text);
        Assert.Equal(I18N.Instance.Get("taunt.bodyguard.1.1"), scene.speechBubbleText.text);
        Assert.Equal(I18N.Instance.Get("taunscene.continues.default"), scene.buttonText.text);
        Driver.Step(30);
        Assert.Equal("lvl_1_active", scene.progressImage.sprite.name);
        Program.Click("TauntSceneTest.StartLevelPlaying", null);
        Assert.Equal(I18N.Instance.Get("taunt.bodyguard.1.2"), scene.speechBubbleText.text);
        Driver.Step(60);
        Program.Click("TauntSceneTest.StartLevelPlaying", null);
        // A second click 60 frames later leaves the second line showing and time stopped;
        // Time.timeScale is static, so the next lines restore it for later tests.
        Assert.Equal(I18N.Instance.Get("taunt.bodyguard.1.2"), scene.speechBubbleText.text);
        Assert.Equal(0f, Time.timeScale);
        Time.timeScale = 1f;
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void T2_TheLevelEditorSavesItsWavesEnemiesAndWaypointsToALevelFileTheGameReadsAndLoadsItBackOnACommaLocaleToo()
    {
        Player.StartFresh();
        Driver.LoadScene(Scenes.Named["LevelEditor"]);
        LevelEditorObject editor = UnityEngine.Object.FindObjectOfType<LevelEditorObject>();
        editor.AddWave();
        editor.AddWave();
        WaveEditorObject[] waves = editor.GetComponentsInChildren<WaveEditorObject>();
        waves[0].AddEnemy(EnemyType.Popgirl);
        waves[1].AddEnemy(EnemyType.RoboCube);
        EnemyEditorObject cube = waves[1].GetComponentInChildren<EnemyEditorObject>();
        cube.AddWayPoint();
        // Index 1 is the waypoint after the route's first entry, the one that reads back as the
        // destination at y 0.
        RouteEntry stop = cube.GetComponentsInChildren<RouteEntry>()[1];
        stop.transform.position = new Vector2(0, 1);
        stop.walkDuration = 0.5f;
        stop.standTime = 2;
        stop.lazer = true;
        stop.lazerTo = new Vector2(0, -2);
        editor.FileName = "level9003";

        string folder = Environment.CurrentDirectory, file = Path.Combine(AppContext.BaseDirectory, "Assets/Resources/Levels/MinionRooms/easy/level9003.xml");
        // The test expects Save to write under Assets/Resources relative to the working directory,
        // so it points that at the build output, where Resources.Load and the delete below look.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        try
        {
            // Save and parse both run under a comma-decimal culture, so the 0.5 walk duration must
            // survive the round trip; wave 9003 is the file named level9003.
            WaveConfig wave = GameDataTests.OnACommaLocale(() => { editor.Save(); return new MinionConfigMaker().GenerateWave(9003, 1, false); });
            Assert.Equal(new[] { "Popgirl 1 2", "RoboCube 2 3" }, wave.EnemyConfigs.Select(e => e.name + " " + e.subwave + " " + e.count4Subwave));
            MovementDestination[] path = wave.EnemyConfigs[1].movementDestinations.ToArray();
            // The stop's position and walk duration come back on the second destination, while its
            // stand time and laser end come back on a third one.
            Assert.Equal(new[] { 0, 1, 0.5f, 2, -2 }, new[] { path[0].y, path[1].y, path[1].speed, path[2].standTime, path[2].lazerToY });

            editor.FileToLoad = Resources.Load<TextAsset>("Levels/MinionRooms/easy/level9003");
            GameDataTests.OnACommaLocale(() => { editor.Load(); return editor; });
        }
        finally
        {
            Environment.CurrentDirectory = folder;
            // Runs even when an assert throws, so no level 9003 is left behind for other tests.
            File.Delete(file);
        }
        waves = editor.GetComponentsInChildren<WaveEditorObject>();
        Assert.Equal(new[] { EnemyType.Popgirl, EnemyType.RoboCube }, waves.Select(w => w.GetComponentInChildren<EnemyEditorObject>().Enemy));
        RouteEntry[] route = waves[1].GetComponentsInChildren<RouteEntry>();
        Assert.Equal(new[] { 0, 1, 0.5f, 2, -2 }, new[] { route[0].transform.position.y, route[1].transform.position.y, route[1].walkDuration, route[1].standTime, route[1].lazerTo.y });
        Assert.Empty(Driver.Exceptions);
    }
}
