/*
 * One leaderboard entry whose comparison reverses Points, so sorting puts the highest score first.
 */
using System;
public class HighScoreEntry : IComparable<HighScoreEntry>
{
	public string UserName { get; set; }

	public string Alias { get; set; }

	public int Points { get; set; }

	public int CompareTo(HighScoreEntry other)
	{
		if (other == null)
		{
			return 1;
		}
		return other.Points.CompareTo(Points);
	}
}
