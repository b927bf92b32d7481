/*
 * While the hero lives and the mouse is held or the screen is touched during play, fires a weak
 * bullet from the hero and, if clone passives are unlocked, from each clone. It waits the hero's
 * current shoot rate between volleys. Bullets lean to 10 degrees while the hero moves right and to
 * 350 otherwise. The coroutine ends once the hero is dead.
 */
using System.Collections;
using UnityEngine;

public class OppositeSideBullets : PassiveItem {

	[Header("Prefabs")]
	public GameObject bulletPrefab;

	HeroShoot heroShoot;

	float angle;
	GameObject bulletGO;
	Projectile projectile;
	Vector3 moveSpeed = new Vector3(0, 5);

	/// <summary>
	/// HeroShoot is cached here and read only for the wait between volleys.
	/// </summary>
	void Start() {
		heroShoot = HeroController.Instance.HeroShoot;
	}

    public override void Looted() {
		base.Looted();
        StartCoroutine(Shoot());
    }
	
	public override void Prepare() {
		base.Prepare();
		bulletPrefab.CreatePool(6);
	}

	IEnumerator Shoot() {
		while (!HeroController.Instance.HeroHealth.IsDead) {
			if (GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing) {
				if (Input.GetMouseButton (0) || Input.touchCount > 0) {
					
					// The loop condition is tested only after each wait, so life is checked again
					// before spawning.
					if (!HeroController.Instance.HeroHealth.IsDead) {
						// Spawn and set the clone's bullets
						for (int i = 0; i < HeroController.Instance.CloneList.Count + 1; i++) {

							// Spawn
							if (HeroController.Instance.IsMovingRight) {
								// 350 is -10 degrees, the mirror of 10.
								angle = 10;
							} else {
								angle = 350;
							}

							Vector2 position;

							if (i < HeroController.Instance.CloneList.Count) {
								if (!HeroController.Instance.ClonesDoPassiveItems) {
									continue;
								}
								position = HeroController.Instance.CloneList[i].transform.position;
							} else {
								position = HeroController.Instance.HeroShoot.lazerSpawn.position;
							}

							bulletGO = bulletPrefab.Spawn(position, Quaternion.Euler(0, 0, angle));
							projectile = bulletGO.GetComponent<Projectile>();
							projectile.Reset();
							projectile.MoveSpeed = moveSpeed;
							projectile.Damage = 0.25f;
						}
					}
				}
			}
			// ShootRate.Amount is read again on each wait, so rate changes apply from the next
			// volley.
			yield return new WaitForSeconds(heroShoot.ShootRate.Amount);
		}
	}

	public override void Clear() {
		bulletPrefab.DestroyAll();
	}
}
