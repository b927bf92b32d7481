/*
 * Drives one AudioSource as a music state machine: the Switch methods mostly set flags and save
 * the current volume, and Update acts on them. With no fade pending, it restarts music once
 * playback stops, choosing a random normal track or replaying the boss clip. With a fade, it
 * lowers the volume by half a unit per second, or cuts it at once for resurrection. It then
 * restores the saved volume and chooses the next clip from the flags in the order resurrect, boss
 * fight, post-boss. As a result, the same fade toggles between normal and boss music.
 */
using UnityEngine;

public class BGMusicHandler : MonoBehaviour {

    public AudioClip[] bgTracks;
    public AudioClip[] bossFightTracks;
    public AudioClip ressurectTrack;
    public AudioClip gameOverTrack;
    public AudioClip afterChuckTrack;
    private bool gameOver = false;
    private bool resurrect = false;
    private bool afterChuck = false;
    private bool fadeOut = false;
    private bool isBossFight = false;
    /// <summary>
    /// Records that resurrection interrupted boss music, so SwitchBackFromRessurect can choose a
    /// boss track again.
    /// </summary>
    private bool isBossMusicWhileResurrect = false;
    /// <summary>
    /// Volume restored once a fade reaches zero; SwitchToNextLevelAfterChuckFight and
    /// SwitchToRoomTracks do not refresh it, so they reuse the last saved value.
    /// </summary>
    private float volumeStored;

	// Use this for initialization
	void Start () {
        GetComponent<AudioSource>().clip = bgTracks[Random.Range(0, bgTracks.Length)];
        GetComponent<AudioSource>().Play();
	}

    public void SwitchToBossTracks() {
        fadeOut = true;
        volumeStored = GetComponent<AudioSource>().volume;
    }

    public void SwitchToRessurect() {
        fadeOut = true;
        
        resurrect = true;
        if (isBossFight)
            isBossMusicWhileResurrect = true;
        volumeStored = GetComponent<AudioSource>().volume;
    }

    /// <summary>
    /// Play is not called here: the resurrection track runs to its end, then Update plays the boss
    /// clip set here, or a random normal track if no boss fight is active.
    /// </summary>
    public void SwitchBackFromRessurect() {
        fadeOut = false;
        resurrect = false;
        if (isBossMusicWhileResurrect) {
            GetComponent<AudioSource>().clip = bossFightTracks[Random.Range(0, bossFightTracks.Length)];
            isBossMusicWhileResurrect = false;
        }
        volumeStored = GetComponent<AudioSource>().volume;
    }

    public void SwitchToAfterChuckFight() {
        fadeOut = true;
        afterChuck = true;
        isBossFight = false;
        volumeStored = GetComponent<AudioSource>().volume;
    }

    /// <summary>
    /// Sets the boss flag without saving the volume, so the fade that follows picks a normal track
    /// and clears that flag again.
    /// </summary>
    public void SwitchToNextLevelAfterChuckFight() {
        fadeOut = true;
        afterChuck = false;
        resurrect = false;
        isBossFight = true;
    }

    /// <summary>
    /// Starts the game-over clip at once with no fade; gameOver then stops Update from restarting
    /// music after the clip ends, provided no fade is pending.
    /// </summary>
    public void SwitchToGameOver() {
        gameOver = true;
        GetComponent<AudioSource>().clip = gameOverTrack;
        GetComponent<AudioSource>().Play();
    }

    public void SwitchToRoomTracks() {
        fadeOut = true;
    }

    // Update is called once per frame
    void Update() {
        if (!fadeOut) {
            if (!GetComponent<AudioSource>().isPlaying && !gameOver) {
                if (!isBossFight) {
                    GetComponent<AudioSource>().clip = bgTracks[Random.Range(0, bgTracks.Length)];
                    GetComponent<AudioSource>().Play();
                } else {
                    // Boss music loops by replaying the clip already set rather than choosing a
                    // new one.
                    GetComponent<AudioSource>().Play();
                }
            }
        } else {
            // From volume 1, a normal fade takes about two seconds.
            if (GetComponent<AudioSource>().volume > 0) {
                if (resurrect)
                    GetComponent<AudioSource>().volume = 0;
                else
                    GetComponent<AudioSource>().volume -= Time.deltaTime / 2.0f;
            } else {
                // Once silent, the saved volume is restored before the next clip starts.
                GetComponent<AudioSource>().volume = volumeStored;
                if (resurrect)
                    GetComponent<AudioSource>().clip = ressurectTrack;
                else if (isBossFight) {
                    GetComponent<AudioSource>().clip = bgTracks[Random.Range(0, bgTracks.Length)];
                    isBossFight = false;
                } else if (afterChuck) {
                    GetComponent<AudioSource>().clip = afterChuckTrack;
                } else {
                    // With no other flag set, a fade out of normal music leads into a random boss
                    // track.
                    GetComponent<AudioSource>().clip = bossFightTracks[Random.Range(0, bossFightTracks.Length)];
                    isBossFight = true;
                }
                GetComponent<AudioSource>().Play();
                fadeOut = false;
            }
        }
    }
}
