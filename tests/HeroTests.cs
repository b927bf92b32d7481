/*
 * Scene-1 tests for the hero's movement, shots, item triggers, health, death, skills and
 * achievement reports. Each test starts a run with Run.Start, advances it frame by frame with
 * Driver.Step at 60 frames a second, and stands for finger, key and click input with Driver and
 * Program. Run.Touches and Run.Loot stand for contact with a tagged thing or an object. Shared
 * statics such as Time.timeScale, PlayerPrefs and StaticData are set or read between steps. Every
 * test ends by asserting that Driver.Exceptions stayed empty.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using GamePhase = GameController.GamePhase;

// The hero's jobs on scene 1 (G4, G5, G9, G16 of shared/JOBS.md) and the health rules under them.
public class HeroTests
{
    /// <summary>
    /// Screen points become world points through the main camera, so the expected positions hold
    /// for any screen size.
    /// </summary>
    static Vector3 World(Vector2 screen) { return Camera.main.ScreenToWorldPoint(screen); }

    [Fact]
    public void G4_TheFingerMovesTheHeroRelativelyOrDirectlyItFiresByItsShotLevelAndSpaceOrADoubleTapTriggersItsItem()
    {
        HeroController hero = Run.Start();
        Vector3 start = hero.transform.position;
        // The second point is one tenth of the screen width to the right of the first, so the drag
        // is purely horizontal.
        Vector2 finger = new Vector2(Screen.width / 2, Screen.height / 3), right = finger + new Vector2(Screen.width / 10, 0);
        Driver.Touch(finger);
        Driver.Step(5);
        Driver.Touch(right);
        Driver.Step(30);
        // Relative control moves the hero 1.5 times the finger's world travel. A drag of 0.8 world
        // units moves the hero 1.2 units right, compared to three decimals.
        Assert.Equal(start.x + 1.5f * (World(right).x - World(finger).x), hero.transform.position.x, 3);
        // At the starting shot level a shot does 1 damage and flies straight up at speed 10.
        Assert.Contains(Run.All<Projectile>(), p => p.Damage == 1 && p.MoveSpeed == new Vector3(0, 10));

        Driver.Release();
        // The stored setting takes effect only after Settings.Load reads it. The release and the
        // 30 frames let the relative drag end first.
        PlayerPrefs.SetString("Controls", "direct");
        ApplicationModel.Settings.Load();
        Driver.Step(30);
        Driver.Touch(finger);
        Driver.Step(60);
        // In direct control the hero stands at the finger's world point, raised by 0.2 units.
        Assert.Equal(World(finger) + new Vector3(0, 0.2f), hero.transform.position);
        Driver.Release();
        Driver.Step(30);

        // Taking the active item leaves time paused, and the next line checks that. Space then
        // resumes play and triggers the item, which for a13 gives 16 bouncing shots.
        ActiveItem item = Run.Loot(ItemFactory.Instance.GetActiveItem("a13")).GetComponent<ActiveItem>();
        Assert.Equal(0, Time.timeScale);
        Driver.PressKey("space");
        Driver.Step(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(16, Run.All<Projectile>().Count(p => p.IsBouncing));
        float first = item.LastTrigger;
        // Eleven seconds of frames let the item's wait run out, so the double tap below can
        // trigger it again. A second trigger shows up as a LastTrigger more than 10 seconds after
        // the first.
        Driver.Step(11 * 60);
        for (int tap = 0; tap < 2; tap++)
        {
            Driver.Touch(finger);
            Driver.Step(1);
            Driver.Release();
            Driver.Step(1);
        }
        Assert.True(item.LastTrigger > first + 10);
        Assert.Empty(Driver.Exceptions);
    }

    /// <summary>
    /// The first touch and drag move the hero. After the release, a touch back at the starting
    /// point must not pull the hero there in any of the next three frames.
    /// </summary>
    [Fact]
    public void ANewRelativeTouchLeavesTheHeroWhereItStands()
    {
        HeroController hero = Run.Start();
        Vector2 finger = new Vector2(Screen.width / 2, Screen.height / 3);
        Driver.Touch(finger);
        Driver.Step(5);
        Driver.Touch(finger + new Vector2(Screen.width / 10, Screen.height / 10));
        Driver.Step(30);
        Driver.Release();
        Driver.Step(5);
        Vector3 stand = hero.transform.position;
        Driver.Touch(finger);
        for (int frame = 0; frame < 3; frame++)
        {
            Driver.Step(1);
            Assert.Equal(stand, hero.transform.position);
        }
        Assert.Empty(Driver.Exceptions);
    }

    /// <summary>
    /// The hero starts with 3 total, 3 current and 3 shields.
    /// </summary>
    [Fact]
    public void G5_EnemyBulletsTakeTheShieldsThenTheHeartsWithAGraceTimeAndTheDeathOffersAnUnpaidReviveThenSavesTheGold()
    {
        HeroController hero = Run.Start();
        HeroHealth health = hero.HeroHealth;
        Assert.Equal(new[] { 3f, 3f, 3f }, new[] { health.TotalHealth, health.CurrentHealth, health.ShieldList.Count });
        Run.Touches("EnemyBullet");
        Run.Touches("EnemyBullet");
        // Two bullets in the same frame cost only one shield, because the grace time follows the
        // first hit.
        Assert.Equal(new[] { 3f, 2f }, new[] { health.CurrentHealth, health.ShieldList.Count });
        // Each hit comes 61 frames after the last, just past the grace time. Enemy, NuckBullet,
        // Enemy, NuckBullet and Enemy take the 2 shields and then the 3 hearts, leaving 0 and 0.
        for (int hit = 0; hit < 5; hit++)
        {
            Driver.Step(61);
            Run.Touches(hit % 2 == 0 ? "Enemy" : "NuckBullet");
        }
        Assert.Equal(new[] { 0f, 0f }, new[] { health.CurrentHealth, health.ShieldList.Count });
        Assert.True(health.IsDead);
        Assert.Equal(GamePhase.DeathScene, GameController.Instance.CurrentGamePhase);

        // The death scene shows the revive panel with time paused. The revive click without
        // payment leaves the hero dead.
        HeroDie die = hero.GetComponent<HeroDie>();
        die.HandleDeathScene();
        Driver.Step(60);
        Assert.True(die.reborn_1.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Program.Click("HeroDie.RebronClick", null);
        Driver.Step(60);
        Assert.True(health.IsDead);

        // The run's 3 gold is added to the saved 70, so PlayerPrefs holds 73 once the game-over
        // layer loads and time runs again.
        StaticData.gold = 70;
        GameController.gold = 3;
        die.LoadStartGameOverLayOver();
        Driver.Step(2);
        Assert.Equal(1, Time.timeScale);
        Assert.True(health.deathSceneGO.activeSelf);
        Assert.Equal(73, PlayerPrefs.GetInt("gold"));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ShieldsTakeDamageFirstAndPartlyAHeartContainerAddsAHeartAndHeartsHealUpToTheTotalOnly()
    {
        HeroHealth health = Run.Start().HeroHealth;
        // Shields absorb 1.5 first. One shield goes, and the icon of the second of the two left is
        // half full.
        health.Hit(1.5f);
        Assert.Equal(new[] { 3f, 2f, 0.5f }, new[] { health.CurrentHealth, health.ShieldList.Count, health.ShieldList[1].fillAmount });
        // This hit falls inside the grace time and changes nothing.
        health.Hit(2);
        Assert.Equal(3f, health.CurrentHealth);
        Driver.Step(61);
        // After the grace time, the 1.5 shield units left absorb part of the 2 and 0.5 reaches the
        // hearts. That leaves 2.5 health, no shields and a half-full third heart.
        health.Hit(2);
        Assert.Equal(new[] { 2.5f, 0f, 0.5f }, new[] { health.CurrentHealth, health.ShieldList.Count, health.HeartList[2].fill });

        // A heart container raises the total to 4 and adds a fourth heart icon.
        Run.Touches(ItemFactory.Instance.GetHeartContainer());
        Driver.Step(120);
        Assert.Equal(new[] { 4f, 4f }, new[] { health.TotalHealth, (float)health.HeartList.Count });
        // Pickups heal only up to the total of 4. The last heart therefore stays on the ground
        // unlooted, while the shield is still taken.
        Run.Touches(ItemFactory.Instance.GetHeart());
        Run.Touches(ItemFactory.Instance.GetHalfHeart());
        GameObject extra = ItemFactory.Instance.GetHeart();
        Run.Touches(extra);
        Run.Touches(ItemFactory.Instance.GetShield());
        Driver.Step(120);
        Assert.Equal(new[] { 4f, 1f }, new[] { health.CurrentHealth, health.ShieldList.Count });
        Assert.False(extra.GetComponent<HeartMove>().Looted);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void HeartsTurnedToShieldsAndBackKeepTheirPartlyFilledIcons()
    {
        HeroHealth health = Run.Start().HeroHealth;
        health.Hit(1.5f);
        // After the 1.5 hit, turning a heart into a shield keeps the half fill, now on the last of
        // three shield icons.
        health.ConvertHeartsToShields(1, 1);
        Assert.Equal(new[] { 3f, 0.5f }, new[] { health.ShieldList.Count, health.ShieldList[2].fillAmount });
        Driver.Step(61);
        // After the grace time, turning back and forth keeps a half-filled icon at the ends
        // checked below.
        health.Hit(3);
        health.ConvertHeartsToShields(1, 1);
        Assert.Equal(new[] { 1f, 0.5f }, new[] { health.HeartList.Count, health.HeartList[0].fill });
        health.ConvertShieldsToHearts(1, 1);
        Assert.Equal(new[] { 1f, 0.5f }, new[] { health.HeartList[0].fill, health.HeartList[1].fill });
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void AGlorioleFakesTheFirstDeathAndBringsTheHeroBackWithAHeartAndAShieldButNotTheSecond()
    {
        HeroController hero = Run.Start();
        // Taking passive p27 and waiting two seconds arms the fake death for the next fatal hit.
        Run.Loot(ItemFactory.Instance.GetPassiveItem("p27"));
        Driver.Step(120);
        hero.HeroHealth.Hit(10);
        Assert.True(hero.HeroHealth.IsDead && hero.HeroHealth.FakeDead);
        HeroDie die = hero.GetComponent<HeroDie>();
        die.HandleDeathScene();
        Driver.Step(4 * 60);
        // During the fake death's scene the chain skill button does not respond.
        Assert.False(die.chainSkill.interactable);
        // The resurrection leaves one heart of total, one of health and one shield, and play goes
        // on.
        die.ResurrectDone();
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { hero.HeroHealth.TotalHealth, hero.HeroHealth.CurrentHealth, hero.HeroHealth.ShieldList.Count });
        Assert.Equal(GamePhase.Playing, GameController.Instance.CurrentGamePhase);
        // After 150 frames the grace time is over. The second fatal hit is a real death with the
        // death scene.
        Driver.Step(150);
        hero.HeroHealth.Hit(10);
        Assert.False(hero.HeroHealth.FakeDead);
        Assert.Equal(GamePhase.DeathScene, GameController.Instance.CurrentGamePhase);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G9_TheSkillButtonsSpendASavedChargeForChainLightningALaserSweepAndAShieldAndOpenTheShopWhenOut()
    {
        HeroController hero = Run.Start();
        // Skill 1 must hurt or kill the first living enemy, and skill 2 must spawn a laser
        // overlay. While the shield skill runs, an enemy bullet leaves all 3 shields.
        EnemyController enemy = GameController.Instance.AliveEnemies[0];
        Program.Click("SkillControl_1.OnClick", null);
        Driver.Step(30);
        Assert.True(enemy.CurrentHealth < enemy.TotalHealth || enemy.IsDead);
        Program.Click("SkillControl_2.OnClick", null);
        Driver.Step(30);
        Assert.NotEmpty(Run.All<RainbowLazerOverlay>());
        Program.Click("ShieldShadySet.OnClick_1", null);
        Run.Touches("EnemyBullet");
        Assert.Equal(3, hero.HeroHealth.ShieldList.Count);
        // Seven seconds later both the skill shield and the laser are gone.
        Driver.Step(7 * 60);
        Assert.False(ShieldShadySet.isShieldShow);
        Assert.Empty(Run.All<RainbowLazerOverlay>());

        // With chainNumber set to 3, the same click opens the shop and pauses instead. After
        // Player.Restart the counts read back as 3, 10 and 20.
        StaticData.chainNumber = 3;
        Program.Click("SkillControl_1.OnClick", null);
        Assert.Equal(0, Time.timeScale);
        Assert.True(hero.GetComponent<HeroDie>().chainSkill.GetComponent<SkillControl_1>().shop.activeSelf);
        Player.Restart();
        Assert.Equal(new[] { 3, 10, 20 }, new[] { StaticData.chainNumber, StaticData.shieldNumber, StaticData.movingSdlNumber });
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ASkillUsedAgainAfterItsCooldownLastsItsFullTime()
    {
        HeroController hero = Run.Start();
        // The skills harm no one, so the room stays and the hero goes on shooting.
        StaticData.chainSkill = StaticData.movingSDlSkill = 0;
        SkillControl_1 chain = hero.GetComponent<HeroDie>().chainSkill.GetComponent<SkillControl_1>();
        SkillControl_2 sweep = hero.GetComponent<HeroDie>().movingSDLSkill.GetComponent<SkillControl_2>();
        Program.Click("SkillControl_1.OnClick", null);
        Program.Click("SkillControl_2.OnClick", null);
        Program.Click("ShieldShadySet.OnClick_1", null);
        // The first uses start at frame 0, and the skills are used again after 210 frames.
        // Checking 180 frames after the second chain and sweep, and 60 after the second shield,
        // shows that a second use is not ended by the first use's timer.
        Driver.Step(210);
        Program.Click("SkillControl_1.OnClick", null);
        Program.Click("SkillControl_2.OnClick", null);
        Driver.Step(120);
        Program.Click("ShieldShadySet.OnClick_1", null);
        Driver.Step(60);
        Assert.True(chain.isActive);
        Assert.True(sweep.IsSpawned);
        Assert.True(ShieldShadySet.isShieldShow);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G16_ItemsCardsAndTheFinalBossKilledInPlayAreReportedToTheAchievements()
    {
        // Level 6 is started with its boss, so killing the boss counts as the final boss.
        Run.Start("6", true);
        Run.Loot(ItemFactory.Instance.GetPassiveItem("p4"));
        foreach (string card in new[] { "c01", "c02", "c03" }) Run.Touches(CardsService.Instance.GetDroppableCard(card));
        EnemyController boss = GameController.Instance.AliveEnemies.Single(e => e.IsBoss);
        Run.Shoot(boss, 10000);
        Driver.Step(2);
        // Stats and achievements are written off the main thread. The sleep lets the files land
        // before they are read and decrypted.
        Thread.Sleep(300);
        string stats = EncryptionUtil.Decrypt(File.ReadAllText(Path.Combine(Player.Folder, "playerStats_-1.txt")));
        Assert.Contains("p4", stats);
        Assert.Contains(boss.enemyConfig.name, stats);
        string achievements = EncryptionUtil.Decrypt(File.ReadAllText(Path.Combine(Player.Folder, "playerAchievements_-1.txt")));
        Assert.Contains("\"acID\":\"cards3\",\"done\":true", achievements);
        Assert.Contains("\"acID\":\"finalBoss\",\"done\":true", achievements);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G16_ManyPassivesTakenInOneFrameAreReportedWhileTheStatsAreSavedOnOtherThreads()
    {
        // The saves' threads and the next pickups meet by chance: a few runs.
        for (int run = 0; run < 6; run++)
        {
            Run.Start();
            GameObject[] items = Enumerable.Range(1, 28).Select(i => ItemFactory.Instance.GetPassiveItem("p" + i)).ToArray();
            Driver.Step(1);
            foreach (GameObject item in items) Run.Touches(item);
            Driver.Step(2);
            Thread.Sleep(100);
            Assert.Contains("\"p1\"", EncryptionUtil.Decrypt(File.ReadAllText(Path.Combine(Player.Folder, "playerStats_-1.txt"))));
            Assert.Empty(Driver.Exceptions);
        }
    }
}
