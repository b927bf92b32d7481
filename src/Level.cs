/*
 * Level data read by LevelConfig: random seed, boss wave file number and minion waves.
 */
using System.Collections.Generic;

public class Level
{
    public int fileNumber { get; set; }
    public int seed { get; set; }
    public List<Wave> waves;
}
