/*
 * After looting, repeatedly spawns spinning, indestructible joint projectiles from the hero's shot
 * origin and, when clone passives are unlocked, from each clone. Prepare pools the prefab, Looted
 * starts the spawning coroutine, and Clear calls DestroyAll on the prefab.
 */
using UnityEngine;
using System.Collections;

public class BulletSoakingJoint : PassiveItem {

	[Header("Prefabs")]
	public GameObject jointPrefab;

	private GameObject jointGO;
	private RotatingProjectile projectile;

	private Vector2 moveSpeed = new Vector2(0, 1);

	// Override inherited method
	public override void Prepare() {
		base.Prepare();

		jointPrefab.CreatePool(1);
	}
	
    public override void Looted() {
		base.Looted();
        StartCoroutine(Shoot());
    }

	public IEnumerator Shoot() {
		while (true) { // Needed since the routine is ended by the disable of the GameObject
			// Waits a random 5 to 20 seconds before each attempt, so no joint appears right at
			// looting.
			yield return new WaitForSeconds(Random.Range(5f, 20f));

			if (GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing) {
				// Fires only while the primary mouse button is held or a touch is active;
				// otherwise this cycle is skipped and the next wait begins.
				if (Input.GetMouseButton(0) || Input.touchCount > 0) {

					if (!HeroController.Instance.HeroHealth.IsDead) {
						// Runs one pass more than the clone count: lower indices are clones and
						// the last index is the hero. With 2 clones, i = 0 and 1 are clones and i
						// = 2 is the hero.
						for (int i = 0; i < HeroController.Instance.CloneList.Count + 1; i++) {

							Vector2 position;

							if (i < HeroController.Instance.CloneList.Count) {
								// Clones are skipped unless clone passives are unlocked; the
								// hero's pass still fires.
								if (!HeroController.Instance.ClonesDoPassiveItems) {
									continue;
								}
								position = HeroController.Instance.CloneList[i].transform.position;
							} else {
								position = HeroController.Instance.HeroShoot.lazerSpawn.position;
							}

							jointGO = jointPrefab.Spawn(position, Quaternion.identity);

							projectile = jointGO.GetComponent<RotatingProjectile>();
							projectile.Reset();
							projectile.MoveSpeed = moveSpeed;
							projectile.RotationSpeed = 360;
							projectile.Damage = 0.25f;
							projectile.DestroyEnemyProjectiles = true;
							projectile.IsIndestructible = true;
							projectile.ExplodeOnEnemyContact = true;

						}
					}
				}
			}
		}
	}

    public override void Clear() {

		jointPrefab.DestroyAll();
    }
}
