/*
 * Generates the level plan from seed 42 and checks its shape: eighteen levels, where every sixth
 * is a special level with one wave from 501 to 503, and every other level has one or two waves and
 * a file number from a restricted range.
 */
using System.Linq;
using Xunit;

public class LevelPlanTests
{
    [Fact]
    public void ThePlanHoldsEighteenLevelsWithTheSpecialBossLevelsEverySixth()
    {
        LevelGenerator.Instance.GenerateLevels(42);
        var levels = LevelGenerator.Instance.levels;
        Assert.Equal(18, levels.Count);
        for (int i = 0; i < 18; i++)
        {
            var level = levels[i];
            if (i % 6 == 5)
            {
                // For index 11, 11 / 6 + 1 = 2, so that special level's file number must be 2000.
                Assert.Equal(1000 * (i / 6 + 1), level.fileNumber);
                Assert.InRange(level.waves.Single().fileNumber, 501, 503);
                continue;
            }
            Assert.InRange(level.waves.Count, 1, 2);
            foreach (var wave in level.waves)
                if (i < 2) Assert.InRange(wave.fileNumber, 1, 12);
                else Assert.InRange(wave.fileNumber, 301, 320);
        }
        var bosses = levels.Where((l, i) => i % 6 != 5).Select(l => l.fileNumber).ToList();
        // Uniqueness is checked on the remainder by 300, so 305 and 5 would count as a repeat.
        Assert.Equal(bosses.Count, bosses.Select(n => n % 300).Distinct().Count());
        Assert.All(bosses.Take(2), n => Assert.True(n <= 27 || n == 66));
        Assert.All(bosses.Skip(2), n => Assert.InRange(n % 300, 1, 27));
    }
}
