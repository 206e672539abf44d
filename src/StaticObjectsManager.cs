using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps the game's persistent singleton objects alive across scene loads.</summary>
public static class StaticObjectsManager
{
	private static readonly Dictionary<GameObject, bool> objects = new Dictionary<GameObject, bool>();

	public static void AddObject(GameObject go, bool flag)
	{
		objects[go] = flag;
		Object.DontDestroyOnLoad(go);
	}
}
