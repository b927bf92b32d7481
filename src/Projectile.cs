/*
 * Moves a pooled projectile every physics step along its own rotation and returns it to the pool
 * once it passes the screen bounds. Those bounds are the GameController maximum screen extents,
 * widened by RecycleOffset on each side. A bouncing projectile instead flips its angle at an edge
 * and is recycled only after it exceeds its bounce limit. Reset clears every setting so a reused
 * instance starts from defaults.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Projectile : Damageable
{
    public Vector3 MoveSpeed { get; set; }

    /// <summary>
    /// If true, the projetile will bounce on the walls of the arena. (Used for the drone C type)
    /// </summary>
    public bool IsBouncing { get; set; }

    /// <summary>
    /// The maximum number of bounces before recycle.
    /// </summary>
    public int MaxBounces { get; set; }

    /// <summary>
    /// The enemy parent which created this projectile
    /// </summary>
    public EnemyController EnemyParent { get; set; }

    public bool IsOnlyRecycleOnTop { get; set; }
    /// <summary>
    /// Added to each screen extent, so a positive value lets the projectile travel that far past
    /// the edge before it counts as out of screen.
    /// </summary>
    public float RecycleOffset { get; set; }

    public bool ExplodeOnEnemyContact { get; set; }
    public bool DestroyEnemyProjectiles { get; set; }

    public EffectType ProjectileEffect { get; set; }

    public ProjectileType Type { get; set; }

    public int CurrentBounces { get; set; }

    public bool DestroyOnBossContact { get; set; }

    private void Awake()
    {
        Type = ProjectileType.Other;
    }

    /// <summary>
    /// Every property a spawner may set is cleared here; any property left out would carry over to
    /// the next use of the pooled object.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        IsOnlyRecycleOnTop = false;
        CurrentBounces = 0;
        IsBouncing = false;
        EnemyParent = null;
        RecycleOffset = 0;
        ExplodeOnEnemyContact = false;
        MoveSpeed = Vector2.zero;
        DestroyEnemyProjectiles = false;
        ProjectileEffect = EffectType.Default;
        Type = ProjectileType.Other;
        DestroyOnBossContact = false;
    }

    public virtual void FixedUpdate()
    {
        if (!IsBouncing)
        {
            // Translate works in local space, so MoveSpeed is applied along the current rotation.
            transform.Translate(MoveSpeed * Time.deltaTime);

            // When set, only leaving past the top counts; the sides and bottom are ignored.
            if (IsOnlyRecycleOnTop)
            {
                if (IsTopOutOfScreen())
                {
                    gameObject.Recycle();
                }
            }
            else
            {
                if (IsOutOfScreen())
                {
                    gameObject.Recycle();
                }
            }
        }
        else
        {
            // The edge check runs before the move, so a flipped angle takes effect on this same
            // step's move.
            if (IsOutOfScreen())
            {
                if (IsLeftOutOfScreen() || IsRightOutOfScreen())
                {
                    // Mirrors the angle for a side wall, e.g. 30° becomes 330°.
                    transform.rotation = Quaternion.Euler(0, 0, 360 - transform.rotation.eulerAngles.z);
                }
                else
                {
                    // Mirrors the angle for the top or bottom, e.g. 30° becomes 150°.
                    transform.rotation = Quaternion.Euler(0, 0, 180 - transform.rotation.eulerAngles.z);
                }

                CurrentBounces++;
                
                // With MaxBounces 2, the third edge hit recycles the projectile instead of
                // bouncing it.
                if (CurrentBounces > MaxBounces)
                {
                    gameObject.Recycle();
                }
                else
                {
                    GetComponent<AudioSource>().Play();
                }
            }
            transform.Translate(MoveSpeed * Time.deltaTime);
        }
    }

    public bool IsOutOfScreen()
    {
        if (IsLeftOutOfScreen() || IsRightOutOfScreen() || IsTopOutOfScreen() || IsBottomOutOfScreen())
        {
            return true;
        }
        return false;
    }

    public bool IsLeftOutOfScreen()
    {
        return transform.position.x < -(GameController.MaximumScreen.x + RecycleOffset);
    }

    public bool IsRightOutOfScreen()
    {
        return transform.position.x > GameController.MaximumScreen.x + RecycleOffset;
    }

    public bool IsTopOutOfScreen()
    {
        return transform.position.y > GameController.MaximumScreen.y + RecycleOffset;
    }

    public bool IsBottomOutOfScreen()
    {
        return transform.position.y < -(GameController.MaximumScreen.y + RecycleOffset);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        //Recycle enemy projectile that hit the player one
        if (other.CompareTag("EnemyBullet") && DestroyEnemyProjectiles)
        {
            other.gameObject.Recycle();
        }
    }
}
