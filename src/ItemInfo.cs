using UnityEngine;

/// <summary>
/// Base item data: an ID, plus display name and text, which the factory fills from I18N.
/// </summary>
public class ItemInfo {

	public string ID {
		get;
		set;
	}

	public string Name {
		get;
		set;
	}

	public string Text {
		get;
		set;
	}

	public ItemInfo () {
	}

	public ItemInfo (string id, string name, string text) {
		this.ID = id;
		this.Name = name;
		this.Text = text;
	}
}
