/*
 * Drives one enemy in a 2D shooter: it walks through a list of configured destinations, stands at
 * some of them to attack or fire a beam, shoots through a BulletSourceScript, launches missiles on
 * a timer, and takes damage from hero projectiles and contact. Awake caches components, then
 * initialize or Reset must run before Update. Update then acts as a state machine over the shared
 * fields movementCounter, isMoving, standTime and handlingLazer, with Invoke timers closing each
 * stand phase. A boss-introduction instance skips all of this and only plays the intro sequence
 * for the GameController. Die decides between a corpse, a delayed recycle, a two-phase fight for
 * the "Nuck" config or the final outro, then spawns drops and explosions.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Fenrirex.BulletML;

/// <summary>
/// Overrides Hit and Die from Healthable and passes the adjusted damage on to base.Hit, so health
/// bookkeeping stays in the base class.
/// </summary>
public class EnemyController : Healthable
{
    [Header("Config")]
    public bool isBigDrone;

    [Header("Visual")]
    public Animator enemyAnim;
    /// <summary>
    /// Wraps enemyAnim; built in Awake, so it exists before initialize or Reset use it.
    /// </summary>
    public EnemyAnimator EnemyAnimator { get; private set; }

    public SpriteRenderer spriteRenderer;
    public GameObject shadowGO;
    public GameObject impactEffect;
    public GameObject lazerPrefab;
    public GameObject defaultExplosionEffect;
    public GameObject lightningExplosion;
    public GameObject criticalHitText;

    public SpriteRenderer colourAbleSpriteRenderer;

    public bool instantExplosion;
    public bool defaultDeathAnimation;

    [Header("Lazer")]
    public Animator lazerStartAnimator;
    public Transform lazerSpawn;

    public LineRenderer lazerRenderer;
    public Color lazerColor;

    public LineRenderer lazerLightRenderer;
    public Color lazerLightColor;

    public LineRenderer lazerGlowRenderer;
    public Color lazerGlowColor;

    public SpriteRenderer lazerStartEnergy;
    public SpriteRenderer lazerStartOuter;
    public SpriteRenderer lazerStartInner;

    [Header("BigDrone")]

    public SpriteRenderer design;
    public SpriteRenderer highlights;
    public SpriteRenderer body;
    public SpriteRenderer rotor;
    public SpriteRenderer redLight;

    public GameObject enemyRocketPrefab;
    
    public string imagePrefix;
    public MinionSpriteChanger minionSpriteChanger;

    [Header("Nuck")]
    public NuckLazerController nuckLazerController;
    public GameObject fireBallPrefab;
    public Transform fireBallSpawn;


    public GameObject speechBubbleContainer;
    public Text speechBubbleTxt;

    public EnemyConfig enemyConfig;

    /// <summary>
    /// Target of the current walking leg; it is only refreshed for destinations whose standTime is
    /// 0, so during a stand it still holds the previous target.
    /// </summary>
    private Vector3 moveToPosition;
    /// <summary>
    /// Units per second passed to Vector2.MoveTowards; it keeps its last value when a destination
    /// gives no positive speed.
    /// </summary>
    private float speed;
    /// <summary>
    /// Non-zero means the current destination is a pause of that many seconds, not a walk.
    /// </summary>
    private float standTime;
    private bool IsMovingRight;

    /// <summary>
    /// Index into enemyConfig.movementDestinations; Update increments it before reading, so the
    /// first destination used after initialize is index 2 and after Reset is index 1.
    /// </summary>
    private int movementCounter = 1;

    private BulletSourceScript SourceScript { get; set; }
    private BoxCollider2D ColliderSelf { get; set; }

    public float NextDamagePerSecondByItem { get; set; }

    /// <summary>
    /// Time.time of the last contact hit, used to throttle CollidedWithHero.
    /// </summary>
    private float LastHeroCollisionDamage { get; set; }

    private Vector2 lazerEnd = new Vector2(0f, 0f);
    private Vector2 lazerStart;

    private bool handlingLazer;
    private RaycastHit2D[] hits;

    /// <summary>
    /// Beam geometry filled by handleLazer and reused by handleLazerDamage for its raycast.
    /// </summary>
    private Vector2 lazerHeading;
    private float lazerDistance;
    private Vector2 lazerDirection;

    private Vector3[] curvePath;

    private Vector2 impactOffset = new Vector2(0f, 0f);

    public bool IsBoss { get; private set; }
    public bool IsChuckFight { get; private set; }


    private bool isMoving;
    /// <summary>
    /// Countdown to the next beam damage tick; it starts at 1 second and is reset to 0.25 after
    /// each tick, so ticks after the first come every quarter second of beam time.
    /// </summary>
    private float lazerDmgPerSecond = 0.5f;
    private float lazerHitRate = 1f;
    private Color cachedLazerColor;
    
    private bool lazerSpawned;

    /// <summary>
    /// Both timers use -1 as "off"; initialize copies positive config values in.
    /// </summary>
    private float missileLaunchTime = -1f;
    private float delayStart = -1f;
    private float delayRestart = -1f;
    /// <summary>
    /// Lets StartShooting fire only once per stand phase; addMovmentCounterAfterTime re-arms it.
    /// </summary>
    private bool shootingSwitch = true;
    public bool bossIntroduction;

    /// <summary>
    /// One-shot guards so each intro step is scheduled a single time per Reset.
    /// </summary>
    private bool tauntSceneTriggered;
    private bool startWaveAfterIntroTriggered;

    public AudioSource audioSource;
    public AudioClip audioEnemyHit;
    public AudioClip audioLazerSound;
    public AudioClip audioItemDrop;

    /// <summary>
    /// Runs before initialize and Reset, so the animator wrapper and cached components are ready
    /// for them.
    /// </summary>
    void Awake()
    {
        EnemyAnimator = new EnemyAnimator(enemyAnim);

        EnemyAnimator.SetWalk();
        minionSpriteChanger = gameObject.GetComponentInChildren<MinionSpriteChanger>();
        SourceScript = GetComponent<BulletSourceScript>();
        ColliderSelf = GetComponent<BoxCollider2D>();

        // Falls back to the first child SpriteRenderer when none is assigned, because flipping,
        // sorting and text placement all use it.
        if (spriteRenderer == null)
        {
            spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
        }
    }

    /// <summary>
    /// Prepares the enemy for a new spawn. The imagePrefix parameter goes only to the sprite
    /// changer; the field of the same name is not set here.
    /// </summary>
    public void initialize(float health, string imagePrefix, bool IsBoss, bool bossIntroduction)
    {
        this.bossIntroduction = bossIntroduction;
        this.IsBoss = IsBoss;

        // Only a config named "Nuck" enables the two-phase fight handled in Die and ChuckPeeled.
        if (enemyConfig.name.Equals("Nuck"))
        {
            IsChuckFight = true;
            EnemyAnimator.isChuckFight = true;
        }

        // The bullet source stays off until StartShooting switches it on, so nothing fires during
        // the shoot delay.
        SourceScript.enabled = false;
        shootingSwitch = true;

        Init(health);

        if (minionSpriteChanger != null)
        {
            minionSpriteChanger.initialize(imagePrefix, IsBoss, enemyConfig.useColour, enemyConfig.introImageIndex);
        }
        // Timed shooting is scheduled only for enemies that do not shoot at specific destinations
        // and are not intro or dead instances; position-based shooters are started from Update
        // instead.
        if (enemyConfig.shootPattern != null && !enemyConfig.shootsAtPosition && !bossIntroduction && !IsDead)
        {
            Invoke("StartShooting", enemyConfig.shootDelay);
        }

        if (enemyConfig.hasLazer)
        {
            lazerRenderer.sortingLayerName = "Projectiles";
            lazerGlowRenderer.sortingLayerName = "Projectiles";
            lazerLightRenderer.sortingLayerName = "Projectiles";
        }

        IsDead = false;
        isMoving = false;
        
        // Timers are set only when the config value is positive; otherwise they keep their current
        // value.
        if (enemyConfig.missileEverySecond > 0f)
        {
            missileLaunchTime = enemyConfig.missileEverySecond;
        }
        if (enemyConfig.delayStart > 0f)
        {
            delayStart = enemyConfig.delayStart;
        }
        
        // Flattens the sprite's z to 0 and keeps x and y.
        spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x, spriteRenderer.transform.position.y, 0f);
        EnemyAnimator.SetWalk();
        minionSpriteChanger = gameObject.GetComponentInChildren<MinionSpriteChanger>();
        if (shadowGO)
        {
            shadowGO.SetActive(true);
        }
        SetSorting("Characters",0);
    }


    /// <summary>
    /// Puts a pooled enemy back at its first destination with full config health. Setting the
    /// counter to 0 makes the next Update step to destination 1.
    /// </summary>
    public void Reset(bool isBoss)
    {
        gameObject.transform.position = new Vector2(enemyConfig.movementDestinations[0].x, enemyConfig.movementDestinations[0].y);
        movementCounter = 0;
        CurrentHealth = enemyConfig.health;
        ColliderSelf.enabled = true;
        EnemyAnimator.SetWalk();
        if(minionSpriteChanger != null && minionSpriteChanger.walk.Length > 0)
        {
            minionSpriteChanger.setWalkAnimation();
        }
        IsDead = false;
        if (shadowGO)
        {
            shadowGO.SetActive(true);
        }
        // Detaches from whatever Die parented it to, the active background.
        transform.SetParent(null);
        if(healthBar != null)
            healthBar.transform.parent.gameObject.SetActive(true);

        // An intro instance shows its attack pose and turns its collider off, so it cannot be hit
        // while the intro plays.
        if (bossIntroduction)
        {
            if (!IsChuckFight)
            {
                minionSpriteChanger.setAttackAnimation();
            }

            gameObject.GetComponent<Collider2D>().enabled = false;
        }

        tauntSceneTriggered            = false;
        startWaveAfterIntroTriggered   = false;


        // Big drones draw on the Projectiles layer, above ordinary characters.
        if (isBigDrone)
        {
            SetSorting("Projectiles", 0);    
        }
        else
        {
            SetSorting("Characters", 0);    
        }

        IsBoss = isBoss;
    }

    /// <summary>
    /// Big drones ignore sortOrder and stack their parts in a fixed order: design 3, highlights 2,
    /// body 1, rotor and red light 0. The design renderer is used without a check, so it must be
    /// assigned on big drones.
    /// </summary>
    public void SetSorting(string layerName, int sortOrder)
    {
        if (isBigDrone)
        {
            design.sortingLayerName = layerName;
            design.sortingOrder = 3;
            if(highlights)
            {
                highlights.sortingLayerName = layerName;
                highlights.sortingOrder = 2;
            }
            if(body)
            {
                body.sortingLayerName = layerName;
                body.sortingOrder = 1;
            }
            if(rotor)
            {
                rotor.sortingLayerName = layerName;
                rotor.sortingOrder = 0;
            }
            if(redLight)
            {
                redLight.sortingLayerName = layerName;
                redLight.sortingOrder = 0;
            }
        }
        else
        {
            spriteRenderer.sortingLayerName = layerName; 
            spriteRenderer.sortingOrder = sortOrder;
        }
    }

    private void onStart()
    {

    }

    /// <summary>
    /// Called by name through Invoke as well as directly, so it checks the gates again: the enemy
    /// may have died or entered a stand phase since the call was scheduled.
    /// </summary>
    private void StartShooting()
    {
        if (shootingSwitch && !bossIntroduction && !IsDead)
        {
            if (!SourceScript.enabled)
            {
                SourceScript.enabled = true;
            }

            SourceScript.StartShooting();
        }
    }
    /// <summary>
    /// Picks the next destination. If availableMovements() returns 3, the counter runs 1, 2, 3, and
    /// at 4 it wraps to 0, or to restartAtIndex when that is positive.
    /// </summary>
    private void setMoveTo()
    {
        if(movementCounter > enemyConfig.availableMovements())
        {
            movementCounter = 0;
            if (enemyConfig.restartAtIndex > 0)
            {
                movementCounter = enemyConfig.restartAtIndex;
            }
        }
        standTime = enemyConfig.movementDestinations[movementCounter].standTime;
        // Walk targets and speed are read only for moving destinations; stand destinations change
        // nothing but standTime.
        if (standTime == 0)
        {
            moveToPosition.x = enemyConfig.movementDestinations[movementCounter].x;
            moveToPosition.y = enemyConfig.movementDestinations[movementCounter].y;
            moveToPosition.z = 0;

            // With respawnatstart, reaching index 0 teleports the enemy to that point instead of
            // walking there.
            if (movementCounter == 0 && enemyConfig.respawnatstart)
            {
                transform.position = moveToPosition;
            }
            
            // Difficulty adds 0.2 per level above 1: a destination speed of 1.0 at difficulty 3
            // gives 1.4.
            if (movementCounter > 0 && enemyConfig.movementDestinations[movementCounter].speed > 0f)
            {
                speed = enemyConfig.movementDestinations[movementCounter].speed + ((GameController.Instance.difficulty - 1) * 0.2f);
            }
        }

        // Flips the sprite whenever the flag disagrees with the side the target is on, so the flag
        // stays false while the target lies to the right and true while it lies to the left.
        if (transform.position.x < moveToPosition.x && IsMovingRight)
        {
            FlipEnemyMovement();
        }
        else if (transform.position.x > moveToPosition.x && !IsMovingRight)
        {
            FlipEnemyMovement();
        }
    }

    /// <summary>
    /// Applies one damage tick along the beam. While ShieldShadySet.isShieldShow is set the tick
    /// deals 0 instead of 1.
    /// </summary>
    private void handleLazerDamage()
    {
        float protectiveShieldDamage;
        if (ShieldShadySet.isShieldShow)
        {
            protectiveShieldDamage = 0f;
        }
        else
        {
            protectiveShieldDamage = 1f;
        }
        hits = Physics2D.RaycastAll(lazerStart, lazerDirection, lazerDistance);
        // Every hit is scanned for an ActiveShield first, so a shield anywhere on the beam absorbs
        // the tick and the hero is spared, whatever the hit order.
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null && hits[i].collider.CompareTag("ActiveShield"))
            {
                hits[i].collider.gameObject.GetComponent<ActiveShield>().Hit(protectiveShieldDamage);
                return;
            }
        }
        // With no shield in the way, each Player-tagged collider on the beam hurts the hero once.
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null && hits[i].collider.CompareTag("Player"))
            {
                HeroController.Instance.HeroHealth.Hit(protectiveShieldDamage);
            }
        }
    }

    /// <summary>
    /// Aims from the hero toward the enemy, with forward as the up vector. Zeroing x and y leaves
    /// only the rotation about the z axis for the 2D sprite.
    /// </summary>
    private void LaunchMissile()
    {
        Quaternion lookRotation = Quaternion.LookRotation(transform.position - HeroController.Instance.transform.position, Vector3.forward);
        lookRotation.x = 0f;
        lookRotation.y = 0f;

        GameObject bulletGo = enemyRocketPrefab.Spawn(transform.position, lookRotation);

        EnemyRocket rocket = bulletGo.GetComponent<EnemyRocket>();

        rocket.Init(enemyConfig.missileHealth);
        // Fixed red tint and a speed of 1 override whatever the prefab carries.
        rocket.spriteRenderer.color = Commons.getColour("red");
        rocket.MissileSpeed = 1f;
    }

    private void StartTauntSceneInGameController()
    {
        HeroController.Instance.HideSpeechBubble();
        GameController.Instance.StartTauntScene();
    }

    /// <summary>
    /// Ends the intro: the wave starts and this intro instance goes back to the pool.
    /// </summary>
    private void StartWaveAfterBossIntroduction()
    {
        GameController.Instance.StartWaveAfterBossIntroduction();
        DestroyMeAndMyChildren();
    }

    void Update()
    {
        // An intro instance only reacts to the game phase and always returns, so the movement,
        // shooting and laser logic below never runs for it.
        if (bossIntroduction)
        {
            if (GameController.Instance.CurrentGamePhase == GamePhase.PreTauntScene && !tauntSceneTriggered)
            {
                tauntSceneTriggered = true;

                if(!IsChuckFight)
                {
                    minionSpriteChanger.setBossIntroAnimation();
                }
                else
                {
                    EnemyAnimator.setIntro();
                }


                // Both branches use 3 seconds before the taunt scene starts.
                float introTime = 3f;
                if (GameController.Instance.currentLevelNumber > 1)
                {
                    introTime = 3f;
                }
                Invoke("StartTauntSceneInGameController", introTime);
                moveToPosition = new Vector3(0f, 3f, Time.deltaTime * 2f);
            }

            // After the taunt the boss moves toward (0, 3) at 2 units per second and, once,
            // schedules the wave to start 1.5 seconds later.
            if (GameController.Instance.CurrentGamePhase == GamePhase.PostTauntScene)
            {
                transform.position = Vector2.MoveTowards(transform.position, moveToPosition, Time.deltaTime * 2f);


                if (!startWaveAfterIntroTriggered)
                {
                    startWaveAfterIntroTriggered = true;

                    if(!IsChuckFight)
                    {
                        minionSpriteChanger.setWalkAnimation();
                    }
                    else
                    {
                        EnemyAnimator.SetWalk();
                    }

                    Invoke("StartWaveAfterBossIntroduction",1.5f);
                }
            }

            return;
        }

        // Enemies freeze completely while the final boss outro runs.
        if (GameController.Instance.CurrentGamePhase == GamePhase.FinalBossOutro)
        {
            return;
        }


        // Holds all behaviour until the configured start delay has counted down.
        if (delayStart > 0f)
        {
            delayStart -= Time.deltaTime;
            return;
        }

        if (CurrentHealth > 0)
        {

            // Fires one missile each time the countdown passes zero: with missileEverySecond 2 the
            // enemy launches roughly every 2 seconds.
            if (enemyConfig.missileEverySecond > 0f)
            {
                missileLaunchTime -= Time.deltaTime;
                if (missileLaunchTime < 0f)
                {
                    LaunchMissile();
                    missileLaunchTime = enemyConfig.missileEverySecond;
                }
            }

            if (handlingLazer)
            {
                lazerHitRate -= Time.deltaTime;
            }

            // While the start animator is in its "shoot" state, the beam flickers each frame with
            // random widths and small alpha changes. Setting lazerSpawned here is what lets damage
            // ticks begin.
            if (lazerRenderer && lazerRenderer.enabled)
            {
                if (lazerStartAnimator.GetCurrentAnimatorStateInfo(0).IsName("shoot"))
                {
                    lazerSpawned = true;
                    float lazerSize = UnityEngine.Random.Range(0.01f, 0.02f);
                    lazerRenderer.SetWidth(lazerSize, lazerSize);
                    lazerRenderer.SetColors(lazerColor, lazerColor);

                    float lazerGlowSize = UnityEngine.Random.Range(0.1f, 0.12f);
                    lazerGlowRenderer.SetWidth(lazerGlowSize, lazerGlowSize);
                    cachedLazerColor = new Color(lazerGlowColor.r, lazerGlowColor.g, lazerGlowColor.b, lazerGlowColor.a + UnityEngine.Random.Range(-0.015f, 0.015f));
                    lazerGlowRenderer.SetColors(cachedLazerColor, cachedLazerColor);

                    lazerLightRenderer.SetWidth(1.5f, 1.5f);
                    cachedLazerColor = new Color(lazerLightColor.r, lazerLightColor.g, lazerLightColor.b, lazerLightColor.a + UnityEngine.Random.Range(-0.015f, 0.015f));
                    lazerLightRenderer.SetColors(cachedLazerColor, cachedLazerColor);
                }
            }

            // Ticks need both the countdown and a visible beam. The countdown keeps dropping while
            // the beam charges, so the first tick can land as soon as the beam appears.
            if (lazerHitRate <= 0f && lazerSpawned)
            {
                handleLazerDamage();
                lazerHitRate = 0.25f;
            }

            // Starts the next leg. Stand destinations also start their attack animation or beam
            // and schedule addMovmentCounterAfterTime, which clears isMoving when the pause ends.
            if (!isMoving)
            {
                movementCounter++;
                setMoveTo();
                if (standTime > 0)
                {
                    if (IsChuckFight)
                    {
                        // These attack flags are read from the destination just chosen, after any
                        // wrap in setMoveTo.
                        if (enemyConfig.movementDestinations[movementCounter].kmhmh)
                        {
                            EnemyAnimator.SetAttack();
                        }

                        if(enemyConfig.movementDestinations[movementCounter].roundHouse)
                        {
                            EnemyAnimator.SetAttack2();
                        }
                    }
                    else
                    {
                        if (minionSpriteChanger != null && minionSpriteChanger.walk.Length > 0)
                        {
                            minionSpriteChanger.setAttackAnimation();
                        }
                        
                        if(enemyConfig.movementDestinations[movementCounter].hasLazerCoordinates)
                        {
                            handleLazer();
                        }
                    }
                    Invoke("addMovmentCounterAfterTime", standTime);
                }

                isMoving = true;
            }

            if (isMoving)
            {
                if (standTime == 0)
                {
                    // MoveTowards lands exactly on the target, so the equality check ends the leg
                    // on the frame of arrival.
                    transform.position = Vector2.MoveTowards(transform.position, moveToPosition, Time.deltaTime * speed);

                    if (transform.position == moveToPosition)
                    {
                        if (enemyConfig.shootsAtPosition && enemyConfig.movementDestinations[movementCounter].shoot)
                        {
                            StartShooting();
                        }
                        isMoving = false;
                    }
                }
                else if(enemyConfig.shootsAtPosition && enemyConfig.movementDestinations[movementCounter].shoot)
                {
                    StartShooting();
                    shootingSwitch = false;
                }

            }
        }
        else
        {
            // A dead enemy stops any iTween animation still running on its GameObject.
            iTween.Stop(gameObject);
        }
    }

    /// <summary>
    /// Starts a beam for the current stand destination. handlingLazer turns on the hit countdown,
    /// and lazerSpawned stays false until the start animator reaches "shoot".
    /// </summary>
    private void handleLazer()
    {
        audioSource.clip = audioLazerSound;
        audioSource.Play();

        handlingLazer = true;
        lazerSpawned = false;


        lazerStartAnimator.gameObject.SetActive(true);

        // Start sprites take the beam colour but keep their own alpha.
        lazerStartInner.color = new Color(lazerColor.r, lazerColor.g, lazerColor.b, lazerStartInner.color.a);
        lazerStartOuter.color = new Color(lazerColor.r, lazerColor.g, lazerColor.b, lazerStartOuter.color.a);
        lazerStartEnergy.color = new Color(lazerColor.r, lazerColor.g, lazerColor.b, lazerStartEnergy.color.a);

        // The start point is captured once, so the beam does not follow the enemy while it is on.
        lazerStart = lazerSpawn.position;

        lazerEnd.x = enemyConfig.movementDestinations[movementCounter].lazerToX;
        lazerEnd.y = enemyConfig.movementDestinations[movementCounter].lazerToY;

        lazerRenderer.enabled = true;
        lazerRenderer.SetPosition(0, lazerStart);
        lazerRenderer.SetPosition(1, lazerEnd);
        lazerRenderer.SetWidth(0.01f, 0.01f);

        lazerGlowRenderer.enabled = true;
        lazerGlowRenderer.SetPosition(0, lazerStart);
        lazerGlowRenderer.SetPosition(1, lazerEnd);
        lazerGlowRenderer.SetColors(lazerGlowColor, lazerGlowColor);
        // Glow and light begin at zero width; Update widens them once the beam is in its shoot
        // state.
        lazerGlowRenderer.SetWidth(0f, 0f);

        lazerLightRenderer.enabled = true;
        float distance = Vector2.Distance(lazerStart, lazerEnd);
        Vector2 startOffset = (lazerStart - lazerEnd).normalized;
        Vector2 endOffset = (lazerEnd - lazerStart).normalized;

        // The light line reaches past both ends by distance / 1.5: a beam from (0,0) to (3,0)
        // lights from (-2,0) to (5,0).
        lazerLightRenderer.SetPosition(0, lazerStart + (startOffset * (distance / 1.5f)));
        lazerLightRenderer.SetPosition(1, lazerEnd + (endOffset * (distance / 1.5f)));
        lazerLightRenderer.SetColors(lazerLightColor, lazerLightColor);
        lazerLightRenderer.SetWidth(0f, 0f);

        lazerHeading = lazerEnd - lazerStart;
        lazerDistance = lazerHeading.magnitude;
        lazerDirection = lazerHeading / lazerDistance; // This is now the normalized direction
    }

    private void onCurvedMovementComplete()
    {
        isMoving = false;
    }

    /// <summary>
    /// Closes a stand phase. It does not change the counter; clearing isMoving makes the next
    /// Update advance it. It also re-arms shooting, restores the walk animation and shuts any beam.
    /// </summary>
    private void addMovmentCounterAfterTime()
    {
        if (!IsDead)
        {
            shootingSwitch = true;
            isMoving = false;

            // For the two-phase fight, the walk animation comes back only while the collider is
            // on; Die turns the collider off while the first death plays.
            if (IsChuckFight && ColliderSelf.enabled)
            {
                EnemyAnimator.SetWalk();
            }

            if (minionSpriteChanger != null && minionSpriteChanger.walk.Length > 0)
            {
                minionSpriteChanger.setWalkAnimation();
            }

            if (handlingLazer)
            {
                audioSource.Stop();
                handlingLazer = false;
                lazerRenderer.enabled = false;
                lazerGlowRenderer.enabled = false;
                lazerLightRenderer.enabled = false;
                lazerStartAnimator.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shuts the beam visuals unconditionally, but stops the audio only if a beam was active, so
    /// other clips keep playing.
    /// </summary>
    private void MoveAfterLazerTime()
    {
        if (!IsDead)
        {
            if (handlingLazer)
            {
                audioSource.Stop();
            }
            handlingLazer = false;
            lazerRenderer.enabled = false;
            lazerGlowRenderer.enabled = false;
            lazerLightRenderer.enabled = false;
            lazerStartAnimator.gameObject.SetActive(false);
            if (minionSpriteChanger != null && minionSpriteChanger.walk.Length > 0)
            {
                minionSpriteChanger.setWalkAnimation();
            }
        }
    }

    /// <summary>
    /// Cancels every pending Invoke on this component before recycling, so stand timers, delayed
    /// shooting or ChuckPeeled cannot fire on the pooled instance after reuse.
    /// </summary>
    public void DestroyMeAndMyChildren()
    {
        CancelInvoke();
        gameObject.Recycle();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("HeroBullet"))
        {
            EnemyExplosion enemyExplosion;

            // The hero bullet's Damageable supplies the damage amount; projectiles also supply
            // their visual effect type.
            Damageable damage = other.GetComponent<Damageable>();
            EffectType effectType = EffectType.Default;

            if (damage is Projectile)
            {
                effectType = ((Projectile)damage).ProjectileEffect;
            }

            if (damage is Projectile)
            {
                // Projectiles whose EnemyParent is this enemy are ignored for damage.
                if (((Projectile)damage).EnemyParent != this)
                {
                    // Marks a Default-type projectile so Hit skips the boss double-damage rule for
                    // this hit.
                    if(((Projectile)damage).Type == ProjectileType.Default)
                    {
                        hitByDefaultProjectile = true;
                    }

                    Hit(damage.Damage, effectType, other.gameObject);
                    // Destory it if it can not penetrate
                    if (!damage.IsIndestructible || (IsBoss && ((Projectile)damage).DestroyOnBossContact))
                    {
                        other.gameObject.Recycle();
                    }
                }

                // The contact explosion is spawned even when the projectile belonged to this
                // enemy, because this check sits outside the parent test.
                if (((Projectile)damage).ExplodeOnEnemyContact)
                {
                    GameObject smallExplode = defaultExplosionEffect.Spawn(transform.position, Quaternion.identity);
                    enemyExplosion = smallExplode.GetComponent<EnemyExplosion>();

                    smallExplode.GetComponent<Animator>().SetTrigger("explode");
                }
            }
            else
            {
                Hit(damage.Damage, effectType, other.gameObject);
                // Destory it if it can not penetrate
                if (!damage.IsIndestructible)
                {
                    other.gameObject.Recycle();
                }
            }
        }
        else if (other.CompareTag("Player"))
        {
            CollidedWithHero();
        }
    }


    /// <summary>
    /// Keeps applying contact damage while the hero stays overlapped; CollidedWithHero throttles
    /// it.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            CollidedWithHero();
        }
    }

    /// <summary>
    /// Damages this enemy with the hero's contact damage at most once per
    /// DamageOnEnemyCollisionRate seconds. With a rate of 0.5 and a hit at 10.0, contact at 10.3
    /// does nothing and contact at 10.6 hits again.
    /// </summary>
    private void CollidedWithHero()
    {
        if (HeroController.Instance.DamageOnEnemyCollision > 0f && Time.time > LastHeroCollisionDamage + HeroController.Instance.DamageOnEnemyCollisionRate)
        {
            Hit(HeroController.Instance.DamageOnEnemyCollision);
            Debug.Log(HeroController.Instance.DamageOnEnemyCollision);
            LastHeroCollisionDamage = Time.time;
        }
    }

    private EffectType lastHitEffect;
    private bool hitByDefaultProjectile;

    public override void Hit(float damage, EffectType effectType)
    {
        Hit(damage, effectType, null);
    }

    /// <summary>
    /// Adjusts raw damage before handing it to the base class. A boss takes double damage unless
    /// the hit came from a Default projectile. A critical roll then adds a flat bonus: damage 1 on
    /// a boss gives 2, and a crit bonus of 0.5 makes 2.5.
    /// </summary>
    public void Hit(float damage, EffectType effectType, GameObject bullet)
    {
        if (IsBoss && !hitByDefaultProjectile)
        {
            damage *= 2;
        }
        // The flag is cleared before the death check, so it never carries over to a later hit.
        hitByDefaultProjectile = false;
        if (IsDead)
            return;

        lastHitEffect = effectType;
        audioSource.clip = audioEnemyHit;
        audioSource.Play();

        // Impact effects land up to 0.05 units left of and below the centre.
        impactOffset.x = transform.position.x - 0.05f + UnityEngine.Random.Range(0f, 0.05f);
        impactOffset.y = transform.position.y - 0.05f + UnityEngine.Random.Range(0f, 0.05f);

        //Spawn impact effect
        GameObject impact = impactEffect.Spawn(impactOffset, Quaternion.identity);
        impact.transform.SetParent(transform);
        impact.GetComponent<SpriteRenderer>().sortingLayerName = "Projectiles";

        // CriticalHitChance.Amount is compared against a roll from 0 to 100, so an Amount of 15
        // gives about a 15% chance.
        if (UnityEngine.Random.Range(0f, 100f) < HeroController.Instance.CriticalHitChance.Amount)
        {
            damage += HeroController.Instance.CriticalHitDamage.Amount;
            GameObject critText = criticalHitText.Spawn();
            critText.transform.SetParent(transform);
            critText.GetComponentInChildren<Text>().text = I18N.Instance.Get("critical");
            critText.transform.localPosition = new Vector3(0f, spriteRenderer.bounds.size.y / 2f + 0.1f);
        }

        if(minionSpriteChanger != null)
        {
            minionSpriteChanger.setHitAnimation();
        }
        
        // Passive items see the hit before base.Hit applies it; bullet is null for hits that did
        // not come from a trigger.
        HandleOnEnemyHitItems(bullet);
        base.Hit(damage, effectType);
    }

    /// <summary>
    /// Reuses the critical-hit text prefab, placed 0.1 units above the top of the sprite.
    /// </summary>
    public void ShowActionText(string text)
    {
        GameObject critText = criticalHitText.Spawn();
        critText.transform.SetParent(transform);
        critText.GetComponentInChildren<Text>().text = text;
        critText.transform.localPosition = new Vector3(0f, spriteRenderer.bounds.size.y / 2f + 0.1f);
    }

    /// <summary>
    /// Calls OnEnemyHit only on the hero's passive items that are OnEnemyHitItem.
    /// </summary>
    private void HandleOnEnemyHitItems(GameObject bullet)
    {
        for(int i = 0; i < HeroController.Instance.PassiveItems.Count; i++)
        {
            if(HeroController.Instance.PassiveItems[i] is OnEnemyHitItem)
            {
                ((OnEnemyHitItem)HeroController.Instance.PassiveItems[i]).OnEnemyHit(this, bullet);
            }
        }
    }

    /// <summary>
    /// Second phase of the two-phase fight, run 2 seconds after the first death: health refills,
    /// the collider returns and isAlienActive marks the phase.
    /// </summary>
    public void ChuckPeeled()
    {
        CurrentHealth = enemyConfig.health;
        RefreshHealthBar();
        ColliderSelf.enabled = true;
        EnemyAnimator.isAlienActive = true;
        EnemyAnimator.SetWalk();
    }

    /// <summary>
    /// Three outcomes. The first death of the two-phase fight only schedules ChuckPeeled. Its
    /// second death on level 6 at difficulty 1 hands over to the final outro without reporting a
    /// kill. Every other death runs the full sequence below.
    /// </summary>
    public override void Die(EffectType effectType)
    {
        if(IsChuckFight)
        {
            StopNuckLazer();
        }
        // This early return skips the kill report and drops, so the enemy is not counted as killed
        // in its first phase.
        if (IsChuckFight && !EnemyAnimator.isAlienActive)
        {
            EnemyAnimator.SetDie();
            ColliderSelf.enabled = false;
            Invoke("ChuckPeeled", 2f);
            return;
        }
        else if (IsChuckFight && EnemyAnimator.isAlienActive && GameController.Instance.currentLevelNumber == 6 && GameController.Instance.difficulty == 1)
        {
            EnemyAnimator.setAlienIntro();
            GameController.Instance.StartFinalBossOutro(this);

            if (healthBar != null)
                healthBar.transform.parent.gameObject.SetActive(false);

            IsDead = true;
            return;
        }

        ColliderSelf.enabled = false;

        if(IsChuckFight)
        {
            EnemyAnimator.SetDie();
        }

        // The sprite-changer death animation is used only when defaultDeathAnimation is set and
        // die frames exist; otherwise a local Animator gets the "die" trigger.
        if (minionSpriteChanger != null && minionSpriteChanger.die.Length > 0 && defaultDeathAnimation)
        {
            //Change Animator Animation and play Die animation
            EnemyAnimator.SetDie();
            minionSpriteChanger.setDieAnimation();
        }
        else if (GetComponent<Animator>() != null)
        {
            //Change Animator Animation and play Die animation
            GetComponent<Animator>().SetTrigger("die");
        }

        if (lazerRenderer)
        {
            lazerRenderer.enabled = false;
            lazerGlowRenderer.enabled = false;
            lazerLightRenderer.enabled = false;
            lazerStartAnimator.gameObject.SetActive(false);
        }
        if (handlingLazer)
        {
            audioSource.Stop();
            handlingLazer = false;
        }
        IsDead = true;

        SourceScript.enabled = false;

        bool stayOnGround = false;

        // A non-boss corpse stays only while fewer than MaxCorpses lie dead and a random roll is
        // at or below CorpseStayRate; otherwise it is recycled after 2 seconds. Bosses always
        // stay.
        if (!IsBoss && GameController.Instance.DeadEnemies.Count < GameController.Instance.MaxCorpses && UnityEngine.Random.Range(0, 1f) <= GameController.Instance.CorpseStayRate)
        {
            stayOnGround = true;
        }
        else if(!IsBoss)
        {
            Invoke("DestroyMeAndMyChildren",2f);
            stayOnGround = false;
        }
        else
        {
            stayOnGround = true;
        }


        GameController.Instance.EnemyGotKilled(this, stayOnGround);

        if (instantExplosion && shadowGO)
        {
            shadowGO.SetActive(false);
        }


        HandleEnemyDrop();

        // With 60% chance one explosion plays. Otherwise Random.Range(1, 4) gives 1 to 3
        // explosions: the first at the centre and the rest offset 0.1 to 0.2 units up and to the
        // right. Lightning explosions replace the default ones for non-default effects.
        if (instantExplosion)
        {
            if (UnityEngine.Random.Range(0f, 1f) <= 0.6f)
            {
                GameObject explosionEffect;
                if (effectType == EffectType.Default)
                    explosionEffect = defaultExplosionEffect.Spawn(transform.position, Quaternion.identity);
                else
                    explosionEffect = lightningExplosion.Spawn(transform.position, Quaternion.identity);

                explosionEffect.GetComponent<Animator>().SetTrigger("explode");
            }
            else
            {
                int explosionCount = UnityEngine.Random.Range(1, 4);
                for (int i = 0; i < explosionCount; i++)
                {
                    GameObject explosionEffect;
                    if (i == 0)
                    {
                        if (effectType == EffectType.Default)
                        {
                            explosionEffect = defaultExplosionEffect.Spawn(transform.position, Quaternion.identity);
                        }
                        else
                        {
                            explosionEffect = lightningExplosion.Spawn(transform.position, Quaternion.identity);
                        }
                    }
                    else
                    {
                        if (effectType == EffectType.Default)
                        {
                            explosionEffect = defaultExplosionEffect.Spawn(new Vector2(transform.position.x + UnityEngine.Random.Range(0.1f, 0.2f), transform.position.y + UnityEngine.Random.Range(0.1f, 0.2f)), Quaternion.identity);
                        }
                        else
                        {
                            explosionEffect = lightningExplosion.Spawn(new Vector2(transform.position.x + UnityEngine.Random.Range(0.1f, 0.2f), transform.position.y + UnityEngine.Random.Range(0.1f, 0.2f)), Quaternion.identity);
                        }
                    }

                    explosionEffect.GetComponent<Animator>().SetTrigger("explode");
                }
            }

            SetSorting("DeadEnemies", 0);
        }

        if (healthBar != null)
            healthBar.transform.parent.gameObject.SetActive(false);

        GameController.Instance.ScreenShake.StartShake(0.02f, 0.2f);

        // The corpse is parented to the active background object supplied by TileGenerator.
        transform.SetParent(TileGenerator.Instance.GetActiveBackground());
    }

    /// <summary>
    /// Explosion style follows the last hit's effect, placed 0.275 units below the centre.
    /// </summary>
    public void Explode()
    {
        if(shadowGO != null)
        {
            shadowGO.SetActive(false);
        }

        GameObject explosionEffect;
        if (lastHitEffect == EffectType.Default)
            explosionEffect = defaultExplosionEffect.Spawn(transform.position, Quaternion.identity);
        else
            explosionEffect = lightningExplosion.Spawn(transform.position, Quaternion.identity);

        explosionEffect.transform.position = new Vector2(transform.position.x, transform.position.y - 0.275f);
        explosionEffect.GetComponent<Animator>().SetTrigger("explode");
        SetSorting("DeadEnemies", 0);
    }

    #region EnemyHandling

    /// <summary>
    /// Chooses where the drop's animator is found and which GameController list receives it.
    /// </summary>
    private enum DropType
    {
        Refill, Item, Card
    }

    /// <summary>
    /// Launches the config's drop objects themselves; nothing is spawned, so each listed GameObject
    /// is moved here. Refills named "HalfHeart(Clone)" are skipped. Items are skipped when
    /// StartGameBuyProps.isFright is set and the name is "ShotModifier1(Clone)", or when the name
    /// matches any of the six GameController food names. Cards always drop.
    /// </summary>
    private void HandleEnemyDrop()
    {
        GameObject itemDrop;

        for (int i = 0; i < enemyConfig.RefillsToDrop.Count; i++)
        {
            itemDrop = enemyConfig.RefillsToDrop[i];

            if(enemyConfig.RefillsToDrop[i].name == "HalfHeart(Clone)")
                continue;

            itemDrop.transform.position = transform.position;
            itemDrop.transform.rotation = Quaternion.identity;

            DropItem(itemDrop, DropType.Refill);
        }

        for (int i = 0; i < enemyConfig.ItemsToDrop.Count; i++)
        {
            itemDrop = enemyConfig.ItemsToDrop[i];

            if (StartGameBuyProps.isFright && enemyConfig.ItemsToDrop[i].name == "ShotModifier1(Clone)")
                continue;

            if (GameController.foodName == enemyConfig.ItemsToDrop[i].name || GameController.foodName_1 == enemyConfig.ItemsToDrop[i].name)
                continue;

            if (GameController.foodName_2 == enemyConfig.ItemsToDrop[i].name || GameController.foodName_3 == enemyConfig.ItemsToDrop[i].name)
                continue;

            if (GameController.foodName_4 == enemyConfig.ItemsToDrop[i].name || GameController.foodName_5 == enemyConfig.ItemsToDrop[i].name)
                continue;

            DropItem(itemDrop, DropType.Item);
        }

        for (int i = 0; i < enemyConfig.CardsToDrop.Count; i++)
        {
            itemDrop = enemyConfig.CardsToDrop[i];

            DropItem(itemDrop, DropType.Card);
        }
    }

    private void DropItem(GameObject item, EnemyController.DropType dropType)
    {
        audioSource.clip = audioItemDrop;
        audioSource.Play();

        item.transform.position = transform.position;
        var itemRigidbody = item.GetComponent<Rigidbody2D>();
        Animator itemAnim = null;

        if (dropType == DropType.Card)
        {
            itemAnim = item.GetComponent<CardController>().cardAnim;
        }
        else {
            itemAnim = item.GetComponent<Animator>();
        }

        // Turns off the animation and makes the body dynamic so it falls under physics;
        // StopItemFalling undoes both.
        itemAnim.enabled = false;
        itemRigidbody.isKinematic = false;
        float x;

        // Pushes drops toward the middle of the screen. An enemy in the left third throws them
        // right by 0.1 to 1.2, one in the right third throws them left, and one in the middle uses
        // ±0.7.
        if (transform.position.x < -GameController.MaximumScreen.x / 3f)
        {
            x = UnityEngine.Random.Range(0.1f, 1.2f);
        }
        else if (transform.position.x > GameController.MaximumScreen.x / 3f)
        {
            x = UnityEngine.Random.Range(-1.2f, -0.1f);
        }
        else
        {
            x = UnityEngine.Random.Range(-0.7f, 0.7f);
        }

        float y;

        // Enemies in the upper half throw drops up more gently (3 to 3.5) than enemies below (4 to
        // 4.5).
        if (transform.position.y > 0f)
        {
            y = UnityEngine.Random.Range(3, 3.5f);
        }
        else
        {
            y = UnityEngine.Random.Range(4, 4.5f);
        }
        
        itemRigidbody.velocity = new Vector2(x, y);
        StartCoroutine(StopItemFalling(itemRigidbody, itemAnim, dropType));
    }

    /// <summary>
    /// After 0.8 seconds of flight, freezes the drop, restores its animation, parents it to the
    /// active container and registers it by type. A drop destroyed in the meantime compares equal
    /// to null and is skipped.
    /// </summary>
    private IEnumerator StopItemFalling(Rigidbody2D itemRigidbody, Animator itemAnim, EnemyController.DropType dropType)
    {
        yield return new WaitForSeconds(0.8f);

        if (itemRigidbody != null)
        {
            itemRigidbody.isKinematic = true;
            itemAnim.enabled = true;
            itemRigidbody.transform.SetParent(TileGenerator.Instance.GetActiveContainer());

            switch (dropType)
            {
                case DropType.Refill:
                    GameController.Instance.DroppedRefills.Add(itemRigidbody.gameObject);
                    break;
                case DropType.Item:
                    GameController.Instance.DroppedItems.Add(itemRigidbody.gameObject);
                    break;
                case DropType.Card:
                    GameController.Instance.DroppedCards.Add(itemRigidbody.gameObject);
                    break;
            }
        }
    }
    #endregion EnemyHandling
    #region Movement

    /// <summary>
    /// Mirrors the sprite horizontally by negating its x scale, and toggles the facing flag that
    /// setMoveTo checks.
    /// </summary>
    private void FlipEnemyMovement()
    {
        spriteRenderer.transform.localScale = new Vector3(spriteRenderer.transform.localScale.x * -1f, spriteRenderer.transform.localScale.y);
        IsMovingRight = !IsMovingRight;
    }
    #endregion Movement
    #region Helpers

    /// <summary>
    /// Lists items before refills, one per line: an item "Coin" and a refill "Heart" give
    /// "uniqueItem: Coin\nrefillItem: Heart\n".
    /// </summary>
    public string ListItemsThatMinionDrops()
    {
        string prefix = "uniqueItem: ";
        string result = string.Empty;
        for (int i = 0; i < enemyConfig.ItemsToDrop.Count; i++)
        {
            result = result + prefix + enemyConfig.ItemsToDrop[i].name + "\n";
        }
        prefix = "refillItem: ";
        for (int i = 0; i < enemyConfig.RefillsToDrop.Count; i++)
        {
            result = result + prefix + enemyConfig.RefillsToDrop[i].name + "\n";
        }
        return result;
    }
    #endregion

    #region Nuck
    public void StartNuckLazer()
    {
        audioSource.clip = audioLazerSound;
        audioSource.Play();

        nuckLazerController.gameObject.SetActive(true);
        nuckLazerController.Activate();
    }
    public void ShowNuckLazer()
    {
        nuckLazerController.SpawnLazer();
    }

    /// <summary>
    /// Guards against a missing controller because Die calls this for every enemy in the two-phase
    /// fight. The audio source is stopped whatever clip it is playing.
    /// </summary>
    public void StopNuckLazer()
    {
        if (nuckLazerController != null)
        {
            audioSource.Stop();
            nuckLazerController.Deactivate();
            nuckLazerController.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Aims like LaunchMissile but from fireBallSpawn, and overrides the prefab with damage 0.5 and
    /// move speed (0, 3).
    /// </summary>
    public void ShootFireBall()
    {
        Quaternion lookRotation = Quaternion.LookRotation(fireBallSpawn.position - HeroController.Instance.transform.position, Vector3.forward);
        lookRotation.x = 0f;
        lookRotation.y = 0f;

        GameObject bulletGo = fireBallPrefab.Spawn(fireBallSpawn.position, lookRotation);

        Projectile fireBall = bulletGo.GetComponent<Projectile>();
        fireBall.Damage = 0.5f;
        fireBall.MoveSpeed = new Vector2(0f, 3f);
    }
    #endregion

    public void ShowSpeechBubble(string text)
    {
        StartCoroutine(DoShowSpeechBubble(text));
    }

    /// <summary>
    /// Works only while the bubble is hidden, so a call while it is showing leaves its text
    /// unchanged. Waiting until the end of the frame lets the ContentSizeFitter size the bubble to
    /// the text first. A width over 200 is then capped at 200 with horizontal fitting turned off,
    /// and narrower text keeps preferred-size fitting.
    /// </summary>
    private IEnumerator DoShowSpeechBubble(string text)
    {
        var speechBubbleRect = speechBubbleContainer.GetComponent<RectTransform>();
        
        if (!speechBubbleContainer.activeSelf)
        {
            speechBubbleContainer.SetActive(true);
            speechBubbleTxt.text = text;

            yield return new WaitForEndOfFrame();

            var sizeFitter = speechBubbleRect.GetComponent<ContentSizeFitter>();

            if (speechBubbleRect.sizeDelta.x > 200f)
            {
                sizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                speechBubbleRect.sizeDelta = new Vector2(200f, speechBubbleRect.sizeDelta.y);
            }
            else
            {
                sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }            
        }        
    }

    /// <summary>
    /// Hiding the bubble is what allows the next ShowSpeechBubble call to take effect.
    /// </summary>
    public void HideSpeechBubble()
    {
        speechBubbleContainer.SetActive(false);
    }
}
