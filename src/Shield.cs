/*
 * Prepare pools one shield. Looted spawns it as a child of the hero, at the hero's local origin
 * with unit scale, and keeps its ShieldController. Clear destroys the pool.
 */
using UnityEngine;

public class Shield : PassiveItem {

	public GameObject shieldPrefab;

	public ShieldController ShieldController { get; private set; }

	/// <summary>
	/// Triggers when this item is looted
	/// </summary>
	public override void Looted () {
		base.Looted ();
		GameObject shieldGO = shieldPrefab.Spawn ();
		shieldGO.transform.SetParent (HeroController.Instance.transform);
		shieldGO.transform.localScale = Vector2.one;
		shieldGO.transform.localPosition = Vector2.zero;
		this.ShieldController = shieldGO.GetComponent<ShieldController> ();
		Invulnistar invulnistar = HeroController.Instance.LootedActiveItem as Invulnistar;
		// If the hero's active item is an Invulnistar that is currently active, the shield starts
		// hidden.
		if (invulnistar != null && invulnistar.isActive) {
			shieldGO.SetActive (false);
		}
	}

	/// <summary>
	/// Prepares this item
	/// </summary>
	public override void Prepare () {
		base.Prepare ();
		this.shieldPrefab.CreatePool (1);
	}

	/// <summary>
	/// Clears this item
	/// </summary>
	public override void Clear () {
		this.shieldPrefab.DestroyAll ();
	}
}
