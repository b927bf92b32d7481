/*
 * Projectile that spins its rotationTarget child around Z at RotationSpeed degrees per second.
 * Reset clears the speed, the angle and the child's rotation for reuse.
 */
using UnityEngine;

public class RotatingProjectile : Projectile {
	
	[Header("Links")]
	public Transform rotationTarget;

	public float RotationSpeed {
		get;
		set;
		
	}

	private float currentRotation;
	public override void Reset (){
		base.Reset();
		
		RotationSpeed = 0;
		rotationTarget.rotation = Quaternion.identity;
		currentRotation = 0;
	}
	void FixedUpdate(){
		
		base.FixedUpdate();
		rotationTarget.rotation = Quaternion.Euler(0,0,currentRotation);
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
		currentRotation += RotationSpeed * Time.deltaTime;
		
		
	}
}
