/*
 * Holds per-player counters: three dictionaries map boss or item IDs to counts and stay null until
 * assigned, alongside a final boss kill total.
 */
using System.Collections.Generic;

public class PlayerStats
{
	#region Public Properties

	public PlayerStats()
	{

	}

	public Dictionary<string, int> BossKills { get; set; }

	public Dictionary<string, int> ActiveItemPickUps { get; set; }

	public Dictionary<string, int> PassiveItemPickUps { get; set; }

	public int FinalBossKills { get; set; }
	#endregion
}
