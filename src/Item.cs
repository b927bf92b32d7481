/*
 * Base component for items. The factory sets ItemConfig and then calls Prepare when it builds an
 * item; Looted marks the item as taken.
 */
using UnityEngine;

[DisallowMultipleComponent]
public abstract class Item : MonoBehaviour {

	public bool IsLooted {
		get;
		set;
	}

	public ItemConfig ItemConfig {
		get;
		set;
	}

	public virtual void Looted () {
		IsLooted = true;
	}

	public abstract void Prepare ();
	public abstract void Clear ();
}
