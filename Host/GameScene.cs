// The host's scene 1, the game: the game's scripts on their objects, and what the scene hands them that a blank
// placeholder cannot: prefabs that carry the game's scripts (enemies, bullets, items), and objects with the children
// and components the scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fenrirex.BulletML;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Makes a named object, puts it under the given parent when there is one, and adds each
    /// component type in the order passed. Components listed first already exist when later ones
    /// are added; an empty list gives a bare object.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// A prefab that is just a root object with the given components and no parent, built through
    /// Driver.Asset.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        return Driver.Asset(() => Make(name, null, components));
    }

    // A prefab drawn by one sprite that the physics would move and hit.
    static GameObject Body(string name, string tag, params Type[] components)
    {
        return Driver.Asset(() =>
        {
            // The sprite, collider and rigidbody go on before the caller's scripts, so those
            // scripts are added to an object that already has them.
            GameObject go = Make(name, null, new[] { typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D) }.Concat(components).ToArray());
            // The tag is how other code sorts the body, such as "EnemyBullet", "HeroBullet" or
            // "ActiveShield" in this file.
            go.tag = tag;
            return go;
        });
    }

    /// <summary>
    /// Adds a child named name under parent that carries a T, and returns that T rather than the
    /// object.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Builds scene 1. The order matters at the end: Hero() must run before the FindObjectOfType
    /// lookup of HeroHealth, because that lookup finds the hero's component.
    /// </summary>
    static void Game()
    {
        MainCamera();
        Make("TileGenerator", null, typeof(TileGenerator));
        GameObject sounds = Make("SoundEffects", null, typeof(AudioSource), typeof(SoundEffectsHandler));
        // The handler's audioSource is set by hand to the AudioSource on the same object, instead
        // of being looked up.
        sounds.GetComponent<SoundEffectsHandler>().audioSource = sounds.GetComponent<AudioSource>();

        // One object holds the bullet manager, the enemy bullet pool and the controller, with
        // GameController added last.
        GameObject game = Make("GameController", null, typeof(BulletManagerScript), typeof(EnemyBulletPool), typeof(GameController));
        GameController controller = game.GetComponent<GameController>();
        BulletManagerScript bullets = game.GetComponent<BulletManagerScript>();
        bullets.bulletBank = new BulletBank();
        // Two bank entries, "red" and "blue". Each is an enemy bullet body whose name is its
        // label, carrying BulletScript, an AudioSource and SFXPlayHandler.
        bullets.bulletBank.bullets = new[] { "red", "blue" }
            .Select(label => new BulletBankEntry { name = label, prefab = Body(label, "EnemyBullet", typeof(BulletScript), typeof(AudioSource), typeof(SFXPlayHandler)) }).ToList();
        // This runs after ToList, so each entry's prefab exists; each prefab's AudioSource gets
        // its own clip named "Enemy Normal".
        foreach (BulletBankEntry entry in bullets.bulletBank.bullets) entry.prefab.GetComponent<AudioSource>().clip = new AudioClip { name = "Enemy Normal" };
        // Four enemy prefabs, one Enemy(type) call per name, in this order, so index 0 is
        // MinionBase and index 3 is RoboCube.
        controller.enemyPrefabs = new[] { "MinionBase", "BigDrone", "MiniDrone", "RoboCube" }.Select(Enemy).ToArray();
        controller.nextLevelOverlay = Make("NextLevelOverlay", null, typeof(BoxCollider2D), typeof(NextLevelOverlay)).GetComponent<NextLevelOverlay>();
        // The overlay is built with its collider and script, then hidden until it is needed.
        controller.nextLevelOverlay.gameObject.SetActive(false);
        controller.lightbeamOverlayPrefab = Prefab("LightbeamOverlay", typeof(Animator));
        // This is the non-generic Child(Type, string, Transform), which returns object: for
        // GameObject it gives a hidden RectTransform object, hence the cast.
        controller.pauseOverlay = (GameObject)Child(typeof(GameObject), "PauseOverlay", null);
        // The pause scene sits under the hidden pause overlay, so it is inactive in the hierarchy
        // until the overlay is shown.
        controller.pauseSceneController = Make("PauseScene", controller.pauseOverlay.transform, typeof(PauseSceneController)).GetComponent<PauseSceneController>();
        // The chained assignment stores the handler on the controller and keeps it in music, so
        // the track lists can be filled.
        BGMusicHandler music = controller.bgMusicHandler = Make("Music", null, typeof(AudioSource), typeof(BGMusicHandler)).GetComponent<BGMusicHandler>();
        music.bgTracks = new[] { new AudioClip { name = "Room" } };
        music.bossFightTracks = new[] { new AudioClip { name = "Boss" } };
        // Make with no component types gives a plain container object; its one child carries the
        // rampage Text.
        controller.rampageContainer = Make("Rampage", null);
        Child<Text>(controller.rampageContainer.transform, "RampageText");

        // Items gets the pause controller made just above, because it builds the pause screen's
        // item rows under it.
        Items(controller.pauseSceneController);
        Hero();
        GameObject death = Make("DeathScene", null, typeof(DeathScene));
        // The death scene is hidden at once and only handed to the hero's HeroHealth as
        // deathSceneGO.
        death.SetActive(false);
        UnityEngine.Object.FindObjectOfType<HeroHealth>().deathSceneGO = death;
    }

    // The drops: each item script on a prefab of its own name, holding what its inspector fields hold (ItemFields),
    // the foods, and the refills and cards; the pause screen's item rows, the active one hidden until an item is taken.
    static void Items(PauseSceneController pause)
    {
        // Heart and HalfHeart are registered first, ahead of any other item here, because
        // ItemFields points itemToDrop and itemPrefab at these two paths.
        Drop("Items/Heart", "Heart", typeof(HeartMove));
        Drop("Items/HalfHeart", "HalfHeart", typeof(HeartMove));
        // Drop stores each prefab in Driver.Prefabs under its path, so it can be fetched back to
        // set the heal amount: 1 for a full heart, 0.5 for a half.
        Driver.Prefabs["Items/Heart"].GetComponent<HeartMove>().healAmount = 1;
        Driver.Prefabs["Items/HalfHeart"].GetComponent<HeartMove>().healAmount = 0.5f;
        Drop("Items/HeartContainer", "HeartContainer", typeof(HeartContainerMove));
        Drop("Items/Shield", "Shield", typeof(ShieldMove));
        Drop("Items/Card", "Card", typeof(CardController));
        // Finds every non-abstract type in Item's assembly that Item is assignable from, so each
        // concrete item script gets a prefab without being listed by name.
        foreach (Type script in typeof(Item).Assembly.GetTypes().Where(t => typeof(Item).IsAssignableFrom(t) && !t.IsAbstract))
        {
            bool passive = typeof(PassiveItem).IsAssignableFrom(script);
            // A passive item goes under "Items/Passive/<name>" with PassiveItemMove added next to
            // its script; an active item goes under "Items/Active/<name>" with only its script.
            // For example, a concrete PassiveItem subclass Foo becomes "Items/Passive/Foo"
            // carrying Foo and PassiveItemMove.
            Drop((passive ? "Items/Passive/" : "Items/Active/") + script.Name, "Item", passive ? new[] { script, typeof(PassiveItemMove) } : new[] { script });
        }
        // Six prefabs, ShotModifier1 to ShotModifier6, all carrying the same ShotModifier and
        // PassiveItemMove.
        for (int level = 1; level <= 6; level++) Drop("Items/ShotModifier/ShotModifier" + level, "Item", typeof(ShotModifier), typeof(PassiveItemMove));
        // Damage is changed by a 0.5 modifier, the fire rate is multiplied by 0.8 (a shorter wait
        // between shots), and movement speed is multiplied by 1.2.
        Food("PowerFood", StatModificationTarget.Damage, StatModificationType.Modifier, 0.5f);
        Food("QuickFood", StatModificationTarget.FireRate, StatModificationType.Multiplier, 0.8f);
        Food("LightFood", StatModificationTarget.MovementSpeed, StatModificationType.Multiplier, 1.2f);

        // Kids gives each unset engine-typed field of the row its own child, and it returns
        // Component, hence the cast; the active row then stays hidden until an item is taken.
        pause.activeItemRow = (PauseItemContainer)Kids(Make("ActiveItemRow", pause.transform, typeof(PauseItemContainer)).GetComponent<PauseItemContainer>());
        pause.activeItemRow.gameObject.SetActive(false);
        pause.passiveItemsContainer = Make("PassiveItems", pause.transform).transform;
        // The passive rows are built as an asset, filled the same way through Kids, for the pause
        // screen to instantiate under PassiveItems.
        pause.passiveItemRowPrefab = Driver.Asset(() => Kids(Make("PassiveItemRow", null, typeof(PauseItemContainer)).GetComponent<PauseItemContainer>()).gameObject);
    }

    // A food: a StatBoostItem of its own that changes one of the hero's stats (the fire rate is the wait between shots).
    static void Food(string name, StatModificationTarget target, StatModificationType type, float amount)
    {
        // Each food is a passive drop that carries StatBoostItem.
        Drop("Items/Passive/" + name, "Item", typeof(StatBoostItem), typeof(PassiveItemMove));
        // The prefab is fetched by the same path Drop stored it under, and is given exactly one
        // StatModification built from the arguments.
        Driver.Prefabs["Items/Passive/" + name].GetComponent<StatBoostItem>().modifications = new[] { new StatModification { modificationTarget = target, modificationType = type, amount = amount } };
    }

    // What the items' prefabs hold in their inspector fields, by "Script.field" or by field name: a prefab carrying the
    // script the item looks up there (a Type, or a builder), or the designer's number.
    static readonly Dictionary<string, object> ItemFields = new Dictionary<string, object>
    {
        { "bulletPrefab", typeof(Projectile) }, { "bullet1Prefab", new[] { typeof(Projectile), typeof(AudioSource) } },
        { "OneShotBouncer.bulletPrefab", new[] { typeof(Projectile), typeof(AudioSource) } }, { "bulletPrefabs", typeof(Projectile) },
        { "projectilePrefab", typeof(Projectile) }, { "projectilePrefabs", typeof(Projectile) },
        { "sheepWhitePrefab", typeof(Projectile) }, { "sheepBluePrefab", typeof(Projectile) }, { "sheepRedPrefab", typeof(Projectile) },
        { "ProjectileShootingProjectiles.bulletPrefab", typeof(ShootingProjectile) },
        { "bulletPrefab1", typeof(SinusProjectile) }, { "bulletPrefab2", typeof(SinusProjectile) }, { "bulletPrefab3", typeof(SinusProjectile) },
        { "rocketPrefab", typeof(Rocket) }, { "fbLikePrefab", typeof(FallingProjectile) },
        { "swordPrefab", typeof(RotatingProjectile) }, { "jointPrefab", typeof(RotatingProjectile) },
        { "sawbladePrefab", typeof(RotatingChainSeekingProjectile) }, { "rainbowSunPrefab", typeof(RainbowSunController) },
        { "overlayPrefab", typeof(RainbowLazerOverlay) }, { "laserOverlayPrefab", typeof(RainbowLazerOverlay) },
        { "sheepPrefabs", typeof(ShootingSheepController) }, { "puppetPrefab", typeof(VoodooPuppetController) },
        { "dronePrefab", new[] { typeof(SideKickDroneController), typeof(HitIndicatorBase) } },
        { "passiveLightningColliderPrefab", typeof(PassiveLightningController) }, { "lightBeamPrefab", typeof(LightBeamController) },
        { "Shield.shieldPrefab", (Func<GameObject>)(() => Body("Shield", "ActiveShield", typeof(ShieldController))) },
        { "targetLazerPrefab", (Func<GameObject>)(() => Nested("TargetLazer", 1, typeof(TargetLazerController))) },
        { "teslaPointPrefab", (Func<GameObject>)Tesla },
        { "laserStartPrefab", typeof(Animator) }, { "lightMiddlePrefab", typeof(SpriteRenderer) }, { "lightStartPrefab", typeof(SpriteRenderer) },
        { "impactPrefab", typeof(SpriteRenderer) }, { "FallingProjectile.impactPrefab", typeof(Animator) }, { "explosionPrefab", typeof(Animator) },
        { "MovingSRL.startPrefab", new[] { typeof(MovingSRLStart), typeof(Animator) } },
        { "lightningPrefab", typeof(LineRenderer) }, { "mainLightningPrefab", typeof(LineRenderer) }, { "mainLightningLightPrefab", typeof(LineRenderer) },
        { "enemyLightningPrefab", typeof(LineRenderer) }, { "lineRendererPrefab", typeof(LineRenderer) }, { "lightRendererPrefab", typeof(LineRenderer) },
        { "itemToDrop", "Items/Heart" }, { "itemPrefab", "Items/HalfHeart" },
        { "TargetLazers.lazerColors", Enumerable.Repeat(Color.white, 6).ToArray() },
        { "RainbowNova.projectiles", 16 }, { "RainbowNova.projectileSpeed", 4f }, { "RainbowNova.burstDelay", 0.2f },
        { "RocketLauncher.rockets", 6 }, { "RocketLauncher.missileSpeed", 4f }, { "RocketLauncher.delay", 0.1f },
        { "RainingLikes.likes", 12 }, { "ProjectileShootingProjectiles.bullets", 5 }, { "MovingSRL.shootRate", 0.1f },
        { "Catpawn.fireRate", 3f }, { "Catpawn.damage", 1f }, { "Catpawn.missileSpeed", 4f },
        { "OneShotBouncer.damage", 1f }, { "OnEnemyHitTripleShot.damage", 0.25f }, { "SomethingRed.damage", 0.25f },
        { "KillCountDrop.afterKills", 50 }, { "RevengeDrop.chance", 0.25f },
        { "RevengeNova.projectiles", 12 }, { "RevengeNova.projectileSpeed", 4f }, { "RevengeNova.damage", 0.5f },
        { "RevengeRocket.damage", 2f }, { "RevengeRocket.missileSpeed", 4f },
        { "SkillControl_1.chainLength", 5 }, { "SkillControl_1.lightnings", 2 }, { "SkillControl_2.shootRate", 0.1f },
    };

    // Sets the fields of a component that ItemFields names.
    static T Fill<T>(T c) where T : Component
    {
        // GetFields() with no flags returns only public fields, so non-public fields are never
        // filled from ItemFields.
        foreach (FieldInfo f in c.GetType().GetFields())
        {
            object v;
            // The key qualified by type, "Script.field", is tried first and then the bare field
            // name. For example, OneShotBouncer.bulletPrefab gets a Projectile with an
            // AudioSource, while bulletPrefab on any other script gets a plain Projectile. Fields
            // named in neither are left as they are.
            if (!ItemFields.TryGetValue(c.GetType().Name + "." + f.Name, out v) && !ItemFields.TryGetValue(f.Name, out v)) continue;
            // Each step turns one kind of entry into a GameObject, so later checks no longer match
            // it. A Type or Type[] becomes a carrying prefab, a builder is invoked, and a string
            // is looked up in Driver.Prefabs. Numbers and the Color array pass through unchanged.
            if (v is Type) v = Carrying((Type)v);
            if (v is Type[]) v = Carrying((Type[])v);
            if (v is Func<GameObject>) v = ((Func<GameObject>)v)();
            if (v is string) v = Driver.Prefabs[(string)v];
            // A GameObject[] field gets a one-element array, so bulletPrefabs or sheepPrefabs
            // holds a single prefab; every other field takes the value as it is.
            f.SetValue(c, f.FieldType == typeof(GameObject[]) ? new[] { (GameObject)v } : v);
        }
        return c;
    }

    // A prefab carrying the scripts, drawn by a sprite and hit by physics (a hero bullet if the first is a Damageable),
    // with its own fields filled.
    static GameObject Carrying(params Type[] scripts)
    {
        // The prefab is named after the first script. It is tagged "HeroBullet" only when that
        // first script derives from Damageable, and "Untagged" otherwise. The scripts keep their
        // given order after the body's sprite, collider and rigidbody.
        GameObject go = Body(scripts[0].Name, typeof(Damageable).IsAssignableFrom(scripts[0]) ? "HeroBullet" : "Untagged", scripts.Skip(1).Prepend(scripts[0]).ToArray());
        // Fill and Carrying call each other, so the prefab fields of a new prefab's own scripts
        // are filled in turn. Engine components such as SpriteRenderer are not MonoBehaviours and
        // are skipped.
        foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>()) Fill(c);
        return go;
    }

    // A prefab whose script sits the given number of levels below its root.
    static GameObject Nested(string name, int depth, Type script)
    {
        return Driver.Asset(() =>
        {
            // The root carries nothing; go walks down one new level per pass.
            GameObject root = Make(name, null), go = root;
            // Each level is named name plus its index and has a sprite and collider. With depth 2,
            // the result is TeslaPoint > TeslaPoint0 > TeslaPoint1; with depth 1, TargetLazer >
            // TargetLazer0.
            for (int i = 0; i < depth; i++) go = Make(name + i, go.transform, typeof(SpriteRenderer), typeof(BoxCollider2D));
            // The script goes only on the deepest level, and its fields are filled there, while
            // the root is what is returned.
            Fill(go.AddComponent(script));
            return root;
        });
    }

    // A tesla point: its script two levels below the root, whose Animator's antenna event the handler passes on to it.
    static GameObject Tesla()
    {
        // Tesla itself is not wrapped in Driver.Asset; it adds to the root that Nested returns.
        GameObject root = Nested("TeslaPoint", 2, typeof(TeslaPoint));
        root.AddComponent<Animator>();
        // GetComponentInChildren reaches the TeslaPoint two levels down, so the handler on the
        // root holds the script it passes the antenna event to.
        root.AddComponent<TeslaPointAnimHandler>().teslaPoint = root.GetComponentInChildren<TeslaPoint>();
        return root;
    }

    // A drop is tossed by its Rigidbody2D, animated, and drawn by a child sprite.
    static void Drop(string path, string tag, params Type[] scripts)
    {
        // The prefab is stored under its path, which is what Items, Food and the string entries of
        // ItemFields look it up by.
        Driver.Prefabs[path] = Driver.Asset(() =>
        {
            // The object's name is the part after the last '/': "Items/Passive/PowerFood" gives
            // "PowerFood", and a path with no '/' keeps its whole text because LastIndexOf returns
            // -1.
            GameObject go = Make(path.Substring(path.LastIndexOf('/') + 1), null, new[] { typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator) }.Concat(scripts).ToArray());
            go.tag = tag;
            Child<SpriteRenderer>(go.transform, "Sprite");
            // Only the drop's own scripts are filled here; the child's SpriteRenderer is not a
            // MonoBehaviour.
            foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>()) Fill(c);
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
            // Only "BigDrone" is flagged as the big drone, and every type but "MinionBase"
            // explodes instantly.
            enemy.isBigDrone = type == "BigDrone";
            enemy.instantExplosion = type != "MinionBase";
            enemy.defaultDeathAnimation = true;
            MinionSpriteChanger sprites = Make("Sprite", go.transform, typeof(SpriteRenderer), typeof(Animator), typeof(MinionSpriteChanger)).GetComponent<MinionSpriteChanger>();
            sprites.enemyController = enemy;
            // The sprite changer and the controller share the one SpriteRenderer on the "Sprite"
            // child.
            sprites.spriteRenderer = enemy.spriteRenderer = sprites.GetComponent<SpriteRenderer>();
            // The health bar is an empty "HealthBar" child whose "Fill" child carries the Image
            // the controller holds.
            enemy.healthBar = Child<Image>(Make("HealthBar", go.transform).transform, "Fill");
            enemy.audioSource = go.GetComponent<AudioSource>();
            // Each Enemy call builds its own impact and explosion prefabs, and the rocket below
            // reuses this enemy's pair.
            enemy.impactEffect = Prefab("Impact", typeof(SpriteRenderer));
            enemy.defaultExplosionEffect = Explosion(false);
            enemy.lightningExplosion = Explosion(true);
            enemy.criticalHitText = Driver.Asset(() => { GameObject text = Make("CriticalHitText", null); Child<Text>(text.transform, "Text"); return text; });
            // The enemy rocket is an enemy bullet body; its spriteRenderer is the renderer that
            // Body put on the same object.
            EnemyRocket rocket = Body("EnemyRocket", "EnemyBullet", typeof(EnemyRocket)).GetComponent<EnemyRocket>();
            rocket.spriteRenderer = rocket.GetComponent<SpriteRenderer>();
            rocket.explosionPrefab = enemy.defaultExplosionEffect;
            rocket.impactPrefab = enemy.impactEffect;
            enemy.enemyRocketPrefab = rocket.gameObject;
            enemy.lazerSpawn = Make("LazerSpawn", go.transform).transform;
            enemy.lazerStartAnimator = Make("LazerStart", enemy.lazerSpawn, typeof(Animator)).GetComponent<Animator>();
            // Every laser part starts off: the start animator's object is hidden and all three
            // line renderers are disabled.
            enemy.lazerStartAnimator.gameObject.SetActive(false);
            enemy.lazerRenderer = Child<LineRenderer>(enemy.lazerSpawn, "Lazer");
            enemy.lazerGlowRenderer = Child<LineRenderer>(enemy.lazerSpawn, "LazerGlow");
            enemy.lazerLightRenderer = Child<LineRenderer>(enemy.lazerSpawn, "LazerLight");
            enemy.lazerRenderer.enabled = enemy.lazerGlowRenderer.enabled = enemy.lazerLightRenderer.enabled = false;
            // The speech bubble is a hidden UI container with a ContentSizeFitter, and its Text is
            // a child of it.
            enemy.speechBubbleContainer = Make("SpeechBubble", go.transform, typeof(RectTransform), typeof(ContentSizeFitter));
            enemy.speechBubbleContainer.SetActive(false);
            enemy.speechBubbleTxt = Child<Text>(enemy.speechBubbleContainer.transform, "Text");
            // Nuck's parts: the animation's events, the fireball and the laser with its energy bullets.
            sprites.gameObject.AddComponent<NuckAnimationController>().nuckController = enemy;
            enemy.fireBallPrefab = Body("FireBall", "EnemyBullet", typeof(Projectile));
            enemy.fireBallSpawn = Make("FireBallSpawn", go.transform).transform;
            NuckLazerController lazer = enemy.nuckLazerController = Make("NuckLazer", go.transform, typeof(NuckLazerController)).GetComponent<NuckLazerController>();
            // The laser starts hidden; its animation controller, energy ball and bullet container
            // are built under it.
            lazer.gameObject.SetActive(false);
            lazer.gameObject.AddComponent<NuckLazerAnimController>().nuckController = enemy;
            lazer.energyBall = Make("EnergyBall", lazer.transform, typeof(SpriteRenderer));
            lazer.bulletsContainer = Make("Bullets", lazer.transform).transform;
            // The energy bullets carry their own "NuckBullet" tag, not "EnemyBullet".
            lazer.energyBulletPrefab = Body("EnergyBullet", "NuckBullet", typeof(NuckBulletController));
            return go;
        });
    }

    // An explosion plays its frames by its Animator and ends with its particles.
    static GameObject Explosion(bool lightning)
    {
        return Driver.Asset(() =>
        {
            // The name and the lightningExplosion flag are the only differences between the two
            // explosions.
            GameObject go = Make(lightning ? "LightningExplosion" : "Explosion", null, typeof(SpriteRenderer), typeof(Animator), typeof(ParticleSystem), typeof(EnemyExplosion));
            go.GetComponent<EnemyExplosion>().lightningExplosion = lightning;
            go.GetComponent<EnemyExplosion>().spriteRenderer = go.GetComponent<SpriteRenderer>();
            return go;
        });
    }

    static void Hero()
    {
        // HeroController is added last, after the shooting, loot, health and death scripts it sits
        // next to.
        GameObject hero = Make("Hero", null, typeof(BoxCollider2D), typeof(AudioSource),
            typeof(HeroShoot), typeof(HeroLoot), typeof(HeroHealth), typeof(HeroDie), typeof(HeroController));
        hero.tag = "Player";
        HeroController heroController = hero.GetComponent<HeroController>();
        // The hero is drawn by a "Sprite" child rather than by a renderer on the root.
        heroController.spriteRenderer = Child<SpriteRenderer>(hero.transform, "Sprite");
        heroController.passiveItemPrefab = Prefab("PassiveItemSlot", typeof(Image));
        heroController.heroSpeechBubble = Driver.Asset(() =>
        {
            GameObject bubble = Make("SpeechBubble", null, typeof(RectTransform), typeof(Animator), typeof(ContentSizeFitter), typeof(HeroSpeechBubbleController));
            Child<Text>(bubble.transform, "Text");
            return bubble;
        });
        hero.GetComponent<HeroLoot>().itemPickupGoodPrefab = Pickup();

        HeroHealth health = hero.GetComponent<HeroHealth>();
        health.heartPrefab = Prefab("Heart", typeof(GrayImage));
        // The health bar's shield slot is an Image with a child "Fill" Image.
        health.shieldPrefab = Driver.Asset(() => { GameObject go = Make("Shield", null, typeof(Image)); Child<Image>(go.transform, "Fill"); return go; });
        health.graceTime = 1f;

        HeroShoot shoot = hero.GetComponent<HeroShoot>();
        GameObject bullet = Body("HeroBullet", "HeroBullet", typeof(Projectile)), rocket = Body("HeroRocket", "HeroBullet", typeof(Rocket));
        // One HeroBullet body serves as the laser, the green beam and bullet levels 0 to 3, 5 and
        // 6.
        shoot.lazerPrefab = shoot.defaultBulletLevel0 = shoot.defaultBulletLevel1 = shoot.defaultBulletLevel2 = shoot.defaultBulletLevel3 = bullet;
        shoot.defaultBulletLevel5 = shoot.defaultBulletLevel6 = shoot.beamGreenPrefab = bullet;
        // Level 4 alone shoots the rocket body, which is also the rocketPrefab.
        shoot.defaultBulletLevel4 = shoot.rocketPrefab = rocket;
        shoot.shellPrefab = Body("Shell", "Untagged", typeof(ShellController));
        shoot.lazerSpawn = Make("LazerSpawn", hero.transform).transform;

        HeroDie die = hero.GetComponent<HeroDie>();
        die.onlyHero = hero;
        // A single hidden shop is shared by all three skill buttons.
        GameObject shop = Shop("SkillShop");
        // Each button gets its own names for the shade and counter children, and the death script
        // keeps each button's Button.
        die.chainSkill = SkillButton<SkillControl_1>("Image_1", "Text_1", shop).GetComponent<Button>();
        die.movingSDLSkill = SkillButton<SkillControl_2>("skiilshady", "textnum", shop).GetComponent<Button>();
        die.shield = SkillButton<ShieldShadySet>("shady", "number", shop).GetComponent<Button>();
        // Only the shield button gets a reference to the hero.
        die.shield.GetComponent<ShieldShadySet>().hero = hero;
    }

    // The popup that shows an item's icon, name and text.
    static GameObject Pickup()
    {
        // Every call builds a fresh popup through Driver.Asset. Kids fills its unset engine-typed
        // fields, such as icon, name and text fields, with children.
        return Driver.Asset(() => Kids(Make("ItemPickup", null, typeof(RectTransform), typeof(Animator), typeof(ItemPickup)).GetComponent<ItemPickup>()).gameObject);
    }

    // A consumable skill button: its cooldown shade and counter children, its frames, the hidden shop it opens when out,
    // its popup and its item's prefabs.
    static T SkillButton<T>(string shade, string counter, GameObject shop) where T : MonoBehaviour
    {
        // The button is a UI object with an Image and a Button; T comes last, after the parts it
        // sits on.
        T skill = Make(typeof(T).Name, null, typeof(RectTransform), typeof(Image), typeof(Button), typeof(T)).GetComponent<T>();
        Child<Image>(skill.transform, shade);
        Child<Text>(skill.transform, counter);
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            // Public fields are matched by name only: btnSprite gets a one-sprite array, windows
            // gets a popup of its own, and shop gets the shared hidden shop.
            if (f.Name == "btnSprite") f.SetValue(skill, new[] { new Sprite() });
            if (f.Name == "windows") f.SetValue(skill, Pickup());
            if (f.Name == "shop") f.SetValue(skill, shop);
        }
        // Fill runs last and sets the numbers ItemFields holds for the skill: 5 and 2 for
        // SkillControl_1's chainLength and lightnings, and 0.1 for SkillControl_2's shootRate.
        return Fill(skill);
    }
}
