/*
 * Plays an object's AudioSource clip shortly after the object is enabled, with a slight random
 * pitch change. Clips named "Enemy Normal" are throttled through timing shared on GameController,
 * so at most one plays every 0.8 seconds.
 */
using UnityEngine;

public class SFXPlayHandler : MonoBehaviour {

    private float audioRate = 0.8f;

    void OnEnable() {
        System.Random rand = new System.Random();
        // The upper bound of Next is exclusive, so the delay is 0.02 or 0.03 seconds.
        int countValue = rand.Next(2, 4);
        float delay = ((float)countValue) / 100;

        if (GetComponent<AudioSource>() != null && GetComponent<AudioSource>().clip != null && GetComponent<AudioSource>().clip.name == "Enemy Normal") {
            if (Time.time > GameController.Instance.enemyShootAudioCounterTime) {
                GameController.Instance.enemyShootAudioCounterTime = Time.time + audioRate;
                GameController.Instance.enemyShootAudioCounter = 0;
                Invoke("PlaySFX", delay);
            }
        } else if(GetComponent<AudioSource>() != null && GetComponent<AudioSource>().clip) {
            if (!GetComponent<AudioSource>().isPlaying) {
                Invoke("PlaySFX", delay);
            }
        }
    }
    
    void PlaySFX()
    {
    	// The pickup clip keeps its pitch; every other clip gets a pitch between 0.96 and 1.01.
    	if(GetComponent<AudioSource>().clip.name != "ItemPickUP") GetComponent<AudioSource>().pitch = Random.Range(.96f, 1.01f);
        GetComponent<AudioSource>().Play();
    }
}
