/*
 * Prepare pools two drones. Looted spawns them with indices 0 and 1, so one flies on each side of
 * the hero, and calls Init(5F) on each. Looted then starts a loop that, every 60 s, reactivates
 * both drones and calls Init(5F) again on any that are dead. Clear destroys the pool.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SideKickDrones : PassiveItem {

    #region My own methods

    [Header ("Prefabs")]
	public GameObject dronePrefab;

    #endregion My own methods

    #region Properties

    private SideKickDroneController DroneController1 { get; set; }
	private SideKickDroneController DroneController2 { get; set; }

	#endregion Properties

	#region Methods

    /// <summary>
    /// Triggers when this item is looted
    /// </summary>
    public override void Looted () {
		base.Looted ();

		GameObject droneGO = dronePrefab.Spawn ();
		DroneController1 = droneGO.GetComponent<SideKickDroneController> ();
		// Index is set before Init, and the drone's Update uses it to choose its side.
		DroneController1.Index = 0;
		DroneController1.Init (5F);

		droneGO = dronePrefab.Spawn ();
		DroneController2 = droneGO.GetComponent<SideKickDroneController> ();
		DroneController2.Index = 1;
		DroneController2.Init (5F);

		StartCoroutine (ResurrectDeadDrones ());
	}

	/// <summary>
	/// Prepares the item
	/// </summary>
	public override void Prepare () {
		base.Prepare ();
		dronePrefab.CreatePool (2);
	}

	/// <summary>
	/// Clears this item
	/// </summary>
	public override void Clear () {
		dronePrefab.DestroyAll ();
	}

	private IEnumerator ResurrectDeadDrones () {
		while (true) {
			yield return new WaitForSeconds (60F);

			// Both drones are reactivated even when alive, because Explode may have hidden one
			// without it being dead.
			DroneController1.gameObject.SetActive (true);
			DroneController2.gameObject.SetActive (true);

			if (DroneController1.IsDead) 
				DroneController1.Init (5F);
			if (DroneController2.IsDead)
				DroneController2.Init (5F);
		}
	}

    #endregion Methods
}
