/*
 * Base class for hero companions; Index is the companion's slot in the hero's wingman list.
 */
using UnityEngine;

public abstract class Wingman : Healthable {

	public int Index {
		get;
		set;
	}
}
