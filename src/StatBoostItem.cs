/*
 * Passive item that, when looted, applies each of its configured stat changes to the hero
 * singleton. Each StatModification names a target stat and says whether its amount goes to that
 * stat's ChangeModifier or its ChangeMultiplier. The changes are applied once, inside Looted, and
 * Clear leaves them in place.
 */
using UnityEngine;

[System.Serializable]
public class StatBoostItem : PassiveItem {

	public StatModification[] modifications;

	/// <summary>
	/// Runs the base looting step first, then applies the modifications in array order. There is no
	/// guard against a second call, so calling Looted twice applies every amount twice. A target or
	/// type with no matching case is skipped without error.
	/// </summary>
	public override void Looted () {
		base.Looted ();

		foreach(StatModification sm in modifications) {
			switch(sm.modificationTarget) {
				case StatModificationTarget.Damage:
					switch(sm.modificationType) {
						case StatModificationType.Modifier:
						HeroController.Instance.Damage.ChangeModifier(sm.amount);
						break;
						case StatModificationType.Multiplier:
						HeroController.Instance.Damage.ChangeMultiplier(sm.amount);
						break;
					}
				break;
				case StatModificationTarget.FireRate:
					switch(sm.modificationType) {
						case StatModificationType.Modifier:
						HeroController.Instance.HeroShoot.ShootRate.ChangeModifier(sm.amount);
						break;
						case StatModificationType.Multiplier:
						HeroController.Instance.HeroShoot.ShootRate.ChangeMultiplier(sm.amount);
						break;
					}
				break;
				case StatModificationTarget.MovementSpeed:
					switch(sm.modificationType) {
						case StatModificationType.Modifier:
						HeroController.Instance.MoveSpeed.ChangeModifier(sm.amount);
						break;
						case StatModificationType.Multiplier:
						HeroController.Instance.MoveSpeed.ChangeMultiplier(sm.amount);
						break;
					}
				break;
				case StatModificationTarget.CriticalHitChance:
					switch(sm.modificationType) {
						case StatModificationType.Modifier:
						HeroController.Instance.CriticalHitChance.ChangeModifier(sm.amount);
						break;
						case StatModificationType.Multiplier:
						HeroController.Instance.CriticalHitChance.ChangeMultiplier(sm.amount);
						break;
					}
				break;
				case StatModificationTarget.CriticalHitDamage:
					switch(sm.modificationType) {
						case StatModificationType.Modifier:
						HeroController.Instance.CriticalHitDamage.ChangeModifier(sm.amount);
						break;
						case StatModificationType.Multiplier:
						HeroController.Instance.CriticalHitDamage.ChangeMultiplier(sm.amount);
						break;
					}
				break;
				case StatModificationTarget.CoolDown:
					switch(sm.modificationType) {
						case StatModificationType.Modifier:
						HeroController.Instance.CoolDown.ChangeModifier(sm.amount);
						break;
						case StatModificationType.Multiplier:
						HeroController.Instance.CoolDown.ChangeMultiplier(sm.amount);
						break;
					}
				break;
			}
		}
	}

	/// <summary>
	/// Undoes nothing: any boosts applied by Looted stay on the hero's stats.
	/// </summary>
	public override void Clear ()
	{

	}
}

/// <summary>
/// One stat change, held as serialized data so it can be edited in the Inspector under the Type and
/// Amount headers.
/// </summary>
[System.Serializable]
public class StatModification {
	[Header("Type")]
	public StatModificationTarget modificationTarget;
	public StatModificationType modificationType;
	[Header("Amount")]
	public float amount;
}
