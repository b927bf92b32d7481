/*
 * Launches rockets one after another from the hero, with delay seconds between launches. All of
 * them target the enemy that was nearest the hero when the ability fired.
 */
using UnityEngine;
using System.Collections;
using Core.Extensions;

public class RocketLauncher : OneTimeActiveItem {

	[Header("Config")]
	public int rockets;
	public float missileSpeed;
	public float delay;

	[Header("Prefabs")]
	public GameObject rocketPrefab;


	public override void Prepare()
	{
		rocketPrefab.CreatePool(rockets);
	}
		
	public override void TriggerUltimate()
	{
		base.TriggerUltimate();

		StartCoroutine(LaunchRockets(EnemyUtils.FindNearestEnemy(HeroController.Instance.transform.position)));
	}

	IEnumerator LaunchRockets(EnemyController target)
	{
		
		for (int i = 0; i < rockets; i++) {

			float rotation = 0;

			// Even-numbered rockets leave tilted between -140 and -45 degrees and odd-numbered
			// ones between 45 and 140 degrees, so launches alternate sides.
			if (i % 2 == 0) {
				rotation = Random.Range(-140f, -45f);
			} else {
				rotation = Random.Range(45f, 140f);
			}

			GameObject rocketGO = rocketPrefab.Spawn(HeroController.Instance.transform.position, 
				Quaternion.Euler(0, 0, rotation));
			Rocket rocket = rocketGO.GetComponent<Rocket>();
			// Every rocket shares the single target found at trigger time.
			rocket.Target = target;
			rocket.Damage = ItemConfig.Damage;
			rocket.MissileSpeed = missileSpeed;
			rocket.Init();

			yield return new WaitForSeconds(delay);

		}

	}

	public override void Clear()
	{
		rocketPrefab.DestroyAll();
	}
}
