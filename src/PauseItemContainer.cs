/*
 * Holds one item's image, name and description UI references.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseItemContainer : MonoBehaviour
{
	public Image itemImage;

	public Text itemName;

	public Text itemDescription;
}
