/*
 * Pulls dropped refills toward the hero each frame once looted. It scans GameController's shared
 * DroppedRefills list, and only items within 1.5 units move. Hearts and half hearts are ignored
 * while the hero's hearts are full. Items of a known tag that are already looted are removed from
 * the shared list instead of moved.
 */
using UnityEngine;
using System.Collections.Generic;

public class RefillMagnet : PassiveItem {
	/// <summary>
	/// Holds only the item being examined in the current loop pass.
	/// </summary>
	private GameObject refill;

	/// <summary>
	/// Update this item
	/// </summary>
	void Update () {
		if (IsLooted) {
			if (GameController.Instance.DroppedRefills.Count > 0) {
				for (int i = 0; i < GameController.Instance.DroppedRefills.Count; i++) {
					refill = GameController.Instance.DroppedRefills [i];

					if (Vector2.Distance (HeroController.Instance.transform.position, refill.transform.position) <= 1.5F) {
						// Non-heart items always pass. Heart and half-heart items pass only when
						// the hero is missing health.
						if ((!refill.CompareTag ("Heart") && !refill.CompareTag ("HalfHeart")) || ((refill.CompareTag ("Heart") || refill.CompareTag ("HalfHeart")) && !HeroController.Instance.HeroHealth.HasFullHearts())) {
							switch (refill.tag) {
							case "Heart":
							case "HalfHeart":
								if (refill.GetComponent<HeartMove> ().Looted) {
									// The i-- makes the next pass re-read index i after the
									// removal, and continue skips the move.
									GameController.Instance.DroppedRefills.RemoveAt (i--);
									continue;
								}
								break;
							case "HeartContainer":
								if (refill.GetComponent<HeartContainerMove> ().Looted) {
									GameController.Instance.DroppedRefills.RemoveAt (i--);
									continue;
								}
								break;
							case "Shield":
								if (refill.GetComponent<ShieldMove> ().Looted) {
									GameController.Instance.DroppedRefills.RemoveAt (i--);
									continue;
								}
								break;
							}
							float distance = Vector2.Distance (refill.transform.position, HeroController.Instance.transform.position);
							// The pull grows with the inverse square of the distance: at 1.5 units
							// it is 3/2.25 ≈ 1.33 units/s, and at 0.5 units it is 12 units/s.
							// MoveTowards never overshoots the hero.
							float moveSpeed = 3F / (distance * distance);
							refill.transform.position = Vector2.MoveTowards (refill.transform.position, HeroController.Instance.transform.position, moveSpeed * Time.deltaTime);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears this item
	/// </summary>
	public override void Clear () {

	}
}
