/*
 * Gives each MonoBehaviour type T one shared static instance, found in the scene or created on a
 * new GameObject on first access. Destroying it or quitting clears the instance and sets a
 * per-type flag, after which Instance returns null.
 */
using UnityEngine;

public abstract class MNP_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	private static bool isShuttingDown = false;

	protected MNP_Singleton()
	{
	}

	public static T Instance
	{
		get
		{
			if (isShuttingDown)
			{
				return null;
			}
			if (instance == null)
			{
				instance = Object.FindObjectOfType(typeof(T)) as T;
				if (instance == null)
				{
					instance = new GameObject().AddComponent<T>();
					instance.gameObject.name = instance.GetType().FullName;
				}
			}
			return instance;
		}
	}

	public static bool IsNotCreated
	{
		get
		{
			return IsMissing;
		}
	}

	public static bool IsMissing
	{
		get
		{
			if (instance == null)
			{
				return true;
			}
			return false;
		}
	}

	protected virtual void OnDestroy()
	{
		instance = null;
		// With the flag set, Instance stops creating a replacement object during teardown.
		isShuttingDown = true;
	}

	protected virtual void OnApplicationQuit()
	{
		instance = null;
		isShuttingDown = true;
	}
}
