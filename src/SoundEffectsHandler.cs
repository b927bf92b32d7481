/*
 * Exposes a static instance, set in Awake, that plays or stops the audioSource assigned in the
 * Inspector.
 */
using UnityEngine;

public class SoundEffectsHandler : MonoBehaviour {

	public AudioSource audioSource;

    private static SoundEffectsHandler instance;
    public static SoundEffectsHandler Instance {
        get {
            if (instance == null)
                instance = new SoundEffectsHandler();
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }
	
	void Start () {
	}
	
	void Update () {
	}

    /// <summary>
    /// Plays whichever clip is currently assigned to audioSource.
    /// </summary>
    public void PlaySoundEffect() {
    	audioSource.Play();
    }

    public void StopSoundEffect() {
    	audioSource.Stop();
    }

}
