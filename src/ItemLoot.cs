using UnityEngine;

/// <summary>
/// Holds the sprite renderer used to display an item, and removes its own object when DestroyMe is
/// called.
/// </summary>
public class ItemLoot : MonoBehaviour {

	public SpriteRenderer itemSprite;

	public void DestroyMe () {
		Object.Destroy (gameObject);
	}
}
