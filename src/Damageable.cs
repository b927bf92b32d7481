/*
 * Holds a damage value and an indestructible flag; Reset returns both to defaults.
 */
using UnityEngine;

public class Damageable : MonoBehaviour
{
	#region Properties
	
	public float Damage { get; set; }

	public bool IsIndestructible { get; set; }

	#endregion

	#region Methods

	public virtual void Reset()
	{
		this.Damage = 0; 
		this.IsIndestructible = false;
	}

	#endregion
}
