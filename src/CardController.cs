/*
 * Plays a card's loot animation. Looted moves its renderers onto the ItemAnimations sorting layer
 * and fires the loot trigger. A coroutine then tweens the card linearly to the world origin over
 * the animation's length.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardController : MonoBehaviour
{
	#region Public Properties

	public CardInfo Card { get; set; }

	#endregion

	[Header("Links")]
	public SpriteRenderer cardImage;

	public SpriteRenderer cardFront;
	public SpriteRenderer cardBack;
	public Animator cardAnim;
	public Canvas cardTextCanvas;
	public Text cardText;

	public void DestroyMe()
	{
		Destroy(this.gameObject);
	}

	public void Looted()
	{
		cardImage.sortingLayerName = "ItemAnimations";
		cardTextCanvas.sortingLayerName = "ItemAnimations";

		cardFront.sortingLayerName = "ItemAnimations";
		cardBack.sortingLayerName = "ItemAnimations";
		
		cardAnim.SetTrigger("loot");

		StartCoroutine(MoveCardHolder());
	}

	private IEnumerator MoveCardHolder()
	{
		// Waiting until the end of the frame lets the animator run an update after the trigger is
		// set, before the state length is read.
		yield return new WaitForEndOfFrame();

		// get animation time
		float time = cardAnim.GetCurrentAnimatorStateInfo(0).length;
		iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "time", time, "easetype", iTween.EaseType.linear));
	}
}
