/*
 * When a hero bullet of Default type hits an enemy during play, spawns three of the hero's current
 * shot projectiles at that enemy, rotated 45, 0 and -45 degrees. Each shot gets the configured
 * damage, a speed of 3 and the hit enemy as EnemyParent.
 */
using UnityEngine;

public class OnEnemyHitTripleShot : OnEnemyHitItem {

	[Header("Config")]
	public float damage;
	Vector2 speed = new Vector2(0, 3f);

    public override void OnEnemyHit(EnemyController enemy, GameObject heroBullet) {
		// If heroBullet is missing or has no Projectile, nothing spawns; non-Default projectiles
		// never fan out.
		if (heroBullet) {
			Projectile projectile = heroBullet.GetComponent<Projectile>();
			if (projectile && projectile.Type == ProjectileType.Default)
			{
				if (GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing)
				{
					// Up
					GameObject lazerGO = HeroController.Instance.HeroShoot.lazerPrefab.Spawn(enemy.transform.position, Quaternion.Euler(0, 0, 45));
					// Scale is set to one on every spawn instead of relying on the prefab's scale.
					lazerGO.transform.localScale = Vector2.one;
					Projectile lazerProjectile = lazerGO.GetComponent<Projectile>();
					lazerProjectile.Reset();
					lazerProjectile.Damage = damage;
					lazerProjectile.MoveSpeed = speed;
					lazerProjectile.IsIndestructible = false;
					// EnemyParent ties the shot to the enemy that was hit. The three blocks differ
					// only in rotation.
					lazerProjectile.EnemyParent = enemy;

					// Top
					lazerGO = HeroController.Instance.HeroShoot.lazerPrefab.Spawn(enemy.transform.position, Quaternion.Euler(0, 0, 0));
					lazerGO.transform.localScale = Vector2.one;
					lazerProjectile = lazerGO.GetComponent<Projectile>();
					lazerProjectile.Reset();
					lazerProjectile.Damage = damage;
					lazerProjectile.MoveSpeed = speed;
					lazerProjectile.IsIndestructible = false;
					lazerProjectile.EnemyParent = enemy;

					// Down
					lazerGO = HeroController.Instance.HeroShoot.lazerPrefab.Spawn(enemy.transform.position, Quaternion.Euler(0, 0, -45));
					lazerGO.transform.localScale = Vector2.one;
					lazerProjectile = lazerGO.GetComponent<Projectile>();
					lazerProjectile.Reset();
					lazerProjectile.Damage = damage;
					lazerProjectile.MoveSpeed = speed;
					lazerProjectile.IsIndestructible = false;
					lazerProjectile.EnemyParent = enemy;
				}
			}
		}
    }

    public override void Clear() {
    }
}
