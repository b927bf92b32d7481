/*
 * Projectile that turns toward the nearest living enemy every physics step. It picks a new target
 * when it has none or its current target is dead.
 */
using UnityEngine;

public class SeekingProjectile : Projectile {

	public EnemyController Target {
		get;
		set;
	}
	
	public override void Reset (){
		
		base.Reset();
		Target = null;
		transform.rotation = Quaternion.identity;
		
	}
	
	public override void FixedUpdate (){
		
		if(Target == null || Target.IsDead)	
			Target = EnemyUtils.FindNearestEnemy(transform.position);
			
		
		if(Target != null) {
			// Zeroing x and y leaves only the Z part of the rotation. With no target, the
			// projectile keeps its last heading.
			Quaternion targetRotation = Quaternion.LookRotation (transform.position - Target.transform.position,Vector3.forward);
			targetRotation.x = 0;
			targetRotation.y = 0;
			transform.rotation = targetRotation;
		}
			
		transform.Translate(MoveSpeed * Time.deltaTime);
	}
	
}
