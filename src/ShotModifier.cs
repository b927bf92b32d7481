/*
 * Calls the hero's IncreaseShootLevel on loot. Clear has nothing to undo.
 */
using UnityEngine;

public class ShotModifier : PassiveItem {

	public override void Looted () {
		base.Looted ();
		HeroController.Instance.HeroShoot.IncreaseShootLevel ();
	}

	public override void Clear () {

	}
}
