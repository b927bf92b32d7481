/*
 * Fills a loading bar while the player stays in this trigger with no item pickup in progress. When
 * the bar is full, it starts the room move and hides the guide; leaving the trigger empties the
 * bar.
 */
using UnityEngine;

public class NextLevelOverlay : MonoBehaviour
{
	[Header("Links")]
	public SpriteRenderer loading;

	public GameObject guide;

	private float progress;

	private Vector2 progressV = new Vector2(1f, 0f);

	private void OnTriggerStay2D(Collider2D other)
	{
		if (other.CompareTag("Player") && !HeroController.Instance.HeroLoot.ItemPickupStatus)
		{
			// The bar fills in one second: at 60 fps, each frame adds about 0.0167.
			progress += Time.deltaTime / 1f;
			progressV.y = progress;
			loading.transform.localScale = progressV;
			if (progress >= 1f)
			{
				loading.transform.localScale = Vector2.one;
				GameController.Instance.StartMoveRooms(false);
				guide.SetActive(false);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			progress = 0f;
			progressV = new Vector2(1f, 0f);
			loading.transform.localScale = progressV;
		}
	}
}
