/*
 * Holds the settings of one enemy as read from a level file, together with its path of
 * MovementDestinations. Fields not given in the XML keep the defaults below, several of them -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyConfig {
	public int id {
		get;
		set;
	}
	public string type {
		get;
		set;
	}
	public string name {
		get;
		set;
	}
	public string displayName {
		get;
		set;
	}
	public List<MovementDestination> movementDestinations {
		get;
		set;
	}
	public float health;
	public float shootDelay;
	public TextAsset shootPattern;
	public bool hasLazer;
	public int resurrectTimes;
	public bool IsBoss {
		get;
		set;
	}
	public List<GameObject> ItemsToDrop {
		get;
		set;
	}
	public List<GameObject> RefillsToDrop {
		get;
		set;
	}
	public List<GameObject> CardsToDrop {
		get;
		set;
	}
	public bool flyInCurves;
	public bool respawnatstart;
	public string missileColour;
	public string useColour;
	public bool shootsAtPosition;
	public float missileEverySecond = -1;
	public int count4Subwave;
	public float missileHealth = -1;
	public int restartAtIndex = -1;
	public float delayStart = -1;
	public float delayRestart = -1;
	public int introImageIndex = 2;
	public int subwave = 1;

	/// <summary>
	/// The three drop lists start empty rather than null.
	/// </summary>
	public EnemyConfig(int id) {
		this.id = id;

		this.ItemsToDrop = new List<GameObject>();
		this.RefillsToDrop = new List<GameObject>();
		this.CardsToDrop = new List<GameObject>();
	}

	public void setMovementDestinations(List<MovementDestination> movementDestinations) {
		this.movementDestinations = movementDestinations;
	}

	/// <summary>
	/// This counts the destinations after the first, so a 4-step path gives 3. The list must have
	/// been set first, or this throws.
	/// </summary>
	public int availableMovements() {
		return movementDestinations.Count - 1;
	}
}
