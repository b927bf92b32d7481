/*
 * Hides the pause button held by GameController when FadeOutDone is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseBtnController : MonoBehaviour
{
	public void FadeOutDone()
	{
		GameController.Instance.pauseBtn.gameObject.SetActive(false);
	}
}
