/*
 * Homing rocket: after Init it turns toward the hero each physics step, with a turn rate that
 * keeps rising until it passes 15, and flies at MissileSpeed along its up axis. Homing stops for
 * good once the rocket is farther from its start point than the hero is. After that it is recycled
 * when it leaves the screen. Hero bullets damage it through Healthable; touching the player or
 * dying triggers an explosion and recycles it.
 */
using UnityEngine;

public class EnemyRocket : Healthable  {
    [Header("Prefabs")]
    public GameObject explosionPrefab;
    public GameObject impactPrefab;

    private float turn = 4;
    private float lastTurn;

    public float MissileSpeed { get; set; }
    private Rigidbody2D rocketRigidbody;

    public SpriteRenderer spriteRenderer;

    private Vector2 impactOffset = new Vector2(0,0);

    private Transform heroTransform;
    private bool chaseHero;
    private Vector2 startPosition;

    void Awake () {
        rocketRigidbody = GetComponent<Rigidbody2D>();
        heroTransform = HeroController.Instance.transform;
    }

    /// <summary>
    /// Rockets come from a pool, so the steering state is reset here; startPosition is the
    /// reference point for the chase cutoff.
    /// </summary>
    public override void Init(float totalHealth) {
        base.Init(totalHealth);
        turn = 4;
        lastTurn = 0;
        chaseHero = true;
        startPosition = transform.position;
    }


    void FixedUpdate () {
        // Once true, chaseHero stays false until the next Init.
        if (Vector2.Distance(HeroController.Instance.transform.position, startPosition) < Vector2.Distance(transform.position, startPosition)) {
            chaseHero = false;
        }
        if (chaseHero) {
            // Zeroing x and y keeps only the z part of the rotation, so the Slerp turns the rocket
            // in the 2D plane.
            Quaternion lookRotation = Quaternion.LookRotation(transform.position - heroTransform.position, Vector3.forward);
            lookRotation.x = 0;
            lookRotation.y = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * turn);    
        }
        else if (GameController.IsOutOfScreen(transform.position)) {
            gameObject.Recycle();
        }

        rocketRigidbody.velocity = transform.up * MissileSpeed;

        // With a 0.02 s step, lastTurn grows by 0.04 each step, so turn goes 4.04, 4.12, 4.24 and
        // passes 15 after about 23 steps.
        if (turn < 15) {
            lastTurn += Time.deltaTime * Time.deltaTime * 100;
            turn += lastTurn;
        }
        
    }

    void Explode () {
        GameObject expl = explosionPrefab.Spawn(transform.position, Quaternion.identity);
        expl.GetComponent<Animator>().SetTrigger("explode");
        gameObject.Recycle();
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            Explode();
        }
        else if (other.CompareTag("HeroBullet")) {
            Damageable d = other.GetComponent<Damageable>();
            Hit(d.Damage);
            // The impact lands up to 0.1 below and left of the rocket's centre.
            impactOffset.x = transform.position.x - 0.1f + Random.Range(0f, 0.1f);
            impactOffset.y = transform.position.y - 0.1f + Random.Range(0f, 0.1f);
            GameObject impact = impactPrefab.Spawn(impactOffset, Quaternion.identity);
            impact.transform.SetParent(transform);
            impact.GetComponent<SpriteRenderer>().sortingLayerName = "Projectiles";
            // Indestructible hero bullets keep flying after the hit.
            if (!d.IsIndestructible) {
                other.gameObject.Recycle();
            }
        }
    }

    public override void Die(EffectType effectType) {
        base.Die(effectType);
        Explode();
    }
}
