/*
 * Active item: for its duration the hero takes no damage. The bubble of the passive Shield item is
 * hidden meanwhile (Shield hides a bubble looted during that time) and shown again when it ends.
 */
using UnityEngine;

public class Invulnistar : TimedItem {

	public override void TriggerUltimate() {
		base.TriggerUltimate();
		HeroController.Instance.IsIndestructable = true;
		ShowShields(false);
	}

	public override void StopItem() {
		bool wasActive = isActive;
		base.StopItem();
		if(wasActive) {
			HeroController.Instance.IsIndestructable = false;
			ShowShields(true);
		}
	}

	private void ShowShields(bool show) {
		for(int i = 0; i < HeroController.Instance.PassiveItems.Count; i++) {
			Shield shield = HeroController.Instance.PassiveItems[i] as Shield;
			if(shield != null && shield.ShieldController != null) {
				shield.ShieldController.gameObject.SetActive(show);
			}
		}
	}

	public override void Prepare() {
	}
}
