/*
 * Checks the game's data files. Every listed minion and boss level parses into a wave whose
 * enemies use known prefabs, have walk frames and translated names and do not stand at their first
 * step, and each boss leads its wave and has taunt lines. Every shoot pattern met along the way
 * then fires bullets in a bare scene, and the drop tables parse under a comma locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fenrirex.BulletML;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    static readonly string[] EnemyPrefabs = { "MinionBase", "BigDrone", "MiniDrone", "RoboCube" };

    static int[] Numbers(params (int from, int to)[] ranges)
    {
        // Ranges are inclusive, so (1, 12) gives twelve numbers and (66, 66) gives just 66.
        return ranges.SelectMany(r => Enumerable.Range(r.from, r.to - r.from + 1)).ToArray();
    }

    /// <summary>
    /// Filled by CheckWave across every wave, so each distinct pattern asset is fired once at the
    /// end; being static, the set lives as long as the test process.
    /// </summary>
    static readonly HashSet<TextAsset> Patterns = new HashSet<TextAsset>();

    static void CheckWave(WaveConfig wave, string[] frames)
    {
        Assert.NotEmpty(wave.EnemyConfigs);
        foreach (EnemyConfig e in wave.EnemyConfigs)
        {
            if (e.shootPattern != null) Patterns.Add(e.shootPattern);
            Assert.Contains(e.type, EnemyPrefabs);
            // Each enemy name needs a sprite named like Popgirl-walk_1 among Minions/characters.
            Assert.Contains(e.name + "-walk_1", frames);
            Assert.DoesNotContain("KEY_NOT_FOUND", e.displayName);
            Assert.Equal(0f, e.movementDestinations[0].standTime);
        }
        // A subwave starts only when the enemies counting toward it are killed.
        foreach (int subwave in wave.EnemyConfigs.Select(e => e.subwave).Where(s => s > 1))
            Assert.Contains(wave.EnemyConfigs, e => e.count4Subwave == subwave);
    }

    [Fact]
    public void EveryLevelFileTheRunPlanCanAskForParsesAndEveryBossComesFirstAndCanTaunt()
    {
        string[] frames = Resources.LoadAll<Sprite>("Minions/characters").Select(s => s.name).ToArray();
        foreach (int n in Numbers((1, 12), (301, 320), (501, 503)))
            CheckWave(new MinionConfigMaker().GenerateWave(n, 1, false), frames);
        foreach (int n in Numbers((1, 27), (66, 66), (301, 327), (601, 627), (1000, 1000), (2000, 2000), (3000, 3000)))
        {
            WaveConfig wave = new BossConfigMaker().GenerateWave(n, 1, false);
            CheckWave(wave, frames);
            Assert.True(wave.EnemyConfigs[0].IsBoss);
            // Fills TauntSceneUtil's Texts for the boss name; every line must have found its key.
            TauntSceneUtil.Instance.SetTauntSceneText(wave.EnemyConfigs[0].name);
            Assert.NotEmpty(TauntSceneUtil.Instance.Texts);
            Assert.DoesNotContain(TauntSceneUtil.Instance.Texts, t => t.Contains("KEY_NOT_FOUND"));
        }
        Assert.NotEmpty(Patterns);
        foreach (TextAsset pattern in Patterns) AssertFires(pattern);
    }

    // An enemy shoots the pattern as MinionSpawner and EnemyController set it up; its bullets' labels
    // name the bank's entries "red" and "blue", or the game's EnemyBulletPool throws.
    static void AssertFires(TextAsset pattern)
    {
        // Scene 51 is registered again on each call, so every pattern gets a fresh scene: camera,
        // player-tagged hero, bullet pool, a two-entry bank and one shooter at (0, 1).
        Driver.Scenes[51] = () =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Hero") { tag = "Player" };
            GameObject game = new GameObject("GameController");
            game.AddComponent<EnemyBulletPool>();
            game.AddComponent<BulletManagerScript>().bulletBank = new BulletBank { bullets = new List<BulletBankEntry> {
                new BulletBankEntry { name = "red", prefab = Driver.Asset(() => new GameObject("Red")) },
                new BulletBankEntry { name = "blue", prefab = Driver.Asset(() => new GameObject("Blue")) } } };
            new GameObject("Enemy").AddComponent<BulletSourceScript>().transform.position = new Vector3(0, 1, 0);
        };
        // Cleared first so the final assert sees only this pattern's exceptions.
        Driver.Exceptions.Clear();
        Driver.LoadScene(51);
        BulletSourceScript source = Object.FindObjectOfType<BulletSourceScript>();
        // The file is set before ReadConfig so the pattern parsed and shot is this one.
        source.xmlFile = pattern;
        source.ReadConfig();
        source.Reset();
        source.StartShooting();
        Driver.Step(130);
        Assert.NotEmpty(Object.FindObjectsOfType<BulletScript>());
        Assert.Empty(Driver.Exceptions);
    }

    // What the game reads on a device whose locale writes decimals with a comma.
    public static T OnACommaLocale<T>(System.Func<T> read)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma; finally puts the old culture back even if read
        // throws, so later code on this thread is not left on it.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { return read(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void TheDropTablesParseIntoAllFourteenTablesWithTheirChancesOnACommaLocaleToo()
    {
        // Built inside the lambda so the tables are parsed while the comma culture is set.
        ItemDropChanceConfig c = OnACommaLocale(() => new ItemDropChanceConfig());
        Assert.All(new[] { c.ActiveLevel, c.ActiveBoss, c.PassiveLevel, c.PassiveBoss, c.HeartContainerLevel, c.HeartContainerBoss,
            c.HeartLevel, c.HeartBoss, c.HalfHeartLevel, c.HalfHeartBoss, c.ShieldLevel, c.ShieldBoss, c.CardLevel, c.CardBoss }, Assert.NotEmpty);
        // Table keys are strings; level "1" must read exactly 0.3 and 0.05 despite the comma
        // culture.
        Assert.Equal(new[] { 0.3f, 0.05f }, new[] { c.ActiveLevel["1"], c.HeartContainerLevel["1"] });
    }
}
