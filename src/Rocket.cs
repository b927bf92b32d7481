/*
 * The hero's homing missile, the twin of EnemyRocket. After Init it turns toward its Target enemy,
 * or toward FixedTarget when HasFixedTarget is set, at the rate turn (a tiny turn flies straight,
 * a large one snaps onto the target), and flies at MissileSpeed along its up axis. Homing stops for
 * good once the target is dead or missing, or once the rocket is farther from its start point than
 * the target is; after that it is recycled when it leaves the screen. It damages an enemy like any
 * hero bullet and explodes on contact.
 */
using UnityEngine;

public class Rocket : Projectile {

	public float turn = 4;

	public EnemyController Target { get; set; }
	public bool HasFixedTarget { get; set; }
	public Vector2 FixedTarget { get; set; }
	public float MissileSpeed { get; set; }

	private bool homing;
	private Vector2 startPosition;

	/// <summary>
	/// Rockets come from a pool, so the homing state is reset here, after the caller has set the
	/// target, damage and speed.
	/// </summary>
	public void Init() {
		homing = true;
		startPosition = transform.position;
		ExplodeOnEnemyContact = true;
	}

	public override void FixedUpdate() {
		Vector2 target = FixedTarget;
		if(Target != null) {
			if(Target.IsDead) {
				homing = false;
			}
			target = Target.transform.position;
		} else if(!HasFixedTarget) {
			homing = false;
		}

		if(homing && Vector2.Distance(target, startPosition) < Vector2.Distance(transform.position, startPosition)) {
			homing = false;
		}

		if(homing) {
			// Zeroing x and y keeps only the z part of the rotation, so the rocket turns in the 2D
			// plane.
			Quaternion lookRotation = Quaternion.LookRotation(transform.position - (Vector3)target, Vector3.forward);
			lookRotation.x = 0;
			lookRotation.y = 0;
			transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * turn);
		} else if(IsOutOfScreen()) {
			gameObject.Recycle();
			return;
		}

		transform.Translate(Vector3.up * MissileSpeed * Time.deltaTime);
	}
}
