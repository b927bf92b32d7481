using UnityEngine;

public class ShootingSheepController : Projectile {
	private float nextShoot = 0;
	private GameObject bulletGO;
	private Projectile projectile;

	/// <summary>
	/// Called every fixed framerate frame.
	/// </summary>
	void FixedUpdate () {
		base.FixedUpdate ();
	}
}
