/*
 * Projectile that lands when it reaches StopAtY. It then spawns three impact effects, damages
 * nearby enemies, shakes the screen and is recycled.
 */
using UnityEngine;

public class FallingProjectile : Projectile
{
    /// <summary>
    /// Stays 0 unless set, so an unset projectile lands at y 0.
    /// </summary>
    public float StopAtY { get; set; }

    [Header("Prefabs")]
    // Particle when hit ground
    public GameObject impactPrefab;

    GameObject explosionGO;

    public override void Reset()
    {
        base.Reset();
        ExplodeOnEnemyContact = true;
    }

    public override void FixedUpdate()
    {
        if (transform.position.y <= StopAtY)
        {
            for (int i = 0; i < 3; i++)
            {
                explosionGO = impactPrefab.Spawn(new Vector2(transform.position.x + Random.Range(-0.2f, 0.2f), transform.position.y + Random.Range(-0.2f, 0.2f)), Quaternion.identity);
                explosionGO.GetComponent<Animator>().SetTrigger("explode");
            }

            // Every alive, on-screen enemy within 0.7 units takes Damage / 2.5 as lightning
            // damage, for example 4 when Damage is 10.
            for (int i = 0; i < GameController.Instance.AliveEnemies.Count; i++)
            {
                if (!EnemyUtils.IsEnemyOutOfScreen(GameController.Instance.AliveEnemies[i]))
                {
                    if (Vector2.Distance(transform.position, GameController.Instance.AliveEnemies[i].transform.position) <= 0.7f)
                    {
                        GameController.Instance.AliveEnemies[i].Hit((Damage / 2.5f), EffectType.Lightning);
                    }
                }
            }

            GameController.Instance.ScreenShake.StartShake(0.06f, 0.2f);
            gameObject.Recycle();
        }

    }
}
