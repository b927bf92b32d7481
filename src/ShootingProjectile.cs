/*
 * Once StartShooting is called, fires ShootCount volleys, each after waiting ShootEvery seconds,
 * and then recycles itself. Each volley spawns Bullets pooled projectiles spread evenly around a
 * circle from a random start angle, with BulletsDamage damage and a fixed speed.
 */
using UnityEngine;
using System.Collections;

public class ShootingProjectile : Projectile {

	[Header("Prefabs")]
	public GameObject bulletPrefab;
		
	public int Bullets {
		get;
		set;
	}
	
	public float ShootEvery {
		get;
		set;
	}
	
	public float BulletsDamage {
		get;
		set;
	}


	public int ShootCount {
		get;
		set;
	}

	public override void Reset (){
		base.Reset();
		
	}

	public void StartShooting(){
		// Stopping first means a repeated StartShooting call leaves only one Shoot coroutine
		// running.
		StopAllCoroutines();
		StartCoroutine(Shoot());
	}

	void FixedUpdate(){
		
		base.FixedUpdate();
	}

	GameObject bulletGO;
	Projectile projectile;
	Vector2 speed = new Vector2(0,2.5f);

	IEnumerator Shoot(){
		int shots = 0;

		while(true){
			
			if(shots < ShootCount){
				yield return new WaitForSeconds(ShootEvery);

				float angle = Random.Range(0f,90f);
			
				for(int i=0;i<Bullets;i++){
					bulletGO = bulletPrefab.Spawn(transform.position, Quaternion.Euler(0,0,angle));
					projectile = bulletGO.GetComponent<Projectile>();
					projectile.Reset();
					projectile.Damage = BulletsDamage;
					projectile.MoveSpeed = speed; 
				
				
					// Example: 4 bullets starting at 30 degrees fly at 30, 120, 210 and 300
					// degrees.
					angle += 360f/Bullets;
				}
				
				shots ++;
			}else{
				// With ShootCount 0, the projectile is recycled on the first step without firing.
				StopAllCoroutines();
				
				gameObject.Recycle();
				break;
			}
			
			
			
			
		}

		yield return null;
	}
	
	
}
