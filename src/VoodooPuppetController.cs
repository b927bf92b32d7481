/*
 * Companion that trails just above the hero each physics step, sharing a row of slots with the
 * other wingmen. While the player holds the mouse or touches the screen during play, it fires a
 * weak bullet straight up every 0.25 seconds.
 */
using UnityEngine;

public class VoodooPuppetController : Wingman {

	[Header("Prefabs")]
	public GameObject bulletPrefab;

	private GameObject bulletGO;
	private Projectile projectile;

	private float shootRate = 0.25f;
	private Vector2 moveSpeed = new Vector2 (0f, 5f);
	private float spacing = 0.1f;
	private float nextShot;
	private Vector2 size;
	private float x, slotOffsetX;
	private int slotIndex;
	private float y;

	void Awake () {
		// The rendered width is read once and then used as each slot's width when spacing the
		// wingmen.
		size = GetComponent<Renderer>().bounds.size;
	}

	void FixedUpdate () {
		HandlePosition ();
		HandleShoot ();
	}

	/// <summary>
	/// The horizontal slot is centred on the hero's lazerSpawn: slotIndex runs from -(count-1) to
	/// count-1 in steps of 2. For example, with count 3 the values are -2, 0 and 2, and with count
	/// 2 they are -1 and 1. The offset is slotIndex*(spacing/2 + width/2). A lone wingman sits 0.2
	/// to the left instead. The step size is twice the distance times the delta time, so the puppet
	/// closes quickly when far away and slows as it nears. The even and odd branches use the same
	/// formula.
	/// </summary>
	private void HandlePosition () {
		int count = HeroController.Instance.WingmanList.Count;
		if (count == 1) {
			x = Mathf.MoveTowards(transform.position.x, HeroController.Instance.HeroShoot.lazerSpawn.position.x - 0.2f, Vector2.Distance(transform.position, HeroController.Instance.HeroShoot.lazerSpawn.position) * Time.deltaTime * 2f);
		} else if (HeroController.Instance.WingmanList.Count % 2 == 0) {
			slotIndex = (count - 1) * -1 + Index * 2;
			slotOffsetX = slotIndex * (spacing / 2f) + slotIndex * (size.x / 2f);
			x = Mathf.MoveTowards(transform.position.x, HeroController.Instance.HeroShoot.lazerSpawn.position.x + slotOffsetX, Vector2.Distance(transform.position, HeroController.Instance.HeroShoot.lazerSpawn.position) * Time.deltaTime * 2f);
		} else {
			slotIndex = (count - 1) * -1 + Index * 2;
			slotOffsetX = slotIndex * (spacing / 2f) + slotIndex * (size.x / 2f);
			x = Mathf.MoveTowards(transform.position.x, HeroController.Instance.HeroShoot.lazerSpawn.position.x + slotOffsetX, Vector2.Distance(transform.position, HeroController.Instance.HeroShoot.lazerSpawn.position) * Time.deltaTime * 2f);
		}
		// The vertical position is not eased: it snaps to 0.4 above the hero every step.
		y = HeroController.Instance.transform.position.y + 0.4f;
		transform.position = new Vector2(x, y);
	}

	private void HandleShoot () {
		// nextShot moves forward only when a shot is fired, so holding input gives one shot per
		// shootRate seconds.
		if(Time.time > nextShot) {
			if ((Input.GetMouseButton(0) || Input.touchCount > 0) && GameController.Instance.CurrentGamePhase == GameController.GamePhase.Playing) {
				bulletGO = bulletPrefab.Spawn (transform.position, Quaternion.identity);
				projectile = bulletGO.GetComponent<Projectile>();
				projectile.Reset ();
				projectile.MoveSpeed = moveSpeed;
				projectile.Damage = 0.25f;
				nextShot = Time.time + shootRate;
			}
		}
	}
}
