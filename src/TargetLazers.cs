/*
 * A timed ultimate with six chained sweeping lasers, three on the left screen edge and three on
 * the right. Prepare spawns, colors and hides all six and links each one to the next.
 * TriggerUltimate sets their sweep ranges and activates only the first; each laser then switches
 * on its successor as it sweeps. Shortly before the duration ends, every laser is told to stop,
 * and StopItem deactivates and hides them all.
 */
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TargetLazers : TimedItem {

	[Header("Prefabs")]
	public GameObject targetLazerPrefab;

	[Header("Config")]
	public Color[] lazerColors;
	float stopDuration = 1f;

	List<TargetLazerController> TargetLazerList { get; set; }

	public override void TriggerUltimate() {

		// Setup the individual lazers
		for (int i = 0; i < TargetLazerList.Count; i++) {
			TargetLazerList[i].transform.parent.gameObject.SetActive(true);
			// The left three sweep 200 to 340; the right three sweep the mirrored range, 160 down
			// to 20.
			if (i < 3) {
				TargetLazerList[i].LowAngle = 200;
				TargetLazerList[i].HighAngle = 340;
			} else {
				TargetLazerList[i].LowAngle = 160;
				TargetLazerList[i].HighAngle = 20;
			}
			TargetLazerList[i].transform.parent.gameObject.SetActive(false);
		}

		// Activate the first lazer
		TargetLazerList[0].transform.parent.gameObject.SetActive(true);
		TargetLazerList[0].Activate();

		// start stopping this one shortly before the item ends
		StartCoroutine(PrepareStop());
	}

	public IEnumerator PrepareStop() {
		// Stopping starts stopDuration plus 0.4 seconds early, so the 1 second rotation ends 0.4
		// seconds before the duration. With a duration of 10, stopping begins at 8.6 seconds.
		yield return new WaitForSeconds(ItemConfig.Duration - stopDuration - 0.4f);
		for (int i = 0; i < TargetLazerList.Count; i++) {
			StartCoroutine(TargetLazerList[i].Stop(stopDuration));
		}
	}

	public override void Prepare() {
		TargetLazerList = new List<TargetLazerController>();

		// Prepare the object pool of the lazers
		targetLazerPrefab.CreatePool(6);

		// Prepare the lazer list
		GameObject lazerStart;
		TargetLazerController lazer;

		// The left lasers sit at y = 0.1, -0.5 and -1.1. The right ones are shifted half a step
		// lower, to -0.2, -0.8 and -1.4, so the two sides interleave.
		float startX = 0.5f;
		float yOffset = 0.6f;

		for (int i = 0; i < 6; i++) {
			Vector2 lazerPos;
			if (i < 3) {
				lazerPos = new Vector2(-GameController.MaximumScreen.x, yOffset - i * yOffset - startX);
			} else {
				lazerPos = new Vector2(GameController.MaximumScreen.x, yOffset - (i - 3)  * yOffset - (yOffset / 2) - startX);
			}

			lazerStart = targetLazerPrefab.Spawn(lazerPos, Quaternion.identity);
			lazer = lazerStart.GetComponentInChildren<TargetLazerController>();
			// lazerColors needs at least six entries; colors apply to the main and glow sprites
			// only.
			lazer.lazerSprite.color = lazerColors[i];
			lazer.lazerGlow.color = lazerColors[i];
			// Damage is copied from ItemConfig once, here.
			lazer.Damage = ItemConfig.Damage;
			TargetLazerList.Add(lazer);

			// deactiveate
			lazerStart.SetActive(false);
		}

		// Setup link between the lazers
		for (int i = 0; i < TargetLazerList.Count; i++) {
			// Each LazerToActivate is the next laser's parent object, which the controller's
			// activeSelf check relies on. The last laser has none, which ends the chain.
			if (i == TargetLazerList.Count - 1) {
				TargetLazerList[i].LazerToActivate = null;
			} else {
				TargetLazerList[i].LazerToActivate = TargetLazerList[i + 1].transform.parent.gameObject;
			}
		}
	}

	public override void StopItem() {
		base.StopItem();

		// Deactivate clears each enemy list before the parent is hidden.
		for (int i = 0; i < TargetLazerList.Count; i++) {
			TargetLazerList[i].Deactivate();
			TargetLazerList[i].transform.parent.gameObject.SetActive(false);
		}
	}
	
	public override void Clear() {
		base.Clear();

		targetLazerPrefab.DestroyAll();
	}
}
