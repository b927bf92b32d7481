/*
 * Drops a set number of pooled falling projectiles from random points above the screen. Each one
 * stops at a random height and carries a lightning effect.
 */
using UnityEngine;
using Core.Timer;
using Core.Events;
using Core.Extensions;

public class RainingLikes : OneTimeActiveItem {

	[Header("Config")]
	public int likes;

	[Header("Prefabs")]
	public GameObject fbLikePrefab;

	GameObject fbLikeGO;
	FallingProjectile projectile;

	public override void TriggerUltimate()
	{

		base.TriggerUltimate();

		for (int i = 0; i < likes; i++) {
			// The x position stays 0.2 units inside each screen edge. The y position starts 0.5 to
			// 5 units above the top, so the projectiles arrive at staggered times.
			fbLikeGO = fbLikePrefab.Spawn(new Vector2(Random.Range(-GameController.MaximumScreen.x + 0.2f, GameController.MaximumScreen.x - 0.2f), 
				Random.Range(GameController.MaximumScreen.y + 0.5f, GameController.MaximumScreen.y + 5f)));
			projectile = fbLikeGO.GetComponent<FallingProjectile>();
			projectile.Reset();
			projectile.Damage = ItemConfig.Damage;
			projectile.StopAtY = Random.Range(-GameController.MaximumScreen.y, GameController.MaximumScreen.y);
			projectile.ProjectileEffect = EffectType.Lightning;
		}

	}

	public override void Prepare()
	{
		fbLikePrefab.CreatePool(likes);
	}

	public override void Clear()
	{
		fbLikePrefab.DestroyAll();
	}

}
