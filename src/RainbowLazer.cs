/*
 * Runs a timed beam ability. Prepare pools the damaging overlays and builds the start, light and
 * beam objects as hidden children of the hero's laser spawn. TriggerUltimate shows only the start
 * object. Once that object's animator reaches the "shoot" state, Update enables the beam and
 * lights, changes the beam width every frame and spawns an overlay at most every shootRate
 * seconds. StopItem hides everything, recycles the overlays and stops the flicker coroutine, and
 * Clear destroys the overlay pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MEC;
using Holoville.HOTween;
using Vexe.Runtime.Types;
using Core.Timer;
using Core.Extensions;

public class RainbowLazer : TimedItem
{

	public GameObject laserBeamPrefab;
	public GameObject laserOverlayPrefab;
	public GameObject laserStartPrefab;
	public GameObject lightMiddlePrefab;
	public GameObject lightStartPrefab;

	public Color[] colorRange;

	private Transform endEffectTransform;
	private Transform lazerSpawn;
	private Transform laserTransform;

	private GameObject laserGO;
	private GameObject laserStartGO;
	private Animator laserStartAnimator;
	private GameObject lightMiddleGO;
	private GameObject lightStartGO;
	private SpriteRenderer lightMiddleSpriteRenderer;
	private SpriteRenderer lightStartSpriteRenderer;

	/// <summary>
	/// This is the time after which the next overlay may spawn, and Shoot moves it forward by
	/// shootRate each time.
	/// </summary>
	private float nextShoot;
	/// <summary>
	/// This is the start light's alpha as authored in the prefab, and the flicker only ever lowers
	/// it from here.
	/// </summary>
	private float startLightOpacity;

	private float shootRate = 0.1f;

	public void Awake()
	{
		onAwake();

		// Prepare parents every beam object to this cached transform, so it depends on this having
		// been set first.
		lazerSpawn = HeroController.Instance.HeroShoot.lazerSpawn; 
	}

	public override void Prepare()
	{

		laserOverlayPrefab.CreatePool(10);

		laserStartGO = GameObject.Instantiate(laserStartPrefab,
			Vector3.zero, 
			Quaternion.identity) as GameObject;
		laserStartGO.transform.SetParent(lazerSpawn);
		laserStartGO.transform.localPosition = new Vector3(0, 0.1f);
		laserStartAnimator = laserStartGO.GetComponent<Animator>();
		SpriteRenderer[] srs = laserStartGO.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sr in srs) {
			if (sr.gameObject.name == "start_outer") {
			}
			else if (sr.gameObject.name == "start_inner") {
			}
		}


		// This object stays hidden until TriggerUltimate shows it, and its animation state decides
		// when HandleTouch turns on the beam.
		laserStartGO.SetActive(false);

		lightMiddleGO = GameObject.Instantiate(lightMiddlePrefab);
		lightMiddleSpriteRenderer = lightMiddleGO.GetComponent<SpriteRenderer>();
		lightMiddleGO.transform.SetParent(lazerSpawn);
		lightMiddleGO.transform.localPosition = new Vector3(0, 0);
		lightMiddleGO.SetActive(false);


		lightStartGO = GameObject.Instantiate(lightStartPrefab);
		lightStartSpriteRenderer = lightStartGO.GetComponent<SpriteRenderer>();
		lightStartGO.transform.SetParent(lazerSpawn);
		lightStartGO.transform.localPosition = new Vector3(0, 0);
		lightStartGO.SetActive(false);

		startLightOpacity = lightStartSpriteRenderer.color.a;


		laserGO = GameObject.Instantiate(laserBeamPrefab);
		laserGO.transform.SetParent(lazerSpawn);
		laserGO.transform.localPosition = new Vector3(0, 0);
		laserGO.SetActive(false);

	}

	void Update()
	{
		base.Update();

		if (isActive) {
			HandleTouch();
		}
	}

	void HandleTouch()
	{

		if (laserStartAnimator.GetCurrentAnimatorStateInfo(0).IsName("shoot")) {

			// Because of this check the beam and lights are enabled, and the color coroutine
			// started, only on the first frame in the shoot state. StopItem hides the beam again,
			// so the next trigger starts the coroutine once more.
			if (!laserGO.activeSelf) {
				laserGO.SetActive(true);
				lightMiddleGO.SetActive(true);
				lightStartGO.SetActive(true);

				// Animate colors
				StartCoroutine("AnimateLaserColor");
			}

			AnimateLaserWidth();
			Shoot();

		}

	}

	void Shoot()
	{

		// With shootRate at 0.1, at most about ten overlays spawn per second while the beam is up.
		if (Time.time > nextShoot) {

			GameObject overlayGO = laserOverlayPrefab.Spawn(Vector3.zero, Quaternion.identity);
			RainbowLazerOverlay overlayProjectile = overlayGO.GetComponent<RainbowLazerOverlay>();
			overlayProjectile.Reset();
			overlayProjectile.IsIndestructible = true;
			overlayProjectile.MoveSpeed = new Vector3(0, 5);
			overlayProjectile.Damage = ItemConfig.Damage;
			
			Renderer renderer = overlayGO.GetComponent<Renderer>();
			renderer.sortingLayerName = "Characters";
			renderer.sortingOrder = 51;

			nextShoot = Time.time + shootRate;

			// Parenting the overlay to the spawn point makes it follow the hero, because
			// RainbowLazerOverlay moves it in local space.
			overlayGO.transform.SetParent(lazerSpawn);
			overlayGO.transform.localPosition = new Vector3(0, 0.1f);

		}

	}

	void AnimateLaserWidth()
	{
		float scaleX = Random.Range(0.8f, 1.2f);

		laserGO.transform.localScale = new Vector3(scaleX, 1);
	}

	IEnumerator AnimateLaserColor()
	{

		while(true) {
			// The offset lies in the range -0.1 to 0, so the lights only dim; a base alpha of 0.8
			// stays between 0.7 and 0.8.
			float lightOpacity = Random.Range(-0.1f, 0);
			Color newColor = lightMiddleSpriteRenderer.color;
			newColor.a = startLightOpacity + lightOpacity;
			lightMiddleSpriteRenderer.color = newColor;
			lightStartSpriteRenderer.color = newColor;
			yield return new WaitForSeconds(0.07f);
		}	
	}

	public override void StopItem()
	{

		base.StopItem();

		laserGO.SetActive(false);
		laserStartGO.SetActive(false);
		lightMiddleGO.SetActive(false);
		lightStartGO.SetActive(false);

		laserOverlayPrefab.RecycleAll();

		// Stopping by name works because the coroutine was started with the same string.
		StopCoroutine("AnimateLaserColor");

		// The hero stays on the Projectiles layer while the beam is active and is put back on
		// Characters here.
		HeroController.Instance.spriteRenderer.sortingLayerName = "Characters";

	}

	public override void TriggerUltimate()
	{
		TriggerUltimate(true);
		laserStartGO.SetActive(true);

		HeroController.Instance.spriteRenderer.sortingLayerName = "Projectiles";

	}

	public override void Clear()
	{
		base.Clear();

		laserOverlayPrefab.DestroyAll();
	}

}
