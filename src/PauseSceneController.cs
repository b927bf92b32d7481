/*
 * The list of looted items on the pause screen. The active item has one row, which shows the item
 * the hero holds now; every passive item gets a row of its own under passiveItemsContainer. A row is
 * a PauseItemContainer showing the item's sprite, name and description.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseSceneController : MonoBehaviour {

	[Header("Links")]
	public PauseItemContainer activeItemRow;
	public Transform passiveItemsContainer;

	[Header("Prefabs")]
	public GameObject passiveItemRowPrefab;

	// Filled while the pause screen is hidden, before any Awake of its own could run.
	private List<PassiveItemEntry> passiveItems = new List<PassiveItemEntry>();

	public List<PassiveItemEntry> PassiveItems {
		get { return passiveItems; }
	}

	public void AddActiveItem(ItemConfig config, Sprite sprite) {
		activeItemRow.gameObject.SetActive(true);
		FillRow(activeItemRow, config, sprite);
	}

	public void AddPassiveItem(ItemConfig config, Sprite sprite) {
		PassiveItems.Add(new PassiveItemEntry(config, sprite));

		GameObject row = Instantiate(passiveItemRowPrefab);
		row.transform.SetParent(passiveItemsContainer);
		row.transform.localScale = Vector3.one;
		FillRow(row.GetComponent<PauseItemContainer>(), config, sprite);
	}

	private void FillRow(PauseItemContainer row, ItemConfig config, Sprite sprite) {
		row.itemImage.sprite = sprite;
		row.itemName.text = config.Name;
		row.itemDescription.text = config.Text;
	}
}
