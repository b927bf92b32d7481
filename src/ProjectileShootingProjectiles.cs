/*
 * Fires a timed stream of pooled projectiles from the hero's laser spawn point, and each
 * projectile fires smaller bullets of its own. Prepare must create the pool before TriggerUltimate
 * starts the coroutine, and Clear destroys every pooled instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Extensions;

public class ProjectileShootingProjectiles : OneTimeActiveItem {

	[Header("Config")]
	public int bullets;

	[Header("Prefabs")]
	public GameObject bulletPrefab;

	GameObject bulletGO;
	ShootingProjectile projectile;


	Vector2 speed = new Vector2(0, 3);


	public override void TriggerUltimate() {

		base.TriggerUltimate();

		StartCoroutine(Shoot());

	}

	IEnumerator Shoot()
	{

		for (int i = 0; i < bullets; i++) {

			bulletGO = bulletPrefab.Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position,
				Quaternion.identity);
			projectile = bulletGO.GetComponent<ShootingProjectile>();
			projectile.Reset();
			projectile.Bullets = 5;
			projectile.Damage = ItemConfig.Damage;
			projectile.MoveSpeed = speed;
			// Each projectile fires five bullets, so the item damage is split across them; for
			// example, 10 damage gives 2 per bullet.
			projectile.BulletsDamage = ItemConfig.Damage / 5;
			projectile.ShootEvery = 0.3f;
			projectile.ShootCount = 1;
			projectile.StartShooting();

			yield return new WaitForSeconds(0.2f);

		}

	}

	public override void Prepare()
	{
		bulletPrefab.CreatePool(bullets);
	}

	public override void Clear()
	{
		bulletPrefab.DestroyAll();
	}

}
