extern alias backend;
using System;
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

    // A new player starts a normal run from the menu (with the dev field's room file, if given); the game plays
    // until the first room's minions are out.
    static void StartNormalRun(string room = "")
    {
        Player.StartFresh();
        Driver.Step(60);
        UnityEngine.Object.FindObjectOfType<MenuScreenController>().room.text = room;
        UnityEngine.Random.seed = 11;
        Program.Click("MenuScreenController.StartGameNormal", null);
        PlayUntil(() => Game && Game.CurrentGamePhase == GamePhase.Playing && Game.AliveEnemies.Count > 0);
    }

    // A hero bullet hits the enemy, as the physics reports it.
    static void Shoot(Healthable target, float damage)
    {
        GameObject bullet = HeroController.Instance.HeroShoot.defaultBulletLevel0.Spawn();
        bullet.GetComponent<Projectile>().Damage = damage;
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

    static void PlayUntil(Func<bool> done, int frames = 20000)
    {
        for (int i = 0; i < frames && !done(); i++)
            if (Driver.LoadedScene == 1 && Game) Play(); else Driver.Step(1);
        Assert.True(done());
    }

    [Fact]
    public void G2_AClearedRoomMovesOnToTheNextRoomsWaveThenTheBossAndItsTauntLeadToTheNextLevelsAndTheDifficultyStep()
    {
        StartNormalRun();
        PlayUntil(() => Game.currentRoomNumber == 2 && !Game.isBossFight && Game.AliveEnemies.Count > 0);
        PlayUntil(() => Game.isBossFight && Game.AliveEnemies.Any(e => e.IsBoss));
        PlayUntil(() => Game.currentLevelNumber == 2 && Game.CurrentGamePhase == GamePhase.TauntScene);
        Assert.NotEmpty(TauntSceneUtil.Instance.Texts);
        float bulletDifficulty = BulletManagerScript.Instance.gameDifficulty;
        PlayUntil(() => Game.currentLevelNumber == 7 && Game.CurrentGamePhase == GamePhase.Playing && Game.AliveEnemies.Count > 0);
        Assert.Equal(6, Game.BossesKilled);
        Assert.Equal(2, Game.difficulty);
        Assert.Equal(bulletDifficulty + 0.15f, BulletManagerScript.Instance.gameDifficulty, 4);
        Assert.Empty(Driver.Exceptions);
    }
}
