/*
 * Builds a list of levels, each holding room numbers 1 to n, with n drawn from 5 to 14. The seeded
 * overload sets Unity's random state first, so the same seed repeats the run.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class RunGenerator {
	public static List<LevelData> GenerateLevels(int levelCount)
	{
		List<LevelData> levels = new List<LevelData>();

		for (int i = 0; i < levelCount; i++)
		{
			int numberOfRooms = Random.Range(5, 15);

			List<int> rooms = new List<int>();

			for (int j = 0; j < numberOfRooms; j++)
			{
				rooms.Add(j+1);
			}

			LevelData level = new LevelData(rooms);
			levels.Add(level);
		}

		return levels;
	}

	public static List<LevelData> GenerateLevels(int levelCount, int seed)
	{
		Random.seed = seed;

		return GenerateLevels(levelCount);

	}
}
