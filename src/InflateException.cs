using System;

/// <summary>Thrown by Inflate for a bad window size, bad data or a call in the wrong state.</summary>
public class InflateException : Exception
{
	public InflateException(string message) : base(message)
	{
	}
}
