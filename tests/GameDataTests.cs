using System.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    static readonly string[] EnemyPrefabs = { "MinionBase", "BigDrone", "MiniDrone", "RoboCube" };

    static int[] Numbers(params (int from, int to)[] ranges)
    {
        return ranges.SelectMany(r => Enumerable.Range(r.from, r.to - r.from + 1)).ToArray();
    }

    static void CheckWave(WaveConfig wave, string[] frames)
    {
        Assert.NotEmpty(wave.EnemyConfigs);
        foreach (EnemyConfig e in wave.EnemyConfigs)
        {
            Assert.Contains(e.type, EnemyPrefabs);
            Assert.Contains(e.name + "-walk_1", frames);
            Assert.DoesNotContain("KEY_NOT_FOUND", e.displayName);
            Assert.Equal(0f, e.movementDestinations[0].standTime);
        }
        // A subwave starts only when the enemies counting toward it are killed.
        foreach (int subwave in wave.EnemyConfigs.Select(e => e.subwave).Where(s => s > 1))
            Assert.Contains(wave.EnemyConfigs, e => e.count4Subwave == subwave);
    }

    [Fact]
    public void EveryLevelFileTheRunPlanCanAskForParsesAndEveryBossComesFirstAndCanTaunt()
    {
        string[] frames = Resources.LoadAll<Sprite>("Minions/characters").Select(s => s.name).ToArray();
        foreach (int n in Numbers((1, 12), (301, 320), (501, 503)))
            CheckWave(new MinionConfigMaker().GenerateWave(n, 1, false), frames);
        foreach (int n in Numbers((1, 27), (66, 66), (301, 327), (601, 627), (1000, 1000), (2000, 2000), (3000, 3000)))
        {
            WaveConfig wave = new BossConfigMaker().GenerateWave(n, 1, false);
            CheckWave(wave, frames);
            Assert.True(wave.EnemyConfigs[0].IsBoss);
            // Boss subwaves would be looked up in the room list (GameController.delayedWaveSpawner).
            Assert.All(wave.EnemyConfigs, e => Assert.Equal(0, e.count4Subwave));
            TauntSceneUtil.Instance.SetTauntSceneText(wave.EnemyConfigs[0].name);
            Assert.NotEmpty(TauntSceneUtil.Instance.Texts);
            Assert.DoesNotContain(TauntSceneUtil.Instance.Texts, t => t.Contains("KEY_NOT_FOUND"));
        }
    }

    [Fact]
    public void TheDropTablesParseIntoAllFourteenTables()
    {
        ItemDropChanceConfig c = new ItemDropChanceConfig();
        Assert.All(new[] { c.ActiveLevel, c.ActiveBoss, c.PassiveLevel, c.PassiveBoss, c.HeartContainerLevel, c.HeartContainerBoss,
            c.HeartLevel, c.HeartBoss, c.HalfHeartLevel, c.HalfHeartBoss, c.ShieldLevel, c.ShieldBoss, c.CardLevel, c.CardBoss }, Assert.NotEmpty);
    }
}
