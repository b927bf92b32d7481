/*
 * Moves a dropped passive item to the hero's passive item slot when it is looted, then registers
 * it. PassiveItemLooted detaches the item, turns off its shadow, animator and collider, and starts
 * an iTween move. iTween calls MoveComplete by name when the item arrives. MoveComplete swaps the
 * hidden placeholder for a visible icon, adds the item to the hero and pause menu lists, and
 * creates a new hidden placeholder for the next item.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassiveItemMove : MonoBehaviour {
	[Header("Links")]
	
	public SpriteRenderer shadowSprite;

	private Vector3 moveTo;
	
	private bool Looted{ get; set;}
	
	public void PassiveItemLooted(){
		// Looted prevents a second tween if looting fires again while the item is moving.
		if(!Looted){
		
			transform.SetParent(null);
			shadowSprite.enabled=false;
			GetComponent<Animator>().enabled=false;
			
			moveTo = new Vector3(HeroController.Instance.GetPassiveItemMovePosition().x, HeroController.Instance.GetPassiveItemMovePosition().y, 0);
			GetComponent<Collider2D>().enabled=false;
			iTween.MoveTo(this.gameObject,iTween.Hash("speed",5f,"position", moveTo,"oncomplete","MoveComplete"));
			Looted=true;
		}
	}
	
	public void MoveComplete(){
		Destroy(HeroController.Instance.NewPassiveItemPlaceHolder);
		
		// The cast throws if the Item component is not a PassiveItem.
		PassiveItem passiveItem = (PassiveItem)GetComponent<Item>();
		Sprite itemSprite = GetComponentInChildren<SpriteRenderer>().sprite;
		

		GameObject itemIcon = Instantiate(HeroController.Instance.passiveItemPrefab);
		itemIcon.GetComponent<Image>().sprite = itemSprite;
		itemIcon.transform.parent = HeroController.Instance.passiveItemsContainer.transform;
		itemIcon.transform.localScale = Vector3.one;

		HeroController.Instance.PassiveItems.Add(passiveItem);
		GameController.Instance.pauseSceneController.AddPassiveItem(passiveItem.ItemConfig, itemSprite);
		
		// The object is moved off screen instead of being destroyed, because its PassiveItem is
		// now held in PassiveItems.
		transform.position = new Vector3(-100,-100,0);
		
		GameObject newPlaceholder = Instantiate(HeroController.Instance.passiveItemPrefab);
		newPlaceholder.GetComponent<Image>().enabled = false;
		newPlaceholder.transform.SetParent(HeroController.Instance.passiveItemsContainer.transform);
		HeroController.Instance.NewPassiveItemPlaceHolder = newPlaceholder;
		
		enabled=false;
	}
	
	
}
