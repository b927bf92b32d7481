/*
 * The kind of run: Normal is the menu's plain start, DailyRun the seeded daily run. NormalRun and
 * Classic are older names that callers still read; nothing sets them, so they name Normal.
 */
public enum GameMode {
	Normal,
	DailyRun,
	NormalRun = Normal,
	Classic = Normal
}
