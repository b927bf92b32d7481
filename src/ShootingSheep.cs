using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShootingSheep : PassiveItem {
    [Header("Prefabs")]
	public GameObject[] sheepPrefabs;

    private GameObject sheepGO;
	private ShootingSheepController projectile;

	/// <summary>
	/// Triggers when this item is looted
	/// </summary>
	public override void Looted () {
		base.Looted ();
		StartCoroutine (ShootSheep ());
	}

	/// <summary>
	/// Shoot one sheep after wait random time
	/// </summary>
	/// <returns>Waiting to shoot and shoot</returns>
	private IEnumerator ShootSheep () {
		while (true) {
			if (GameController.Instance.CurrentGamePhase == GamePhase.Playing) {
				sheepGO = sheepPrefabs [UnityEngine.Random.Range (0, sheepPrefabs.Length)].Spawn (new Vector2 (UnityEngine.Random.Range (-GameController.MaximumScreen.x + 0.5F, GameController.MaximumScreen.x - 0.5F), -GameController.MaximumScreen.y - 0.5F), Quaternion.identity);
				projectile = sheepGO.GetComponent<ShootingSheepController> ();
				projectile.MoveSpeed = new Vector2 (0, 3F);
				projectile.RecycleOffset = 1F;
				projectile.IsOnlyRecycleOnTop = true;
				projectile.Damage = 1F;
				projectile.ExplodeOnEnemyContact = true;
			}
			yield return new WaitForSeconds (UnityEngine.Random.Range (5F, 20F));
		}
	}

	/// <summary>
	/// Prepares the item
	/// </summary>
	public override void Prepare () {
		for (int i = 0; i < sheepPrefabs.Length; i++) {
            this.sheepPrefabs[i].CreatePool(1);
		}
	}

	/// <summary>
	/// Clears this item
	/// </summary>
	public override void Clear () {
		for (int i = 0; i < sheepPrefabs.Length; i++) {
			this.sheepPrefabs [i].DestroyAll ();
		}
	}
}
