/*
 * Once looted, replaces the hero's shot prefab with this item's projectile and sets three bullets
 * per shot; Prepare pools six projectiles.
 */
using UnityEngine;
using TouchScript.Gestures;

public class AwesomeShotItem : StatBoostItem {

	public GameObject projectilePrefab;

    public override void Looted() {
        base.Looted();

        HeroController.Instance.HeroShoot.lazerPrefab = projectilePrefab;
        HeroController.Instance.HeroShoot.BulletCount = 3;
    }

	public override void Prepare() {
		projectilePrefab.CreatePool(6);
	}

}
