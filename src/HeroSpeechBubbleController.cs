/*
 * Hides the GameObject this component sits on when DisableMe is called.
 */
using UnityEngine;

public class HeroSpeechBubbleController : MonoBehaviour
{
	public void DisableMe()
	{
		base.gameObject.SetActive(false);
	}
}
