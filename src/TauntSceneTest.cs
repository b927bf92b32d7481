/*
 * Holds the UI references of one taunt screen and blinks its progress icon. Setting CurrentLevel
 * loads that level's active and inactive sprites from Resources. StartAnimations then swaps
 * between the two sprites every 0.35 seconds of real time. StartLevelPlaying passes the button
 * press on to the controller singleton.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class TauntSceneTest : MonoBehaviour
{
    [Header("Links")]
    public Image characterImage;
    public RectTransform speechBubble;
    public Text speechBubbleText;
    public Text buttonText;
    public Image progressImage;
    public Text bossName;

    private int _currentLevel;
    public int CurrentLevel
    {
        get { return _currentLevel; }
        set
        {
            // Both paths use the level number, so level 1 loads lvl_1_active and lvl_1.
            ActiveProgressImage = Resources.Load<Sprite>("Graphics/UI/Progress/lvl_"+ value + "_active");
            InactiveProgressImage = Resources.Load<Sprite>("Graphics/UI/Progress/lvl_"+ value);
            _currentLevel = value;
        }
    }
    private Sprite ActiveProgressImage { get; set; }
    private Sprite InactiveProgressImage { get; set; }


    public void StartLevelPlaying()
    {
        TauntSceneTestController.Instance.HandleNextTauntSceneText();
    }

    public void StartAnimations()
    {
        StartCoroutine (AnimateProgress());
    }

    /**
     * Animates progress image.
     */
    IEnumerator AnimateProgress()
    {

        // Runs until the object is destroyed or its coroutines stop; each full blink lasts 0.7
        // seconds.
        for(; ;)
        {
            progressImage.sprite = InactiveProgressImage;
            yield return StartCoroutine(WaitUnscaled(0.35f));
            progressImage.sprite = ActiveProgressImage;
            yield return StartCoroutine(WaitUnscaled(0.35f));
        }        
    }

    /**
     * Waits the seconds in unscaled time.
     */
    IEnumerator WaitUnscaled(float seconds)
    {
        // Real time is used because the controller sets Time.timeScale to 0, which would freeze
        // scaled waits.
        float pauseEndTime = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < pauseEndTime)
            yield return 0;
    }  
}
