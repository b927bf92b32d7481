// Replaces the object pool script the game's scripts use: extension methods on prefabs and their instances.
// Spawn reuses an instance that was recycled, or makes a new one; it places the object before activating it.
// Recycle deactivates an instance for later reuse, and destroys an object that no pool spawned.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ObjectPoolExtensions
{
	static readonly Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	public static void CreatePool(this GameObject prefab, int initialPoolSize)
	{
		List<GameObject> pool = Pool(prefab);
		while (pool.Count < initialPoolSize)
			pool.Add(MakeInactive(prefab));
	}

	public static GameObject Spawn(this GameObject prefab)
	{
		return prefab.Spawn(prefab.transform.position, prefab.transform.rotation);
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position)
	{
		return prefab.Spawn(position, Quaternion.identity);
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool = Pool(prefab);
		GameObject obj = pool.FirstOrDefault(o => o != null && !o.activeSelf) ?? MakeInactive(prefab);
		pool.Remove(obj);
		obj.transform.SetParent(null);
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		spawned[obj] = prefab;
		obj.SetActive(true);
		return obj;
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		obj.gameObject.Recycle();
	}

	public static void Recycle(this GameObject obj)
	{
		GameObject prefab;
		if (!spawned.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}
		spawned.Remove(obj);
		obj.SetActive(false);
		Pool(prefab).Add(obj);
	}

	public static void RecycleAll(this GameObject prefab)
	{
		foreach (GameObject obj in Spawned(prefab))
			obj.Recycle();
	}

	public static void DestroyAll(this GameObject prefab)
	{
		foreach (GameObject obj in Spawned(prefab).Concat(Pool(prefab)).ToList())
		{
			spawned.Remove(obj);
			Object.Destroy(obj);
		}
		Pool(prefab).Clear();
	}

	static List<GameObject> Pool(GameObject prefab)
	{
		List<GameObject> pool;
		if (!idle.TryGetValue(prefab, out pool))
			idle[prefab] = pool = new List<GameObject>();
		pool.RemoveAll(o => o == null);
		return pool;
	}

	static List<GameObject> Spawned(GameObject prefab)
	{
		return spawned.Where(s => s.Value == prefab && s.Key != null).Select(s => s.Key).ToList();
	}

	// A new instance that wakes only when it is spawned.
	static GameObject MakeInactive(GameObject prefab)
	{
		bool active = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject obj = (GameObject)Object.Instantiate(prefab);
		prefab.SetActive(active);
		return obj;
	}
}
