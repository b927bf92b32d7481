/*
 * Builds a five-point lightning star around one new root object and keeps it hidden until use.
 * Prepare links each point to the next in the chain 1, 2, 3, 4, 5 and back to 1, and gives each a
 * second point as its frame target. TriggerUltimate shows the points one after another, and
 * StopItem turns them off in reverse order before hiding them. Prepare must run before either of
 * them, since it fills the five point fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningPentagram : TimedItem
{
	[Header("Prefabs")]
	public GameObject teslaPointPrefab;
	public GameObject mainLightningPrefab;
	public GameObject mainLightningLightPrefab;
	public GameObject enemyLightningPrefab;
	public GameObject frameLightningPrefab;
	public GameObject frameLightPrefab;

	/// <summary>
	/// Set in Prepare at local (0,1), (-0.75,-1), (1,0.25), (-1,0.25) and (0.75,-1), so the chain
	/// 1-2-3-4-5-1 traces the star and the frame targets 1-4, 4-2, 2-5, 5-3, 3-1 trace the outer
	/// pentagon.
	/// </summary>
	TeslaPoint point1;
	TeslaPoint point2;
	TeslaPoint point3;
	TeslaPoint point4;
	TeslaPoint point5;
	private Transform root;

	public override void TriggerUltimate()
	{
		// Frame targets were read as world positions while the root was unrotated, so the root
		// goes back to identity before the points reappear.
		root.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		StartCoroutine(StartPentagram());
	}

	/// <summary>
	/// The points appear 0.1 s apart, so the last appears 0.4 s after the first; the TeslaPoints
	/// themselves turn active later through TeslaPointAnimHandler, not here.
	/// </summary>
	private IEnumerator StartPentagram()
	{
		point1.transform.parent.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		point2.transform.parent.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		point3.transform.parent.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		point4.transform.parent.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		point5.transform.parent.parent.gameObject.SetActive(true);
	}

	public override void StopItem()
	{
		base.StopItem();

		StartCoroutine(RunDeactivation());
	}

	private IEnumerator RunDeactivation()
	{
		// Points switch off in the reverse of the order they were shown in.
		point5.Deactivate();
		yield return new WaitForSeconds(0.1f);
		point4.Deactivate();
		yield return new WaitForSeconds(0.1f);
		point3.Deactivate();
		yield return new WaitForSeconds(0.1f);
		point2.Deactivate();
		yield return new WaitForSeconds(0.1f);
		point1.Deactivate();

		// The objects stay active for 2 s so the hide trigger can play; switching them off sooner
		// would stop their Animators partway through.
		yield return new WaitForSeconds(2f);
		point1.transform.parent.parent.gameObject.SetActive(false);
		point2.transform.parent.parent.gameObject.SetActive(false);
		point3.transform.parent.parent.gameObject.SetActive(false);
		point4.transform.parent.parent.gameObject.SetActive(false);
		point5.transform.parent.parent.gameObject.SetActive(false);
	}

	public override void Prepare()
    {
		// Pool sizes match what Init spawns for five points: 5 × 4 main lines = 20, 5 × 2 × 5
		// enemy lines = 50, and one main light each = 5.
		teslaPointPrefab.CreatePool(5);
		mainLightningPrefab.CreatePool(20);
		mainLightningLightPrefab.CreatePool(5);
		enemyLightningPrefab.CreatePool(50);

		root = new GameObject().transform;
		root.position = new Vector2(0, 0.2f);

		GameObject go = teslaPointPrefab.Spawn(new Vector2(0, 1), Quaternion.identity);
		go.transform.SetParent(root);
		go.transform.localPosition = new Vector2(0, 1);
		point1 = go.GetComponentInChildren<TeslaPoint>();
		go = teslaPointPrefab.Spawn(new Vector2(-0.75f, -1), Quaternion.identity);
		go.transform.SetParent(root);
		go.transform.localPosition = new Vector2(-0.75f, -1);
		point2 = go.GetComponentInChildren<TeslaPoint>();
		go = teslaPointPrefab.Spawn(new Vector2(1, 0.25f), Quaternion.identity);
		go.transform.SetParent(root);
		go.transform.localPosition = new Vector2(1, 0.25f);
		point3 = go.GetComponentInChildren<TeslaPoint>();
		go = teslaPointPrefab.Spawn(new Vector2(-1, 0.25f), Quaternion.identity);
		go.transform.SetParent(root);
		go.transform.localPosition = new Vector2(-1, 0.25f);
		point4 = go.GetComponentInChildren<TeslaPoint>();
		go = teslaPointPrefab.Spawn(new Vector2(0.75f, -1), Quaternion.identity);
		go.transform.SetParent(root);
		go.transform.localPosition = new Vector2(0.75f, -1);
		point5 = go.GetComponentInChildren<TeslaPoint>();

		// Arguments 4 and 2 give each point four main lightning lines and 2 × 5 = 10 enemy line
		// slots; the frame target is read now, after all five points sit under the root.
		point1.Init(point2, point4.transform.position, 4, mainLightningPrefab, 2,
			enemyLightningPrefab, mainLightningLightPrefab, frameLightningPrefab, frameLightPrefab, ItemConfig.Damage);

		point2.Init(point3, point5.transform.position, 4, mainLightningPrefab, 2,
			enemyLightningPrefab, mainLightningLightPrefab, frameLightningPrefab, frameLightPrefab, ItemConfig.Damage);


		point3.Init(point4, point1.transform.position, 4, mainLightningPrefab, 2,
			enemyLightningPrefab, mainLightningLightPrefab, frameLightningPrefab, frameLightPrefab, ItemConfig.Damage);


		point4.Init(point5, point2.transform.position, 4, mainLightningPrefab, 2,
			enemyLightningPrefab, mainLightningLightPrefab, frameLightningPrefab, frameLightPrefab, ItemConfig.Damage);


		point5.Init(point1, point3.transform.position, 4, mainLightningPrefab, 2,
			enemyLightningPrefab, mainLightningLightPrefab, frameLightningPrefab, frameLightPrefab, ItemConfig.Damage);

		// Hidden right after Init so nothing shows until TriggerUltimate.
		point1.transform.parent.parent.gameObject.SetActive(false);
		point2.transform.parent.parent.gameObject.SetActive(false);
		point3.transform.parent.parent.gameObject.SetActive(false);
		point4.transform.parent.parent.gameObject.SetActive(false);
		point5.transform.parent.parent.gameObject.SetActive(false);
	}

    public override void Clear()
    {
        base.Clear();
		teslaPointPrefab.DestroyAll();
		mainLightningPrefab.DestroyAll();
		mainLightningLightPrefab.DestroyAll();
		enemyLightningPrefab.DestroyAll();
	}
}
