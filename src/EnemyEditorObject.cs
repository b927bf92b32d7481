/*
 * Holds the per-enemy settings set in the level editor and can add a waypoint child under it.
 * AddWayPoint loads the waypoint prefab and the character sprite sheet from Resources, then picks
 * a sprite by exact name depending on Enemy. It instantiates the waypoint at the origin, gives it
 * that sprite and parents it to this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyEditorObject : MonoBehaviour {

	public EnemyType Enemy; 
	public bool shootsAtPosition;
	public bool respawnAtStart;
	public float yModifier;
	public bool flyInCurves;
	public EnemyColor color;
	[Header("Missile")]
	public float missileEverySeconds;
	public float missileHealth;
	public string missileColor;

	[Header ("Delays")]
	public float delayStart;
	public float delayShoot;
	public float health = 1;
	public int repeatTimes = 1;
	[Header("Pattern")]
	public string shootPattern = "a_downSlow";

	public void AddWayPoint(){

		GameObject wayPointGo = Resources.Load<GameObject>("LevelEditor/WayPoint");
		Sprite[] allMinionPngs  = Resources.LoadAll<Sprite>("Minions/characters");
		Sprite sprite = null;
		if(Enemy == EnemyType.BigDrone){
			sprite = filter(allMinionPngs, "BigDrone-body");
		}
		else if(Enemy == EnemyType.MiniDrone){
			sprite = filter(allMinionPngs, "MiniDrone-MiniDrone_1");
		}
		else if(Enemy == EnemyType.RoboCube){
			sprite = filter(allMinionPngs, "RoboCube-robocube_1");
		}
		else{
			// Any other enemy type uses "<EnemyType name>-walk_1". If no sprite has that name,
			// filter returns null and the waypoint gets no sprite.
			sprite = filter(allMinionPngs, "" + Enemy + "-walk_1");
		}
		
		GameObject wayPoint = Instantiate(wayPointGo, new Vector2 (0,0), Quaternion.identity) as GameObject;
		wayPoint.GetComponent<SpriteRenderer>().sprite= sprite;
		wayPoint.transform.SetParent(this.transform);
	}

	/// <summary>
	/// Linear search that returns the first sprite whose name matches exactly, or null when none
	/// matches or the array is empty.
	/// </summary>
	Sprite filter(Sprite[] allMinionPngs, string filter){
		for(int i=0; i< allMinionPngs.Length; i++){
			if(allMinionPngs[i].name == filter){
				return allMinionPngs[i];
			}
		}
		return null;
	}
}
