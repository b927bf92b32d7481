/*
 * Flies a dropped shield to the hero's shield display when it is looted, then grants it.
 * ShieldLooted starts a single iTween move, guarded by Looted. When the move ends, iTween calls
 * MoveComplete by name, which calls ShieldFound, removes the drop from DroppedRefills and destroys
 * it.
 */
using UnityEngine;

public class ShieldMove : MonoBehaviour {
	[Header("Links")]
	public SpriteRenderer shadowSprite;
	
	public bool Looted{get; private set;}
	private Vector3 moveTo;
	
	public bool ShieldLooted(){
		if(!Looted){
		
			transform.SetParent(null);
			shadowSprite.enabled=false;
			
			moveTo = new Vector3(HeroController.Instance.HeroHealth.GetShieldMovePosition().x, HeroController.Instance.HeroHealth.GetShieldMovePosition().y, 0);
			Looted=true;
			iTween.MoveTo(this.gameObject,iTween.Hash("speed",5f,"position", moveTo,"oncomplete","MoveComplete"));
			
		}
		// Returns false whether or not a move was started.
		return false;
	}
	
	
	
	public void MoveComplete(){
		
		HeroController.Instance.HeroHealth.ShieldFound();
		GameController.Instance.DroppedRefills.Remove(this.gameObject);
		Destroy(this.gameObject);
	}
}
