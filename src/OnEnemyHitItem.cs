using UnityEngine;

/// <summary>
/// Base for passive items that react whenever an enemy is hit, given both the enemy and the bullet.
/// </summary>
public abstract class OnEnemyHitItem : PassiveItem {

	public abstract void OnEnemyHit (EnemyController enemy, GameObject bullet);
}
