/*
 * Destroys its parent GameObject, taking this object and its siblings with it.
 */
using UnityEngine;

public class CardAnimationHandler : MonoBehaviour
{

	public void DestroyMe()
	{
		Destroy(this.transform.parent.gameObject);
	}
}
