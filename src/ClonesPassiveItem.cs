/*
 * Looting sets ClonesDoPassiveItems, which the passive items that check it use to also fire from
 * clones.
 */
using UnityEngine;


public class ClonesPassiveItem : PassiveItem {

    public override void Looted() {
		base.Looted();
        HeroController.Instance.ClonesDoPassiveItems = true;
	}

    public override void Clear() {
    }

}
