using System;
using System.Collections.Generic;

/// <summary>A plain class with a table of listeners per event id (the twin of ExtentionBehaviour's table).</summary>
public class EventMachineBase<T>
{
	private readonly Dictionary<int, List<Action<T>>> listeners = new Dictionary<int, List<Action<T>>>();

	public void AddEventListener(int eventType, Action<T> listener)
	{
		if (!listeners.ContainsKey(eventType))
		{
			listeners.Add(eventType, new List<Action<T>>());
		}
		listeners[eventType].Add(listener);
	}

	public void CallEvent(int eventType, T data)
	{
		if (listeners.ContainsKey(eventType))
		{
			foreach (Action<T> listener in listeners[eventType].ToArray())
			{
				listener(data);
			}
		}
	}
}
