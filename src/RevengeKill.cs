using UnityEngine;
using Fenrirex.BulletML;

public class RevengeKill : OnHitItem {

    #region Public variables

    /// <summary>
    /// Container for the revenge text
    /// </summary>
    public GameObject revengeTextContainerPrefab;

	#endregion Public variables

	#region Private variables

	private BulletScript bulletScript;
	private EnemyController enemy;

	#endregion Private variables

	#region Methods

	/// <summary>
	/// Kills some random enemy after any hit
	/// </summary>
	/// <param name="other">Object that caused the hit</param>
	public override void OnHit (GameObject other) {
		if (GameController.Instance.AliveEnemies.Count == 0)
			return;
		enemy = GameController.Instance.AliveEnemies [Random.Range (0, GameController.Instance.AliveEnemies.Count)];
		Debug.Log ("----------------------" + enemy + "-----------haveBug---------------------");
		if (enemy && !enemy.IsDead) {
			if (enemy.IsBoss) {
				enemy.Hit (10F);
			} else {
				enemy.Hit (float.MaxValue);
			}
			HeroController.Instance.HeroHealth.Hit (0.5F);
			enemy.ShowActionText (I18N.Instance.Get ("revenge"));
		}
	}

	/// <summary>
	/// Prepares the item
	/// </summary>
	public override void Prepare () {
		base.Prepare ();
	}

	/// <summary>
	/// Clears the item
	/// </summary>
	public override void Clear () {

	}

	#endregion Methods
}
