/*
 * The hero's plain shot is Default; every other projectile is Other.
 */
public enum ProjectileType {
	Default,
	Other
}
