/*
 * Button that tints its label and icon with activeColor or inActiveColor to match its interactable
 * state. Awake applies the inspector state; setting interactable directly leaves the tint
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconButton : Button
{
	public Text label;

	public Image icon;

	public Color activeColor = new Color(1f, 1f, 1f, 1f);

	public Color inActiveColor = new Color(1f, 1f, 1f, 0.13725491f);

	public void SetInteractable(bool _interactable)
	{
		interactable = _interactable;
		if (_interactable)
		{
			if (label)
			{
				label.color = activeColor;
			}
			if (icon)
			{
				icon.color = activeColor;
			}
		}
		else
		{
			if (label)
			{
				label.color = inActiveColor;
			}
			if (icon)
			{
				icon.color = inActiveColor;
			}
		}
	}

	private void Awake()
	{
		SetInteractable(interactable);
	}
}
