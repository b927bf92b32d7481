/*
 * Sends a V formation of nine sheep projectiles up from below the screen and mutes the music for
 * 3.5 seconds. Prepare must run first, because it builds the arrangement and measures sheep height
 * from the white prefab.
 */
using UnityEngine;
using System.Collections;
using Core.Extensions;


public class SuperSheep : OneTimeActiveItem {

	[Header("Prefabs")]
	public GameObject sheepWhitePrefab;
	public GameObject sheepBluePrefab;
	public GameObject sheepRedPrefab;

	GameObject[] arrangement;
	Vector2 sheepBounds;

	public override void Prepare()
	{
		sheepWhitePrefab.CreatePool(2);
		sheepRedPrefab.CreatePool(2);
		sheepBluePrefab.CreatePool(2);

		// The order of this array matters. Index 0 is the center sheep, even indices go right and
		// odd indices go left, so the pairs (1,2), (3,4) and so on share a row.
		arrangement = new GameObject[] {
			sheepWhitePrefab,
			sheepWhitePrefab,
			sheepWhitePrefab,
			sheepRedPrefab,
			sheepBluePrefab,
			sheepRedPrefab,
			sheepBluePrefab,
			sheepRedPrefab,
			sheepBluePrefab
		};

		sheepBounds = sheepWhitePrefab.GetComponent<Renderer>().bounds.size;

	}

	IEnumerator reactivateMusic()
	{
		yield return new WaitForSeconds(3.5f);
		// Restores the music to the player's saved volume after the mute.
		GameController.Instance.musicMixerGroup.audioMixer.SetFloat("MusicVolume", ApplicationModel.Settings.MusicVolume);
	}

	public override void TriggerUltimate()
	{

		// Mute music
		GameController.Instance.musicMixerGroup.audioMixer.SetFloat("MusicVolume", -80);
		StartCoroutine(reactivateMusic());


		base.TriggerUltimate();

		// Create the sheep arrangement
		// Start adding sheeps by the center
		GameObject go;
		// Starting half a unit below the bottom edge makes the formation enter from below the
		// screen.
		Vector2 position = new Vector2(0, -GameController.MaximumScreen.y - 0.5f);

		int horizontalDirection = 1;
		int verticalDirection = 1;

		// The full screen width divided by nine gives the horizontal step between ranks.
		float width = (GameController.MaximumScreen.x  * 2) / 9;
		float spacing = 0.1f;

		for (int i = 0; i < 9; i++) {

			// Center sheep
			if (i == 0) {
				go = GetPrefab(i).Spawn(position, Quaternion.identity);
			}
			// Right sheep
			else if (i % 2 == 0) {
				go = GetPrefab(i).Spawn(new Vector2(
					position.x + (horizontalDirection * width),
					position.y - (verticalDirection * (sheepBounds.y + spacing))), Quaternion.identity);
				// Both counters advance only after a right sheep, so the next left sheep reuses
				// them. Sheep 1 and 2 sit one width out and one sheep height plus spacing lower.
				// Sheep 3 and 4 sit two steps out and two steps lower.
				verticalDirection++;
				horizontalDirection++;
			}
			// Left sheep
			else {
				go = GetPrefab(i).Spawn(new Vector2(
					position.x - (horizontalDirection * width),
					position.y - (verticalDirection * (sheepBounds.y + spacing))), Quaternion.identity);
			}

			SetProjectileAttributes(go);

		}

	}

	void SetProjectileAttributes(GameObject sheepGO)
	{
		Projectile sheepProjectile = sheepGO.GetComponent<Projectile>();
		sheepProjectile.Damage = ItemConfig.Damage;
		sheepProjectile.MoveSpeed = new Vector2(0, 3);
		sheepProjectile.IsIndestructible = false;
		sheepProjectile.EnemyParent = null;
		sheepProjectile.IsOnlyRecycleOnTop = true;
		sheepProjectile.RecycleOffset = 2;
		sheepProjectile.ExplodeOnEnemyContact = true;
	}

	GameObject GetPrefab(int index)
	{
		return arrangement[index];
	}

	public override void Clear()
	{
		sheepWhitePrefab.DestroyAll();
		sheepBluePrefab.DestroyAll();
		sheepRedPrefab.DestroyAll();
	}
}
