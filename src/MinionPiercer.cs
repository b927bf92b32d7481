/*
 * Looting sets the hero shooter's IsBulletIndestructible flag; Clear leaves it set.
 */
using UnityEngine;

public class MinionPiercer : PassiveItem {

    public override void Looted() {
        base.Looted();
		HeroController.Instance.HeroShoot.IsBulletIndestructible = true;
	}

    public override void Clear() {

    }
}
