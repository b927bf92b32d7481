/*
 * Pairs a passive item's configuration with the sprite used to show it.
 */
using UnityEngine;
public class PassiveItemEntry
{
	public ItemConfig Config { get; set; }

	public Sprite ItemSprite { get; set; }

	public PassiveItemEntry(ItemConfig config, Sprite itemSprite)
	{
		Config = config;
		ItemSprite = itemSprite;
    }
}
