using UnityEngine;

/// <summary>
/// Base for passive items that react when an enemy is killed.
/// </summary>
public abstract class OnEnemyKilledItem : PassiveItem {

	public abstract void OnEnemyKilled (EnemyController enemy);
}
