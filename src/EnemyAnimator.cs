/*
 * Drives a Unity Animator through bool parameters, so that each call leaves at most one state
 * parameter true and clears the rest. The public isChuckFight field widens every call to also
 * reset a second group of alien parameters. The public isAlienActive field sends walk, attack,
 * attack2 and die requests to private alien variants, but only while isChuckFight is also true.
 * Both fields are read at each call, so they must be set before the state call they should affect.
 */
using UnityEngine;

public class EnemyAnimator {

/// <summary>
/// Set only by the constructor and never null-checked, so a null Animator makes the first SetBool
/// call throw a NullReferenceException.
/// </summary>
private Animator enemyAnimator;
/// <summary>
/// When false, only walk, attack, attack2 and die are written, and any alien or intro parameter
/// keeps whatever value it last had.
/// </summary>
public bool isChuckFight;
public bool isAlienActive;

public EnemyAnimator(Animator _enemyAnimator){
	this.enemyAnimator =_enemyAnimator;
}

	/// <summary>
	/// Without isChuckFight this only clears the four base parameters and sets none true.
	/// </summary>
	public void setIntro(){
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",true);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	
	/// <summary>
	/// isAlienActive is not read here, so the intro choice depends only on which intro method is
	/// called.
	/// </summary>
	public void setAlienIntro(){
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",true);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	/// <summary>
	/// Example: with isChuckFight and isAlienActive both true, SetAlienWalk leaves only alienwalk
	/// true; with isChuckFight false, isAlienActive is ignored and walk is set.
	/// </summary>
	public void SetWalk(){
		if(isChuckFight && isAlienActive){
			SetAlienWalk();
			return;
		}
		enemyAnimator.SetBool ("walk",true);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		// Clearing the alien group here keeps an earlier alien or intro state from staying true
		// alongside walk.
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	
	}
	
	
	/// <summary>
	/// Same pattern as SetWalk, with attack as the only parameter left true on the non-alien path.
	/// </summary>
	public void SetAttack(){
		if(isChuckFight && isAlienActive){
			SetAlienAttack();
			return;
		}
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",true);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	
	/// <summary>
	/// Same pattern, leaving attack2 true, or alienattack2 through SetAlienAttack2.
	/// </summary>
	public void SetAttack2(){
		if(isChuckFight && isAlienActive){
			SetAlienAttack2();
			return;
		}
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",true);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	/// <summary>
	/// Same pattern, leaving die true, or aliendie through SetAlienDie.
	/// </summary>
	public void SetDie(){
		if(isChuckFight && isAlienActive){
			SetAlienDie();
			return;
		}
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",true);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	
	/// <summary>
	/// The public methods call this only when isChuckFight is true, so its inner check always
	/// passes on that path and alienwalk ends as the only true parameter.
	/// </summary>
	private void SetAlienWalk(){
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",true);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	
	}
	private void SetAlienAttack(){
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",true);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	
	private void SetAlienAttack2(){
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",true);
			enemyAnimator.SetBool ("aliendie",false);
		}
	}
	/// <summary>
	/// Clears die as well, so in the alien state only aliendie stays true.
	/// </summary>
	private void SetAlienDie(){
		enemyAnimator.SetBool ("walk",false);
		enemyAnimator.SetBool ("attack",false);
		enemyAnimator.SetBool ("attack2",false);
		enemyAnimator.SetBool ("die",false);
		
		if(isChuckFight){
			enemyAnimator.SetBool ("alienintro",false);
			enemyAnimator.SetBool ("intro",false);
			enemyAnimator.SetBool ("alienwalk",false);
			enemyAnimator.SetBool ("alienattack",false);
			enemyAnimator.SetBool ("alienattack2",false);
			enemyAnimator.SetBool ("aliendie",true);
		}
	}
}
