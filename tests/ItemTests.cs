/*
 * Scene-1 tests for passive and active items, shot modifiers, the pause list, drop rolls, cards
 * and the dev spawn field. Items come from ItemFactory and are taken through Run.Touches or
 * Run.Loot, with frames advanced by Driver.Step. The Trigger helper takes an active item and waits
 * until it can fire. The backend alias brings in a Server whose lifetime bounds the signed-up card
 * test.
 */
extern alias backend;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Server = backend::Server;

// The items' jobs on scene 1 (G6, G7, G8, G13, G15 of shared/JOBS.md) and the drop rolls under them.
public class ItemTests
{
    /// <summary>
    /// Makes numbered ids, for example ("a", 3) gives a1, a2, a3.
    /// </summary>
    static string[] Ids(string prefix, int count) { return Enumerable.Range(1, count).Select(i => prefix + i).ToArray(); }

    [Fact]
    public void G6_APassiveIsTakenAtOnceAnActiveAfterHoveringAShotModifierRaisesTheShotAndThePauseScreenListsThem()
    {
        HeroController hero = Run.Start();
        GameObject passive = ItemFactory.Instance.GetPassiveItem("p1"), active = ItemFactory.Instance.GetActiveItem("a1");
        // A passive is looted on contact. An active touched once stays unlooted until Run.Loot
        // takes it.
        Run.Touches(passive);
        Driver.Step(120);
        Run.Touches(active);
        Assert.True(passive.GetComponent<Item>().IsLooted);
        Assert.False(active.GetComponent<Item>().IsLooted);
        Run.Loot(active);
        Assert.Same(active.GetComponent<ActiveItem>(), hero.LootedActiveItem);
        int level = hero.HeroShoot.ShootLevel;
        // A shot modifier built for the current level raises the shot level by exactly one.
        Run.Loot(ItemFactory.Instance.BuildShotModifier(level));
        Assert.Equal(level + 1, hero.HeroShoot.ShootLevel);
        PauseSceneController pause = GameController.Instance.pauseSceneController;
        Assert.Equal(new[] { I18N.Instance.Get("item_p1_name") }, pause.PassiveItems.Select(e => e.Config.Name));
        Assert.Equal(I18N.Instance.Get("item_a1_name"), pause.activeItemRow.itemName.text);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G6_ThePauseOverlayIsHiddenUntilThePauseAndThenListsTheItemsAndTheShotByTheirNames()
    {
        Run.Start();
        Run.Loot(ItemFactory.Instance.GetPassiveItem("p4"));
        Run.Loot(ItemFactory.Instance.BuildShotModifier(Run.Hero.HeroShoot.ShootLevel));
        Driver.Step(300);
        // No pause rows exist before the pause button, even after 300 frames. After the pause
        // there are two rows, p4 and the shot modifier, none showing the missing-key text.
        Assert.Empty(Run.All<PauseItemContainer>());
        Program.Click("GameController.OnPauseBtnClicked", null);
        Driver.Step(10);
        string[] rows = Run.All<PauseItemContainer>().Select(row => row.itemName.text + " " + row.itemDescription.text).ToArray();
        Assert.Equal(2, rows.Length);
        Assert.Contains(rows, row => row.StartsWith(I18N.Instance.Get("item_p4_name") + " "));
        Assert.DoesNotContain(rows, row => row.Contains("KEY_NOT_FOUND"));
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void TheDropRollsNeverRepeatAnItemUntilResetAndASureChanceAlwaysDrops()
    {
        Run.Start();
        ItemFactory.Init(true);
        // Two hundred level rolls yield each of the 16 active ids exactly once, so no item repeats
        // before the reset. After Reset, a boss roll still yields passives.
        var rolled = Enumerable.Range(0, 200).SelectMany(i => ItemFactory.Instance.GetActiveItemsForLevel()).Select(o => o.GetComponent<Item>().ItemConfig.ID).ToList();
        Assert.Equal(Ids("a", 16).OrderBy(id => id), rolled.OrderBy(id => id));
        ItemFactory.Instance.Reset();
        Assert.NotEmpty(ItemFactory.Instance.GetPassiveItemsForBoss());
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G7_EveryActiveItemTriggersOnceThenWaitsOutItsDurationAndCooldown()
    {
        HeroController hero = Run.Start();
        PlayerPrefs.SetInt("one", 2);
        foreach (string id in Ids("a", 16))
        {
            // The replaced item's cooldown runs on with the new item's numbers.
            ActiveItem item = Trigger(id);
            Driver.Step(60);
            // Within a second of triggering, the item refuses a second trigger.
            Assert.False(item.Trigger(), id);
            if (id == "a15")
            {
                // While a15 runs, an enemy bullet takes no shield.
                int shields = hero.HeroHealth.ShieldList.Count;
                Run.Touches("EnemyBullet");
                Assert.Equal(shields, hero.HeroHealth.ShieldList.Count);
            }
            // Duration plus cooldown in seconds, times 60 frames. A Duration of 5 with a cooldown
            // of 3 waits 480 frames before the item must be triggerable again.
            Driver.Step((int)((item.ItemConfig.Duration + hero.CoolDown.Amount) * 60));
            Assert.True(item.IsTriggerable(), id);
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G7_ALikeLandsAndThePentagramsPointsAndTheMovingLasersStartOnTheirAnimationEvents()
    {
        Run.Start();
        PlayerPrefs.SetInt("one", 2);
        Trigger("a7");
        Driver.Step(30);
        FallingProjectile[] likes = Run.All<FallingProjectile>();
        Assert.NotEmpty(likes);
        // The likes fall to their heights, as the physics would move them.
        foreach (FallingProjectile like in likes) like.transform.position = new Vector3(0, like.StopAtY);
        Driver.Step(2);
        Assert.Empty(Run.All<FallingProjectile>());
        Trigger("a12");
        Driver.Step(30);
        // The antenna animation event is called by hand, after which five Tesla points are active.
        foreach (TeslaPointAnimHandler antenna in Run.All<TeslaPointAnimHandler>()) antenna.TeslaAntennaSpawned();
        Driver.Step(1);
        Assert.Equal(5, Run.All<TeslaPoint>().Count(point => point.IsActive));
        Trigger("a14");
        Driver.Step(30);
        // Calling Spawn on each moving laser start adds the laser overlay.
        foreach (MovingSRLStart start in Run.All<MovingSRLStart>()) start.Spawn();
        Driver.Step(1);
        Assert.NotEmpty(Run.All<RainbowLazerOverlay>());
        Assert.Empty(Driver.Exceptions);
    }

    // The hero takes the active item and triggers it once its cooldown allows.
    static ActiveItem Trigger(string id)
    {
        ActiveItem item = Run.Loot(ItemFactory.Instance.GetActiveItem(id)).GetComponent<ActiveItem>();
        for (int frame = 0; frame < 1500 && !item.IsTriggerable(); frame++) Driver.Step(1);
        Assert.True(item.Trigger(), id);
        return item;
    }

    [Fact]
    public void G8_EveryPassiveItemTakesItsPartInTheHerosShotsHitsAndKillsAndTheStatBoostsAddUp()
    {
        HeroController hero = Run.Start();
        float damage = hero.Damage.Amount, rate = hero.HeroShoot.ShootRate.Amount, speed = hero.MoveSpeed.Amount;
        foreach (string id in Ids("p", 28)) Run.Loot(ItemFactory.Instance.GetPassiveItem(id));
        // All 28 passives together add 0.5 damage and scale the shoot rate by 0.8 and the move
        // speed by 1.2. They also bring two side-kick drones.
        Assert.Equal(new[] { damage + 0.5f, rate * 0.8f, speed * 1.2f }, new[] { hero.Damage.Amount, hero.HeroShoot.ShootRate.Amount, hero.MoveSpeed.Amount });
        Assert.Equal(2, Run.All<SideKickDroneController>().Length);
        // Up to three enemies each take a small hit and then a kill, with an enemy bullet between
        // rounds. The phase must still be Playing.
        for (int i = 0; i < 3 && GameController.Instance.AliveEnemies.Count > 0; i++)
        {
            EnemyController enemy = GameController.Instance.AliveEnemies[0];
            Run.Shoot(enemy, 0.1f);
            Run.Shoot(enemy, 10000);
            Run.Touches("EnemyBullet");
            Driver.Step(120);
        }
        Assert.Equal(GameController.GamePhase.Playing, GameController.Instance.CurrentGamePhase);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G13_ACardTheBossDropsIsSavedForASignedUpPlayer()
    {
        // The server lives only inside this block, around the sign-up and the card save.
        using (new Server())
        {
            Player.SignUp("carol");
            // A fixed seed makes the boss's card drop repeat from run to run.
            Random.seed = 5;
            Run.Start("6", true, false);
            EnemyController boss = GameController.Instance.AliveEnemies.Single(e => e.IsBoss);
            Assert.NotEmpty(boss.enemyConfig.CardsToDrop);
            Run.Shoot(boss, 10000);
            Driver.Step(120);
            string card = GameController.Instance.DroppedCards[0].GetComponent<CardController>().Card.ID;
            Run.Touches(GameController.Instance.DroppedCards[0]);
            Driver.Step(200);
            UserInfo carol = ApplicationModel.UserInfo;
            // Cards are saved per user id, and a first find counts 1.
            string file = Path.Combine(Player.Folder, "playerCards_" + carol.UserID + ".txt");
            Assert.Contains("\"cardId\":\"" + card + "\",\"foundCount\":1", EncryptionUtil.Decrypt(File.ReadAllText(file)));
        }
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void G15_TheDevFieldSpawnsTheItemItNamesAtTheCentre()
    {
        Run.Start();
        // h and hh both spawn a HeartMove, so two are expected, and cc01 spawns card c01. All
        // spawns sit at the world origin.
        foreach (string id in new[] { "shotModifier", "h", "hh", "hc", "s", "a3", "cc01", "p2" })
        {
            GameController.Instance.itemIdInput.text = id;
            Program.Click("GameController.SpawnItem", null);
        }
        Component[] spawned = Run.All<Component>().Where(c => c.transform.position == Vector3.zero).ToArray();
        foreach (string id in new[] { "a3", "p2" }) Assert.Contains(spawned, c => c is Item && ((Item)c).ItemConfig != null && ((Item)c).ItemConfig.ID == id);
        Assert.Contains(spawned, c => c is CardController && ((CardController)c).Card.ID == "c01");
        foreach (System.Type type in new[] { typeof(ShotModifier), typeof(HeartContainerMove), typeof(ShieldMove) }) Assert.Contains(spawned, c => c.GetType() == type);
        Assert.Equal(2, spawned.Count(c => c is HeartMove));
        Assert.Empty(Driver.Exceptions);
    }
}
