/*
 * Gives the hero a chance-based shield. An enemy bullet touching it is recycled with a 20% chance,
 * unless the hero is dead. Each Hit call also has a 20% chance of being absorbed and otherwise
 * forwards the damage to the hero.
 */
using UnityEngine;

public class ShieldController : ActiveShield {
	#region My own methods

	[Header ("Links")]
	public Animator shieldAnim;

	[Header ("Prefabs")]
	public GameObject impactPrefab;

	#endregion My own methods

	#region Methods

	private void OnTriggerEnter2D (Collider2D other) {
		if (!HeroController.Instance.HeroHealth.IsDead && other.CompareTag ("EnemyBullet") && Random.Range (0F, 1F) <= 0.2F) {
			this.shieldAnim.SetTrigger ("hit");
			other.gameObject.Recycle ();
		}
	}

	#endregion Methods

	private float nextBlink;
	private float blinkRate = 0.01f;

	void Update () {
		// The scale jitters between 0.98 and 1.02 on each axis, at most once every 0.01 s.
		if (Time.time > nextBlink) {
			transform.localScale = new Vector2 (Random.Range (0.98f, 1.02f), Random.Range (0.98f, 1.02f));
			nextBlink = Time.time + blinkRate;
		}
	}

	public override bool Hit (float damage) {
		// Returns true when absorbed. Otherwise the hero takes the full damage, and the method
		// returns false.
		if (Random.Range (0F, 1F) <= 0.2F) {
			shieldAnim.SetTrigger ("hit");
			return true;
		}
		HeroController.Instance.HeroHealth.Hit (damage, null);
		return false;
	}
}
