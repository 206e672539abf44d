using UnityEngine;

/// <summary>Keeps the game's persistent singleton objects alive across scene loads.</summary>
public static class StaticObjectsManager
{
	public static void AddObject(GameObject go, bool flag)
	{
		Object.DontDestroyOnLoad(go);
	}
}
