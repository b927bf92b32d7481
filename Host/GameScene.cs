// The host's scene 1, the game: the game's scripts on their objects, and what the scene hands them that a blank
// placeholder cannot: prefabs that carry the game's scripts (enemies, bullets, items), and objects with the children
// and components the scripts look up.
using System;
using System.Linq;
using Fenrirex.BulletML;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        return Driver.Asset(() => Make(name, null, components));
    }

    // A prefab drawn by one sprite that the physics would move and hit.
    static GameObject Body(string name, string tag, params Type[] components)
    {
        return Driver.Asset(() =>
        {
            GameObject go = Make(name, null, new[] { typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D) }.Concat(components).ToArray());
            go.tag = tag;
            return go;
        });
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    static void Game()
    {
        MainCamera();
        Make("TileGenerator", null, typeof(TileGenerator));
        GameObject sounds = Make("SoundEffects", null, typeof(AudioSource), typeof(SoundEffectsHandler));
        sounds.GetComponent<SoundEffectsHandler>().audioSource = sounds.GetComponent<AudioSource>();

        GameObject game = Make("GameController", null, typeof(BulletManagerScript), typeof(EnemyBulletPool), typeof(GameController));
        GameController controller = game.GetComponent<GameController>();
        BulletManagerScript bullets = game.GetComponent<BulletManagerScript>();
        bullets.bulletBank = new BulletBank();
        bullets.bulletBank.bullets = new[] { "red", "blue" }
            .Select(label => new BulletBankEntry { name = label, prefab = Body(label, "EnemyBullet", typeof(BulletScript), typeof(AudioSource), typeof(SFXPlayHandler)) }).ToList();
        foreach (BulletBankEntry entry in bullets.bulletBank.bullets) entry.prefab.GetComponent<AudioSource>().clip = new AudioClip { name = "Enemy Normal" };
        controller.enemyPrefabs = new[] { "MinionBase", "BigDrone", "MiniDrone", "RoboCube" }.Select(Enemy).ToArray();
        controller.nextLevelOverlay = Make("NextLevelOverlay", null, typeof(BoxCollider2D), typeof(NextLevelOverlay)).GetComponent<NextLevelOverlay>();
        controller.nextLevelOverlay.gameObject.SetActive(false);
        controller.lightbeamOverlayPrefab = Prefab("LightbeamOverlay", typeof(Animator));
        controller.pauseSceneController = Make("PauseScene", null, typeof(PauseSceneController)).GetComponent<PauseSceneController>();
        BGMusicHandler music = controller.bgMusicHandler = Make("Music", null, typeof(AudioSource), typeof(BGMusicHandler)).GetComponent<BGMusicHandler>();
        music.bgTracks = new[] { new AudioClip { name = "Room" } };
        music.bossFightTracks = new[] { new AudioClip { name = "Boss" } };
        controller.rampageContainer = Make("Rampage", null);
        Child<Text>(controller.rampageContainer.transform, "RampageText");

        Items();
        Hero();
        GameObject death = Make("DeathScene", null, typeof(DeathScene));
        death.SetActive(false);
        UnityEngine.Object.FindObjectOfType<HeroHealth>().deathSceneGO = death;
    }

    // The drops: each item script on a prefab of its own name, and the refills and cards.
    static void Items()
    {
        foreach (Type script in typeof(Item).Assembly.GetTypes().Where(t => typeof(Item).IsAssignableFrom(t) && !t.IsAbstract))
        {
            bool passive = typeof(PassiveItem).IsAssignableFrom(script);
            Drop((passive ? "Items/Passive/" : "Items/Active/") + script.Name, "Item", passive ? new[] { script, typeof(PassiveItemMove) } : new[] { script });
        }
        for (int level = 1; level <= 6; level++) Drop("Items/ShotModifier/ShotModifier" + level, "Item", typeof(ShotModifier), typeof(PassiveItemMove));
        Drop("Items/Heart", "Heart", typeof(HeartMove));
        Drop("Items/HalfHeart", "HalfHeart", typeof(HeartMove));
        Drop("Items/HeartContainer", "HeartContainer", typeof(HeartContainerMove));
        Drop("Items/Shield", "Shield", typeof(ShieldMove));
        Drop("Items/Card", "Card", typeof(CardController));
    }

    // A drop is tossed by its Rigidbody2D, animated, and drawn by a child sprite.
    static void Drop(string path, string tag, params Type[] scripts)
    {
        Driver.Prefabs[path] = Driver.Asset(() =>
        {
            GameObject go = Make(path.Substring(path.LastIndexOf('/') + 1), null, new[] { typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator) }.Concat(scripts).ToArray());
            go.tag = tag;
            Child<SpriteRenderer>(go.transform, "Sprite");
            return go;
        });
    }

    static GameObject Enemy(string type)
    {
        return Driver.Asset(() =>
        {
            GameObject go = Make(type, null, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(BulletSourceScript), typeof(AudioSource), typeof(EnemyController));
            go.tag = "Enemy";
            EnemyController enemy = go.GetComponent<EnemyController>();
            enemy.isBigDrone = type == "BigDrone";
            enemy.instantExplosion = type != "MinionBase";
            enemy.defaultDeathAnimation = true;
            MinionSpriteChanger sprites = Make("Sprite", go.transform, typeof(SpriteRenderer), typeof(Animator), typeof(MinionSpriteChanger)).GetComponent<MinionSpriteChanger>();
            sprites.enemyController = enemy;
            sprites.spriteRenderer = enemy.spriteRenderer = sprites.GetComponent<SpriteRenderer>();
            enemy.healthBar = Child<Image>(Make("HealthBar", go.transform).transform, "Fill");
            enemy.audioSource = go.GetComponent<AudioSource>();
            enemy.impactEffect = Prefab("Impact", typeof(SpriteRenderer));
            enemy.defaultExplosionEffect = Explosion(false);
            enemy.lightningExplosion = Explosion(true);
            enemy.criticalHitText = Driver.Asset(() => { GameObject text = Make("CriticalHitText", null); Child<Text>(text.transform, "Text"); return text; });
            EnemyRocket rocket = Body("EnemyRocket", "EnemyBullet", typeof(EnemyRocket)).GetComponent<EnemyRocket>();
            rocket.spriteRenderer = rocket.GetComponent<SpriteRenderer>();
            rocket.explosionPrefab = enemy.defaultExplosionEffect;
            rocket.impactPrefab = enemy.impactEffect;
            enemy.enemyRocketPrefab = rocket.gameObject;
            enemy.lazerSpawn = Make("LazerSpawn", go.transform).transform;
            enemy.lazerStartAnimator = Make("LazerStart", enemy.lazerSpawn, typeof(Animator)).GetComponent<Animator>();
            enemy.lazerStartAnimator.gameObject.SetActive(false);
            enemy.lazerRenderer = Child<LineRenderer>(enemy.lazerSpawn, "Lazer");
            enemy.lazerGlowRenderer = Child<LineRenderer>(enemy.lazerSpawn, "LazerGlow");
            enemy.lazerLightRenderer = Child<LineRenderer>(enemy.lazerSpawn, "LazerLight");
            enemy.lazerRenderer.enabled = enemy.lazerGlowRenderer.enabled = enemy.lazerLightRenderer.enabled = false;
            enemy.speechBubbleContainer = Make("SpeechBubble", go.transform, typeof(RectTransform), typeof(ContentSizeFitter));
            enemy.speechBubbleContainer.SetActive(false);
            enemy.speechBubbleTxt = Child<Text>(enemy.speechBubbleContainer.transform, "Text");
            // Nuck's parts: the animation's events, the fireball and the laser with its energy bullets.
            sprites.gameObject.AddComponent<NuckAnimationController>().nuckController = enemy;
            enemy.fireBallPrefab = Body("FireBall", "EnemyBullet", typeof(Projectile));
            enemy.fireBallSpawn = Make("FireBallSpawn", go.transform).transform;
            NuckLazerController lazer = enemy.nuckLazerController = Make("NuckLazer", go.transform, typeof(NuckLazerController)).GetComponent<NuckLazerController>();
            lazer.gameObject.SetActive(false);
            lazer.gameObject.AddComponent<NuckLazerAnimController>().nuckController = enemy;
            lazer.energyBall = Make("EnergyBall", lazer.transform, typeof(SpriteRenderer));
            lazer.bulletsContainer = Make("Bullets", lazer.transform).transform;
            lazer.energyBulletPrefab = Body("EnergyBullet", "NuckBullet", typeof(NuckBulletController));
            return go;
        });
    }

    // An explosion plays its frames by its Animator and ends with its particles.
    static GameObject Explosion(bool lightning)
    {
        return Driver.Asset(() =>
        {
            GameObject go = Make(lightning ? "LightningExplosion" : "Explosion", null, typeof(SpriteRenderer), typeof(Animator), typeof(ParticleSystem), typeof(EnemyExplosion));
            go.GetComponent<EnemyExplosion>().lightningExplosion = lightning;
            go.GetComponent<EnemyExplosion>().spriteRenderer = go.GetComponent<SpriteRenderer>();
            return go;
        });
    }

    static void Hero()
    {
        GameObject hero = Make("Hero", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AudioSource),
            typeof(HeroShoot), typeof(HeroLoot), typeof(HeroHealth), typeof(HeroActiveItem), typeof(HeroController));
        hero.tag = "Player";
        HeroController heroController = hero.GetComponent<HeroController>();
        heroController.spriteRenderer = hero.GetComponent<SpriteRenderer>();
        heroController.passiveItemPrefab = Prefab("PassiveItemSlot", typeof(Image));
        heroController.heroSpeechBubble = Prefab("SpeechBubble", typeof(RectTransform), typeof(Animator), typeof(ContentSizeFitter));

        HeroHealth health = hero.GetComponent<HeroHealth>();
        health.heartPrefab = Prefab("Heart", typeof(GrayImage));
        health.shieldPrefab = Driver.Asset(() => { GameObject go = Make("Shield", null, typeof(Image)); Child<Image>(go.transform, "Fill"); return go; });

        HeroShoot shoot = hero.GetComponent<HeroShoot>();
        GameObject bullet = Body("HeroBullet", "HeroBullet", typeof(Projectile)), rocket = Body("HeroRocket", "HeroBullet", typeof(Rocket));
        shoot.defaultBulletLevel0 = shoot.defaultBulletLevel1 = shoot.defaultBulletLevel2 = shoot.defaultBulletLevel3 = bullet;
        shoot.defaultBulletLevel5 = shoot.defaultBulletLevel6 = shoot.beamGreenPrefab = bullet;
        shoot.defaultBulletLevel4 = shoot.rocketPrefab = rocket;
        shoot.shellPrefab = Body("Shell", "Untagged", typeof(ShellController));
        shoot.lazerSpawn = Make("LazerSpawn", hero.transform).transform;
    }
}
