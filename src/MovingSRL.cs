/*
 * Drives six horizontal lasers that sweep up and down the screen together and fire damaging
 * overlays along each one. Prepare builds six start, laser and light objects, all hidden.
 * TriggerUltimate shows the starts, and MovingSRLStart.Spawn then sets IsSpawned, which reveals
 * the lasers and lights. While active and spawned, Update moves everything vertically, turns back
 * at the screen edges and starts Shoot. StopItem hides everything and clears IsSpawned, so the
 * next spawn reveals the lasers and lights again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovingSRL : TimedItem
{
	[Header("Prefabs")]
	public GameObject laserPrefab;
	public GameObject startPrefab;
	public GameObject lightPrefab;
	public GameObject overlayPrefab;

	[Header("Config")]
	public float shootRate;

	public bool IsSpawned
	{
		get
		{
			return _isSpawned;
		}

		set
		{
			// Only the change from false to true turns lasers and lights on; setting true again
			// while already spawned does nothing extra.
			if(value && !IsSpawned)
            {
				for (int i = 0; i < Starts.Count; i++)
				{
					Lasers[i].SetActive(true);
					Lights[i].SetActive(true);
				}
			}
			_isSpawned = value;
		}
	}

	List<GameObject> Lasers { get; set; }
	List<GameObject> Starts { get; set; }
	List<GameObject> Lights { get; set; }

	bool _isSpawned;
	float nextShoot;
	bool moveUp;
	/// <summary>
	/// Vertical speed in units per second; it starts negative, so the first sweep goes down, and it
	/// keeps its sign between uses.
	/// </summary>
	float moveRate = -1f;

	void Awake ()
	{
		Lasers = new List<GameObject>();
		Starts = new List<GameObject>();
		Lights = new List<GameObject>();
	}

	public override void Prepare()
	{
		overlayPrefab.CreatePool(30);

		// Row spacing: with MaximumScreen.y = 5, distance = 5 * 2 * 0.66 / 6 = 1.1, so the six
		// rows sit at y = 4.8, 3.7, 2.6, 1.5, 0.4 and -0.7.
		float distance = GameController.MaximumScreen.y * 2 * 0.66f / 6;
		GameObject startGO, laserGO, lightGO;
		Vector2 scale = new Vector2(0.5f, 0.5f);
		float offsetBottom = -0.2f;
		float topY = GameController.MaximumScreen.y;
		Vector2 laserPos;
		Vector2 startPos;
		float laserRotation;

		for (int i = 0; i < 6; i++)
		{
			// Even rows start at the right edge rotated 90 degrees and odd rows at the left edge
			// rotated -90, so the rows alternate sides.
			if (i % 2 == 0)
			{
				laserRotation = 90;
				laserPos = new Vector3(GameController.MaximumScreen.x, topY - i * distance + offsetBottom);
			}
			else
			{
				laserRotation = -90;
				laserPos = new Vector3(-GameController.MaximumScreen.x, topY - i * distance + offsetBottom);
			}

			laserGO = Instantiate(laserPrefab,
				laserPos, Quaternion.Euler(0, 0, laserRotation)) as GameObject;
			laserGO.transform.localScale = scale;
			laserGO.SetActive(false);
			lightGO = Instantiate(lightPrefab,
				laserPos, Quaternion.Euler(0, 0, laserRotation)) as GameObject;
			lightGO.SetActive(false);
			lightGO.transform.localScale = scale;

			if (i % 2 == 0)
			{
				startPos = new Vector2(GameController.MaximumScreen.x, laserPos.y);
			}
			else
			{
				startPos = new Vector2(-GameController.MaximumScreen.x, laserPos.y);
			}

			startGO = Instantiate(startPrefab, startPos, Quaternion.identity) as GameObject;
			startGO.SetActive(false);

			Starts.Add(startGO);
			Lights.Add(lightGO);
			Lasers.Add(laserGO);
		}
	}

	public override void TriggerUltimate()
	{
		for (int i = 0; i < Starts.Count; i++)
		{
			Starts[i].SetActive(true);
		}
	}

	public override void Update()
	{
		base.Update();

		if(isActive && IsSpawned)
        {
            if (!moveUp)
            {
				// When the lowest start (last row) reaches the bottom edge the sweep turns upward;
				// when the top start reaches the top edge it turns down.
				if(Starts[Starts.Count - 1].transform.position.y <= -GameController.MaximumScreen.y)
                {
					moveUp = true;
					moveRate *= -1;
				}
            }
            else
            {
				if (Starts[0].transform.position.y >= GameController.MaximumScreen.y)
				{
					moveUp = false;
					moveRate *= -1;
				}
            }

			for (int i = 0; i < 6; i++)
            {
				Starts[i].transform.Translate(new Vector2(0f, moveRate * Time.deltaTime));
				// Translate works in each object's rotated local space, where local x points up at
				// 90 degrees and down at -90; negating the step on odd rows moves every laser and
				// light the same way as the starts.
				if(i % 2 == 0)
                {
					Lasers[i].transform.Translate(new Vector2(moveRate * Time.deltaTime, 0f));
					Lights[i].transform.Translate(new Vector2(moveRate * Time.deltaTime, 0f));
				}
                else
                {
					Lasers[i].transform.Translate(new Vector2(-moveRate * Time.deltaTime, 0f));
					Lights[i].transform.Translate(new Vector2(-moveRate * Time.deltaTime, 0f));
				}
            }
           
            StartCoroutine(Shoot());
		}
	}

	private IEnumerator Shoot()
    {
		// The body runs during StartCoroutine because nothing yields before it; the time gate
		// limits each volley of six overlays to once per shootRate seconds.
		if (Time.time > nextShoot)
		{
		  for (int i = 0; i < 6; i++)
		  {
				GameObject laserOverlayGO = overlayPrefab.Spawn();
				RainbowLazerOverlay lazerOverlay = laserOverlayGO.GetComponent<RainbowLazerOverlay>();

				lazerOverlay.Reset();

				lazerOverlay.IsIndestructible = true;

				//put the lazer overlay inside the lazer
				laserOverlayGO.transform.SetParent(Lasers[i].transform);

				lazerOverlay.MoveSpeed = new Vector2(0, 5f);
				
                lazerOverlay.Damage = ItemConfig.Damage;

				//make sure the lazer overlay sorting order is higher than the lazers
				Renderer overlayRenderer = laserOverlayGO.GetComponent<Renderer>();
				overlayRenderer.sortingLayerName = "Characters";
				overlayRenderer.sortingOrder = 51;

				nextShoot = Time.time + shootRate;

				// Set after parenting, so each overlay sits at its laser's origin and takes on the
				// laser's 0.5 scale and rotation.
				laserOverlayGO.transform.localPosition = Vector2.zero;
				laserOverlayGO.transform.localScale = Vector2.one;
				laserOverlayGO.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
		}
		yield return null;
	}

   	public override void StopItem()
	{
		base.StopItem();

		overlayPrefab.RecycleAll();

		for (int i = 0; i < Starts.Count; i++)
		{
			Starts[i].SetActive(false);
			Lasers[i].SetActive(false);
			Lights[i].SetActive(false);
		}

		IsSpawned = false;
	}

    public override void Clear()
    {
        base.Clear();

		overlayPrefab.DestroyAll();
	}
}
