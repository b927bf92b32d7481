/*
 * Supplies WaveConfigMaker with the resource path prefixes for boss levels and bullet patterns.
 */
using UnityEngine;

public class BossConfigMaker : WaveConfigMaker
{
	protected override string getFilePrefix()
	{
		return "Levels/Bosses/";
	}

	protected override string getShootPatternFilePrefix()
	{
		return "Config/BulletPatterns/";
	}
}
