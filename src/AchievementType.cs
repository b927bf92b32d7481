/*
 * The kinds of achievement that AchievementConfig.SetType knows; KillsPerRun, the first, is the default.
 * SawPridalix and KilledPridaLix are other names of SawBloodirony and KilledBloodIrony.
 */
public enum AchievementType {
	KillsPerRun,
	KillStreak,
	UniqueCards,
	UniqueBossKills,
	UniqueActiveItems,
	UniquePassiveItems,
	KilledFinalBoss,
	KilledFinalBossCardHunt,
	KilledFinalBossDailyRun,
	SawBloodirony,
	KilledBloodIrony,
	SawPridalix = SawBloodirony,
	KilledPridaLix = KilledBloodIrony
}
