using UnityEngine;
using UnityEngine.UI;

public class GoldActive : MonoBehaviour {

    public Text gold;

	// Use this for initialization
	void Start () {
        gold.text = (StaticData.gold + StaticData.otherGold) + "";
    }
	
	// Update is called once per frame
	void Update () {
        gold.text = (StaticData.gold + StaticData.otherGold) + "";

    }
}
