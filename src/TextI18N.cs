/*
 * A translated label: the text it starts with is its I18N key, which it keeps, so that Refresh shows the text of
 * the current language again after a change.
 */
using UnityEngine.UI;

public class TextI18N : Text
{
	private string key;

	void Awake()
	{
		key = text;
		Refresh();
	}

	public void Refresh()
	{
		text = I18N.Instance.Get(key);
	}
}
