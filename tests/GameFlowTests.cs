extern alias backend;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Fenrirex.BulletML;
using Xunit;
using GamePhase = GameController.GamePhase;
using Server = backend::Server;

// The game scene's flow (G1, G2, G3, G10, G11, G12, G14 of shared/JOBS.md), from the menu's start through the
// handlers Unity, the buttons and the physics call.
public class GameFlowTests
{
    static GameController Game { get { return GameController.Instance; } }

    // A new player starts a normal run from the menu (with the dev fields' room file, boss test and difficulty, if
    // given); the game plays until the first room's enemies are out.
    static void StartNormalRun(string room = "", bool testBoss = false, string difficulty = "")
    {
        Player.StartFresh();
        Driver.Step(60);
        MenuScreenController menu = UnityEngine.Object.FindObjectOfType<MenuScreenController>();
        menu.room.text = room;
        menu.isTestBoss.isOn = testBoss;
        menu.difficulty.text = difficulty;
        UnityEngine.Random.seed = 14;
        Program.Click("MenuScreenController.StartGameNormal", null);
        PlayUntil(() => Game && Game.CurrentGamePhase == GamePhase.Playing && Game.AliveEnemies.Count > 0);
        ApplicationModel.DevInput.Room = ApplicationModel.DevInput.Difficulty = null;
        ApplicationModel.DevInput.IsTestBoss = false;
    }

    // A level file of the test's own among the game's data, for the length of the test.
    static IDisposable LevelFile(string path, string xml)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Levels", path + ".xml");
        File.WriteAllText(file, xml);
        return new Deleter(file);
    }

    class Deleter : IDisposable
    {
        readonly string file;
        public Deleter(string file) { this.file = file; }
        public void Dispose() { File.Delete(file); }
    }

    // A hero bullet hits the enemy, as the physics reports it.
    static void Shoot(Healthable target, float damage, ProjectileType type = ProjectileType.Default)
    {
        GameObject bullet = HeroController.Instance.HeroShoot.defaultBulletLevel0.Spawn();
        bullet.GetComponent<Projectile>().Damage = damage;
        bullet.GetComponent<Projectile>().Type = type;
        target.SendMessage("OnTriggerEnter2D", bullet.GetComponent<Collider2D>());
    }

    // One frame of a player who shoots every enemy that can be hit and walks onto the next-room overlay.
    static void Play()
    {
        if (Game.CurrentGamePhase == GamePhase.Playing)
            foreach (EnemyController enemy in Game.AliveEnemies.Where(e => e.GetComponent<Collider2D>().enabled && !e.IsDead).ToList()) Shoot(enemy, 1000);
        if (Game.nextLevelOverlay.gameObject.activeInHierarchy)
            Game.nextLevelOverlay.SendMessage(Game.IsRoomMoving ? "OnTriggerExit2D" : "OnTriggerStay2D", HeroController.Instance.GetComponent<Collider2D>());
        Driver.Step(1);
    }

    static void PlayUntil(Func<bool> done, bool play = true, int frames = 20000)
    {
        for (int i = 0; i < frames && !done(); i++)
            if (play && Driver.LoadedScene == 1 && Game) Play(); else Driver.Step(1);
        Assert.True(done());
    }

    static T[] All<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }

    [Fact]
    public void G2_AClearedRoomMovesOnToTheNextRoomsWaveThenTheBossAndItsTauntLeadToTheNextLevelsAndTheDifficultyStep()
    {
        StartNormalRun();
        PlayUntil(() => Game.currentRoomNumber == 2 && !Game.isBossFight && Game.AliveEnemies.Count > 0);
        PlayUntil(() => Game.isBossFight && Game.AliveEnemies.Any(e => e.IsBoss));
        int level = Game.currentLevelNumber;
        PlayUntil(() => Game.CurrentGamePhase == GamePhase.TauntScene);
        Assert.Equal(level + 1, Game.currentLevelNumber);
        Assert.NotEmpty(TauntSceneUtil.Instance.Texts);
        float bulletDifficulty = BulletManagerScript.Instance.gameDifficulty;
        PlayUntil(() => Game.currentLevelNumber == 7 && Game.CurrentGamePhase == GamePhase.Playing && Game.AliveEnemies.Count > 0);
        Assert.Equal(6, Game.BossesKilled);
        Assert.Equal(2, Game.difficulty);
        Assert.Equal(bulletDifficulty + 0.15f, BulletManagerScript.Instance.gameDifficulty, 4);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G3_EnemiesWalkTheirPathsShootTheirPatternsLaunchMissilesAndDieToTheHerosHits()
    {
        StartNormalRun("1");
        EnemyController mini = Game.AliveEnemies.First(e => e.enemyConfig.name == "MiniDrone");
        PlayUntil(() => mini.transform.position == new Vector3(-0.7f, 1.4f), false, 120);
        Assert.Contains(All<BulletScript>(), b => b.CompareTag("EnemyBullet"));
        PlayUntil(() => All<EnemyRocket>().Length > 0, false, 400);
        EnemyRocket rocket = All<EnemyRocket>()[0];
        Shoot(rocket, 1);
        Assert.False(rocket.gameObject.activeSelf);
        EnemyController[] enemies = Game.AliveEnemies.ToArray();
        foreach (EnemyController enemy in enemies) Shoot(enemy, 1000);
        Assert.All(enemies, e => Assert.True(e.IsDead && !e.GetComponent<Collider2D>().enabled));
        Assert.Empty(Game.AliveEnemies);
        Assert.NotEmpty(All<EnemyExplosion>());
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void AnEnemyLosesEachHitsDamageMoreOnACriticalHitABossTwiceFromOtherShotsAndDiesOnce()
    {
        StartNormalRun("2", false, "2");
        EnemyController girl = Game.AliveEnemies[0];
        Assert.Equal(2 + 2 * 2, girl.TotalHealth);
        Shoot(girl, 1);
        HeroController.Instance.CriticalHitChance.ChangeModifier(100);
        Shoot(girl, 1);
        Assert.Equal(3.75f, girl.CurrentHealth);
        Assert.Equal(3.75f / 6, girl.healthBar.fillAmount, 4);
        Assert.Equal(I18N.Instance.Get("critical"), girl.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Shoot(girl, 100);
        Shoot(girl, 100);
        Assert.True(girl.IsDead);
        Assert.Equal(1, Game.EnemiesKilled);
        PlayUntil(() => Game.AliveEnemies.Any(e => e.IsBoss));
        EnemyController boss = Game.AliveEnemies.Single(e => e.IsBoss);
        Shoot(boss, 1);
        Shoot(boss, 1, ProjectileType.Other);
        Assert.Equal(boss.TotalHealth - 1.25f - 2.25f, boss.CurrentHealth);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ADeadEnemyDropsItsItemsAndRefillsIntoTheRoomButNoHalfHeart()
    {
        StartNormalRun("2");
        EnemyController girl = Game.AliveEnemies[0];
        GameObject item = ItemFactory.Instance.GetPassiveItem("p5"), heart = ItemFactory.Instance.GetHeart(), half = ItemFactory.Instance.GetHalfHeart();
        girl.enemyConfig.ItemsToDrop.Add(item);
        girl.enemyConfig.RefillsToDrop.AddRange(new[] { heart, half });
        Shoot(girl, 1000);
        Driver.Step(60);
        Assert.Contains(item, Game.DroppedItems);
        Assert.Contains(heart, Game.DroppedRefills);
        Assert.Equal(TileGenerator.Instance.GetActiveContainer(), heart.transform.parent);
        Assert.DoesNotContain(half, Game.DroppedRefills);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void KillingTheMinionsThatCountForTheNextSubwaveSpawnsItsRoboCubeWhichStandsAndFiresItsLaser()
    {
        StartNormalRun("2");
        Assert.Equal(new[] { "Popgirl", "Popgirl" }, Game.AliveEnemies.Select(e => e.enemyConfig.name));
        foreach (EnemyController girl in Game.AliveEnemies.ToList()) Shoot(girl, 1000);
        PlayUntil(() => Game.AliveEnemies.Count == 1, false, 70);
        EnemyController cube = Game.AliveEnemies[0];
        PlayUntil(() => cube.lazerRenderer.enabled, false, 200);
        PlayUntil(() => !cube.lazerRenderer.enabled, false, 130);
        Shoot(cube, 1000);
        Assert.Equal(3, Game.EnemiesKilled);
        PlayUntil(() => Game.currentRoomNumber == 2, false, 70);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ABossWavesSubwaveSpawnsFromTheBossFileWhenTheBossDies()
    {
        using (LevelFile("Bosses/easy/level9001", "<enemies><enemy id=\"0\" name=\"Bodyguard\" health=\"5\" boss=\"true\" count4Subwave=\"2\"><moveTo x=\"0\" y=\"1\"/></enemy>"
            + "<enemy id=\"1\" name=\"Biker\" health=\"1\" subwave=\"2\"><moveTo x=\"0\" y=\"1\"/></enemy></enemies>"))
        {
            StartNormalRun();
            LevelGenerator.Instance.levels[1].fileNumber = 9001;
            PlayUntil(() => Game.currentLevelNumber == 2 && Game.AliveEnemies.Any(e => e.IsBoss));
            Shoot(Game.AliveEnemies.Single(), 1000);
            PlayUntil(() => Game.AliveEnemies.Count == 1, false, 70);
            Assert.Equal("Biker", Game.AliveEnemies[0].enemyConfig.name);
        }
        Assert.Empty(Driver.Exceptions);
    }
}
