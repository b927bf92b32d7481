/*
 * Config for an active item: the base catalog data plus cooldown, damage and duration. The factory
 * fills these from XML, with damage and cooldown already adjusted by global skill values.
 */
using UnityEngine;

public class ActiveItemConfig : ItemConfig {

	public float Cooldown {
		get;
		set;
	}

	public float Damage {
		get;
		set;
	}

	public float Duration {
		get;
		set;
	}

	public ActiveItemConfig () {
	}

	public ActiveItemConfig (string id, string name, string text, string prefab, int ranking, float cooldown, float damage, float duration)
		: base (id, name, text, prefab, ranking) {
		this.Cooldown = cooldown;
		this.Damage = damage;
		this.Duration = duration;
	}
}
