/*
 * Defines the game's five named colours from 0-255 RGB values scaled to Unity's 0-1 range and maps
 * colour names to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Commons
{
	//orange: 255, 90, 0

	public static Color orange = new Color((255F / 255F), (90F / 255F), (0F / 255F));
	public static Color red = new Color((255F / 255F), (0F / 255F), (0F / 255F));
	public static Color green = new Color((2F / 255F), (210F / 255F), (124F / 255F));
	public static Color blue = new Color((2F / 255F), (150F / 255F), (210F / 255F));
	public static Color pink = new Color((210F / 255F), (2F / 255F), (144F / 255F));

	public static List<Color> colourList = new List<Color>() {orange, red, green, blue, pink} ;

	/// <summary>
	/// Looks up a colour by exact lowercase name; null, an unknown name or different casing such as
	/// "Red" gives white.
	/// </summary>
	public static Color getColour(string useColour)
	{
		if (useColour == null)
		{
			return Color.white;
		}
		else if (useColour == "orange")
		{
			return orange;
		}
		else if (useColour == "red")
		{
			return red;
		}
		else if (useColour == "green")
		{
			return green;
		}
		else if (useColour == "blue")
		{
			return blue;
		}
		else if (useColour == "pink")
		{
			return pink;
		}
		else
		{
			return Color.white;
		}
	}
}
