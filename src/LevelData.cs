/*
 * Holds one level's room list, storing the given list itself rather than a copy.
 */
using System.Collections.Generic;

public class LevelData
{
	public LevelData(List<int> rooms)
	{
		RoomsSeeds = rooms;
	}

	public List<int> RoomsSeeds
	{
		get;
		set;
	}

}
