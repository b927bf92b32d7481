/*
 * Catalog entry for an item. Prefab is the resource name under the item folder, and Ranking is the
 * item's weight in the random pick.
 */
using UnityEngine;
using Equations;

public class ItemConfig : ItemInfo {

	public string Prefab {
		get;
		set;
	}

	public int Ranking {
		get;
		set;
	}

	public ItemConfig () {
	}

	public ItemConfig (string id, string name, string text, string prefab, int ranking)
		: base (id, name, text) {
		this.Prefab = prefab;
		this.Ranking = ranking;
	}
}
