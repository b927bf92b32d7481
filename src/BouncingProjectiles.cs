/*
 * One-time active item that fires a ring of bouncing bullets from the hero's bullet spawn point.
 */
using UnityEngine;

public class BouncingProjectiles : OneTimeActiveItem
{
    [Header("Prefabs")]
    public GameObject bullet1Prefab;
    public GameObject bullet2Prefab;
    public GameObject bullet3Prefab;
    public GameObject bullet4Prefab;

    public override void Prepare()
    {
        // Creates a pool of one for the bullet that TriggerUltimate spawns.
        bullet1Prefab.CreatePool(1);
    }

    public override void TriggerUltimate()
    {
        base.TriggerUltimate();
        Vector2 movement = new Vector2(0f, 5f);
        float angle = 0;
        // 16 bullets turned 22.5° apart (0° to 337.5°) cover the full circle. They share the (0,
        // 5) speed and differ only in rotation, and each may bounce 3 times.
        for (int i = 0; i < 16; i++)
        {
            GameObject instance = bullet1Prefab.Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position, Quaternion.Euler(0f, 0f, angle));
            Projectile projectile = instance.GetComponent<Projectile>();
            projectile.MoveSpeed = movement;
            projectile.Damage = ItemConfig.Damage;
            projectile.IsBouncing = true;
            projectile.MaxBounces = 3;
            projectile.CurrentBounces = 0;
            projectile.IsIndestructible = false;
            angle = angle + 22.5f;
        }
    }

    public override void Clear()
    {
        // Need to destroy it because the collider is attached during initialization
        bullet1Prefab.DestroyAll();
        bullet2Prefab.DestroyAll();
        bullet3Prefab.DestroyAll();
        bullet4Prefab.DestroyAll();
    }
}
