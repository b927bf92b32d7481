/*
 * After looting, if the game is playing, the hero lives and Fire1 is held, launches a bouncing,
 * indestructible bullet from the hero and, when clone passives are unlocked, from each clone. Each
 * bullet leaves at 45 or -45 degrees and bounces up to three times. This repeats after a random
 * wait of 5 to 10 seconds.
 */
using UnityEngine;
using System.Collections;

public class OneShotBouncer : PassiveItem {

	[Header("Prefabs")]
	public float damage;

	[Header("Prefabs")]
	public GameObject bulletPrefab;
	Vector3 speed = new Vector3(0, 5);

    public override void Looted() {
		base.Looted();
        StartCoroutine(Shoot());
    }

	public IEnumerator Shoot() {
		// The check comes before the wait, so a held Fire1 can fire right at looting. The loop
		// never exits on its own.
		while (true) {
			if (GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing && !HeroController.Instance.HeroHealth.IsDead) {
				if (Input.GetButton("Fire1")) {
					float angle = 0;
					for (int i = 0; i < HeroController.Instance.CloneList.Count + 1; i++) {
						//Spawn 
						if (Random.Range(0f, 1f) <= 0.5f) {
							angle = -45;
						} else {
							angle = 45;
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

						GameObject bullet = bulletPrefab.Spawn(position, Quaternion.Euler(0, 0, angle));
						bullet.transform.localScale = Vector2.one;
						Projectile projectile = bullet.GetComponent<Projectile>();
						projectile.Damage = damage;
						projectile.MoveSpeed = speed;
						projectile.IsIndestructible = true;
						projectile.IsBouncing = true;

						// The bounce count and EnemyParent are set on every spawn because no Reset
						// call is made here.
						projectile.MaxBounces = 3;
						projectile.EnemyParent = null;
						projectile.CurrentBounces = 0;

					}
				}
			}
			yield return new WaitForSeconds(Random.Range(5f, 10f));
		}
	}

    public override void Clear() {
    }
}
