using UnityEngine;

/// <summary>
/// Base for passive items that react to a hit, given the other object involved.
/// </summary>
public abstract class OnHitItem : PassiveItem {

	public abstract void OnHit (GameObject other);
}
