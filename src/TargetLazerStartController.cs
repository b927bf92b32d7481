/*
 * MonoBehaviour with a public Spawn method that takes no action.
 */
using UnityEngine;

public class TargetLazerStartController : MonoBehaviour {

	public void Spawn() {
	}
	
}
