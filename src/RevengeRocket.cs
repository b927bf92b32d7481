/*
 * When the hero is hit, shows the revenge speech bubble and launches one homing rocket from the
 * hero's laser spawn. When clones may use passive items, each clone launches one as well. Each
 * rocket starts at a random sideways angle and targets the enemy nearest its own origin. Prepare
 * and Clear have no work.
 */
using UnityEngine;
using Fenrirex.BulletML;
using Fenrirex.Logging;

public class RevengeRocket : OnHitItem {

	#region My own methods

	[Header ("Prefabs")]
	public GameObject rocketPrefab;

	[Header ("Config")]
	public float damage;
	public float missileSpeed;

	#endregion My own methods

	#region Private variables

	/// <summary>
	/// Scratch values reused by each loop pass.
	/// </summary>
	private float rotation;
	private Vector2 position;

	#endregion Private variables

	#region Methods

	/// <summary>
	/// Shoot several rockets
	/// </summary>
	/// <param name="other"></param>
	public override void OnHit (GameObject other) {
		HeroController.Instance.ShowSpeechBubble (I18N.Instance.Get ("revenge"), 0F, 3F, true);
		for (int i = 0; i < HeroController.Instance.CloneList.Count + 1; i++) {
			// A coin flip picks the left or right band. Angles within 45° of zero and beyond 140°
			// on either side are never used.
			if (Random.value < 0.5F) {
				rotation = Random.Range (-140F, -45F);
			} else {
				rotation = Random.Range (45F, 140F);
			}
			if (i < HeroController.Instance.CloneList.Count) {
				if (!HeroController.Instance.ClonesDoPassiveItems)
					continue;
				position = HeroController.Instance.CloneList [i].transform.position;
			} else {
				position = HeroController.Instance.HeroShoot.lazerSpawn.position;
			}
			GameObject rocketGO = rocketPrefab.Spawn (position, Quaternion.Euler (0, 0, rotation));
			Rocket rocket = rocketGO.GetComponent<Rocket> ();
			// The nearest enemy is measured from this origin, so a clone's rocket can target a
			// different enemy than the hero's.
			rocket.Target = EnemyUtils.FindNearestEnemy (position);
			rocket.Damage = damage;
			rocket.MissileSpeed = missileSpeed;
			// Init runs only after Target, Damage and MissileSpeed are assigned, so it sees the
			// new values.
			rocket.Init ();
		}
	}

	/// <summary>
	/// Prepares the item
	/// </summary>
	public override void Prepare () {

	}

	/// <summary>
	/// Clears the item
	/// </summary>
	public override void Clear () {

	}

	#endregion Methods
}
