/*
 * Pooled pickup panel that always clears the hero's looting flag before returning to the pool;
 * PoolPickupScene is another entry to that same path.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPickup : SelfPooler
{
	public Image itemIcon;

	public Text itemName;

	public Text itemText;

	public override void PoolMe()
	{
		HeroController.Instance.HeroLoot.IsLooting = false;
		base.PoolMe();
	}

	public void PoolPickupScene()
	{
		PoolMe();
	}
}
