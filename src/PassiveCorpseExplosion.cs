/*
 * Each enemy kill has a 1% roll; on success, every other listed alive enemy still on screen within
 * 0.7 units of the killed one takes 1 damage.
 */
using UnityEngine;

public class PassiveCorpseExplosion : OnEnemyKilledItem {
	public override void OnEnemyKilled (EnemyController enemy) {
		if (Random.Range (0F, 1F) <= 0.01F) {
			for (int i = 0; i < GameController.Instance.AliveEnemies.Count; i++) {
				if (!EnemyUtils.IsEnemyOutOfScreen (GameController.Instance.AliveEnemies [i])) {
					// The killed enemy is skipped so that it is not hit again.
					if (enemy != GameController.Instance.AliveEnemies [i] && Vector2.Distance (enemy.transform.position, GameController.Instance.AliveEnemies [i].transform.position) <= 0.7F) {
						GameController.Instance.AliveEnemies [i].Hit (1);
					}
				}
			}
		}
	}

	public override void Clear () {

	}
}
