/*
 * Runs whole games from the menu and checks their flow. StartRun seeds Unity's random numbers
 * before the start click, Play acts for the hero for one frame, and PlayUntil repeats it, or just
 * lets frames pass, until a condition holds or a frame budget runs out. LevelFile puts a test's
 * own XML level among the build's resources for a using block, and Server, from the backend
 * assembly, answers daily-run requests until disposed. Shoot and All come from Run through using
 * static.
 */
extern alias backend;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Fenrirex.BulletML;
using Xunit;
using GamePhase = GameController.GamePhase;
using Server = backend::Server;
using static Run;

// The game scene's flow (G1, G2, G3, G10, G11, G12, G14 of shared/JOBS.md), from the menu's start through the
// handlers Unity, the buttons and the physics call.
public class GameFlowTests
{
    /// <summary>
    /// Read anew on each use, so it follows the GameController of whichever run is loaded.
    /// </summary>
    static GameController Game { get { return GameController.Instance; } }

    // A new player starts a run from the menu, on the same run plan each time.
    static void StartRun(Action<MenuScreenController> start)
    {
        Run.Start(menu =>
        {
            // Set inside the menu callback, before any start click, so whatever the run draws from
            // Random at the click follows seed 14.
            UnityEngine.Random.seed = 14;
            start(menu);
        });
    }

    // A normal run, with the room file and difficulty of the menu's dev fields, if given.
    static void StartNormalRun(string room = "", string difficulty = "")
    {
        StartRun(menu =>
        {
            menu.room.text = room;
            menu.difficulty.text = difficulty;
            Program.Click("MenuScreenController.StartGameNormal", null);
        });
    }

    // The daily run of a new player, who gives a name first.
    static void StartDailyRun(string name)
    {
        StartRun(menu =>
        {
            Program.Click("MenuScreenController.StartGameDaily", null);
            // The daily button comes first; the name is typed afterwards and the create-user click
            // submits it.
            menu.nameInput.text = name;
            Program.Click("MenuScreenController.OnCreateManualUserBtnClicked", null);
        });
    }

    static void KillAll()
    {
        // A 1000-damage shot kills, and kills leave AliveEnemies (G3 asserts it empty afterwards),
        // so the loop walks a copy; enumerating the live list while it changes would throw.
        foreach (EnemyController enemy in Game.AliveEnemies.ToList()) Shoot(enemy, 1000);
    }

    // A level file of the test's own among the game's data, for the length of the test.
    static IDisposable LevelFile(string path, string xml)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Levels", path + ".xml");
        File.WriteAllText(file, xml);
        // Disposing deletes the file, so a using block removes it even when an assert throws.
        return new Deleter(file);
    }

    class Deleter : IDisposable
    {
        readonly string file;
        public Deleter(string file) { this.file = file; }
        public void Dispose() { File.Delete(file); }
    }

    // One frame of a player who shoots every enemy that can be hit and walks onto the next-room overlay (and stays on it
    // while the room moves, if told).
    static void Play(bool stay)
    {
        if (Game.CurrentGamePhase == GamePhase.Playing)
            foreach (EnemyController enemy in Game.AliveEnemies.Where(e => e.GetComponent<Collider2D>().enabled && !e.IsDead).ToList()) Shoot(enemy, 1000);
        if (Game.nextLevelOverlay.gameObject.activeInHierarchy)
            Game.nextLevelOverlay.SendMessage(Game.IsRoomMoving && !stay ? "OnTriggerExit2D" : "OnTriggerStay2D", HeroController.Instance.GetComponent<Collider2D>());
        Driver.Step(1);
    }

    static void PlayUntil(Func<bool> done, bool play = true, int frames = 20000, bool stay = false)
    {
        for (int i = 0; i < frames && !done(); i++)
            if (play && Driver.LoadedScene == 1 && Game) Play(stay); else Driver.Step(1);
        // Fails the test when the budget, 20000 frames unless given, ran out before done held.
        Assert.True(done());
    }


    [Fact]
    public void G2_AClearedRoomMovesOnToTheNextRoomsWaveThenTheBossAndItsTauntLeadToTheNextLevelsAndTheDifficultyStep()
    {
        StartNormalRun();
        PlayUntil(() => Game.currentRoomNumber == 2 && !Game.isBossFight && Game.AliveEnemies.Count > 0);
        PlayUntil(() => Game.isBossFight && Game.AliveEnemies.Any(e => e.IsBoss));
        int level = Game.currentLevelNumber;
        PlayUntil(() => Game.CurrentGamePhase == GamePhase.TauntScene);
        // Reaching the taunt scene has already moved the level number on by one.
        Assert.Equal(level + 1, Game.currentLevelNumber);
        Assert.NotEmpty(TauntSceneUtil.Instance.Texts);
        float bulletDifficulty = BulletManagerScript.Instance.gameDifficulty;
        PlayUntil(() => Game.currentLevelNumber == 7 && Game.CurrentGamePhase == GamePhase.Playing && Game.AliveEnemies.Count > 0);
        Assert.Equal(6, Game.BossesKilled);
        Assert.Equal(2, Game.difficulty);
        // By level 7 six bosses are down, difficulty is 2 and the bullet manager's difficulty has
        // risen by 0.15 since the first taunt, compared to four decimals.
        Assert.Equal(bulletDifficulty + 0.15f, BulletManagerScript.Instance.gameDifficulty, 4);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G2_AHeroStayingOnTheOverlayThroughEachRoomMoveGetsOneBossIntroALevelAndEachRoomsOwnEnemies()
    {
        StartNormalRun();
        int intros = 0;
        GamePhase phase = Game.CurrentGamePhase;
        PlayUntil(() =>
        {
            // Counts entries into the taunt phase, not frames spent in it.
            if (Game.CurrentGamePhase == GamePhase.TauntScene && phase != GamePhase.TauntScene) intros++;
            phase = Game.CurrentGamePhase;
            Assert.InRange(intros, 0, Game.currentLevelNumber - 1);
            WaveConfig room = Game.isBossFight ? Game.levelConfig.BossConfig : Game.levelConfig.WaveConfigs[Game.currentRoomNumber - 1];
            // currentRoomNumber is 1-based; killed plus alive may never exceed what the current
            // room or boss wave configures, so no room gets another room's enemies.
            Assert.InRange(Game.EnemiesKilled + Game.AliveEnemies.Count, 0, room.EnemyConfigs.Count);
            return Game.currentLevelNumber == 3 && Game.CurrentGamePhase == GamePhase.Playing && Game.AliveEnemies.Count > 0;
        }, stay: true);
        // Levels 1 and 2 each give one intro before level 3 plays.
        Assert.Equal(2, intros);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G3_EnemiesWalkTheirPathsShootTheirPatternsLaunchMissilesAndDieToTheHerosHits()
    {
        StartNormalRun("1");
        EnemyController mini = Game.AliveEnemies.First(e => e.enemyConfig.name == "MiniDrone");
        // With play false nobody shoots, so the MiniDrone walks to exactly (-0.7, 1.4) within 120
        // frames while the enemies fire.
        PlayUntil(() => mini.transform.position == new Vector3(-0.7f, 1.4f), false, 120);
        Assert.Contains(All<BulletScript>(), b => b.CompareTag("EnemyBullet"));
        PlayUntil(() => All<EnemyRocket>().Length > 0, false, 400);
        EnemyRocket rocket = All<EnemyRocket>()[0];
        // A 1-damage hit is enough to deactivate a rocket.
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
    public void TheNearestEnemySearchesSkipADestroyedEnemyAndASeekingProjectileWithNoTargetFliesOn()
    {
        StartNormalRun();
        EnemyController enemy = Game.AliveEnemies[0];
        // The clone is destroyed at once, so AliveEnemies ends up holding only a destroyed
        // reference, which each search must pass over and answer null.
        EnemyController gone = UnityEngine.Object.Instantiate(enemy);
        gone.transform.position = new Vector3(0, 1);
        UnityEngine.Object.DestroyImmediate(gone.gameObject);
        Game.AliveEnemies.Clear();
        Game.AliveEnemies.Add(gone);
        var none = new System.Collections.Generic.List<EnemyController>();
        Assert.Null(EnemyUtils.FindNearestEnemy(Vector3.zero, none));
        Assert.Null(EnemyUtils.FindNearestEnemy(enemy, none));
        Assert.Null(EnemyUtils.FindNearestEnemy(enemy));

        SeekingProjectile seeker = new GameObject("Seeker").AddComponent<SeekingProjectile>();
        // There is no target, so after 6 frames the seeker must have moved up along MoveSpeed
        // rather than stopped.
        seeker.MoveSpeed = new Vector3(0, 1);
        Driver.Step(6);
        Assert.True(seeker.transform.position.y > 0);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void AnEnemyLosesEachHitsDamageMoreOnACriticalHitABossTwiceFromOtherShotsAndDiesOnce()
    {
        StartNormalRun("2", "2");
        EnemyController girl = Game.AliveEnemies[0];
        // Difficulty 2 gives 2 + 2 * 2 = 6 health.
        Assert.Equal(2 + 2 * 2, girl.TotalHealth);
        Shoot(girl, 1);
        HeroController.Instance.CriticalHitChance.ChangeModifier(100);
        Shoot(girl, 1);
        Assert.Equal(3.75f, girl.CurrentHealth);
        // Two 1-damage shots, the second sure to be critical, take 6 down to 3.75, so the bar
        // fills 3.75 / 6 = 0.625.
        Assert.Equal(3.75f / 6, girl.healthBar.fillAmount, 4);
        Assert.Equal(I18N.Instance.Get("critical"), girl.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Shoot(girl, 100);
        // Two 100-damage shots, far over the 3.75 left, still make one kill.
        Shoot(girl, 100);
        Assert.True(girl.IsDead);
        Assert.Equal(1, Game.EnemiesKilled);
        PlayUntil(() => Game.AliveEnemies.Any(e => e.IsBoss));
        EnemyController boss = Game.AliveEnemies.Single(e => e.IsBoss);
        Shoot(boss, 1);
        Shoot(boss, 1, ProjectileType.Other);
        // A 1-damage hit costs the boss 1.25 and a 1-damage Other hit 2.25, 3.5 in all.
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
        // One passive item, one heart and one half heart are added to the girl's drops before she
        // dies.
        girl.enemyConfig.RefillsToDrop.AddRange(new[] { heart, half });
        Shoot(girl, 1000);
        Driver.Step(60);
        Assert.Contains(item, Game.DroppedItems);
        Assert.Contains(heart, Game.DroppedRefills);
        // The heart lands in the active tile container; the half heart is never dropped.
        Assert.Equal(TileGenerator.Instance.GetActiveContainer(), heart.transform.parent);
        Assert.DoesNotContain(half, Game.DroppedRefills);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void KillingTheMinionsThatCountForTheNextSubwaveSpawnsItsRoboCubeWhichStandsAndFiresItsLaser()
    {
        StartNormalRun("2");
        // Room file 2 opens with two Popgirls; their deaths let the next subwave's RoboCube in
        // within 70 frames.
        Assert.Equal(new[] { "Popgirl", "Popgirl" }, Game.AliveEnemies.Select(e => e.enemyConfig.name));
        foreach (EnemyController girl in Game.AliveEnemies.ToList()) Shoot(girl, 1000);
        PlayUntil(() => Game.AliveEnemies.Count == 1, false, 70);
        EnemyController cube = Game.AliveEnemies[0];
        PlayUntil(() => cube.lazerRenderer.enabled, false, 200);
        PlayUntil(() => !cube.lazerRenderer.enabled, false, 130);
        Shoot(cube, 1000);
        // Two Popgirls and the cube make 3 kills.
        Assert.Equal(3, Game.EnemiesKilled);
        PlayUntil(() => Game.currentRoomNumber == 2, false, 70);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ABossWavesSubwaveSpawnsFromTheBossFileWhenTheBossDies()
    {
        // Boss file 9001 has a 5-health Bodyguard that counts toward subwave 2 and a Biker in
        // subwave 2.
        using (LevelFile("Bosses/easy/level9001", "<enemies><enemy id=\"0\" name=\"Bodyguard\" health=\"5\" boss=\"true\" count4Subwave=\"2\"><moveTo x=\"0\" y=\"1\"/></enemy>"
            + "<enemy id=\"1\" name=\"Biker\" health=\"1\" subwave=\"2\"><moveTo x=\"0\" y=\"1\"/></enemy></enemies>"))
        {
            StartNormalRun();
            // levels[1] is the second level, so its boss comes from file 9001; this is set before
            // the run reaches it.
            LevelGenerator.Instance.levels[1].fileNumber = 9001;
            PlayUntil(() => Game.currentLevelNumber == 2 && Game.AliveEnemies.Any(e => e.IsBoss));
            Shoot(Game.AliveEnemies.Single(), 1000);
            PlayUntil(() => Game.AliveEnemies.Count == 1, false, 70);
            Assert.Equal("Biker", Game.AliveEnemies[0].enemyConfig.name);
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G10_KillsCountIntoTheKillsAndTheComboShownOnTheHud()
    {
        StartNormalRun("1");
        KillAll();
        Assert.Equal(3, Game.MinionsKilled);
        // Room file 1 holds three minions, so three kills show as 3X.
        Assert.Equal("3X", Game.comboTxt.text);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void TheScoreWeighsEachKillAndItemAndTheLongestComboAndTheBoughtScorePropAddsAThirdOfItAndTheHundredthKillIsARampage()
    {
        StartNormalRun("1");
        Game.MinionsKilled = 2;
        Game.BossesKilled = 1;
        Game.PassiveCollected = 3;
        Game.ActiveCollected = 1;
        Game.LongestCombo = 4;
        // 2 minion kills at 100, 1 boss at 10000, 3 passive items at 500, 1 active at 1000 and a
        // longest combo of 4 at 50 give 12900.
        Assert.Equal(200 + 10000 + 1500 + 1000 + 200, Game.GetTotalScore());
        StaticData.addScore = 1.5f;
        Game.RefreshHighScoreTxt();
        // 12900 times addScore 1.5 is 19350; with the bought score prop on, 30% more makes 25155,
        // written with eight digits.
        Assert.Equal("00025155", Game.highScoreTxt.text);
        Assert.Equal(10, GameController.gold);
        StartGameBuyProps.isScore = false;
        Game.RefreshHighScoreTxt();
        Assert.Equal("00019350", Game.highScoreTxt.text);
        Game.TotalEnemiesKilled = 99;
        Shoot(Game.AliveEnemies[0], 1000);
        Assert.True(Game.rampageContainer.activeSelf);
        // The 99 earlier kills plus this one make the hundredth; the banner text breaks its line
        // with Environment.NewLine.
        Assert.Equal("RAMPAGE" + Environment.NewLine + " 100 KILLS", Game.rampageContainer.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G11_PauseStopsTimeResumeRestartsItAndExitKeepsANormalRunsScoreLocallyAndPostsADailyRunsScore()
    {
        StartNormalRun("1");
        KillAll();
        Program.Click("GameController.OnPauseBtnClicked", null);
        Driver.Step(10);
        Assert.Equal(new object[] { 0f, GamePhase.Pause, true }, new object[] { Time.timeScale, Game.CurrentGamePhase, Game.pauseOverlay.activeSelf });
        Program.Click("GameController.ResumeBtnClicked", null);
        Driver.Step(70);
        Assert.Equal(new object[] { 1f, GamePhase.Playing, false }, new object[] { Time.timeScale, Game.CurrentGamePhase, Game.pauseOverlay.activeSelf });
        Program.Click("GameController.ExitBtnClicked", null);
        Driver.Step(2);
        Assert.Equal(0, Driver.LoadedScene);
        // A normal run's exit keeps its score, 450 here, in the local list.
        Assert.Equal(new[] { 450 }, HighScoreService.Instance.GetLocalHighScores());

        using (new Server())
        {
            StartDailyRun("bob");
            Shoot(Game.AliveEnemies[0], 1000);
            int score = Game.GetTotalScore();
            Program.Click("GameController.ExitBtnClicked", null);
            Driver.Step(60);
            Assert.Equal(0, Driver.LoadedScene);
            // A daily run's score is posted instead of kept locally.
            Assert.Empty(HighScoreService.Instance.GetLocalHighScores());
            HighScoreService.Instance.GetHighScore("daily", 1, (ok, list) => Assert.Equal(new[] { "bob:" + score }, list.Select(r => r.Alias + ":" + r.Points)));
            // The score list arrives in a callback, so frames keep stepping inside the using block
            // while the server still answers.
            Driver.Step(60);
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ADailyRunsExitWithoutTheServerShowsTheConnectionErrorInTheMenu()
    {
        // The server answers only while the run starts and is gone by the exit, so posting the
        // score fails; 300 frames let the error reach the menu.
        using (new Server()) StartDailyRun("bob");
        Program.Click("GameController.ExitBtnClicked", null);
        Driver.Step(300);
        Assert.Equal(0, Driver.LoadedScene);
        Assert.True(DialogManager.Instance.submitDialog.activeSelf);
        Assert.Equal(I18N.Instance.Get("error.no_inet_connection"), DialogManager.Instance.messageTxt.text);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G12_TheDeathSceneBreaksTheScoreDownKeepsItShowsAMemeAndGoesToTheShopAndBackOrHome()
    {
        StartNormalRun("1");
        KillAll();
        HeroHealth health = HeroController.Instance.HeroHealth;
        // Starts the game-over sequence directly on the hero's health rather than through the
        // hero's death.
        health.StartCoroutine(health.StartGameOverLayOver());
        DeathScene death = UnityEngine.Object.FindObjectOfType<DeathScene>();
        Assert.Equal(GamePhase.DeathScene, Game.CurrentGamePhase);
        Assert.Equal(new[] { "3 x 130", "0 x 13000", "3 x 65" }, new[] { death.minionsScore.text, death.bossesScore.text, death.bonusScore.text });
        Assert.Equal(death.text.text.ToUpper(), death.text.text);
        Assert.StartsWith("meme_", death.image.sprite.name);
        Driver.Step(120);
        // After 120 frames the total has counted up to 3 * 130 + 3 * 65 = 585.
        Assert.Equal(new[] { "585", "0" }, new[] { death.totalScore.text, death.scoreText.text });
        // The local list still holds only the 450 kept for this run.
        Assert.Equal(new[] { 450 }, HighScoreService.Instance.GetLocalHighScores());
        Program.Click("DeathScene.ChangeLayer", null);
        // ChangeLayer swaps to the info screen and TryAgain swaps back.
        Assert.True(death.infoSreen.activeSelf && !death.gameObject.activeSelf);
        death.TryAgain();
        Assert.True(!death.infoSreen.activeSelf && death.gameObject.activeSelf);
        Program.Click("DeathScene.GoHome", null);
        Driver.Step(2);
        Assert.Equal(0, Driver.LoadedScene);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G14_TheMusicTurnsToTheBossTracksForTheBossFightAndBackAfterItAndToGameOverAndTheShotsSound()
    {
        StartNormalRun();
        AudioSource music = Game.bgMusicHandler.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.clip.name == "Room");
        // The room track plays from the start; within 300 frames some shot sound plays too.
        PlayUntil(() => All<SFXPlayHandler>().Any(s => s.GetComponent<AudioSource>().isPlaying), false, 300);
        PlayUntil(() => Game.AliveEnemies.Any(e => e.IsBoss));
        PlayUntil(() => music.clip.name == "Boss", false);
        Assert.Equal(1f, music.volume);
        // After the boss fight the room track returns, and the hero's death switches to the
        // game-over track.
        PlayUntil(() => music.clip.name == "Room");
        Game.HeroGotKilled();
        Assert.Equal("gameOverTrack", music.clip.name);
        SoundEffectsHandler.Instance.audioSource.clip = music.clip;
        SoundEffectsHandler.Instance.PlaySoundEffect();
        Assert.True(SoundEffectsHandler.Instance.audioSource.isPlaying);
        Assert.Empty(Driver.Exceptions);
    }

    /// <summary>
    /// One entry per level, boss file then wave files, joined by semicolons; a level with file 7
    /// and waves 2 and 3 reads "7:2,3".
    /// </summary>
    static string Plan() { return string.Join(";", LevelGenerator.Instance.levels.Select(l => l.fileNumber + ":" + string.Join(",", l.waves.Select(w => w.fileNumber)))); }

    static string[] Names(WaveConfig wave) { return wave.EnemyConfigs.Select(e => e.name).ToArray(); }

    [Fact]
    public void G1_EveryDailyRunOfOneDayPlaysTheSameSeededPlanOfEighteenLevelsEachBuiltFromItsLevelFiles()
    {
        string plan;
        using (new Server())
        {
            StartDailyRun("bob");
            plan = Plan();
            Level level = LevelGenerator.Instance.levels[0];
            Assert.Equal(18, LevelGenerator.Instance.levels.Count);
            // Each room's enemy names match a fresh parse of the plan's wave file, and the boss's
            // match its level's file.
            Assert.Equal(level.waves.Select(w => Names(new MinionConfigMaker().GenerateWave(w.fileNumber, 1, false))), Game.levelConfig.WaveConfigs.Select(Names));
            Assert.Equal(Names(new BossConfigMaker().GenerateWave(level.fileNumber, 1, false)), Names(Game.levelConfig.BossConfig));
            Assert.True(Game.levelConfig.BossConfig.IsBoss);
            Assert.Equal(TileGenerator.Instance.tileDesigns[0], Game.levelConfig.TileDesign);
            StartDailyRun("amy");
            Assert.Equal(plan, Plan());
            // The plan is the one of the server's seed of the day.
            LevelGenerator.Instance.GenerateLevels(int.Parse(ApplicationModel.Seed, System.Globalization.NumberStyles.HexNumber) + Game.difficulty);
            Assert.Equal(plan, Plan());
        }
        StartNormalRun();
        // A normal run on seed 14 gets a different plan.
        Assert.NotEqual(plan, Plan());
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G3_NuckFiresItsLaserAndFireballOnItsAnimationsEventsAndPeelsToItsAlienFormBeforeItDies()
    {
        StartNormalRun();
        // Boss file 1000 puts Nuck at the end of level 2.
        LevelGenerator.Instance.levels[1].fileNumber = 1000;
        PlayUntil(() => Game.currentLevelNumber == 2 && Game.AliveEnemies.Any(e => e.IsBoss));
        EnemyController nuck = Game.AliveEnemies.Single();
        NuckAnimationController animation = nuck.GetComponentInChildren<NuckAnimationController>();
        NuckLazerController lazer = nuck.nuckLazerController;
        animation.StartNuckLazer();
        Assert.True(lazer.gameObject.activeSelf && lazer.IsActive);
        lazer.GetComponent<NuckLazerAnimController>().SpawnLazer();
        NuckBulletController[] bullets = lazer.bulletsContainer.GetComponentsInChildren<NuckBulletController>();
        // The count is the span from -MaximumScreen.y up to the container divided by 0.4, floored,
        // plus one: a span of 2.0 gives 6.
        Assert.Equal(Mathf.FloorToInt((lazer.bulletsContainer.position.y + GameController.MaximumScreen.y) / 0.4f) + 1, bullets.Length);
        animation.ShootFireBall();
        Assert.Contains(All<Projectile>(), p => p.name == "FireBall(Clone)" && p.Damage == 0.5f && p.CompareTag("EnemyBullet"));
        animation.StopNuckLazer();
        Assert.True(!lazer.gameObject.activeSelf && bullets.All(b => !b.gameObject.activeSelf));
        Shoot(nuck, 1000);
        // The first lethal shot only starts the peel: the boss lives on with its collider off
        // until, within 130 frames, the alien form comes back with full config health.
        Assert.False(nuck.IsDead || nuck.GetComponent<Collider2D>().enabled);
        PlayUntil(() => nuck.GetComponent<Collider2D>().enabled, false, 130);
        Assert.Equal(nuck.enemyConfig.health, nuck.CurrentHealth);
        Shoot(nuck, 1000);
        Assert.True(nuck.IsDead);
        Assert.Equal(2, Game.BossesKilled);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void AWaveFilesOptionalAttributesDropRepeatOffsetArmAndDelayItsEnemiesAndTheRestKeepTheirDefaults()
    {
        // Wave 9002: a Biker with spawnPercentChance 1, and a Girl repeated twice along x (offset
        // 1) and twice along y (offset 0.5), with a laser at its stand point.
        using (LevelFile("MinionRooms/easy/level9002", "<enemies><enemy id=\"0\" name=\"Biker\" health=\"1\" spawnPercentChance=\"1\"><moveTo x=\"0\" y=\"0\"/></enemy>"
            + "<enemy id=\"1\" name=\"Girl\" health=\"2\" repeatTimes=\"2\" xModifier=\"1\" secondRepeatTimes=\"2\" secondYModifier=\"0.5\" shootPattern=\"aim\" shootEvery=\"2\" "
            + "delayStart=\"1\" restartAtIndex=\"1\" missileEverySeconds=\"3\" missileHealth=\"2\"><moveTo x=\"0\" y=\"1\"/><moveTo standTime=\"1\" lazerToX=\"0\" lazerToY=\"-2\"/>"
            + "<moveTo x=\"1\" y=\"1\" seconds=\"2\" shoot=\"true\"/></enemy></enemies>"))
        {
            // Parsed under a comma locale, so 0.5 and the other decimals must still read right.
            WaveConfig wave = GameDataTests.OnACommaLocale(() => new MinionConfigMaker().GenerateWave(9002, 1, false));
            // No enemy starts at the Biker's (0, 0), so it is dropped; the Girl's 2 * 2 copies
            // start at (0, 1) shifted by 1 in x and 0.5 in y.
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, 1.5f), new Vector2(1, 1), new Vector2(1, 1.5f) }, wave.EnemyConfigs.Select(e => new Vector2(e.movementDestinations[0].x, e.movementDestinations[0].y)));
            Assert.Equal(new[] { false, false, true, true }, wave.EnemyConfigs.Select(e => e.shootPattern != null));
            EnemyConfig girl = wave.EnemyConfigs[3];
            // The last copy keeps the defaults for subwave, subwave count, shoot delay, missile
            // colour and boss flag, while delayStart, restartAtIndex and the missile timing and
            // health come from the file.
            Assert.Equal(new object[] { "MinionBase", 1, 0, 0f, 1f, 1, 3f, 2f, "red", false }, new object[] { girl.type, girl.subwave, girl.count4Subwave, girl.shootDelay, girl.delayStart, girl.restartAtIndex, girl.missileEverySecond, girl.missileHealth, girl.missileColour, girl.IsBoss });
            MovementDestination stand = girl.movementDestinations[1], move = girl.movementDestinations[2];
            // The standing destination carries stand time and laser end; the last one reads
            // seconds 2 as speed 2 and shoots.
            Assert.Equal(new object[] { true, 1f, 1f, -2f, 2f, 2f, true }, new object[] { girl.hasLazer, stand.standTime, stand.lazerToX, stand.lazerToY, move.x, move.speed, move.shoot });
        }
    }
}
