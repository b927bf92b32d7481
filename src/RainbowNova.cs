/*
 * Fires rings of projectiles from the hero's laser spawn, one ring per prefab in array order, with
 * burstDelay seconds between rings. Prepare pools each prefab with enough for one ring.
 */
using UnityEngine;
using System.Collections;
using Core.Extensions;

public class RainbowNova : OneTimeActiveItem {

	[Header("Config")]
	public int projectiles;
	public float projectileSpeed;
	public float burstDelay;

	[Header("Prefabs")]
	public GameObject[] projectilePrefabs;

	public override void Prepare()
	{

		for (int i = 0; i < projectilePrefabs.Length; i++) {
			projectilePrefabs[i].CreatePool(projectiles);
		}

	}
		
	public override void TriggerUltimate()
	{
		base.TriggerUltimate();

		// The position is captured once, so every later ring comes from where the hero was at
		// trigger time.
		StartCoroutine(Shoot(HeroController.Instance.HeroShoot.lazerSpawn.position));
	}

	IEnumerator Shoot(Vector3 position)
	{
		float angle = 0;

		for (int rowIndex = 0; rowIndex < projectilePrefabs.Length; rowIndex++) {
			
			for (int j = 0; j < projectiles; j++) {

				GameObject projectileGO = projectilePrefabs[rowIndex].Spawn(position,
					Quaternion.Euler(0, 0, angle));

				Projectile projectile = projectileGO.GetComponent<Projectile>();
				projectile.MoveSpeed = new Vector2(0, projectileSpeed);
				projectile.Damage = ItemConfig.Damage;

				// The angle steps by 360 divided by projectiles, so 8 projectiles sit 45 degrees
				// apart. A full ring adds exactly 360, so each ring starts at the same heading.
				angle += 360f / projectiles;

			}

			yield return new WaitForSeconds(burstDelay);

		}

	}

	public override void Clear()
	{
		for (int i = 0; i < projectilePrefabs.Length; i++) {
			projectilePrefabs[i].DestroyAll();
		}	
	}
}
