/*
 * After looting, every 5 to 10 seconds during play with a living hero, drops three falling
 * projectiles from just above MaximumScreen.y at random x positions. Each gets its stop height in
 * a different third of the span from -MaximumScreen.y to MaximumScreen.y: top, middle and bottom.
 * Prepare pools three, and Clear calls DestroyAll on the prefab.
 */
using Soomla.Highway;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FbLike : PassiveItem {

	[Header("Prefabs")]
	public GameObject fbLikePrefab;

	GameObject fbLikeGO;
	FallingProjectile projectile;

	public override void Looted() {
        base.Looted();
		
        StartCoroutine(LetGo());
    }

	public IEnumerator LetGo() {
		while (true) { // Needed since the routine is ended by the disable of the GameObject
			yield return new WaitForSeconds(Random.Range(5f, 10f));

			if (GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing && !HeroController.Instance.HeroHealth.IsDead) {
				// Three slightly different sections to make the items less clumpy
				fbLikeGO = fbLikePrefab.Spawn(new Vector2(Random.Range(-GameController.MaximumScreen.x + 0.2f, GameController.MaximumScreen.x - 0.2f), Random.Range(GameController.MaximumScreen.y + 0.5f, GameController.MaximumScreen.y + 1)));

				projectile = fbLikeGO.GetComponent<FallingProjectile>();
				projectile.Reset();
				projectile.Damage = 1;
				// Top band. With MaximumScreen.y = 6 a third is 4, so it stops between -6 + 8 = 2
				// and 6.
				projectile.StopAtY = Random.Range(-GameController.MaximumScreen.y + GetThirdOfScreenHeight() * 2, GameController.MaximumScreen.y);

				fbLikeGO = fbLikePrefab.Spawn(new Vector2(Random.Range(-GameController.MaximumScreen.x + 0.2f, GameController.MaximumScreen.x - 0.2f), Random.Range(GameController.MaximumScreen.y + 0.5f, GameController.MaximumScreen.y + 1)));

				projectile = fbLikeGO.GetComponent<FallingProjectile>();
				projectile.Reset();
				projectile.Damage = 1;
				// Middle band; with MaximumScreen.y = 6 this is -2 to 2.
				projectile.StopAtY = Random.Range(-GameController.MaximumScreen.y + GetThirdOfScreenHeight(), -GameController.MaximumScreen.y + GetThirdOfScreenHeight() * 2);

				fbLikeGO = fbLikePrefab.Spawn(new Vector2(Random.Range(-GameController.MaximumScreen.x + 0.2f, GameController.MaximumScreen.x - 0.2f), Random.Range(GameController.MaximumScreen.y + 0.5f, GameController.MaximumScreen.y + 1)));

				projectile = fbLikeGO.GetComponent<FallingProjectile>();
				projectile.Reset();
				projectile.Damage = 1;
				// Bottom band; with MaximumScreen.y = 6 this is -6 to -2.
				projectile.StopAtY = Random.Range(-GameController.MaximumScreen.y, -GameController.MaximumScreen.y + GetThirdOfScreenHeight());

			}
		}
	}

	/// <summary>
	/// One third of the full span 2 * MaximumScreen.y; for 6 this gives 4.
	/// </summary>
	float GetThirdOfScreenHeight() {
		return ((GameController.MaximumScreen.y * 2) / 3);
	}

	public override void Prepare() {
		base.Prepare();
		fbLikePrefab.CreatePool(3);
	}
    
	public override void Clear() {
        fbLikePrefab.DestroyAll();
	}
}
