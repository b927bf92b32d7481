/*
 * Tracks the cooldown of an active item that has no active phase in Update: from LastTrigger, the
 * item is in cooldown for CoolDown.Amount seconds and then ready again. Update runs every frame
 * and switches between the cooldown and ready states. It also drives the radial fill on
 * HeroController.Instance.activeItemUI, whose direction and origin TriggerUltimate sets.
 * ReplaceOther rebuilds the state from a trigger time handed over by another item.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class OneTimeActiveItem : ActiveItem {
	
	protected OneTimeActiveItem(){
		
	}
	public bool isInCooldown;

	public override bool IsTriggerable(){
		return !isInCooldown;
	}
	
	public override void TriggerUltimate(){
		HeroController.Instance.activeItemUI.fillClockwise = false;
		HeroController.Instance.activeItemUI.fillMethod = Image.FillMethod.Radial360;
		HeroController.Instance.activeItemUI.fillOrigin = (int) Image.Origin360.Top;
	}
	
	public virtual void Update(){
		if(LastTrigger > 0 && IsLooted)
		{
			// Example: with LastTrigger 10 and cooldown 5, at time 12 the item is in cooldown and
			// the fill is 2/5 = 0.4.
			if( Time.time < LastTrigger + HeroController.Instance.CoolDown.Amount){
				
				if( !isInCooldown){
					InitCoolDown();
				}
				HeroController.Instance.activeItemUI.fillAmount = GetCooldownPercent();
			
			}
			else if( Time.time > LastTrigger + HeroController.Instance.CoolDown.Amount){
				if( isInCooldown)
					InitInActive();
			
			} 
		}
	
	}
	
	public override void ReplaceOther(float lastTrigger){
	
		base.ReplaceOther(lastTrigger);
		
		// Unlike Update, these checks add ItemConfig.Duration, so here cooldown counts from
		// Duration seconds after the trigger.
		if(LastTrigger + ItemConfig.Duration < Time.time && Time.time < LastTrigger + ItemConfig.Duration + HeroController.Instance.CoolDown.Amount)
		{
			InitCoolDown();
		}
		else if(LastTrigger + ItemConfig.Duration < Time.time && Time.time > LastTrigger + ItemConfig.Duration + HeroController.Instance.CoolDown.Amount)
		{
			InitInActive();
		}
	}

	private void InitCoolDown(){
		isInCooldown = true;
		HeroController.Instance.activeItemUI.fillClockwise = true;
	}
	
	private void InitInActive(){
		// The ready sound plays only when leaving cooldown, not when the item is already ready.
		if( isInCooldown ){
			HeroController.Instance.PlayUltimateReadySound();
		}
		
		isInCooldown = false;
		HeroController.Instance.activeItemUI.fillAmount = 1f;
	}
	
	public float GetCooldownPercent(){
		return isInCooldown ? (Time.time - LastTrigger) / HeroController.Instance.CoolDown.Amount : 0;
	}
}
