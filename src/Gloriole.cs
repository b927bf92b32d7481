/*
 * Grants a single resurrection: the first ResurrectPossible call returns true and every later one
 * returns false. DyingDone tells the game controller, places a light beam over the death spot and
 * scales it in over two seconds. One second after that, it triggers the hero's resurrect
 * animation. ResurrectDone destroys the beam, enables the hero's gloriole object and revives the
 * hero.
 */
using UnityEngine;
using System.Collections;

public class Gloriole : ResurrectItem {

	[Header("Prefabs")]
	public GameObject lightBeamPrefab;
	GameObject lightBeamGO;

	bool used;
	
	/// <summary>
	/// The single use is spent on the first call, even if no resurrection follows.
	/// </summary>
	public override bool ResurrectPossible() {
		if(!used) {
			used = true;
			return true;
		} else {
			return false;
		}
	}

	public override void DyingDone() {
		// Instantiate Lightbeam starting at the platform
		GameController.Instance.HeroRessurects();
		// The beam is instantiated at a fixed y, then moved so it sits the sprite's height minus
		// 0.2 above the death point. The bounds are read while the beam is still at full scale,
		// before its y scale is set to zero.
		lightBeamGO = Instantiate(lightBeamPrefab, new Vector2(HeroController.Instance.HeroHealth.deathPosition.transform.position.x,2.96f), Quaternion.identity) as GameObject;
		Renderer renderer = lightBeamGO.GetComponent<LightBeamController>().mainSprite;
		lightBeamGO.transform.position = new Vector2(
			HeroController.Instance.HeroHealth.deathPosition.transform.position.x,
			HeroController.Instance.HeroHealth.deathPosition.transform.position.y + renderer.bounds.size.y - 0.2f);
		lightBeamGO.transform.localScale = new Vector2(1, 0);
		// When the 2 second scale finishes, iTween calls OnLightBeamReady on this GameObject.
		iTween.ScaleTo(lightBeamGO, iTween.Hash("scale", new Vector3(1, 1, 0), "time", 2f, "oncomplete", "OnLightBeamReady", "oncompletetarget", this.gameObject));
	}

	void OnLightBeamReady() {
		StartCoroutine(StartResurrectAnim());
	}
	
	IEnumerator StartResurrectAnim() {
		yield return new WaitForSeconds(1f);
		HeroController.Instance.HeroAnimator.TriggerResurrect();
	}

	public override void ResurrectDone() {
		Destroy(lightBeamGO);

		HeroController.Instance.HeroHealth.gloriole.SetActive(true);
		HeroController.Instance.HeroHealth.Revive(1f, 1f, 1f);
		GameController.Instance.HeroRessurected();
	}

}
