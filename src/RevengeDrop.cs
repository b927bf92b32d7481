using System.Collections;
using UnityEngine;

public class RevengeDrop : OnHitItem {

    #region My own methods

	[Header ("Config")]
	public float chance;

	[Header ("Prefabs")]
	public GameObject itemPrefab;



	#endregion My own methods

	#region Methods

	/// <summary>
	/// Drops a random item after any hit
	/// </summary>
	/// <param name="other"></param>
	public override void OnHit (GameObject other) {
		if (Random.Range (0F, 1F) <= this.chance) {
			DropItem (Instantiate (itemPrefab));
		}
	}

	/// <summary>
	/// Drops the item on the map
	/// </summary>
	/// <param name="item">Item to be dropped</param>
	private void DropItem (GameObject item) {
		HeroController.Instance.ShowSpeechBubble (I18N.Instance.Get ("revenge"), 0, 3F, true);
		item.transform.position = HeroController.Instance.transform.position;
		Rigidbody2D itemRigidBody = item.GetComponent<Rigidbody2D> ();
		Animator itemAnim = item.GetComponent<Animator> ();
		Collider2D collider = item.GetComponent<Collider2D> ();
		collider.enabled = false;
		itemAnim.enabled = false;
		itemRigidBody.isKinematic = false;
		float xVelocity;
		if (HeroController.Instance.transform.position.x > 0) {
			xVelocity = Random.Range (-1F, -0.1F);
		} else {
			xVelocity = Random.Range (0.1F, 1F);
		}
		float yVelocity;
		if (HeroController.Instance.transform.position.y > 0) {
			yVelocity = Random.Range (3F, 3.5F);
		} else {
			yVelocity = Random.Range (4F, 4.5F);
		}
		itemRigidBody.velocity = new Vector2 (xVelocity, yVelocity);
		StartCoroutine (StopItemFalling (itemRigidBody, itemAnim, collider));
	}

	/// <summary>
	/// Stop the dropped item from falling after some points
	/// </summary>
	/// <param name="itemRigidbody">Item rigidbody</param>
	/// <param name="itemAnim">Item animator</param>
	/// <param name="collider">Item collider</param>
	/// <returns>On stop the item from falling</returns>
	private IEnumerator StopItemFalling (Rigidbody2D itemRigidbody, Animator itemAnim, Collider2D collider) {
		yield return new WaitForSeconds (0.8F);
		if (itemRigidbody != null) {
				itemRigidbody.isKinematic = true;
				itemAnim.enabled = true;
				itemRigidbody.transform.SetParent (TileGenerator.Instance.GetActiveContainer ());
				collider.enabled = true;
				GameController.Instance.DroppedRefills.Add (itemRigidbody.gameObject);
		}
	}

	/// <summary>
	/// Clears the item
	/// </summary>
	public override void Clear () { }

	#endregion Methods
}
