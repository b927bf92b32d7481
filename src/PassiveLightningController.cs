/*
 * Passes trigger enter and exit events from objects tagged Enemy to the linked PassiveLightning.
 * LightningController must be set before any trigger fires.
 */
using UnityEngine;

public class PassiveLightningController : MonoBehaviour {
	#region Properties

	public PassiveLightning LightningController { get; set; }

	#endregion Properties

	#region Methods

	private void OnTriggerEnter2D (Collider2D other) {
		if (other.CompareTag ("Enemy")) {
			LightningController.EnemyEnteredRange (other.GetComponent<EnemyController> ());
		}
	}

	private void OnTriggerExit2D (Collider2D other) {
		if (other.CompareTag ("Enemy")) {
			LightningController.EnemyLeftRange (other.GetComponent<EnemyController> ());
		}
	}

	#endregion Methods
}
