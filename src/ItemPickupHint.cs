/*
 * Returns a localized hint chosen at random from hintKeys, or null when the array is null or
 * empty.
 */
using UnityEngine;

public class ItemPickupHint : MonoBehaviour
{
	public string[] hintKeys;

	public string GetRandomPickUpText()
	{
		if (hintKeys != null && hintKeys.Length > 0)
		{
			return I18N.Instance.Get(hintKeys[UnityEngine.Random.Range(0, hintKeys.Length)]);
		}
		return null;
	}
}
