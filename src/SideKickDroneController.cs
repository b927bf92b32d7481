/*
 * Controls one wingman drone. Init revives it below the bottom of the screen. Each frame while
 * alive, Update flies it toward a fixed side of the hero and fires while input is held. Enemy
 * bullets cost it 1 health and flash its sprite white. Die leaves a shadowless wreck on the tile
 * layer, parented to the background. Explode spawns an explosion and deactivates the object.
 */
using System;
using UnityEngine;

public class SideKickDroneController : Wingman {
	#region Private variables

	private float nextShot;
	private Vector2 bulletSpeed = new Vector2 (0, 5);
	private GameObject bulletGO;
	private Projectile projectile;
	private GameObject explosionGO;
	private HitIndicatorBase hitIndicator;

	#endregion Private variables

	#region My own methods

	[Header ("Links")]
	public Animator droneAnimator;
	public SpriteRenderer mainSprite;
	public SpriteRenderer shadowSprite;
	public GameObject explosionPrefab;

	[Header ("Prefabs")]
	public GameObject bulletPrefab;
	public GameObject impactPrefab;

	private float shootRate = 0.25F;

	#endregion My own methods

	#region Methods

	public override void Init (float totalHealth)
	{
		base.Init (totalHealth);

		droneAnimator.SetTrigger("default");
		// Starts at a random x, 0.5 units below the screen's bottom edge, so the drone flies in.
		transform.position = new Vector2 (UnityEngine.Random.Range (-GameController.MaximumScreen.x, GameController.MaximumScreen.x), -GameController.MaximumScreen.y - 0.5F);
		mainSprite.sortingLayerName = "Projectiles";
		shadowSprite.enabled = true;
		// Unparenting undoes the background parenting that Die applies.
		transform.SetParent (null);
		transform.localScale = Vector2.one;
		this.droneAnimator.SetTrigger ("default");

	}

	public override void Die ( EffectType effectType )
	{
		base.Die ( effectType );
		this.droneAnimator.SetTrigger ( "die" );
		mainSprite.sortingLayerName = "Tiles";
		shadowSprite.enabled = false;
		// As a child of the active background, the wreck moves with it.
		transform.SetParent (TileGenerator.Instance.GetActiveBackground ().transform);
	}

	#endregion Methods

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake () {
		// HitIndicatorBase must be on the same object, and it flashes mainSprite.
		this.hitIndicator = GetComponent<HitIndicatorBase> ();
		this.hitIndicator.init (mainSprite, Color.white);
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update () {
		if (!IsDead) {
			float xPos = 0.3F;
			// Index 0 follows 0.3 units to the hero's left, and any other index 0.3 units to the
			// right.
			if (this.Index == 0) {
				xPos = -0.3F;
			} else {
				xPos = 0.3F;

			}
			Vector2 position = new Vector2 (HeroController.Instance.transform.position.x + xPos, HeroController.Instance.transform.position.y);
			// The drone moves at a third of the hero's speed. A MoveSpeed.Amount of 3 gives 1
			// unit/s, so the drone trails the hero.
			transform.position = Vector2.MoveTowards (transform.position, position, HeroController.Instance.MoveSpeed.Amount / 3F * Time.deltaTime);
			HandleShoot ();
		}
	}

	/// <summary>
	/// Handles the shots
	/// </summary>
	private void HandleShoot () {
		// nextShot advances only when a shot fires, so pressing again after a pause fires at once.
		// While input is held, shots come every 0.25 s.
		if (Time.time > nextShot) {
			if (GameController.Instance.CurrentGamePhase == GamePhase.Playing && (Input.GetMouseButton (0) || Input.touchCount > 0)) {
				bulletGO = bulletPrefab.Spawn (transform.position, Quaternion.identity);
				projectile = bulletGO.GetComponent<Projectile> ();
				projectile.Reset ();
				projectile.MoveSpeed = bulletSpeed;
				projectile.Damage = 0.25F;
				nextShot = Time.time + shootRate;
			}
		}
	}

	private void OnTriggerEnter2D (Collider2D other) {
		if (other.CompareTag ("EnemyBullet")) {
			// The impact offset is -0.05 plus 0–0.05 on each axis, so it lands between 0.05 units
			// below-left of the drone's centre and the centre itself.
			Vector2 impactPosition = new Vector2 (transform.position.x - 0.05F + UnityEngine.Random.Range (0F, 0.05F), transform.position.y - 0.05F + UnityEngine.Random.Range (0F, 0.05F));
			GameObject impact = impactPrefab.Spawn (impactPosition, Quaternion.identity);
			// Parented to the drone so the impact moves with it.
			impact.transform.SetParent (this.transform);
			impact.GetComponent<SpriteRenderer> ().sortingLayerName = "Projectiles";
			other.gameObject.Recycle ();
			this.Hit (1F);
			StartCoroutine (this.hitIndicator.whiteSprite ());
		}
	}

	/// <summary>
	/// Deactivates the drone as well. SideKickDrones turns it back on in its resurrection loop.
	/// </summary>
	public void Explode () {
		explosionGO = explosionPrefab.Spawn (transform.position, Quaternion.identity);
		explosionGO.GetComponent<Animator> ().SetTrigger ("explode");
		gameObject.SetActive (false);
	}
}
