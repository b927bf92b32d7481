/*
 * Runs an active item through three phases timed from LastTrigger: active for ItemConfig.Duration
 * seconds, then cooldown for CoolDown.Amount seconds, then ready. Update works out the phase from
 * Time.time every frame and calls InitActive, InitCoolDown or InitInActive on each change. It also
 * drives the radial fill in HeroController.Instance.activeItemUI, which drains while the item is
 * active and refills during cooldown. ReplaceOther fits a handed-over trigger time into these
 * phases. Entering cooldown calls StopItem, which subclasses can override to end their effect.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class TimedItem : ActiveItem {
	
	protected TimedItem(){
		
	}
	
	public bool isActive;
	public bool isInCooldown;

	public override bool IsTriggerable(){
		// The item can only be triggered when it is ready, meaning neither active nor in cooldown.
		return (!isActive && !isInCooldown);
	}
	
	public override void TriggerUltimate(){
		InitActive();
	}
	
	/// <summary>
	/// This overload can also block the idle animation and force the moving animation. StopItem
	/// allows idle animation again when the effect ends.
	/// </summary>
	public void TriggerUltimate(bool disableIdleAnimation){
		InitActive();
		
		if(disableIdleAnimation){
			HeroController.Instance.IsIdleAnimationPossible=false;		
			HeroController.Instance.HeroAnimator.SetMoving();
		}
	}
	
	public virtual void Update(){
		if(IsLooted && LastTrigger > 0)
		{
			// Example: with LastTrigger 10, Duration 4 and cooldown 6, at time 12 the fill is 1 -
			// 0.5 = 0.5. At 17 the item is in cooldown with fill 3/6 = 0.5, and after 20 it is
			// ready.
			if( Time.time < LastTrigger + ItemConfig.Duration){
			
				if( !isActive ){
					InitActive();
				}
				HeroController.Instance.activeItemUI.fillAmount = 1-GetActivePercent();
			}
			else if(  LastTrigger + ItemConfig.Duration < Time.time && Time.time < LastTrigger + ItemConfig.Duration + HeroController.Instance.CoolDown.Amount){
				if( !isInCooldown){
					InitCoolDown();
				}
				HeroController.Instance.activeItemUI.fillAmount = GetColldownPercent();
			
			} else if(  LastTrigger + ItemConfig.Duration < Time.time && Time.time > LastTrigger + ItemConfig.Duration + HeroController.Instance.CoolDown.Amount){
				if( isInCooldown)
					InitInActive();
			
			} 
		}else if(IsLooted && LastTrigger == 0){
			if(isActive || isInCooldown)
				InitInActive();
		}
	}
	
	public override void ReplaceOther(float lastTrigger){
		
		base.ReplaceOther(lastTrigger);
		
		// A running effect is not carried over. LastTrigger is moved back so the duration ends now
		// and the full cooldown starts.
		if(Time.time < LastTrigger + ItemConfig.Duration)
		{
			LastTrigger = Time.time - ItemConfig.Duration;
			InitCoolDown();
		}
		
		else if(LastTrigger + ItemConfig.Duration < Time.time && Time.time < LastTrigger + ItemConfig.Duration + HeroController.Instance.CoolDown.Amount)
		{
			InitCoolDown();
		}
		else if(LastTrigger + ItemConfig.Duration < Time.time && Time.time > LastTrigger + ItemConfig.Duration + HeroController.Instance.CoolDown.Amount)
		{
			InitInActive();
		}
		else{
			InitInActive();
		}
	}
	
	private void InitActive(){
		isActive = true;
		HeroController.Instance.activeItemUI.fillClockwise = false;
		HeroController.Instance.activeItemUI.fillMethod = Image.FillMethod.Radial360;
		HeroController.Instance.activeItemUI.fillOrigin = (int) Image.Origin360.Top;
		
	}
	
	private void InitCoolDown(){
		// Ending the effect here means every path into cooldown stops it, including ReplaceOther.
		StopItem();
		isInCooldown = true;
		HeroController.Instance.activeItemUI.fillClockwise = true;
	}
	
	private void InitInActive(){
		if( isInCooldown ){
			HeroController.Instance.PlayUltimateReadySound();
		}
		
		isInCooldown = false;
		isActive = false;
		HeroController.Instance.activeItemUI.fillAmount = 1;
	}
	
	public virtual void StopItem(){
		isActive = false;
		HeroController.Instance.IsIdleAnimationPossible=true;
		SoundEffectsHandler.Instance.StopSoundEffect();
		HeroController.Instance.HeroShoot.IsDefaultShooting = true;
	}
	
	/// <summary>
	/// Fraction of Duration that has passed, from 0 at the trigger up to 1. Returns 1 when the item
	/// is not active.
	/// </summary>
	public float GetActivePercent(){
		return isActive
			? (Time.time - LastTrigger)/ItemConfig.Duration
			: 1;
	}
	
	/// <summary>
	/// Fraction of the cooldown that has passed since the effect ended. Returns 0 when the item is
	/// not in cooldown.
	/// </summary>
	public float GetColldownPercent(){
		return isInCooldown 
			? (Time.time - (LastTrigger + ItemConfig.Duration)) / HeroController.Instance.CoolDown.Amount
			: 0;
	}
	
	public override void Clear(){
		StopAllCoroutines();
	}
}
