/*
 * Chain-seeking projectile that also spins its rotationTarget child around Z at RotationSpeed
 * degrees per second. Reset sets the speed and angle back to zero for reuse, and enabling it
 * places it at the hero's laser spawn.
 */
using UnityEngine;

public class RotatingChainSeekingProjectile : ChainSeekingProjectile {
	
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
		currentRotation = 0;
	}

	
	public override void FixedUpdate (){
		base.FixedUpdate();
		// The angle is applied before it is increased, so the shown rotation is one physics step
		// behind.
		rotationTarget.rotation = Quaternion.Euler(0,0,currentRotation);
		currentRotation += RotationSpeed * Time.fixedDeltaTime;
	}

	private void OnDisable(){
	
	}
	
	private void OnEnable(){
		transform.position = HeroController.Instance.HeroShoot.lazerSpawn.position;
	}
}
