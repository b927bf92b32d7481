/*
 * Gives any object a PoolMe method that hands its game object to Recycle.
 */
using UnityEngine;

public class SelfPooler : MonoBehaviour
{
	public virtual void PoolMe()
	{
		gameObject.Recycle();
	}
}
