/*
 * Stores a type and two independent flags as a mutable value, with no checks linking them.
 */
using System;

internal struct TypeBinding
{
	private Type boundType;
	private bool isEnabled;
	private bool isActive;
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
	public Type BoundType
	{
		get
		{
			if ((object)boundType != null)
			{
				return boundType;
			}
			// Unset or null-assigned types, including in a default struct, read back as
			// FallbackType.
			return typeof(FallbackType);
		}
		set
		{
			boundType = value;
		}
	}
	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value;
		}
	}
}
