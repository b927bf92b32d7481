/*
 * One corner of the lightning star. It draws jittered lightning to its linked point and to nearby
 * enemies, and deals damage over time while it and its linked point are both active. Enemies come
 * from two sets: those touching its box collider, and up to five reported through
 * EnemyEnteredTeslaArea. Init must run before Update or Deactivate, since it creates the lists and
 * line renderers.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeslaPoint : MonoBehaviour
{
	public BoxCollider2D boxCollider;
	public Transform teslaStart;
	public Animator teslaAnim;

	private float nextRefresh = 0f;
	private float damage = 0f;
	private float nextDamage = 0f;
	/// <summary>
	/// Seconds between damage ticks; each hit is also scaled by it, so the damage value works as an
	/// amount per second.
	/// </summary>
	private float damageRate = 0.25f;

	public bool IsActive { get; private set; }
	public TeslaPoint LightningTo { get; set; }
	public Vector3 FrameLightningTo { get; set; }
	private GameObject MainLightningPrefab { get; set; }
	private GameObject EnemyLightningPrefab { get; set; }
	private List<EnemyController> EnemyMapCircle { get; set; }
	private List<EnemyController> EnemyMapBox { get; set; }
	private List<LineRenderer> FrameLineRenderers { get; set; }
	private LineRenderer FrameLightRenderer { get; set; }
	private List<LineRenderer> MainLineRenderers { get; set; }
	private LineRenderer MainLightRenderer { get; set; }
	List<LineRenderer> EnemyLineRenderers { get; set; }

	public void Init(TeslaPoint lightningTo, Vector3 frameLightningTo, int mainLightnings,
		GameObject mainLightningPrefab, int enemyLightnings, GameObject enemyLightningPrefab,
		GameObject mainLightPrefab, GameObject frameLightningPrefab, GameObject frameLightPrefab,
		float _damage)
	{
		LightningTo = lightningTo;
		FrameLightningTo = frameLightningTo;

		float distance = Vector2.Distance(transform.position, LightningTo.transform.position);
		// The box is as tall as the distance to the linked point, and the offset shifts it up by
		// half, so it runs from this point's origin along its local y axis.
		boxCollider.size = new Vector2(boxCollider.bounds.size.x, distance);
		boxCollider.offset = new Vector2(0, distance / 2);

		Quaternion lookRotation = Quaternion.LookRotation(
					transform.position - LightningTo.transform.position, Vector3.forward);
		// Zeroing x and y of the quaternion leaves only its z and w parts, so the applied rotation
		// turns the point in the 2D plane only.
		lookRotation.x = 0f;
		lookRotation.y = 0f;
		transform.rotation = lookRotation;

		MainLightningPrefab = mainLightningPrefab;
		EnemyLightningPrefab = enemyLightningPrefab;

		//create instances
		EnemyMapCircle = new List<EnemyController>();
		EnemyMapBox = new List<EnemyController>();

		MainLineRenderers = new List<LineRenderer>();
		for (int i = 0; i < mainLightnings; i++)
		{
			MainLineRenderers.Add(MainLightningPrefab.
				Spawn().GetComponent<LineRenderer>());
		}

		EnemyLineRenderers = new List<LineRenderer>();
		// Two renderers per enemy for up to five enemies; with enemyLightnings = 2 this makes 10.
		for (int i = 0; i < enemyLightnings * 5; i++)
		{
			EnemyLineRenderers.Add(EnemyLightningPrefab.
				Spawn().GetComponent<LineRenderer>());
		}

		MainLightRenderer = mainLightPrefab.
				Spawn().GetComponent<LineRenderer>();

		FrameLineRenderers = new List<LineRenderer>();
		for (int i = 0; i < mainLightnings; i++)
		{
		}

		damage = _damage;
	}

	public void Deactivate()
	{
		teslaAnim.SetTrigger("hide");

		EnemyMapCircle.Clear();
		EnemyMapBox.Clear();

		IsActive = false;
		for (int i = 0; i < MainLineRenderers.Count; i++)
		{
			MainLineRenderers[i].SetVertexCount(0);
		}
		for (int i = 0; i < EnemyLineRenderers.Count; i++)
		{
			EnemyLineRenderers[i].SetVertexCount(0);
		}
		MainLightRenderer.SetVertexCount(0);
	}

	public void Activate()
	{
		teslaAnim.SetTrigger("show");

		IsActive = true;
	}

	void Update()
	{
		// Nothing is drawn or hit unless both ends are active, so a line appears only once its
		// partner point is active too.
		if (IsActive && LightningTo.IsActive)
		{
			if (Time.time > nextRefresh)
			{
				DrawEnemyLightnings();
				DrawMainLightning();
				nextRefresh = Time.time + 0.01f;
			}

			if (Time.time > nextDamage)
			{
				for (int i = 0; i < EnemyMapCircle.Count; i++)
				{
					// Circle enemies take half the box rate: with damage 40, box hits are 10 and
					// circle hits 5 every 0.25 s, so 40 and 20 per second; an enemy in both sets
					// takes both.
					EnemyMapCircle[i].Hit(damage * damageRate / 2, EffectType.Lightning);
				}

				for (int i = 0; i < EnemyMapBox.Count; i++)
				{
					EnemyMapBox[i].Hit(damage * damageRate, EffectType.Lightning);
				}
				nextDamage = Time.time + damageRate;
			}
		}
	}

	private void DrawMainLightning()
	{

		float distance = Vector3.Distance(teslaStart.position, LightningTo.teslaStart.position);
		int vertexCount = 5;

		// One vertex per 0.2 units plus the two ends: a distance of 1.0 gives 5 + 2 = 7 vertices,
		// and the five inner ones sit at j/7 along the line, offset by up to 0.06 on x and y.
		vertexCount = Mathf.FloorToInt(distance / 0.2f) + 2;
		//Default main lightning
		for (int i = 0; i < MainLineRenderers.Count; i++)
		{
			MainLineRenderers[i].SetVertexCount(vertexCount);
			MainLineRenderers[i].SetPosition(0, teslaStart.position);

			Vector3 prevPosition = teslaStart.position;
			for (int j = 1; j < vertexCount - 1; j++)
			{
				Vector3 middlePos = Vector3.Lerp(teslaStart.position,
						LightningTo.teslaStart.position, (float)j / vertexCount);

				prevPosition = new Vector3(middlePos.x + Random.Range(-0.06f, 0.06f),
					middlePos.y + Random.Range(-0.06f, 0.06f));

				MainLineRenderers[i].SetPosition(j, prevPosition);
			}

			MainLineRenderers[i].SetPosition(vertexCount - 1, LightningTo.teslaStart.position);
		}

		MainLightRenderer.SetVertexCount(2);
		MainLightRenderer.SetPosition(0, teslaStart.position);
		MainLightRenderer.SetPosition(1, LightningTo.teslaStart.position);

		// The alpha is drawn again from 0.2 to 0.5 on each refresh, which makes the straight glow
		// line flicker.
		Color color = new Color(0.5647f, 0.58823f, 1f, Random.Range(0.2f, 0.5f));

		MainLightRenderer.SetColors(color, color);
	}

	private void DrawFrameLightning()
	{
		float distance = Vector3.Distance(transform.position, FrameLightningTo);
		int vertexCount = 5;

		vertexCount = Mathf.FloorToInt(distance / 0.2f) + 2;
		for (int i = 0; i < MainLineRenderers.Count; i++)
		{
			FrameLineRenderers[i].SetVertexCount(vertexCount);
			FrameLineRenderers[i].SetPosition(0, transform.position);

			Vector3 prevPosition = transform.position;
			for (int j = 1; j < vertexCount - 1; j++)
			{
				Vector3 middlePos = Vector3.Lerp(transform.position,
						FrameLightningTo, (float)j / vertexCount);

				prevPosition = new Vector3(middlePos.x + Random.Range(-0.06f, 0.06f),
					middlePos.y + Random.Range(-0.06f, 0.06f));

				FrameLineRenderers[i].SetPosition(j, prevPosition);
			}

			FrameLineRenderers[i].SetPosition(vertexCount - 1, FrameLightningTo);
		}

		FrameLightRenderer.SetPosition(0, transform.position);
		FrameLightRenderer.SetPosition(1, FrameLightningTo);

		Color color = new Color(1f, 1f, 1f, Random.Range(0.2f, 1f));

		FrameLightRenderer.SetColors(color, color);
	}

	private void DrawEnemyLightnings()
	{
		int arrayIndex = 0;
		for (int i = 0; i < EnemyMapCircle.Count; i++)
		{
			// A destroyed enemy object converts to false here, so destroyed and dead enemies both
			// drop out; i-- keeps the loop from skipping the next entry.
			if (EnemyMapCircle[i] && !(EnemyMapCircle[i].IsDead))
			{
				float distance = Vector3.Distance(teslaStart.position, EnemyMapCircle[i].transform.position);
				int vertexCount = 5;

				vertexCount = Mathf.FloorToInt(distance / 0.2f) + 2;
				// Enemy slot arrayIndex owns renderers 2 * arrayIndex and 2 * arrayIndex + 1.
				for (int j = arrayIndex * 2; j <= arrayIndex * 2 + 1; j++)
				{
					EnemyLineRenderers[j].SetVertexCount(vertexCount);
					EnemyLineRenderers[j].SetPosition(0, teslaStart.position);

					Vector3 prevPosition = teslaStart.position;
					for (int k = 1; k < vertexCount - 1; k++)
					{
						Vector3 middlePos = Vector3.Lerp(teslaStart.position,
							EnemyMapCircle[i].transform.position, (float)k / vertexCount);

						prevPosition = new Vector3(middlePos.x + Random.Range(-0.06f, 0.06f),
							middlePos.y + Random.Range(-0.06f, 0.06f));

						EnemyLineRenderers[j].SetPosition(k, prevPosition);
					}

					EnemyLineRenderers[j].SetPosition(vertexCount - 1, EnemyMapCircle[i].transform.position);
				}
			}
			else
			{
				EnemyMapCircle.RemoveAt(i--);
				for (int j = arrayIndex * 2; j <= arrayIndex * 2 + 1; j++)
				{
					EnemyLineRenderers[j].SetVertexCount(0);
				}
			}

			arrayIndex++;
		}

		// Blanks the remaining renderers up to index 9, which is the last of the 10 that Init
		// creates when enemyLightnings is 2.
		for (int i = arrayIndex * 2; i < 10; i++)
		{
			EnemyLineRenderers[i].SetVertexCount(0);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Only an active point collects enemies, and Contains stops one enemy from being added
		// twice; removal on exit happens even while inactive.
		if (IsActive && other.CompareTag("Enemy")
			&& !EnemyMapBox.Contains(other.GetComponent<EnemyController>()))
		{
			EnemyMapBox.Add(other.GetComponent<EnemyController>());
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("Enemy"))
		{
			EnemyMapBox.Remove(other.GetComponent<EnemyController>());
		}
	}

	public void EnemyEnteredTeslaArea(EnemyController enemy)
	{
		// Caps the circle set at five, which matches the five renderer pairs drawn for it.
		if (EnemyMapCircle.Count < 5 && !EnemyMapCircle.Contains(enemy))
			EnemyMapCircle.Add(enemy);
	}

	public void EnemyLeftTeslaArea(EnemyController enemy)
	{
		EnemyMapCircle.Remove(enemy);
	}
}
