/*
 * Base for passive items, which need no preparation, so Prepare does nothing.
 */
using UnityEngine;

public abstract class PassiveItem : Item {
	
	protected PassiveItem(){
		
	}
	public override void Prepare(){
	
	}
}
