/*
 * Drives a helper clone that mirrors the hero's sprite, keeps a slot beside the hero and shoots on
 * its own timer. Init must be called once HeroController.Instance exists; it caches the hero and
 * starts the HandleShoot coroutine, which runs for as long as the component does. Update copies
 * the hero's look each frame and FixedUpdate eases the clone toward its slot. Each shot cycle
 * reads bullet count, spread and rate from the hero's HeroShoot, so upgrades apply on the next
 * cycle.
 */
using System.Collections;
using UnityEngine;

public class HeroCloneController : MonoBehaviour
{
    [Header("Links")]
    public SpriteRenderer spriteRenderer;
    public Transform lazerSpawn;
    private HeroController heroController;
    /// <summary>
    /// Chooses the slot: odd indices sit left of the hero and even ones right, and the distance
    /// grows every two indices.
    /// </summary>
    public int CloneIndex { get; set; }

    public float NextShoot { get; private set; }

    public void Init()
    {
        heroController = HeroController.Instance;
        StartCoroutine(HandleShoot());
    }

    void FixedUpdate()
    {
        HandleMovement();
    }

    void Update()
    {
        // Copying scale and sprite every frame keeps the clone on the hero's current animation
        // frame and size.
        spriteRenderer.transform.localScale = heroController.spriteRenderer.transform.localScale;
        spriteRenderer.sprite = heroController.spriteRenderer.sprite;
    }
  
    private void HandleMovement()
    {
        float cloneMoveDirection = 1f;
        float distance = 0.1f;

        if (CloneIndex % 2 == 1)
        {
            cloneMoveDirection = cloneMoveDirection * -1f;
        }

        float cloneDistance = distance * (Mathf.CeilToInt(CloneIndex / 2f));

        // With hero half-width H and clone half-width C, index 1 targets H+0.1+C to the left and
        // index 3 targets H+0.2+3C, so clones 1 and 3 sit one clone width plus 0.1 apart. Index 0
        // gets ceil 0 and multiplier 1, landing at H+C on the right.
        float multiplier = 1f;
        if (CloneIndex == 1 || CloneIndex == 2)
        {
            multiplier = 0f;
        }
        float cloneWidth = spriteRenderer.bounds.size.x / 2 * (Mathf.CeilToInt(CloneIndex / 2f) + multiplier);

        float totalDistance = heroController.spriteRenderer.bounds.size.x / 2 + cloneDistance + cloneWidth;

        totalDistance = totalDistance * cloneMoveDirection;

        // The target is 0.2 below the hero. The step is the hero's move speed times
        // Time.deltaTime, which inside FixedUpdate is the fixed step, so clones glide rather than
        // snap.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(heroController.gameObject.transform.position.x + totalDistance, heroController.gameObject.transform.position.y - 0.2f), heroController.MoveSpeed.Amount * Time.deltaTime);
    }

    private GameObject GetProjectile(Vector3 position, Vector3 movement)
    {
        var projectileGO = heroController.HeroShoot.lazerPrefab.Spawn(position, Quaternion.identity);
        var projectile = projectileGO.GetComponent<Projectile>();
        projectile.Reset();
        projectile.MoveSpeed = movement;
        projectile.Damage = heroController.Damage.Amount;
        projectile.IsIndestructible = heroController.HeroShoot.IsBulletIndestructible;
        projectile.Type = ProjectileType.Default;
        // Only angled shots are rotated. Atan2 gives the heading from +x, and subtracting 90 turns
        // the sprite's up axis onto it: movement (1,1) gives 45 and a rotation of -45. Straight
        // shots keep the identity rotation.
        if (movement.x != 0)
        {
            float angle = Mathf.Atan2(movement.y, movement.x) * Mathf.Rad2Deg;
            projectileGO.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle - 90));
        }
        return projectileGO;
    }

    /// <summary>
    /// After 0.7 s the shell stops simulating physics and is reparented under the container
    /// TileGenerator returns.
    /// </summary>
    private IEnumerator StopShellFalling(Rigidbody2D shellRigidbody)
    {
        yield return new WaitForSeconds(0.7f);
        shellRigidbody.isKinematic = true;
        shellRigidbody.velocity = Vector2.zero;
        shellRigidbody.angularVelocity = 0;
        shellRigidbody.transform.SetParent(TileGenerator.Instance.GetActiveContainer());
    }
    private IEnumerator HandleShoot()
    {
        // Each pass fires only while the left mouse button is held or any touch exists, then waits
        // ShootRate.Amount seconds in either case.
        while (true)
        {
            if (Input.GetMouseButton(0) || Input.touchCount > 0)
            {
                for (int i = 0; i < heroController.HeroShoot.BulletCount; i++)
                {
                    // One shell per bullet, each thrown up and to the right with random speed and
                    // spin.
                    var newShell = heroController.HeroShoot.shellPrefab.Spawn(lazerSpawn.position, Quaternion.identity);
                    newShell.GetComponent<Rigidbody2D>().isKinematic = false;
                    var force = new Vector2(Random.Range(0.5f, 1f), Random.Range(3.2f, 3.5f));
                    var shellRigidbody = newShell.GetComponent<Rigidbody2D>();
                    shellRigidbody.velocity = force;
                    shellRigidbody.angularVelocity = Random.Range(-1000f, 1000f);

                    StartCoroutine(StopShellFalling(shellRigidbody));
                }

                // A count of zero ejects no shells and reaches only even branches whose loops run
                // zero times, so nothing is fired.
                if (heroController.HeroShoot.BulletCount == 1)
                {
                    GetProjectile(lazerSpawn.position, heroController.HeroShoot.DefaultLazerMovement);
                }
                else
                {
                    // This is half the width of the projectile prefab's renderer, and it spaces
                    // parallel shots so their edges sit 0.05 apart.
                    float halfWidth = heroController.HeroShoot.lazerPrefab.GetComponent<Renderer>().bounds.size.x / 2;
                    if (heroController.HeroShoot.IsSpreadShot)
                    {
                        if (heroController.HeroShoot.BulletCount % 2 != 0)
                        {
                            // Spread shots use DefaultLazerAngle as a sideways speed on x while y
                            // stays fixed. Odd counts fan evenly around a center shot: count 3
                            // with angle 1 gives x of -1, 0 and 1.
                            float startAngle = Mathf.Floor(heroController.HeroShoot.BulletCount / 2f) * (-1f * heroController.HeroShoot.DefaultLazerAngle);
                            for (int j = 0; j < heroController.HeroShoot.BulletCount; j++)
                            {
                                GetProjectile(lazerSpawn.position, new Vector3(startAngle, heroController.HeroShoot.DefaultLazerMovement.y));
                                startAngle = startAngle + heroController.HeroShoot.DefaultLazerAngle;
                            }
                        }
                        else
                        {
                            // Even counts skip the center: count 4 with angle 1 gives -2 and -1
                            // from this loop, then 2 and 1 from the next.
                            float startAngle = (heroController.HeroShoot.BulletCount / 2) * (-1f * heroController.HeroShoot.DefaultLazerAngle);
                            for (int j = 0; j < heroController.HeroShoot.BulletCount / 2; j++)
                            {
                                GetProjectile(lazerSpawn.position, new Vector3(startAngle, heroController.HeroShoot.DefaultLazerMovement.y));
                                startAngle = startAngle + heroController.HeroShoot.DefaultLazerAngle;
                            }

                            startAngle = (heroController.HeroShoot.BulletCount / 2) * (heroController.HeroShoot.DefaultLazerAngle);
                            for (int j = 0; j < heroController.HeroShoot.BulletCount / 2; j++)
                            {
                                GetProjectile(lazerSpawn.position, new Vector3(startAngle, heroController.HeroShoot.DefaultLazerMovement.y));
                                startAngle = startAngle - heroController.HeroShoot.DefaultLazerAngle;
                            }
                        }

                    }
                    else
                    {
                        if (heroController.HeroShoot.BulletCount % 2 == 0)
                        {
                            // Even parallel shots go in mirrored pairs at halfWidth times 1, 3, 5
                            // plus 0.05 times 0.5, 1.5, 2.5. For count 4 that gives ±(h+0.025) and
                            // ±(3h+0.075), with centers 2h+0.05 apart.
                            float multiplier = 1f;
                            float multiplierSpacing = 0.5f;
                            for (int j = 1; j <= heroController.HeroShoot.BulletCount / 2; j++)
                            {
                                GetProjectile(new Vector3((halfWidth * multiplier + multiplierSpacing * 0.05f) * -1 + lazerSpawn.position.x, lazerSpawn.position.y), heroController.HeroShoot.DefaultLazerMovement);
                                multiplier = multiplier + 2;
                                multiplierSpacing = multiplierSpacing + 1;
                            }

                            multiplier = 1f;
                            multiplierSpacing = 0.5f;
                            for (int j = 1; j <= heroController.HeroShoot.BulletCount / 2; j++)
                            {
                                GetProjectile(new Vector3(halfWidth * multiplier + multiplierSpacing * 0.05f + lazerSpawn.position.x, lazerSpawn.position.y), heroController.HeroShoot.DefaultLazerMovement);
                                multiplier = multiplier + 2;
                                multiplierSpacing = multiplierSpacing + 1;
                            }
                        }
                        else
                        {
                            // Odd parallel shots add a center shot, then pairs at ±(2h+0.05),
                            // ±(4h+0.1) and so on, again one width plus 0.05 apart.
                            GetProjectile(lazerSpawn.position, heroController.HeroShoot.DefaultLazerMovement);
                            float multiplier = 2;
                            for (int j = 1; j <= Mathf.FloorToInt(heroController.HeroShoot.BulletCount / 2f); j++)
                            {
                                GetProjectile(new Vector3((halfWidth * multiplier + j * 0.05f) * -1 + lazerSpawn.position.x, lazerSpawn.position.y), heroController.HeroShoot.DefaultLazerMovement);
                                multiplier = multiplier + 2;
                            }
                            multiplier = 2;
                            for (int j = 1; j <= Mathf.FloorToInt(heroController.HeroShoot.BulletCount / 2f); j++)
                            {
                                GetProjectile(new Vector3(halfWidth * multiplier + j * 0.05f + lazerSpawn.position.x, lazerSpawn.position.y), heroController.HeroShoot.DefaultLazerMovement);
                                multiplier = multiplier + 2;
                            }
                        }
                    }
                }
            }
            // The rate is read from HeroController.Instance on every pass, so a changed rate
            // applies after the current wait.
            yield return new WaitForSeconds(HeroController.Instance.HeroShoot.ShootRate.Amount);
        }
    }
}
