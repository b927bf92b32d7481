/*
 * The enemies the level editor places; their names are written to the level files.
 */
public enum EnemyType {
	BigDrone,
	MiniDrone,
	RoboCube,
	Biker,
	Popgirl,
	Redneck,
	Girl,
	Hipster,
	Bodyguard,
	Horsehead
}
