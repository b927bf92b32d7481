/*
 * Whether the hero's default shot runs.
 */
public enum GameShooting {
	Start,
	Stop
}
