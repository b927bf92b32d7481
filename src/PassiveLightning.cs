/*
 * Keeps up to five enemies in a list and links each one to the hero with flickering lightning that
 * damages it over time. Prepare must run before Looted and Update, because it fills the pooled
 * line renderers that drawing indexes into. Looted spawns a trigger collider under the hero and
 * hands it this item. The collider's enter and exit callbacks then add enemies to the list and
 * remove them from it. Every frame, Update redraws the bolts and, on a fixed tick, damages each
 * enemy in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveLightning : PassiveItem {
	#region My own methods

	[Header ("Prefab")]
	public GameObject lightningPrefab;
	public GameObject passiveLightningColliderPrefab;

	#endregion My own methods

	/// <summary>
	/// Time.time after which the next damage tick may fire.
	/// </summary>
	private float nextDamage;
	private float damageRate = 0.25f;

	#region Properties

	private List<LineRenderer> LineRenderers { get; set; }
	private List<EnemyController> EnemyList { get; set; }

	#endregion Properties

	#region Methods

	/// <summary>
	/// Triggers when this item is looted
	/// </summary>
	public override void Looted () {
		base.Looted ();

		EnemyList = new List<EnemyController> ();

		GameObject collider = passiveLightningColliderPrefab.Spawn ();
		PassiveLightningController passiveLightningController = collider.GetComponent<PassiveLightningController> ();
		collider.transform.SetParent (HeroController.Instance.transform);
		collider.transform.localScale = Vector2.one;
		collider.transform.localPosition = Vector2.zero;
		passiveLightningController.LightningController = this;
	}

	private void Update () {
		if (IsLooted) {
			DrawEnemyLightnings ();
            if (Time.time > nextDamage) {
                for (int i = 0; i < EnemyList.Count; i++)
                {
                    // Each tick deals 0.5 × 0.25 = 0.125, and ticks come every 0.25 s, so an enemy
                    // takes 0.5 damage per second.
                    EnemyList[i].Hit(0.5F * damageRate, EffectType.Lightning);
                }
                nextDamage = Time.time + damageRate;
            }
        }
	}

	private void DrawEnemyLightnings () {
		int currentIndex = 0;
		for (int i = 0; i < EnemyList.Count; i++) {
			if (EnemyList [i] && !EnemyList [i].IsDead && !HeroController.Instance.HeroHealth.IsDead) {
                float distance = Vector3.Distance(HeroController.Instance.HeroShoot.lazerSpawn.position, EnemyList[i].transform.position);
                int vertexCount = 5;
                // One vertex per 0.2 units plus both ends: a distance of 1.0 gives floor(5) + 2 =
                // 7 vertices, so the line has 5 jittered middle points.
                vertexCount = Mathf.FloorToInt(distance / 0.2f) + 2;
                // Each enemy slot owns two renderers, 2c and 2c+1. Each gets its own random
                // jitter, so two bolts overlap.
                for (int j = currentIndex * 2; j <= currentIndex * 2 + 1; j++) {
					LineRenderers [j].SetVertexCount (vertexCount);
					LineRenderers [j].SetPosition (0, HeroController.Instance.HeroShoot.lazerSpawn.position);
					Vector3 pos = HeroController.Instance.HeroShoot.lazerSpawn.position;
					for (int k = 1; k < vertexCount - 1; k++) {
						// Middle points sit at fractions k/vertexCount. With 7 vertices they run
						// from 1/7 to 5/7, and the last vertex is then pinned to the enemy.
						Vector3 intermediaryPosition = Vector3.Lerp (HeroController.Instance.HeroShoot.lazerSpawn.position, EnemyList [i].transform.position, (float)k / vertexCount);
						pos = new Vector3 (intermediaryPosition.x + Random.Range (-0.06f, 0.06f), intermediaryPosition.y + Random.Range (-0.06f, 0.06f));
						LineRenderers [j].SetPosition (k, pos);
					}
					LineRenderers [j].SetPosition (vertexCount - 1, EnemyList [i].transform.position);
				}
			} else {
				// Destroyed or dead targets, or any target once the hero is dead, leave the list.
				// The i-- makes the loop re-read index i, which now holds the next enemy.
				EnemyList.RemoveAt (i--);
				for (int j = currentIndex * 2; j <= currentIndex * 2 + 1; j++) {
					LineRenderers [j].SetVertexCount (0);
				}
			}
			currentIndex++;
		}
		// Blanks all slots after the used ones. Ten renderers cover the five-enemy cap at two per
		// enemy.
		for (int i = currentIndex * 2; i < 10; i++) {
			LineRenderers [i].SetVertexCount (0);
		}
	}

	/// <summary>
	/// Prepares the item
	/// </summary>
	public override void Prepare () {
		base.Prepare ();

		LineRenderers = new List<LineRenderer> ();
		// All 15 instances are spawned at once and kept in LineRenderers for the item's lifetime.
		lightningPrefab.CreatePool (15);
		for (int i = 0; i < 15; i++) {
			GameObject lightningGO = lightningPrefab.Spawn ();
			LineRenderers.Add (lightningGO.GetComponent<LineRenderer> ());
		}
	}

	/// <summary>
	/// Clears this item
	/// </summary>
	public override void Clear () {
		lightningPrefab.DestroyAll ();
	}

    #endregion Methods
    public void EnemyEnteredRange(EnemyController enemy) {
		// Enemies entering while five are tracked are ignored. They are only added on a later
		// trigger entry.
		if (EnemyList.Count < 5)
			EnemyList.Add (enemy);
	}

	public void EnemyLeftRange(EnemyController enemy) {
		// Removing an enemy that is not in the list does nothing.
		EnemyList.Remove (enemy);
	}
}
