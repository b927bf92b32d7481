/*
 * When the hero is hit, shows the revenge speech bubble and fires a full ring of projectiles. The
 * ring comes from the hero's laser spawn and, when clones may use passive items, from every clone.
 * Prepare sizes the pool to one ring.
 */
using UnityEngine;

public class RevengeNova : OnHitItem {

	#region My own methods

	[Header ("Config")]
	public int projectiles;
	public float projectileSpeed;
	public float damage;

	[Header ("Prefabs")]
	public GameObject projectilePrefab;

	#endregion My own methods

	#region Methods

	/// <summary>
	/// Prepare item
	/// </summary>
	public override void Prepare () {
		projectilePrefab.CreatePool (projectiles);
	}

	/// <summary>
	/// Shoot around hero after receive a hit
	/// </summary>
	/// <param name="other"></param>
	public override void OnHit (GameObject other) {
		// The angle is never reset between origins. Each ring adds exactly 360°, though, so every
		// ring uses the same directions. With 8 projectiles these are 0°, 45°, … 315°.
		float angle = 0F;
		
		HeroController.Instance.ShowSpeechBubble (I18N.Instance.Get ("revenge"), 0, 3F, true);
		// Runs Count + 1 passes: indices below Count are clones, and the last pass is the hero.
		for (int i = 0; i < HeroController.Instance.CloneList.Count + 1; i++) {
			Vector2 position;
			if (i < HeroController.Instance.CloneList.Count) {
				// Skips only the clone passes, so the hero's ring still fires.
				if (!HeroController.Instance.ClonesDoPassiveItems)
					continue;
				position = HeroController.Instance.CloneList [i].transform.position;
			} else {
				position = HeroController.Instance.HeroShoot.lazerSpawn.position;
			}

			for (int j = 0; j < projectiles; j++) {
				GameObject projectileGO = projectilePrefab.Spawn (position, Quaternion.Euler (0, 0, angle));
				Projectile projectile = projectileGO.GetComponent<Projectile> ();
				projectile.MoveSpeed = new Vector2 (0, projectileSpeed);
				projectile.Damage = damage;
				angle += 360F / projectiles;
			}
		}
	}

	/// <summary>
	/// Clear item
	/// </summary>
	public override void Clear () {
		projectilePrefab.DestroyAll ();
	}

	#endregion Methods
}
