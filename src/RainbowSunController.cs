/*
 * Drives the sun spawned by RainbowSun. Reset re-enables the sun and starts a coroutine that fires
 * eight pooled bullets every 0.05 seconds without end. Meanwhile, Update moves the sun upward and
 * spins its transform.
 */
using UnityEngine;
using System.Collections;
using Core.Extensions;

public class RainbowSunController : Projectile {

	[Header("Links")]
	public Renderer renderer;

	[Header("Prefabs")]
	public GameObject bulletPrefab;

	[Header("Config")]
	public int projectiles;
	public float burstDelay;
	public int bursts;

	public float BulletDamage { get; set; }


	float currentAngle;

	Vector2 speed = new Vector2(0, 3);
	float angleModifier = 10;
	float shootRate = 0.05f;

	float nextShoot;

	float currentRotation;
	public float rotationSpeed = 360f;

	public override void Reset()
	{
		base.Reset();

		renderer.enabled = true;
		IsIndestructible = true;
		ExplodeOnEnemyContact = true;

		currentAngle = 0;

		StartCoroutine(Shoot());
	}

	IEnumerator Shoot()
	{

		while (true) {

			float internalModifier = 0;

			for (int i = 0; i < 8; i++) {

				GameObject bulletGO = bulletPrefab.Spawn(transform.position,
					Quaternion.Euler(new Vector3(0, 0, currentAngle + internalModifier)));
				Projectile bulletProjectile = bulletGO.GetComponent<Projectile>();
				bulletProjectile.Reset();
				bulletProjectile.MoveSpeed = speed;
				bulletProjectile.Damage = BulletDamage;

				// Eight bullets spaced 45 degrees apart cover a full circle.
				internalModifier += 45;

			}

			// Turning each burst by 10 degrees makes the rings spiral; after 36 bursts the pattern
			// has turned a full 360 degrees.
			currentAngle += angleModifier;

			yield return new WaitForSeconds(shootRate);

		}

	}

	void Update()
	{

		// The sun rises at a fixed 1.5 units per second, and MoveSpeed plays no part in this
		// motion.
		transform.position = new Vector2(transform.position.x, transform.position.y + (1.5f * Time.deltaTime));

		// Only the transform spins; bullet headings come from currentAngle, not from this
		// rotation.
		transform.rotation = Quaternion.Euler(0, 0, currentRotation);
		currentRotation += rotationSpeed * Time.deltaTime;
	}

}
