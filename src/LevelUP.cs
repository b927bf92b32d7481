using UnityEngine;


public class LevelUP : MonoBehaviour {

    public GameObject level;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void levelBtnOpen()
    {
        level.SetActive(true);
    }

    public void levelBtnClose()
    {
        level.SetActive(false);
    }
}
