/*
 * How a StatBoostItem changes its stat: Modifier adds, Multiplier multiplies.
 */
public enum StatModificationType {
	Modifier,
	Multiplier
}
