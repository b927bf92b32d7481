using UnityEngine;
using UnityEngine.UI;

public class PassiveItemMove : MonoBehaviour {
	[Header("Links")]
	
	public SpriteRenderer shadowSprite;

	private Vector3 moveTo;
	
	private bool Looted{ get; set;}
	
	public void PassiveItemLooted(){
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
		
		Item item = GetComponent<Item>();
		PassiveItem pass = (PassiveItem)item;
		Sprite pass_sprite = GetComponentInChildren<SpriteRenderer>().sprite;
		

		GameObject empty = Instantiate(HeroController.Instance.passiveItemPrefab);
		empty.GetComponent<Image>().sprite = pass_sprite;
		empty.transform.parent = HeroController.Instance.passiveItemsContainer.transform;
		empty.transform.localScale = Vector3.one;

		HeroController.Instance.PassiveItems.Add(pass);
		GameController.Instance.pauseSceneController.AddPassiveItem(pass.ItemConfig, pass_sprite);
		
		transform.position = new Vector3(-100,-100,0);
		
		GameObject newnew = Instantiate(HeroController.Instance.passiveItemPrefab);
		newnew.GetComponent<Image>().enabled = false;
		newnew.transform.SetParent(HeroController.Instance.passiveItemsContainer.transform);
		HeroController.Instance.NewPassiveItemPlaceHolder = newnew;
		
		enabled=false;
	}
	
	
}
