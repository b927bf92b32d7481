/*
 * Turns a Level into the wave configurations for one room. GenerateLevelConfig reseeds Unity's
 * random generator with the level seed, builds one minion WaveConfig per level wave and then a
 * boss WaveConfig, and scatters item and refill pickups across them. Minion drops go to random
 * enemies in random waves. Boss drops and cards go to the first enemy flagged IsBoss. Three flags
 * are rolled on the first call and kept for this instance; they decide which level of each pair
 * gets a shot modifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelConfig
{

    public string TileDesign { get; private set; }

    public List<WaveConfig> WaveConfigs { get; set; }
    public WaveConfig BossConfig { get; set; }

    /// <summary>
    /// Set by the first GenerateLevelConfig call, so the three flags below are rolled only once per
    /// instance.
    /// </summary>
    private bool foundPlacesForShootDrops;
    /// <summary>
    /// True with 80% odds, since Range(0,10) gives 0-9 and eight of those are below 8. If true the
    /// shot modifier drops on level 1, otherwise on level 2.
    /// </summary>
    private bool firstOrSecond;
    /// <summary>
    /// Even odds: level 4 when true, level 5 when false.
    /// </summary>
    private bool thirdOrFifth;
    /// <summary>
    /// Even odds: level 9 when true, level 14 when false.
    /// </summary>
    private bool sixtOrEight;

    /// <summary>
    /// Folds the level number into 1-6 by subtracting 12 above 12 or 6 above 6, then maps pairs to
    /// index 0, 1 or 2. For example, level 9 becomes 3 and gives index 1, and level 17 becomes 5
    /// and gives index 2. A folded value still above 6 gives -1.
    /// </summary>
    private int getTileSetIndex(int currentLevelNumber)
    {
        if (currentLevelNumber > 12)
        {
            currentLevelNumber -= 12;
        }
        else if (currentLevelNumber > 6)
        {
            currentLevelNumber -= 6;
        }

        if (currentLevelNumber <= 2)
        {
            return 0;
        }
        else if (currentLevelNumber <= 4)
        {
            return 1;
        }
        else if (currentLevelNumber <= 6)
        {
            return 2;
        }
        
        return -1;
    }

    public void GenerateLevelConfig(Level level, int currentLevelNumber, int difficulty, int forceWaveFile, bool godMode, bool testBoss)
    {
        // The flags are rolled before the reseed below, so they do not follow the level seed.
        if (!foundPlacesForShootDrops)
        {
            foundPlacesForShootDrops = true;
            firstOrSecond = UnityEngine.Random.Range(0, 10) < 8;
            thirdOrFifth = UnityEngine.Random.Range(0, 2) == 1;
            sixtOrEight = UnityEngine.Random.Range(0, 2) == 1;
        }

        // Reseeding here makes the later Random.Range calls follow a sequence that starts from
        // level.seed.
        UnityEngine.Random.seed = level.seed;
        
        TileDesign = TileGenerator.Instance.tileDesigns[getTileSetIndex(currentLevelNumber)];

        WaveConfigs = new List<WaveConfig>();

        MinionConfigMaker minionMaker = new MinionConfigMaker();
        int fileNumber;
        for (int i = 0; i < level.waves.Count; i++)
        {
            fileNumber = level.waves[i].fileNumber;
            // testBoss is checked last, so it overrides forceWaveFile and puts every minion wave
            // on file 1. forceWaveFile applies only when positive.
            if (forceWaveFile > 0)
            {
                fileNumber = forceWaveFile;
            }
            if (testBoss)
            {
                fileNumber = 1;
            }
            
            WaveConfigs.Add(minionMaker.GenerateWave(fileNumber, difficulty, godMode));
        }

        // Must run after the loop, because it picks its target enemies out of WaveConfigs.
        AddItemsToMinions(currentLevelNumber, difficulty);
        if (ApplicationModel.CurrentGameMode == GameMode.Classic)
        {
            AddCardsToMinions();
        }

        // The boss uses the level's own fileNumber, which forceWaveFile replaces only while
        // testBoss is set.
        BossConfigMaker bossMaker = new BossConfigMaker();
        fileNumber = level.fileNumber;
        if (testBoss && forceWaveFile > 0)
        {
            fileNumber = forceWaveFile;
        }

        BossConfig = bossMaker.GenerateWave(fileNumber, difficulty, godMode);
        BossConfig.IsBoss = true;

        // Runs after BossConfig is built, because it searches the boss enemies for the one flagged
        // IsBoss.
        AddItemsToBoss(currentLevelNumber);
        if (ApplicationModel.CurrentGameMode == GameMode.Classic)
        {
            AddCardsToBoss();
        }
    }

    /// <summary>
    /// Odd levels and multiples of 6 pass without rolling. Other levels roll Range(1,100), which
    /// gives 1-99, and pass below percentage, so 33 passes on 32 of 99 values. Because of
    /// short-circuiting, only those other levels use up a random draw. For example, levels 3 and 12
    /// always pass and level 4 rolls.
    /// </summary>
    private bool addOnlyByPercantage(int currentLevelNumber, int percentage)
    {
        return (currentLevelNumber % 2 == 1 || currentLevelNumber % 6 == 0 || UnityEngine.Random.Range(1, 100) < percentage);
    }

    /// <summary>
    /// Builds item and refill lists, each part gated by addOnlyByPercantage, then drops each entry
    /// on a random enemy of a random minion wave. One enemy may receive several.
    /// </summary>
    private void AddItemsToMinions(int currentLevelNumber, int difficulty)
    {
        List<GameObject> items = new List<GameObject>();
        // If this roll fails, items stays the empty list above, and passive items can still be
        // appended to it.
        if (addOnlyByPercantage(currentLevelNumber, 33)) 
        { 
            items = ItemFactory.Instance.GetActiveItemsForLevel();
        }
        if (addOnlyByPercantage(currentLevelNumber, 50))
        {
            items.AddRange(ItemFactory.Instance.GetPassiveItemsForLevel());
        }

        // Below difficulty 4, levels 1, 2, 4, 5, 9 and 14 may add a shot modifier built for the
        // hero's current ShootLevel. The flags from GenerateLevelConfig choose which level of each
        // pair gets it.
        if (difficulty < 4)
        {
            switch (currentLevelNumber)
            {
                case 1:
                    if (firstOrSecond)
                    {
                        items.Add(ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel));
                    }
                    break;
                case 2:
                    if (!firstOrSecond)
                    {
                        items.Add(ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel));
                    }
                    break;
                case 4:
                    if (thirdOrFifth)
                    {
                        items.Add(ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel));
                    }
                    break;
                case 5:
                    if (!thirdOrFifth)
                    {
                        items.Add(ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel));
                    }
                    break;
                case 9:
                    if (sixtOrEight)
                    {
                        items.Add(ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel));
                    }
                    break;
                case 14:
                    if (!sixtOrEight)
                    {
                        items.Add(ItemFactory.Instance.BuildShotModifier(HeroController.Instance.HeroShoot.ShootLevel));
                    }
                    break;
                default:
                    break;
            }
        }

        // Heart containers and shields are always requested. Hearts and half hearts each need a
        // roll at 50.
        List<GameObject> refills = ItemFactory.Instance.GetHeartContainersForLevel();
        if (addOnlyByPercantage(currentLevelNumber, 50))
        {
            refills.AddRange(ItemFactory.Instance.GetHeartsForLevel());
        }
        refills.AddRange(ItemFactory.Instance.GetShieldsForLevel());
        if (addOnlyByPercantage(currentLevelNumber, 50))
        {
            refills.AddRange(ItemFactory.Instance.GetHalfHeartsForLevel());
        }
        
        WaveConfig wave;
        EnemyConfig enemy;

        for (int i = 0; i < items.Count; i++)
        {
            wave = WaveConfigs[UnityEngine.Random.Range(0, WaveConfigs.Count)];
            enemy = wave.EnemyConfigs[UnityEngine.Random.Range(0, wave.EnemyConfigs.Count)];
            enemy.ItemsToDrop.Add(items[i]);
        }
        
        for (int i = 0; i < refills.Count; i++)
        {
            wave = WaveConfigs[UnityEngine.Random.Range(0, WaveConfigs.Count)];
            enemy = wave.EnemyConfigs[UnityEngine.Random.Range(0, wave.EnemyConfigs.Count)];
            enemy.RefillsToDrop.Add(refills[i]);
        }
    }

    /// <summary>
    /// Uses the same selection as for minions, with thresholds of 50 for active and 15 for passive
    /// items and no shot modifiers. Everything goes to the first enemy flagged IsBoss, and nothing
    /// is added if there is none.
    /// </summary>
    private void AddItemsToBoss(int currentLevelNumber)
    {
        List<GameObject> items = new List<GameObject>();
        if (addOnlyByPercantage(currentLevelNumber, 50))
        {
            items = ItemFactory.Instance.GetActiveItemsForBoss();
        }
        if (addOnlyByPercantage(currentLevelNumber, 15))
        {
            items.AddRange(ItemFactory.Instance.GetPassiveItemsForBoss());
        }

        List<GameObject> refills = ItemFactory.Instance.GetHeartContainersForBoss();
        if (addOnlyByPercantage(currentLevelNumber, 50))
        {
            refills.AddRange(ItemFactory.Instance.GetHeartsForBoss());
        }
        refills.AddRange(ItemFactory.Instance.GetShieldsForBoss());
        if (addOnlyByPercantage(currentLevelNumber, 50))
        {
            refills.AddRange(ItemFactory.Instance.GetHalfHeartsForBoss());
        }

        for (int i = 0; i < BossConfig.EnemyConfigs.Count; i++)
        {
            if (BossConfig.EnemyConfigs[i].IsBoss)
            {
                BossConfig.EnemyConfigs[i].ItemsToDrop.AddRange(items);
                BossConfig.EnemyConfigs[i].RefillsToDrop.AddRange(refills);
                return;
            }
        }
    }

    private void AddCardsToMinions()
    {
    }

    /// <summary>
    /// Gives the CardsService cards to the first IsBoss enemy only. It is called only in Classic
    /// mode.
    /// </summary>
    private void AddCardsToBoss()
    {
        List<GameObject> cards = CardsService.Instance.GetCardsForBoss();

        for (int i = 0; i < BossConfig.EnemyConfigs.Count; i++)
        {
            if (BossConfig.EnemyConfigs[i].IsBoss)
            {
                BossConfig.EnemyConfigs[i].CardsToDrop.AddRange(cards);
                return;
            }
        }
    }
}
