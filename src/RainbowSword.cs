/*
 * Once looted, loops forever. Each pass waits 7–16 s, then fires one spinning, indestructible
 * sword from the hero's laser spawn, but only while the game is playing, input is held and the
 * hero is alive. Prepare pools one sword, and Clear destroys the pool.
 */
using System;
using UnityEngine;
using System.Collections;

public class RainbowSword : PassiveItem {
	#region My own methods

	[Header ("Prefabs")]
	public GameObject swordPrefab;

	#endregion My own methods

	#region Private variables

	private GameObject swordGO;
	private RotatingProjectile projectile;
	private Vector2 speed = new Vector2 (0, 3);

	#endregion Private variables

	#region Methods

	/// <summary>
	/// Looted this item
	/// </summary>
	public override void Looted () {
		base.Looted ();
		StartCoroutine (Shoot ());
	}

	/// <summary>
	/// Shoot one sword after wait
	/// </summary>
	/// <returns>Waiting to shoot and shoot</returns>
	private IEnumerator Shoot () {
		while (true) {
			// The wait comes before the checks, so a skipped shot starts a fresh random wait.
			yield return new WaitForSeconds (UnityEngine.Random.Range (7F, 16F));

			if (GameController.Instance.CurrentGamePhase == GamePhase.Playing && (Input.GetMouseButton (0) || Input.touchCount > 0)) {
				if (!HeroController.Instance.HeroHealth.IsDead) {
					// The sword's rotation is tilted by a random angle between -12° and 12°.
					swordGO = swordPrefab.Spawn (HeroController.Instance.HeroShoot.lazerSpawn.position, Quaternion.Euler (0, 0, UnityEngine.Random.Range (-12F, 12F)));
					projectile = swordGO.GetComponent<RotatingProjectile> ();
					// Reset is called before the settings below, so the values assigned here are
					// the ones that stay in effect.
					projectile.Reset ();
					projectile.MoveSpeed = speed;
					projectile.Damage = 0.5F;
					projectile.RotationSpeed = 360.0F;
					projectile.ExplodeOnEnemyContact = true;
					projectile.IsIndestructible = true;
				}
			}
		}
	}

	/// <summary>
	/// Prepares the item
	/// </summary>
	public override void Prepare () {
		base.Prepare ();

		swordPrefab.CreatePool (1);
	}

	/// <summary>
	/// Clears the item
	/// </summary>
	public override void Clear () {
		swordPrefab.DestroyAll ();
	}

	#endregion Methods
}
