/*
 * Base for damageable MonoBehaviours. Init sets full health and links an optional health bar, each
 * Hit lowers health and mirrors it to the bar, and the first hit that brings health to zero or
 * below calls Die once.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class Healthable : MonoBehaviour
{

    private readonly object syncLock = new object();


    public float TotalHealth { get; set; }
    public float CurrentHealth { get; set; }
    public bool IsDead { get; set; }

    public Image healthBar;
    private HealthbarHandler healthbarHandler;

    void Start()
    {
    }

    /// <summary>
    /// When healthBar is assigned, this must run before Hit or RefreshHealthBar, since both use the
    /// handler created here.
    /// </summary>
    public virtual void Init(float totalHealth)
    {
        TotalHealth = totalHealth;
        CurrentHealth = TotalHealth;
        if (healthBar)
        {
            healthbarHandler = new HealthbarHandler(healthBar, TotalHealth);
        }
        IsDead = false;
    }

    public virtual void Hit(float damage, EffectType effectType)
    {
        CurrentHealth -= damage;
        if (healthBar)
        {
            healthbarHandler.CurrentHealth = CurrentHealth;
        }

        // The check and Die run under one lock, and Die sets IsDead. With 10 health, hits of 6 and
        // 6 leave -2 and call Die once; later hits still lower health but skip Die.
        lock (syncLock)
        {
            if (CurrentHealth <= 0 && !IsDead)
            {
                Die(effectType);
            }
        }
    }

    public void RefreshHealthBar()
    {
        if (healthBar)
        {
            healthbarHandler.CurrentHealth = CurrentHealth;
        }
    }

    public virtual void Hit(float damage)
    {
        Hit(damage, EffectType.Default);
    }

    public virtual void Hit(Damageable damageable)
    {
        Hit(damageable.Damage);
    }

    public virtual void Die(EffectType effectType)
    {
        IsDead = true;
    }
}
