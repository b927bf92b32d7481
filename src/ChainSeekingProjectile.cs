/*
 * After each enemy hit, it asks EnemyUtils for the nearest enemy, passing the ones already hit. It
 * is recycled once ChainLength enemies have been hit or once it is off screen at the end of a
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainSeekingProjectile : SeekingProjectile
{
    public int ChainLength { get; set; }

    private List<EnemyController> EnemyContacts { get; set; }

    void Awake()
    {
        EnemyContacts = new List<EnemyController>();
    }

    public override void Reset()
    {
        base.Reset();
        ChainLength = 0;
        IsIndestructible = true;
        EnemyContacts.Clear();
    }

    public override void FixedUpdate()
    {
        if (Target && !Target.IsDead)
        {
            // LookRotation from the target toward the projectile, with x and y zeroed so only the
            // turn about z remains.
            Quaternion lookAt = Quaternion.LookRotation(transform.position - Target.transform.position, Vector3.forward);
            lookAt.x = 0;
            lookAt.y = 0;
            transform.rotation = lookAt;
        }

        // Translate works in local space, so the projectile moves along the direction it now
        // faces.
        transform.Translate(MoveSpeed * Time.fixedDeltaTime);

        StartCoroutine(Check());
    }

    private IEnumerator Check()
    {
        yield return new WaitForEndOfFrame();
        if (IsOutOfScreen())
        {
            gameObject.Recycle();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyContacts.Add(other.GetComponent<EnemyController>());
            // ChainLength is 0 after Reset, so unless it is set, the first hit recycles the
            // projectile. With 3, the third enemy hit does.
            if (EnemyContacts.Count >= ChainLength)
            {
                gameObject.Recycle();
            }
            else
            {
                Target = EnemyUtils.FindNearestEnemy(transform.position, EnemyContacts);
            }
        }
    }
}
