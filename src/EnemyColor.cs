/*
 * A drone's tint; the lower-case names are written to the level files' useColour and read by Commons.getColour.
 */
public enum EnemyColor {
	red,
	blue,
	orange,
	green,
	pink
}
