/*
 * Builds a seeded, ordered list of levels, each holding a boss file number and the file numbers of
 * its waves. GenerateLevels seeds Unity's global random generator and shuffles boss numbers into
 * difficulty tiers. It asks WaveGenerator for each level's waves, inserts a special boss level
 * every sixth slot, trims the list to eighteen and then gives the ordinary waves shuffled room
 * numbers. All random draws come from that one generator in a fixed order, so the same seed
 * repeats the same plan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class LevelGenerator
{
    /// <summary>
    /// Replaced with a new list on each GenerateLevels call.
    /// </summary>
    public List<Level> levels;

    /// <summary>
    /// Counts of numbered files per tier; the number lists below hold 1 up to these counts.
    /// </summary>
    private int easyRoomsAvailable = 12;
    private int mediumRoomsAvailable = 20;
    private int hardRoomsAvailable = 15;
    private int bossesAvailable = 27;

    private List<int> easyRoomNumbers;
    private List<int> mediumRoomNumbers;
    private List<int> hardRoomNumbers;
    private List<int> bossNumbers;

    public static LevelGenerator instance;
    public static LevelGenerator Instance
    {
        // Creates the shared generator on first access and returns that same one afterwards.
        get
        {
            if (instance == null)
            {
                instance = new LevelGenerator();
            }
            return instance;
        }
    }

    public LevelGenerator()
    {
      
    }

  
    public void GenerateLevels(int seed)
    {
        bossNumbers = new List<int>();

        // Seeding here makes every later Range call, including those inside Shuffle, repeat for
        // the same seed.
        UnityEngine.Random.seed = seed;

        for (int i = 1; i <= bossesAvailable; i++)
        {
            bossNumbers.Add(i);
        }

        Shuffle(bossNumbers);
        levels = new List<Level>();

        int roomNr = 0;

        for (int i = 0; i < bossesAvailable; i++)
        {
            Level level = new Level();
            level.fileNumber = bossNumbers[i];
            // Tier by shuffled position: indices 0 and 1 keep the plain number 1 to 27, indices 2,
            // 3, 4, 6 and 7 add 300, and index 5 and from 8 on add 600; boss 14 at index 9 becomes
            // 614.
            if (i == 0 || i == 1) //level 1
            {
                
            }
            else if (i == 2 || i == 3 || i == 4 || i == 6 || i == 7)
{
                level.fileNumber = 300 + level.fileNumber;
            }
            else if (i == 5 || i >= 8)
            {
                level.fileNumber = 600 + level.fileNumber;
            }

            // The integer Range excludes its upper bound, so it draws 1 to 99; a draw of 1 or 2 (a
            // 2 in 99 chance) gives the second level file 66.
            if (i == 1 && UnityEngine.Random.Range(1,100) < 3)
            {
                level.fileNumber = 66;
            }

            int waveSeed = UnityEngine.Random.Range(1, int.MaxValue);
            level.seed = UnityEngine.Random.Range(1, int.MaxValue);
            level.waves = WaveGenerator.Instance.generateRooms(i + 1, easyRoomNumbers, waveSeed);
            levels.Add(level);

            roomNr += level.waves.Count;
        }

        // NormalLevel Number generator
        easyRoomNumbers = new List<int>();
        fillAndShuffleList(easyRoomNumbers, easyRoomsAvailable);
        
        mediumRoomNumbers = new List<int>();
        fillAndShuffleList(mediumRoomNumbers, mediumRoomsAvailable);

        hardRoomNumbers = new List<int>();
        // Hard numbers cycle instead of being shuffled: fifteen entries give 1, 2, 3 five times.
        int j = 1;
        for (int i = 0; i < hardRoomsAvailable; i++)
        {
            hardRoomNumbers.Add(j);
            j++;

            if (j == 4)
                j = 1;
        }


        // Level Boss Generator:
        
        var tschukkBossLevel = 1;
        // The bound grows with each insert, so with 27 starting levels the loop runs five times,
        // inserting at indices 5, 11, 17, 23 and 29; after the trim only 5, 11 and 17 remain. The
        // special levels get files 1000, 2000, 3000 and so on in order.
        for (int i = 6; i-1 <= levels.Count; i += 6)
        {
            Level tschukkLevel = new Level();
            tschukkLevel.fileNumber = 1000 * tschukkBossLevel;
            int waveSeed = UnityEngine.Random.Range(1, int.MaxValue);
            tschukkLevel.waves = WaveGenerator.Instance.generateTschukkRoom(tschukkBossLevel, waveSeed);
            tschukkLevel.waves[0].fileNumber = 500 + UnityEngine.Random.Range(1, 4); //random one of tschukk's mook patterns

            levels.Insert(i - 1, tschukkLevel);
            tschukkBossLevel += 1;
        }
        if (levels.Count > 18)
        {
            levels.RemoveRange(18, levels.Count - 18);
        }

        //Fill basic Waves
        
        int easyRoomListNo = 0;
        int mediumRoomListNo = 0;
        // Both counters carry over between levels, so each wave takes the next number: easy
        // numbers serve only the first two levels, and medium numbers, plus 300, wrap to the start
        // after all twenty are used.
        for (int i = 0; i < levels.Count; i++)
        {
            Level currentLevel = levels[i];
            int roomNo = 0;
            for (int k = 0; k < currentLevel.waves.Count; k++)
            {
                if (i == 0 || i == 1) //easy level Number
                {
                    roomNo = 0 + easyRoomNumbers[easyRoomListNo];
                    easyRoomListNo++;
                }
                else
                {
                    if (i != 5 && i != 11 && i != 17)
                    {

                        if (mediumRoomListNo > mediumRoomNumbers.Count - 1)
                        {
                            mediumRoomListNo = 0;
                        }

                        roomNo = 300 + mediumRoomNumbers[mediumRoomListNo];
                        mediumRoomListNo++;
                    }
                }

                // Indices 5, 11 and 17 hold the special boss levels after the trim, so their waves
                // keep the numbers set when they were made.
                if (i != 5 && i != 11 && i != 17 && i != 23)
                {
                    Wave currentWave = currentLevel.waves[k];
                    currentWave.fileNumber = roomNo;
                }
            }
        }
    }

    void fillAndShuffleList(List<int> listTofill, int roomsAvailable)
    {
        List<int> tempList = new List<int>();
        for (int i = 1; i <= roomsAvailable; i++)
        {
            tempList.Add(i);
        }
        Shuffle(tempList);
        listTofill.AddRange(tempList);
    }

    /// <summary>
    /// Appends each entry with its one-based position, then a separator line.
    /// </summary>
    void writeDifficultyList(List<int> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            File.AppendAllText("files/ShufffdifficultyList.txt", ((i+1) + " Listno: " + list[i] + "\n"));
        }
        File.AppendAllText("files/ShufffdifficultyList.txt", "----->: \n");
    }

    /// <summary>
    /// Swaps each position with a random one at or after it, because Range excludes its upper
    /// bound; this gives every order the same chance.
    /// </summary>
    public void Shuffle<T>(List<T> list)
    {
        for(int i = 0; i < list.Count; i++)
        {
            T temp = list[i];
            int randomIndex = UnityEngine.Random.Range(i, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }

    /// <summary>
    /// Appends a header before every sixth level, then each level's file number and its waves' room
    /// numbers; repeated calls keep adding to the same file.
    /// </summary>
    void writeLevelConfigurationToFile()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            Level currentLevel = levels[i];
            if ((i+1) % 6 == 0)
            {
                File.AppendAllText("files/ShuffledLevels.txt", "\n WAVE: \n");
            }
            File.AppendAllText("files/ShuffledLevels.txt", ((i+1) + " bossNo: " + currentLevel.fileNumber + "\n"));
            for (int  j = 0;  j < currentLevel.waves.Count;  j++)
            {
                Wave currentWave = currentLevel.waves[j];
                File.AppendAllText("files/ShuffledLevels.txt", ((j + 1) + " -->roomNo: " + currentWave.fileNumber + "\n"));
            }

        }
    }
}


/// <summary>
/// Holds the room file number that LevelGenerator writes into each wave, plus a seed.
/// </summary>
public class Wave
{
    public int fileNumber { get; set; }
    public int seed { get; set; }

    public Wave()
    {
        
    }
}
