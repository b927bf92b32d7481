/*
 * Fires a fan of bullets from the hero's laser spawn point, one every 0.05 s along the listed
 * angles, cycling through the bullet prefabs, then turns the hero's default shooting back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MulticolorSalveShot : OneTimeActiveItem
{
	[Header("Prefabs")]
	public GameObject[] bulletPrefabs;

	private float nextShot;
	/// <summary>
	/// 37 angles sweep from -45 to 45 and back in 5-degree steps, so one salve takes 37 × 0.05 =
	/// 1.85 s.
	/// </summary>
	private float[] angles = { -45, -40, -35, -30, -25,
								-20, -15, -10, -5, 0, 5,
					10, 15, 20, 25, 30, 35, 40, 45, 40, 35, 30, 25, 20, 15, 10, 5, 0, -5, -10, -15,
								-20, -25, -30, -35, -40, -45 };

	private Vector2 speed = new Vector2(0, 5);
	private GameObject bulletGO;
	private Projectile projectile;

	public override void TriggerUltimate()
	{
		base.TriggerUltimate();

		StartCoroutine(ShootSalve());
	}

	private IEnumerator ShootSalve()
	{
		int bulletIndex = 0;
		for (int i = 0; i < angles.Length; i++)
		{
			bulletGO = bulletPrefabs[bulletIndex].Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position, Quaternion.Euler(0, 0, angles[i]));
			projectile = bulletGO.GetComponent<Projectile>();
			projectile.Reset();
			projectile.Damage = ItemConfig.Damage;
			projectile.MoveSpeed = speed;
			projectile.IsIndestructible = true;
			projectile.ExplodeOnEnemyContact = true;

			bulletIndex++;
			// Wraps the prefab index: with three prefabs the bullets use prefabs 0, 1, 2, 0, 1 and
			// so on.
			if (bulletIndex >= bulletPrefabs.Length)
				bulletIndex = 0;

			yield return new WaitForSeconds(0.05f);
		}

		HeroController.Instance.HeroShoot.IsDefaultShooting = true;

	}

	public override void Prepare()
    {
		for (int i = 0; i < bulletPrefabs.Length; i++)
		{
			bulletPrefabs[i].CreatePool(2);
		}
	}

    public override void Clear()
    {
		for (int i = 0; i < bulletPrefabs.Length; i++)
		{
			bulletPrefabs[i].DestroyAll();
		}
	}
}
