using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses objects: Spawn takes a despawned copy of the prefab (or makes one), Despawn disables a copy and keeps it for the next Spawn.
/// </summary>
public static class KSpawnPool
{
	/// <summary>
	/// Despawned copies, keyed by the prefab they were made from.
	/// </summary>
	static Dictionary<GameObject, Stack<GameObject>> _despawned = new Dictionary<GameObject, Stack<GameObject>>();
	/// <summary>
	/// Maps each copy made by Spawn to its prefab, so Despawn can find the right stack.
	/// </summary>
	static Dictionary<GameObject, GameObject> _prefabs = new Dictionary<GameObject, GameObject>();

	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		Stack<GameObject> pool;
		GameObject go = null;
		if (_despawned.TryGetValue(prefab.gameObject, out pool))
		{
			// Pops until a live copy turns up: a copy destroyed while pooled counts as false and
			// is dropped.
			while (pool.Count > 0 && !go)
			{
				go = pool.Pop();
			}
		}
		if (go)
		{
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(true);
			return go.GetComponent<T>();
		}
		T copy = Object.Instantiate(prefab, position, rotation) as T;
		// Only copies made here are recorded. Despawn on any other object just disables it and
		// never pools it.
		_prefabs[copy.gameObject] = prefab.gameObject;
		return copy;
	}

	public static void Despawn(GameObject go)
	{
		go.SetActive(false);
		GameObject prefab;
		if (_prefabs.TryGetValue(go, out prefab))
		{
			if (!_despawned.ContainsKey(prefab))
			{
				_despawned[prefab] = new Stack<GameObject>();
			}
			_despawned[prefab].Push(go);
		}
	}
}
