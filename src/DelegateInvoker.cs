using System;

public static class DelegateInvoker
{
	/// <summary>Calls the action with the argument when the action is set.</summary>
	public static void InvokeIfSet<T>(Action<T> action, T argument)
	{
		if (action != null)
		{
			action(argument);
		}
	}
}
