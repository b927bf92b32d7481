using System;
using UnityEngine;
using Xunit;
using GamePhase = GameController.GamePhase;

// A new player's normal run on scene 1, and what the physics and the animations report as a test makes them report.
static class Run
{
    public static HeroController Hero { get { return HeroController.Instance; } }

    // Started from the menu by the given clicks, at the first fight; the menu's dev fields are cleared for the next run.
    public static HeroController Start(Action<MenuScreenController> start, bool fresh = true)
    {
        if (fresh) Player.StartFresh();
        else Player.Restart();
        Driver.Step(60);
        start(UnityEngine.Object.FindObjectOfType<MenuScreenController>());
        for (int i = 0; i < 1500 && !(Driver.LoadedScene == 1 && GameController.Instance && GameController.Instance.CurrentGamePhase == GamePhase.Playing && GameController.Instance.AliveEnemies.Count > 0); i++) Driver.Step(1);
        Assert.True(GameController.Instance && GameController.Instance.AliveEnemies.Count > 0);
        ApplicationModel.DevInput.Room = ApplicationModel.DevInput.Difficulty = null;
        return Hero;
    }

    // A normal run, with the menu's dev fields' room and test boss, if given.
    public static HeroController Start(string room = "", bool boss = false, bool fresh = true)
    {
        return Start(menu =>
        {
            menu.room.text = room;
            menu.isTestBoss.isOn = boss;
            Program.Click("MenuScreenController.StartGameNormal", null);
        }, fresh);
    }

    // Something of the given tag touches the hero.
    public static GameObject Touches(string tag)
    {
        GameObject other = new GameObject(tag) { tag = tag };
        other.AddComponent<BoxCollider2D>();
        Touches(other);
        return other;
    }

    public static void Touches(GameObject other)
    {
        other.transform.position = Hero.transform.position;
        Hero.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    // The hero stands on a dropped item until it is taken, or for a second.
    public static GameObject Loot(GameObject item)
    {
        Driver.Step(1);
        Touches(item);
        for (int i = 0; i < 60 && !item.GetComponent<Item>().IsLooted; i++)
        {
            Hero.SendMessage("OnTriggerStay2D", item.GetComponent<Collider2D>());
            Driver.Step(1);
        }
        return item;
    }

    // A hero bullet hits the target, as the physics reports it.
    public static void Shoot(Healthable target, float damage, ProjectileType type = ProjectileType.Default)
    {
        GameObject bullet = Hero.HeroShoot.defaultBulletLevel0.Spawn();
        bullet.GetComponent<Projectile>().Damage = damage;
        bullet.GetComponent<Projectile>().Type = type;
        target.SendMessage("OnTriggerEnter2D", bullet.GetComponent<Collider2D>());
    }

    public static T[] All<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }
}
