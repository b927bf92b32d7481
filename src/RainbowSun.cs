/*
 * Spawns one motionless sun half a unit above the hero's laser spawn. The sun receives the item
 * damage, and a quarter of that damage goes to the bullets it shoots.
 */
using UnityEngine;
using Core.Events;
using Core.Extensions;

public class RainbowSun : OneTimeActiveItem {

	[Header("Prefabs")]
	public GameObject rainbowSunPrefab;

	GameObject rainbowSunGO;
	RainbowSunController controller;

	Vector2 speed = new Vector2(0, 0);


	public override void TriggerUltimate()
	{

		base.TriggerUltimate();

		rainbowSunGO = rainbowSunPrefab.Spawn(new Vector2(HeroController.Instance.HeroShoot.lazerSpawn.position.x, HeroController.Instance.HeroShoot.lazerSpawn.position.y + 0.5f),
			Quaternion.identity);
		controller = rainbowSunGO.GetComponent<RainbowSunController>();
		controller.Reset();
		controller.MoveSpeed = speed;
		controller.Damage = ItemConfig.Damage;
		// For example, 20 item damage gives 5 damage per bullet.
		controller.BulletDamage = ItemConfig.Damage / 4;

	}

	public override void Prepare()
	{
		rainbowSunPrefab.CreatePool(1);
	}

	public override void Clear()
	{
		rainbowSunPrefab.DestroyAll();
	}
}
