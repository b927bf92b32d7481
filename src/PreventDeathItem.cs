/*
 * Passive item base whose subclasses must implement OnDeath.
 */
using UnityEngine;

public abstract class PreventDeathItem : PassiveItem {
	
	protected PreventDeathItem(){
		
	}
	public abstract void OnDeath();
	
}
