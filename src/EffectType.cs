/*
 * How an enemy was hit or killed, for the effect that shows it.
 */
public enum EffectType {
	Default,
	Lightning
}
