using UnityEngine;
using Core.Timer;
using Core.Events;
using Core.Extensions;

/// <summary>
/// Launches three spinning, indestructible swords from the hero's laser spawn, fanned out at -20, 0
/// and 20 degrees. The pool holds exactly those three swords.
/// </summary>
public class RainbowSwords : OneTimeActiveItem {

	[Header("Prefabs")]
	public GameObject swordPrefab;

	GameObject swordGO;
	RotatingProjectile projectile;
	Vector2 speed = new Vector2(0, 2);

	public override void TriggerUltimate()
	{

		base.TriggerUltimate();

		float[] angles = {
			-20f,
			0,
			20f
		};

		for (int i = 0; i < angles.Length; i++) {
			swordGO = swordPrefab.Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position,
				Quaternion.Euler(0, 0, angles[i]));
			projectile = swordGO.GetComponent<RotatingProjectile>();
			projectile.Reset();
			projectile.Damage = ItemConfig.Damage;
			projectile.MoveSpeed = speed;
			projectile.IsIndestructible = true;
			projectile.RotationSpeed = 360;
			projectile.ExplodeOnEnemyContact = true;
		}

	}

	public override void Prepare()
	{
		// The pool size matches the three angles, so adding angles needs a larger pool.
		swordPrefab.CreatePool(3);
	}

	public override void Clear()
	{
		swordPrefab.DestroyAll();
	}
}
