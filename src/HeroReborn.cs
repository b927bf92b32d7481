/*
 * A resurrection item that can be used once: ResurrectPossible grants a revive only the first time
 * it is asked. DyingDone spawns a light beam at the hero's death position and grows it with
 * iTween. When the tween ends, the resurrect animation triggers a second later, and ResurrectDone
 * removes the beam and revives the hero.
 */
using UnityEngine;
using System.Collections;

public class HeroReborn : ResurrectItem
{

    [Header("Prefabs")]
    public GameObject lightBeamPrefab;

    private GameObject lightBeamGO;

    private bool used;

    public GameObject rebron;

    public override bool ResurrectPossible()
    {
        if (!used)
        {
            // The flag flips on the first query, so a second query returns false even if the
            // revive never happened.
            used = true;
            return true;
        }
        return false;
    }


    public override void DyingDone()
    {
        GameController.Instance.HeroRessurects();

        //create a beam of Light from Above!
        lightBeamGO = Instantiate(lightBeamPrefab, new Vector2(HeroController.Instance.HeroHealth.deathPosition.transform.position.x, 2.96f), Quaternion.identity) as GameObject;
        var lightSprt = lightBeamGO.GetComponent<LightBeamController>().mainSprite;
        lightBeamGO.transform.position = new Vector2(HeroController.Instance.HeroHealth.deathPosition.transform.position.x, HeroController.Instance.HeroHealth.deathPosition.transform.position.y + lightSprt.bounds.size.y - 0.2f);
        lightBeamGO.transform.localScale = new Vector2(1, 0);
        // The beam starts at zero height and grows to full size over 2 s; iTween then calls
        // OnLightBeamReady on this object by name.
        iTween.ScaleTo(lightBeamGO, iTween.Hash("scale", new Vector3(1, 1, 0), "time", 2.0f, "oncomplete", "OnLightBeamReady", "oncompletetarget", gameObject));
    }


    void OnLightBeamReady()
    {
        StartCoroutine(StartResurrectAnim());
    }


    IEnumerator StartResurrectAnim()
    {
        yield return new WaitForSeconds(1f);

        HeroController.Instance.HeroAnimator.TriggerResurrect();
    }


    public override void ResurrectDone()
    {
        Destroy(lightBeamGO);
        HeroController.Instance.HeroHealth.gloriole.SetActive(true);
        HeroController.Instance.HeroHealth.Revive(1f, 1f, 1f);
        GameController.Instance.HeroRessurected();
    }

    public void Rebron()
    {
        rebron.SetActive(false);
        // Time scale is restored first, because the tween and WaitForSeconds both run on scaled
        // time.
        Time.timeScale = 1;

        DyingDone();
        ResurrectDone();
    }

}
