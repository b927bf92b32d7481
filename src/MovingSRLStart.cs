/*
 * Reveals the MovingSRL lasers when it is the hero's active item.
 */
using UnityEngine;

public class MovingSRLStart : MonoBehaviour
{
	public void Spawn()
	{
		Item item = HeroController.Instance.LootedActiveItem;
		if (item is MovingSRL)
		{
			(item as MovingSRL).IsSpawned = true;
		}
	}
}
