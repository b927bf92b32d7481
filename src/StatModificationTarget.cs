/*
 * The hero stat a StatBoostItem changes.
 */
public enum StatModificationTarget {
	Damage,
	FireRate,
	MovementSpeed,
	CoolDown,
	CriticalHitChance,
	CriticalHitDamage
}
