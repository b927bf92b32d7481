/*
 * Passive item base whose subclasses must implement the resurrection check and callbacks. Clear
 * does nothing.
 */
using UnityEngine;

public abstract class ResurrectItem : PassiveItem {

	protected ResurrectItem(){
		
	}
	public abstract bool ResurrectPossible();
	public abstract void DyingDone();
	public abstract void ResurrectDone();

	public override void Clear(){
		
	}
}
