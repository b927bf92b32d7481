/*
 * Builds a seeded run of levels from shuffled boss numbers, each with waves from WaveGenerator. A
 * special level goes into every sixth slot, the list is cut to eighteen, and each wave gets an
 * easy or medium room number. Every random draw comes from the single seeded UnityEngine.Random
 * stream, so the order of draws decides the result. Shuffle does the reordering, and the text
 * writers only append dumps.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class LevelGenerator_save
{
	public List<Level> levels;
	
	private List<int> easyRoomNumbers;
	private List<int> mediumRoomNumbers;
	private List<int> hardRoomNumbers;

	private List<int> bossNumbers;

	private int easyRoomsAvailable = 12;
	private int mediumRoomsAvailable = 17;
	private int hardRoomsAvailable = 15;
	private int bossesAvailable = 27;

	public static LevelGenerator instance;

	public static LevelGenerator Instance {
		get {
			if (instance == null) {
				instance = new LevelGenerator ();
			}
			return instance;
		}
	}

	public void GenerateLevels (int seed)
	{
		//bosses	
		bossNumbers = new List<int> ();
		// Seeding here makes the whole run repeatable for the same seed, as long as the draws
		// below keep their order.
		Random.seed = seed;
		for (int i = 1; i <= bossesAvailable; i++) {
			bossNumbers.Add (i);
		}
		Shuffle (bossNumbers);
		levels = new List<Level> ();
		int waveSum = 0;

		for (int bossIndex = 0; bossIndex < bossesAvailable; bossIndex++) {
			Level level = new Level ();

			level.fileNumber = bossNumbers [bossIndex];
			// Slots 0–1 keep the plain shuffled number (1–27), slots 2–7 get 301–327, and slots 8
			// and up get 601–627.
			if (bossIndex == 0 || bossIndex == 1) {
				//early tutorial bosses
			} else if (bossIndex == 2  || bossIndex == 3 || bossIndex == 4 || bossIndex == 5 || bossIndex == 6 || bossIndex == 7) {
				level.fileNumber += 300;//normal bosses
			} else if (bossIndex >= 8 ) {
				level.fileNumber += 600;//medusa bosses
			}
			// Random.Range(1, 100) gives 1–99, so only 1 or 2 pass, and slot 1 becomes file 66.
			if (bossIndex == 1 && Random.Range (1, 100) < 3) {
				level.fileNumber = 66;
			}

			// The map seed is drawn before the level seed, so swapping these two lines changes
			// every later draw.
			int mapSeed = Random.Range (1, int.MaxValue);
			level.seed = Random.Range (1, int.MaxValue);
			level.waves = WaveGenerator.Instance.generateRooms (bossIndex + 1, easyRoomNumbers, mapSeed);

			levels.Add (level);

			waveSum += level.waves.Count;
		}


		//rooms
		easyRoomNumbers = new List<int> ();
		fillAndShuffleList (easyRoomNumbers, easyRoomsAvailable);

		mediumRoomNumbers = new List<int> ();
		fillAndShuffleList (mediumRoomNumbers, mediumRoomsAvailable);


		//hard rooms setzen
		hardRoomNumbers = new List<int> ();
		int roomCounter = 1;
		// Fills the hard list with the repeating pattern 1,2,3,1,2,3,… for all fifteen entries.
		for (int i = 0; i < hardRoomsAvailable; i++) {
			hardRoomNumbers.Add (roomCounter);
			roomCounter++;
			if (roomCounter == 4) {
				roomCounter = 1;			
			}
		}


		//tschukklevel einfuegen
		List<Level> generatedLevels = levels;
		int tschukklevelCounter = 1;
		// Inserting grows the list, so the bound moves with it. From 27 levels it inserts at
		// indices 5, 11, 17, 23 and 29, with fileNumbers 1000–5000, and ends at 32 levels.
		for (int tschukkIndex = 6; tschukkIndex - 1 <= generatedLevels.Count; tschukkIndex += 6) {
			Level tschukklevel = new Level ();
			tschukklevel.fileNumber = 1000 * tschukklevelCounter;

			int mapSeed = Random.Range (1, int.MaxValue);
			tschukklevel.waves = WaveGenerator.Instance.generateTschukkRoom (tschukklevelCounter, mapSeed);
			// Random.Range(1, 4) gives 1–3, so the first wave becomes 501, 502 or 503.
			tschukklevel.waves [0].fileNumber = 500 + Random.Range (1, 4);//tschukkwave differs

			levels.Insert (tschukkIndex - 1, tschukklevel);
			tschukklevelCounter++;
		}

		//cut to 18
		if (levels.Count > 18) {
			// After this cut, only the special levels at indices 5, 11 and 17 remain, numbered
			// 1000, 2000 and 3000.
			levels.RemoveRange (18, levels.Count - 18);	
		}

		//werte zuweisen
		int easyCounter = 0;
		int mediumCounter = 0;
		int hardCounter = 0;

		for (int levelIndex = 0; levelIndex < levels.Count; levelIndex++) {
			Level level = levels [levelIndex];
			int roomNo = 0;


			for (int waveIndex = 0; waveIndex < level.waves.Count; waveIndex++) {
				// Levels 0 and 1 take easy numbers in order without wrapping, and every other
				// non-special level takes 300 plus a medium number.
				if (levelIndex == 0 || levelIndex == 1) {
					roomNo = 0 + easyRoomNumbers [easyCounter];
					easyCounter++;

				} else if (levelIndex == 5 || levelIndex == 11 || levelIndex == 17) {//tschukk
					//tschukkwaves have different fileNumbers (first has 500)
				} else if (levelIndex >= 0) {
					// The medium counter wraps to 0 after seventeen uses, so medium numbers repeat
					// in the same shuffled order.
					if (mediumCounter > mediumRoomNumbers.Count - 1) {
						mediumCounter = 0;
					}
					roomNo = 300 + mediumRoomNumbers [mediumCounter];
					mediumCounter++;
				}
					
				//Tschukkwave nicht beeinflussen
				if (levelIndex != 5 && levelIndex != 11 && levelIndex != 17 && levelIndex != 23) {
					Wave wave = level.waves [waveIndex];
					wave.fileNumber = roomNo;
				}
			}
		}
	}

	/// <summary>
	/// Appends the shuffled range 1..roomsAvailable to the given list.
	/// </summary>
	void fillAndShuffleList (List<int> listTofill, int roomsAvailable)
	{
		List<int> list = new List<int> ();
		for (int i = 1; i <= roomsAvailable; i++) {
			list.Add (i);
		} 
		Shuffle (list);
		listTofill.AddRange (list);
	}

	void writeDifficultyList (List<int> list)
	{
		for (int i = 0; i < list.Count; i++) {
			File.AppendAllText ("files/ShufffdifficultyList.txt", (i + 1) + " Listno: " + list [i] + "\n");							
		}
		File.AppendAllText ("files/ShufffdifficultyList.txt", "----->: \n");							

	}

	public void Shuffle<T> (List<T> list)
	{
		// Random.Range(i, Count) picks an index from i to Count−1, so every position is swapped
		// with itself or a later one.
		for (int i = 0; i < list.Count; i++) {
			T temp = list [i];
			int randomIndex = Random.Range (i, list.Count);
			list [i] = list [randomIndex];
			list [randomIndex] = temp;
		}
	}

	void writeLevelConfigurationToFile ()
	{
		for (int i = 0; i < levels.Count; i++) {
			Level level = levels [i];
			// Writes a separator before every sixth level, matching where special levels were
			// inserted.
			if (((i + 1) % 6) == 0) {
				File.AppendAllText ("files/ShuffledLevels.txt", "\n WAVE: \n");				
			}
			File.AppendAllText ("files/ShuffledLevels.txt", (i + 1) + " bossNo: " + level.fileNumber + "\n");
			for (int j = 0; j < level.waves.Count; j++) {
				Wave wave = level.waves [j];
				File.AppendAllText ("files/ShuffledLevels.txt", (j + 1) + " -->roomNo: " + wave.fileNumber + "\n");
			}
		}
	}
}
