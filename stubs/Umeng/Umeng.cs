// Stands in for the Umeng analytics service: it only logs what it is told.
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		/// <summary>
		/// appKey is dropped, and nothing is sent; the Umeng SDK uses that key to start its
		/// analytics session.
		/// </summary>
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("Umeng: start, channel " + channelId); }
	}

	public static class GA
	{
		public enum PaySource { AppStore }

		public static void StartLevel(string level) { Debug.Log("Umeng: start level " + level); }
		public static void FinishLevel(string level) { Debug.Log("Umeng: finish level " + level); }
		public static void FailLevel(string level) { Debug.Log("Umeng: fail level " + level); }
		public static void Pay(double cash, PaySource source, double coin) { Debug.Log("Umeng: pay " + cash + " " + source + " coin " + coin); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Debug.Log("Umeng: pay " + cash + " " + source + " " + item + " x" + amount + " at " + price); }
		public static void Buy(string item, int amount, double price) { Debug.Log("Umeng: buy " + item + " x" + amount + " at " + price); }
		public static void Use(string item, int amount, double price) { Debug.Log("Umeng: use " + item + " x" + amount + " at " + price); }
		public static void ProfileSignOff() { Debug.Log("Umeng: profile sign-off"); }
	}
}
