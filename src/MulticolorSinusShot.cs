/*
 * While the item is active, the game is in the Playing phase and the hero is alive, fires a pair
 * of sine-wave projectiles from the hero's laser spawn point every 0.1 s.
 */
using UnityEngine;
public class MulticolorSinusShot : TimedItem
{
	[Header("Prefabs")]
	public GameObject bulletPrefab1;
	public GameObject bulletPrefab2;
	public GameObject bulletPrefab3;

	GameObject bulletGO;
	SinusProjectile projectile;
	float nextShot;
	Vector2 speed = new Vector2(0, 8f);
	float frequencyModifier;
	float fireRate = 0.1F;

	public override void Update()
	{
		base.Update();
		if (isActive)
		{
			if (GameController.Instance.CurrentGamePhase == GamePhase.Playing
				&& !HeroController.Instance.HeroHealth.IsDead && Time.time > nextShot)
			{
				bulletGO = bulletPrefab1.Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position, Quaternion.identity);
				projectile = bulletGO.GetComponent<SinusProjectile>();
				projectile.Reset();
				projectile.Modifier = 10;
				projectile.Damage = ItemConfig.Damage;
				projectile.MoveSpeed = speed;
				// The pair differs only in prefab and Factor, -1 here and 1 on the second bullet.
				projectile.Factor = -1;
				projectile.IsOnlyRecycleOnTop = true;
				projectile.Amplitude = 0.4f;
				// TriggerUltimate resets frequencyModifier to 0, which gives a frequency of 2.5.
				projectile.Frequency = 2.5f + frequencyModifier;
				projectile.StartMovement();

				bulletGO = bulletPrefab2.Spawn(HeroController.Instance.HeroShoot.lazerSpawn.position, Quaternion.identity);
				projectile = bulletGO.GetComponent<SinusProjectile>();
				projectile.Reset();
				projectile.Modifier = 10;
				projectile.Damage = ItemConfig.Damage;
				projectile.MoveSpeed = speed;
				projectile.Factor = 1;
				projectile.IsOnlyRecycleOnTop = true;
				projectile.Amplitude = 0.4f;
				projectile.Frequency = 2.5f + frequencyModifier;
				projectile.StartMovement();

				// Both bullets share one timer, so a pair leaves at most once every fireRate = 0.1
				// s, about ten pairs per second.
				nextShot = Time.time + fireRate;
			}
		}
	}

	public override void TriggerUltimate()
	{
		TriggerUltimate(true);
		// Reset on each trigger, so every use starts from the base frequency.
		frequencyModifier = 0f;
	}


	public override void StopItem()
	{
		base.StopItem();
	}

	public override void Prepare()
	{
		bulletPrefab1.CreatePool(10);
		bulletPrefab2.CreatePool(10);
		bulletPrefab3.CreatePool(10);

	}

    public override void Clear()
    {
        base.Clear();
		bulletPrefab1.DestroyAll();
		bulletPrefab2.DestroyAll();
		bulletPrefab3.DestroyAll();
	}
}
