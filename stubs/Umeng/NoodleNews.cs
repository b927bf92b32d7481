// Stands in for the cross-promotion service's "more games" page: it only logs the request.
using UnityEngine;

public static class NoodleNews
{
	public static void OpenMoreGames() { Debug.Log("NoodleNews: more games"); }
}
