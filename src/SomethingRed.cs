/*
 * Once looted, checks every 1–3 s whether the hero is using the default shot, input is held and
 * the hero is alive. If so, it starts a burst. A burst fires a fan of seven capsules, 0.1 s apart,
 * from each clone when clones may use passive items, and then from the hero's laser spawn. With
 * clones, a burst can outlast the next check, so bursts may overlap.
 */
using UnityEngine;
using System.Collections;

public class SomethingRed : PassiveItem {
	#region My own methods

	[Header ("Prefabs")]
	public GameObject bulletPrefab;

	[Header ("Config")]
	public float damage;

	#endregion My own methods

	#region Private variables

	private Vector3 speed = new Vector3 (0, 2);
	/// <summary>
	/// The angles alternate outward from the centre. The fan widens over 0.6 s, from 0° to ±15°.
	/// </summary>
	private float[] angles = { 0F, 5F, -5F, 10F, -10F, 15F, -15F };

	#endregion Private variables

	#region Methods

	public override void Prepare () {
		bulletPrefab.CreatePool (3);
	}

	/// <summary>
	/// Looted this item
	/// </summary>
	public override void Looted () {
		base.Looted ();
		StartCoroutine (Trigger ());
	}

	private IEnumerator Trigger () {
		while (true) {
			if (HeroController.Instance.HeroShoot.IsDefaultShooting) {
				if (Input.GetMouseButton (0) || Input.touchCount > 0) {
					if (!HeroController.Instance.HeroHealth.IsDead) {
						StartCoroutine (Shoot ());
					}
				}
			}
			// The wait begins as soon as the burst starts, not when it ends.
			yield return new WaitForSeconds (Random.Range (1F, 3F));
		}
	}

	/// <summary>
	/// Shoot one capsule after wait
	/// </summary>
	/// <returns>Waiting to shoot and shoot</returns>
	private IEnumerator Shoot () {
		// The phase is checked only once, so a burst already underway finishes even if the phase
		// changes.
		if (GameController.Instance.CurrentGamePhase == GamePhase.Playing) {
			for (int j = 0; j < HeroController.Instance.CloneList.Count + 1; j++) {
				Transform spawnPoint;
				if (j < HeroController.Instance.CloneList.Count) {
					if (!HeroController.Instance.ClonesDoPassiveItems)
						continue;
					spawnPoint = HeroController.Instance.CloneList [j].transform;
				} else {
					// Clones fire from their own transform, and the hero from the laser spawn.
					spawnPoint = HeroController.Instance.HeroShoot.lazerSpawn;
				}
				for (int i = 0; i < angles.Length; i++) {
					GameObject bullet = bulletPrefab.Spawn (spawnPoint.position, Quaternion.Euler (0, 0, angles [i]));

					// Play sound
					HeroController.Instance.PlaySomethingRedAudio ();

					Projectile projectile = bullet.GetComponent<Projectile> ();
					projectile.Damage = damage;
					projectile.MoveSpeed = speed;
					projectile.IsIndestructible = true;

					// Waiting inside the loop spaces every capsule. Each clone's whole fan
					// finishes before the next origin starts.
					yield return new WaitForSeconds (0.1F);
				}
			}
		}
	}

	/// <summary>
	/// Clears this item
	/// </summary>
	public override void Clear () {
		bulletPrefab.DestroyAll ();
	}

	#endregion Methods
}
