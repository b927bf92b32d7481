/*
 * Shows the sum of both gold counters in a label, set in Start and refreshed every frame;
 * DisableAnim turns off this object's Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeSceneAnimController : MonoBehaviour
{
	public Text score;
	public void DisableAnim()
	{
		base.GetComponent<Animator>().enabled = false;
	}
	void Start() {
		score.text = (StaticData.gold + StaticData.otherGold).ToString();
	}
	void Update() {
		score.text = (StaticData.gold + StaticData.otherGold).ToString();
	}
}
