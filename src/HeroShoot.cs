/*
 * Drives the hero's automatic fire. Start sets the first level and launches HandleShoot, an
 * endless coroutine that fires a volley whenever the game is in the Playing phase, the hero lives,
 * IsDefaultShooting is set and the static shoot flag is Start, then waits ShootRate seconds.
 * IncreaseShootLevel turns a level into a bullet prefab, a BulletCount and a spread or parallel
 * layout. HandleShootInternal lays out the volley from those values, and GetProjectile spawns and
 * configures each bullet. Each volley also throws out shell casings that are frozen 0.7 s later.
 */
using UnityEngine;
using System.Collections;

public class HeroShoot : MonoBehaviour {

	
    [Header("Shooting")]
    public Transform lazerSpawn;
    public GameObject lazerPrefab;
    public GameObject shellPrefab;
    public int test_shootLevel;
    /// <summary>
    /// Set to 0.4 in Start. It is used as the step in x-velocity between neighbouring spread
    /// bullets, not as degrees.
    /// </summary>
    public float DefaultLazerAngle { get; set; }
    public Vector3 DefaultLazerMovement = new Vector3(0, 10);
    public bool IsSpreadShot { get; set; }
    public float NextShoot { get; private set; }
    public BaseStat ShootRate { get; set; }
    public int BulletCount { get; set; }

    public bool IsDefaultShooting { get; set; }
    /// <summary>
    /// Setting this directly changes which branch HandleShoot takes, but not the prefab,
    /// BulletCount or spread, which only IncreaseShootLevel sets.
    /// </summary>
    public int ShootLevel { get; set; }

    /// <summary>
    /// Static, so one flag gates firing for every HeroShoot. HandleShoot fires only while it is
    /// Start.
    /// </summary>
    public static GameShooting shoot { get; set; }

    [Header("Muzzle")]
    public Animator muzzleAnim;
    public SpriteRenderer muzzleSprite;

    [Header("Bullets")]
    public GameObject defaultBulletLevel0;
    public GameObject defaultBulletLevel1;
    public GameObject defaultBulletLevel2;
    public GameObject defaultBulletLevel3;
    public GameObject defaultBulletLevel4;
    public GameObject defaultBulletLevel5;
    public GameObject defaultBulletLevel6;
    public GameObject beamGreenPrefab;
    public GameObject rocketPrefab;

    //Audio
    public AudioSource audioSource;
    public AudioClip audioShoot;
    /// <summary>
    /// Alternation state for the launch points of levels 3 and 4; both levels share it.
    /// </summary>
    private int shootIndex = 0;
    private float position;

    public bool IsBulletIndestructible { get; set; }

    private void Start()
    {
        DefaultLazerAngle = 0.4f;
        muzzleAnim.SetBool("shoot", false);
        StartCoroutine("HandleShoot");
        // One below test_shootLevel because IncreaseShootLevel adds one before configuring. For
        // example, test_shootLevel 2 yields three spread bullets of defaultBulletLevel2.
        ShootLevel = test_shootLevel - 1;
        IncreaseShootLevel();
        shoot = GameShooting.Start;
    }

    private GameObject GetProjectile(Vector3 position, Vector3 movement)
    {
        return GetProjectile(position, movement, lazerPrefab, HeroController.Instance.Damage.Amount);
    }

    /// <summary>
    /// Spawns prefab, resets its Projectile, and sets speed, damage, the indestructible flag and
    /// the Default type. The prefab must carry a Projectile component.
    /// </summary>
    private GameObject GetProjectile(Vector3 position, Vector3 movement, GameObject prefab, float damage)
    {
        GameObject projectileGO = prefab.Spawn(position, Quaternion.identity);
        Projectile projectile = projectileGO.GetComponent<Projectile>();
        projectile.Reset();
        projectile.MoveSpeed = movement;
        projectile.Damage = damage;
        projectile.IsIndestructible = IsBulletIndestructible;
        projectile.EnemyParent = null;
        projectile.Type = ProjectileType.Default;

        //Rotate lazer
        if (movement.x != 0)
        {
            //The angle between the two points in radian
            float AngleRad = Mathf.Atan2(movement.y, movement.x);
            //Convert radians back into degree
            float AngleDegree = (AngleRad * 180) / Mathf.PI;
            // Turns the sprite along its velocity: atan2 gives the heading, and 90° is taken off
            // because an unrotated bullet faces up. For (-0.4, 10) the heading is about 92.3°, so
            // z ≈ 2.3°, a slight tilt to the left. With x = 0 the result would be 0, so straight
            // shots skip this.
            projectileGO.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, AngleDegree - 90));
        }

        // Adds a random tilt of up to ±1° to every shot, straight ones included, on top of the
        // current rotation.
        projectileGO.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, projectileGO.transform.rotation.eulerAngles.z + Random.Range(-1f, 1f)));


        return projectileGO;
    }

    /// <summary>
    /// After 0.7 s of free flight the shell becomes kinematic, so gravity stops acting on it, and
    /// it is parented to the container TileGenerator reports as active.
    /// </summary>
    IEnumerator StopShellFalling(Rigidbody2D shellRigidbody)
    {
        yield return new WaitForSeconds(0.7f);
        shellRigidbody.isKinematic = true;
        shellRigidbody.velocity = Vector2.zero;
        shellRigidbody.angularVelocity = 0;
        shellRigidbody.transform.SetParent(TileGenerator.Instance.GetActiveContainer());
    }

    /// <summary>
    /// Fires one volley from BulletCount, IsSpreadShot and lazerPrefab. middleOffset only raises
    /// the centre bullet of an odd spread.
    /// </summary>
    private void HandleShootInternal(float middleOffset)
    {
        audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        audioSource.PlayOneShot(audioShoot);
        muzzleAnim.SetBool("shoot", true);
        ProduceShells(BulletCount);

        if (BulletCount == 1)
        {
            GetProjectile(lazerSpawn.position, DefaultLazerMovement);
        }
        else
        {

            //Calc Offset for lazer spawn
            float lazerSize = lazerPrefab.GetComponent<Renderer>().bounds.size.x / 2;

            // Spread Shot - Every Projectile shoots into a single direction
            if (IsSpreadShot)
            {
                // Odd spread: x-speeds step from -floor(n/2)·step to +floor(n/2)·step. With 3
                // bullets and step 0.4 they are -0.4, 0 and 0.4, and the middle one (i = 1) starts
                // middleOffset higher.
                if (BulletCount % 2 != 0)
                {
                    float currentAngle = (Mathf.Floor((float)BulletCount / 2)) * (-1 * DefaultLazerAngle);
                    for (int i = 0; i < BulletCount; i++)
                    {
                        if (i == Mathf.Floor((float)BulletCount / 2))
                        {
                            GetProjectile(new Vector2(lazerSpawn.position.x, lazerSpawn.position.y + middleOffset), new Vector3(currentAngle, DefaultLazerMovement.y));
                        }
                        else
                        {
                            GetProjectile(lazerSpawn.position, new Vector3(currentAngle, DefaultLazerMovement.y));
                        }


                        currentAngle += DefaultLazerAngle;
                    }
                }
                else
                {

                    // An even spread has no centre bullet. The left half counts up from
                    // -(n/2)·step and the right half counts down from +(n/2)·step, so 4 bullets
                    // get -0.8, -0.4, 0.8 and 0.4.
                    float currentAngle = (BulletCount / 2) * (-1 * DefaultLazerAngle);
                    for (int i = 0; i < (BulletCount / 2); i++)
                    {
                        GetProjectile(lazerSpawn.position, new Vector3(currentAngle, DefaultLazerMovement.y));
                        currentAngle += DefaultLazerAngle;
                    }

                    currentAngle = (BulletCount / 2) * (DefaultLazerAngle);
                    for (int i = 0; i < (BulletCount / 2); i++)
                    {
                        GetProjectile(lazerSpawn.position, new Vector3(currentAngle, DefaultLazerMovement.y));
                        currentAngle -= DefaultLazerAngle;
                    }
                }
            }
            // Each shoot is straight up, but with an offset to the middle
            else
            {
                // Parallel even layout: mirrored pairs, each pair one bullet width (2 × lazerSize)
                // further out plus 0.05. With 2 bullets of half-width w the centres are at ±(w +
                // 0.025), which leaves a 0.05 gap between their inner edges.
                if (BulletCount % 2 == 0)
                {
                    float multiplier = 1f;
                    float counter = 0.5f;
                    for (int i = 1; i <= BulletCount / 2; i++)
                    {
                        GetProjectile(new Vector3((lazerSize * multiplier + counter * 0.05f) * -1 + lazerSpawn.position.x, lazerSpawn.position.y), DefaultLazerMovement);
                        multiplier += 2;
                        counter += 1;
                    }

                    multiplier = 1f;
                    counter = 0.5f;
                    for (int i = 1; i <= BulletCount / 2; i++)
                    {
                        GetProjectile(new Vector3((lazerSize * multiplier + counter * 0.05f) + lazerSpawn.position.x, lazerSpawn.position.y), DefaultLazerMovement);
                        multiplier += 2;
                        counter += 1;
                    }
                }
                else
                {
                    // Parallel odd layout: one centre bullet, then mirrored ones at ±(2w + 0.05)·k
                    // for k = 1, 2, …, which keeps a 0.05 gap between neighbours.
                    GetProjectile(lazerSpawn.position, DefaultLazerMovement);

                    int multiplier = 2;
                    for (int i = 1; i <= Mathf.FloorToInt((float)BulletCount / 2); i++)
                    {
                        GetProjectile(new Vector3((lazerSize * multiplier + i * 0.05f) * -1 + lazerSpawn.position.x, lazerSpawn.position.y), DefaultLazerMovement);
                        multiplier += 2;
                    }

                    multiplier = 2;
                    for (int i = 1; i <= Mathf.FloorToInt((float)BulletCount / 2); i++)
                    {
                        GetProjectile(new Vector3((lazerSize * multiplier + i * 0.05f) + lazerSpawn.position.x, lazerSpawn.position.y), DefaultLazerMovement);
                        multiplier += 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The gate is checked again on every pass, and the wait happens whether or not anything fired.
    /// A new rate therefore applies only after the current wait ends.
    /// </summary>
    public IEnumerator HandleShoot()
    {

        float rotation = 0;
        while (true)
        {

            if (GameController.Instance.CurrentGamePhase == GamePhase.Playing && !HeroController.Instance.HeroHealth.IsDead && IsDefaultShooting && shoot == GameShooting.Start)
            {
                audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                audioSource.PlayOneShot(audioShoot);
                muzzleAnim.SetBool("shoot", true);

                switch (ShootLevel)
                {
                    // Level 1 skips HandleShootInternal and fires the two side-by-side bullets of
                    // DoubeShot.
                    case 1:
                        ProduceShells(BulletCount);
                        StartCoroutine(DoubeShot());
                        break;
                    // Level 3 fires the three-bullet spread with its centre raised 0.1, plus one
                    // rocket per pass. The rocket alternates between 0.1 left of the hero tilted
                    // 10° and 0.1 right tilted -10°, and is aimed at a fixed point at y 3 within
                    // 0.3 of the hero's x.
                    case 3:
                        HandleShootInternal(0.1f);
                        if (shootIndex == 0)
                        {
                            position = -0.1f;
                            rotation = 10;
                            shootIndex = 1;
                        }
                        else if (shootIndex == 1)
                        {
                            position = 0.1f;
                            rotation = -10;
                            shootIndex = 0;
                        }
                        GameObject rocketGO = rocketPrefab.Spawn(new Vector2(HeroController.Instance.transform.position.x + position, HeroController.Instance.transform.position.y), Quaternion.Euler(0f, 0f, rotation));
                        Rocket rocket = rocketGO.GetComponent<Rocket>();
                        rocket.Target = null;
                        rocket.HasFixedTarget = true;
                        rocket.FixedTarget = new Vector2(HeroController.Instance.transform.position.x + Random.Range(-0.3f, 0.3f), 3);
                        rocket.Damage = HeroController.Instance.Damage.Amount;
                        rocket.MissileSpeed = 4.0f;
                        rocket.Init();
                        rocket.turn = 0.000000001f; // fly straight forward
                        break;
                    // Level 4 cycles the launch point through 0.1 left, centre and 0.1 right of
                    // the hero, and configures a Rocket on the level's bullet prefab, so
                    // defaultBulletLevel4 must carry one. rotation keeps whatever the last level-3
                    // pass left, or 0.
                    case 4:
                        if (shootIndex == 0)
                        {
                            position = -0.1f;
                            shootIndex = 1;
                        }
                        else if (shootIndex == 1)
                        {
                            position = 0;
                            shootIndex = 2;
                        }
                        else
                        {
                            position = 0.1f;
                            shootIndex = 0;
                        }
                        GameObject rocketGO1 = lazerPrefab.Spawn(new Vector2(HeroController.Instance.transform.position.x + position, HeroController.Instance.transform.position.y), Quaternion.Euler(0f, 0f, rotation));
                        Rocket rocket1 = rocketGO1.GetComponent<Rocket>();
                        rocket1.Target = null;
                        rocket1.HasFixedTarget = true;
                        rocket1.FixedTarget = new Vector2(HeroController.Instance.transform.position.x + Random.Range(-0.3f, 0.3f), 3);
                        rocket1.Damage = HeroController.Instance.Damage.Amount;
                        rocket1.MissileSpeed = 4.0f;
                        rocket1.Init();
                        rocket1.turn = 100;
                        break;
                    default:
                        HandleShootInternal(0);
                        break;
                }
            }

            yield return new WaitForSeconds(GetShootRate());
        }
    }

    /// <summary>
    /// Fires two bullets 0.05 either side of the spawn point, and the first side is picked at
    /// random. The wait of 0.5–1 ms is shorter than a frame, so the second bullet follows on a
    /// later frame.
    /// </summary>
    IEnumerator DoubeShot()
    {
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            GetProjectile(new Vector2(lazerSpawn.position.x - 0.05f, lazerSpawn.position.y), DefaultLazerMovement);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0005f, 0.001f));
            GetProjectile(new Vector2(lazerSpawn.position.x + 0.05f, lazerSpawn.position.y), DefaultLazerMovement);
        }
        else
        {
            GetProjectile(new Vector2(lazerSpawn.position.x + 0.05f, lazerSpawn.position.y), DefaultLazerMovement);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.0005f, 0.001f));
            GetProjectile(new Vector2(lazerSpawn.position.x - 0.05f, lazerSpawn.position.y), DefaultLazerMovement);
        }

    }

    private IEnumerator BurstShoot(int count, float inaccurance)
    {
        yield return BurstShoot(count, inaccurance, lazerPrefab, HeroController.Instance.Damage.Amount, DefaultLazerMovement.y);
    }

    /// <summary>
    /// Fires count bullets, one per frame. Each has a random x-speed within ±inaccurance and the
    /// given forward speed.
    /// </summary>
    private IEnumerator BurstShoot(int count, float inaccurance, GameObject prefab, float damage, float movement)
    {
        for (int i = 0; i < count; i++)
        {
            GetProjectile(lazerSpawn.position, new Vector2(UnityEngine.Random.Range(-inaccurance, inaccurance), movement), prefab, damage);
            yield return null;
        }
    }

    /// <summary>
    /// Every branch returns ShootRate.Amount, so the level never changes the firing interval.
    /// </summary>
    private float GetShootRate()
    {
        switch (ShootLevel)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                return ShootRate.Amount;
            default:
                return ShootRate.Amount;
        }
    }

    /// <summary>
    /// Throws out one shell per bullet of the volley. Each shell is unparented, drawn on the Tiles
    /// layer and thrown up and to the right (x 0.5–1, y 3.2–3.5) with up to 1000°/s of spin either
    /// way, then frozen by StopShellFalling.
    /// </summary>
    private void ProduceShells(int count)
    {
        for (var i = 0; i < BulletCount; i ++)
        {
            GameObject shell = shellPrefab.Spawn(lazerSpawn.position, Quaternion.identity);
            shell.transform.SetParent(null);
            shell.GetComponent<Renderer>().sortingLayerName = "Tiles";
            Rigidbody2D shellRigidbody = shell.GetComponent<Rigidbody2D>();
            shellRigidbody.isKinematic = false;
            Vector2 dir = new Vector2(UnityEngine.Random.Range(0.5f, 1), UnityEngine.Random.Range(3.2f, 3.5f));
            shellRigidbody.velocity = dir;
            shellRigidbody.angularVelocity = UnityEngine.Random.Range(-1000, 1000);
            StartCoroutine(StopShellFalling(shellRigidbody));
        }

    }

    /// <summary>
    /// Raises the level by one and sets that level's prefab, count and layout, which are read on
    /// the next volley. Levels 2 and 3 differ only in prefab. Above 6 or below 0 it keeps
    /// defaultBulletLevel0 with five spread bullets.
    /// </summary>
    public void IncreaseShootLevel()
    {
        ShootLevel++;
        Debug.Log("heroShootLevel is now: " + ShootLevel);
        // Reset first so that the default case keeps the level-0 bullet.
        lazerPrefab = defaultBulletLevel0;
        switch (ShootLevel)
        {
            case 0:
                lazerPrefab = defaultBulletLevel0;
                IsSpreadShot = false;
                BulletCount = 1;
                break;
            case 1:
                lazerPrefab = defaultBulletLevel1;
                IsSpreadShot = false;
                BulletCount = 2;
                break;
            case 2:
                IsSpreadShot = true;
                BulletCount = 3;
                lazerPrefab = defaultBulletLevel2;
                break;
            case 3:
                IsSpreadShot = true;
                BulletCount = 3;
                lazerPrefab = defaultBulletLevel3;
                break;
            case 4:
                IsSpreadShot = true;
                BulletCount = 7;
                lazerPrefab = defaultBulletLevel4;
                break;
            case 5:
                IsSpreadShot = true;
                BulletCount = 9;
                lazerPrefab = defaultBulletLevel5;
                break;
            case 6:
                IsSpreadShot = true;
                BulletCount = 11;
                lazerPrefab = defaultBulletLevel6;
                break;
            default:
                IsSpreadShot = true;
                BulletCount = 5;
                break;
        }
    }
}
