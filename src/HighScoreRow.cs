/*
 * Holds the UI references one leaderboard row needs: rank, alias, points and a highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreRow : MonoBehaviour
{
	public Text rankTxt;

	public Text aliasTxt;

	public Text pointsTxt;

	public GameObject highlight;
}
