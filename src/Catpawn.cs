/*
 * While the hero lives and the game is playing, launches rockets aimed at the nearest enemy from
 * the hero and, if clone passives are unlocked, from each clone, every fireRate seconds. Once the
 * hero is dead the coroutine ends; in other phases it just keeps waiting.
 */
using UnityEngine;
using System.Collections;

public class Catpawn : PassiveItem {
	
	[Header("Prefabs")]
	public GameObject rocketPrefab;

	[Header("Config")]
	public float fireRate;
	public float damage;
	public float missileSpeed;

    public override void Looted() {
		base.Looted();
        StartCoroutine(Shoot());
    }

	public override void Prepare() {
		rocketPrefab.CreatePool(1);
	}

	IEnumerator Shoot() {
		while (true) {
			if (!HeroController.Instance.HeroHealth.IsDead && GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing) {

				float rotation = 0;
				for (int i = 0; i < HeroController.Instance.CloneList.Count + 1; i++) {
					// Picks a launch angle from one of two arcs, -140 to -45 or 45 to 140 degrees,
					// with even odds. The roll happens before the clone check, so skipped clones
					// still use one.
					if (Random.value < 0.5f) {
						rotation = Random.Range(-140f, -45f);
					} else {
						rotation = Random.Range(45f, 140f);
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

					GameObject rocketGO = rocketPrefab.Spawn(position, Quaternion.Euler(0, 0, rotation));
					Rocket rocket = rocketGO.GetComponent<Rocket>();

                    // The target is the enemy nearest this rocket's own spawn point, so rockets
                    // from different clones can aim at different enemies. Init is called after all
                    // values are set.
                    rocket.Target = EnemyUtils.FindNearestEnemy(position);
                    rocket.Damage = damage;
					rocket.MissileSpeed = missileSpeed;
					rocket.Init();

				}
			} else if (HeroController.Instance.HeroHealth.IsDead) {
				break;
			}
			yield return new WaitForSeconds(fireRate);
		}
	}

    public override void Clear() {
    }
}
