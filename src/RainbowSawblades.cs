/*
 * While the timed item is active, launches a homing saw blade from the hero's laser spawn every
 * 0.2 seconds. Each blade is aimed at a random visible living enemy, or at no enemy at all.
 */
using UnityEngine;
using Core.Timer;
using Core.Events;
using Core.Extensions;

public class RainbowSawblades : TimedItem {

	[Header("Prefabs")]
	public GameObject sawbladePrefab;

	GameObject sawbladeGO;
	RotatingChainSeekingProjectile projectile;
	Vector2 speed = new Vector2(0, 5);

	float nextShot;
	float shootRate = 0.2f;

	public override void TriggerUltimate()
	{
		TriggerUltimate(true);
	}

	void Update()
	{
		base.Update();

		if (isActive && Time.time > nextShot) {
			sawbladeGO = sawbladePrefab.Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position,
				Quaternion.identity);
			projectile = sawbladeGO.GetComponent<RotatingChainSeekingProjectile>();
			projectile.Reset();
			projectile.DestroyOnBossContact = true;
			projectile.RotationSpeed = 720;
			projectile.Damage = ItemConfig.Damage;

			// With no enemies alive, or when the search returns nothing or a dead enemy, the
			// target is cleared so the blade carries no target.
			if (GameController.Instance.AliveEnemies.Count > 0) {
				projectile.Target = EnemyUtils.FindRandomVisibleEnemy();
				if (!projectile.Target || projectile.Target.IsDead) {
					projectile.Target = null;
				}
			} else {
				projectile.Target = null;
			}

			projectile.MoveSpeed = speed;
			projectile.ChainLength = 3;

			nextShot = Time.time + shootRate;
		}

	}

	public override void StopItem()
	{
		base.StopItem();
	}

	public override void Prepare()
	{
		// The pool holds thirty blades, and the item spawns five per second while it is active.
		sawbladePrefab.CreatePool(30);
	}

	public override void Clear()
	{
		sawbladePrefab.DestroyAll();
	}
}
