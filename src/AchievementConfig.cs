/*
 * Holds one achievement's settings: a platform ID for each store, a type and an amount. ExternalID
 * always returns the Google ID. SetType maps a type name to the matching AchievementType value,
 * and names it does not know leave Type unchanged.
 */
using System.Collections.Generic;

public class AchievementConfig {
    private static Dictionary<string, int> requirementDict;

    public string InternalID { get; set; }
    public string IosID { get; set; }
    public string GoogleID { get; set; }
    public string ExternalID {
        get { return GoogleID; }
    }

    /// <summary>
    /// The private setter leaves SetType as the only way for callers to change Type.
    /// </summary>
    public AchievementType Type { get; private set; }
    public int Amount { get; set; }

    public void SetType(string type) {
        // Matching is exact and case-sensitive, so "killstreak" falls through to the default case
        // and Type keeps its previous value, which for a new object is the enum's default.
        switch (type) {
            case "KillsPerRun":
                Type = AchievementType.KillsPerRun;
                break;
            case "KillStreak":
                Type = AchievementType.KillStreak;
                break;
            case "UniqueCards":
                Type = AchievementType.UniqueCards;
                break;
            case "UniqueBossKills":
                Type = AchievementType.UniqueBossKills;
                break;
            case "UniqueActiveItems":
                Type = AchievementType.UniqueActiveItems;
                break;
            case "UniquePassiveItems":
                Type = AchievementType.UniquePassiveItems;
                break;
            case "KilledFinalBoss":
                Type = AchievementType.KilledFinalBoss;
                break;
            case "KilledFinalBossCardHunt":
                Type = AchievementType.KilledFinalBossCardHunt;
                break;
            case "KilledFinalBossDailyRun":
                Type = AchievementType.KilledFinalBossDailyRun;
                break;
            case "SawBloodirony":
                Type = AchievementType.SawBloodirony;
                break;
            case "KilledBloodIrony":
                Type = AchievementType.KilledBloodIrony;
                break;
            default:
                break;
        }
    }

}
