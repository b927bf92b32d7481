/*
 * On every afterKills-th total enemy kill, creates a copy of itemToDrop at the hero, optionally
 * shows a random speech bubble and tosses the item with physics. After 0.8 seconds the item is
 * made kinematic again, its collider and animator are re-enabled, it is parented to the active
 * tile container and it is added to the game's dropped refills list.
 */
using System.Collections;
using UnityEngine;

public class KillCountDrop : OnEnemyKilledItem {

	[Header("Config")]
	public int afterKills;
	public string[] speechBubbleKeys;

	[Header("Prefabs")]
	public GameObject itemToDrop;

	public override void OnEnemyKilled(EnemyController enemy) {
		// Uses the game's running kill total: with afterKills = 10, drops happen at kills 10, 20,
		// 30 and so on.
		if (GameController.Instance.TotalEnemiesKilled % afterKills == 0) {
			DropItem(Instantiate(itemToDrop));
		}
	}

	void DropItem(GameObject item) {
		if (speechBubbleKeys != null && speechBubbleKeys.Length > 0) {
			// A bubble appears only when keys are set; one key is picked at random (the int upper
			// bound is excluded) and translated.
			HeroController.Instance.ShowSpeechBubble(I18N.Instance.Get(speechBubbleKeys[Random.Range(0, speechBubbleKeys.Length)]), 0, 5, false);
		}

		item.transform.position = HeroController.Instance.transform.position;

        var itemRigidbody = item.GetComponent<Rigidbody2D>();
		var itemAnim = item.GetComponent<Animator>();
		var collider = item.GetComponent<Collider2D>();
        // The collider and animator stay off while the item flies; StopItemFalling turns them back
        // on.
        collider.enabled = false;
        itemAnim.enabled = false;

		// Enable gravity
        itemRigidbody.isKinematic = false;

		float x;
		// Pushes toward x = 0: a hero right of center throws left (-1 to -0.1), otherwise right
		// (0.1 to 1).
		if (HeroController.Instance.transform.position.x > 0) {
			x = Random.Range(-1f, -0.1f);
		} else {
			x = Random.Range(0.1f, 1f);
		}

		float y;
		// A hero at or below y = 0 throws higher, 4 to 4.5 instead of 3 to 3.5.
		if (HeroController.Instance.transform.position.y > 0) {
			y = Random.Range(3f, 3.5f);
		} else {
			y = Random.Range(4f, 4.5f);
		}
		itemRigidbody.velocity = new Vector2(x, y);
		StartCoroutine(StopItemFalling(itemRigidbody, itemAnim, collider));
    }

    private IEnumerator StopItemFalling(Rigidbody2D itemRigidbody, Animator itemAnim, Collider2D collider) {
        yield return new WaitForSeconds(0.8f);

        // If the item was destroyed during the wait, the setup is skipped.
        if (itemRigidbody != null) {
            itemRigidbody.isKinematic = true;
            itemAnim.enabled = true;
            itemRigidbody.transform.SetParent(TileGenerator.Instance.GetActiveContainer());
			collider.enabled = true;

			GameController.Instance.DroppedRefills.Add(itemRigidbody.gameObject);
        }
    }

    public override void Clear() {
    }
}
