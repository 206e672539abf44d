/// <summary>
/// Holds a settings record for one target: a System.Type, a single boolean flag and a string-keyed
/// dictionary of SettingValue entries. Every method and property reads or writes one of these three
/// fields. The many differently named accessors therefore share state: a bool written through
/// SetDirty is read back by IsLocked and IsReady, and a dictionary set through SetTable is the one
/// GetCatalog returns. Type reads return FallbackType when no type is stored, while type writes
/// store the given value as is. Because this is a struct, copies carry their own type and flag but
/// share the same dictionary instance.
/// </summary>
internal struct TypedSettings
{
	/// <summary>
	/// Null in a default value. Each type getter turns null into typeof(FallbackType), so a read
	/// never returns null even though null can be stored here.
	/// </summary>
	private System.Type targetType;

	/// <summary>
	/// The only boolean state in the struct. Every Is... method, every bool Set... method and the
	/// IsEnabled property read or write this one field, so a default value reports false from all
	/// of them.
	/// </summary>
	private bool isEnabled;

	/// <summary>
	/// Null until a dictionary setter or the Entries setter assigns it. The getters return that
	/// reference unchanged, so callers must handle null, and changes made through a returned
	/// dictionary show in every copy of the struct that holds the same reference.
	/// </summary>
	private System.Collections.Generic.IDictionary<string, SettingValue> entries;

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetCache()
	{
		// Returns the stored reference, not a snapshot. Adding or removing keys through it changes
		// what GetRegistry, GetLookup and the other dictionary getters return.
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTargetType(System.Type value)
	{
		// There is no null check, so passing null clears the stored type. After that, the type
		// getters return FallbackType again.
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActive(bool value)
	{
		// Changes only the instance it is called on. If this struct is a copy, such as one
		// returned by a property getter or read from a readonly field, the original keeps its old
		// flag.
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsActive()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ResolveTargetType()
	{
		// For example, on a default struct targetType is null, so this returns
		// typeof(FallbackType). After SetTargetType(typeof(string)) it returns typeof(string).
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type FindTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void StoreTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type LoadTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetRegistry()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLocked()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVisible(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ApplyTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsCached()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetLookup()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCache(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		// Replaces the whole dictionary rather than merging into it. The previous dictionary is no
		// longer held by this struct, though other copies may still hold it.
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsValid()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ReadTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsReady()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDirty()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetMappings()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AssignTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetValid(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPinned()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type FetchTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetTable()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type QueryTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocked(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCached(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRegistry(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	/// <summary>
	/// A property over the same field the Get... and Set... dictionary methods use. Assigning here
	/// has the same effect as calling SetCache or SetIndex.
	/// </summary>
	public System.Collections.Generic.IDictionary<string, SettingValue> Entries
	{
		get
		{
			return entries;
		}

		set
		{
			entries = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLookup(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type LookupTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ObtainTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	/// <summary>
	/// Reads follow the same null-to-FallbackType rule as the ...TargetType methods, and writes
	/// store the value unchanged. So TargetType = null followed by a read yields
	/// typeof(FallbackType), not null.
	/// </summary>
	public System.Type TargetType
	{
		get
		{
			if (targetType == null)
			{
				return typeof(FallbackType);
			}

			return targetType;
		}

		set
		{
			targetType = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSealed()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTracked()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type RetrieveTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsQueued()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsMarked()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ExtractTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetReady(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type PickTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ChangeTargetType(System.Type value)
	{
		targetType = value;
	}

	/// <summary>
	/// Reads and writes the same flag as the named Is... and Set... methods. For example, IsEnabled
	/// = true makes IsFrozen(), IsHidden() and IsStale() all return true at once.
	/// </summary>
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

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLoaded()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsStale()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetRoster()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOpen()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBusy()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ProbeTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetBindings()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMappings(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTable(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type InspectTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ReplaceTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDirty(bool value)
	{
		// Writes the shared flag, so this also changes IsPinned(), IsSealed() and IsEnabled. No
		// other field records this state.
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPinned(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSealed(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetCatalog()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTracked(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void UpdateTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type MeasureTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDirectory(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetIndex()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCatalog(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ScanTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFrozen()
	{
		// Returns the shared flag, so its value follows whichever bool setter ran last, such as
		// SetLoaded or SetQueued.
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetQueued(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHeld()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetDirectory()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMarked(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLoaded(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type TraceTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRoster(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		// Like the other dictionary setters it accepts null. After a null is stored, every
		// dictionary getter and Entries return null until a new dictionary is assigned.
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type DescribeTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsArmed()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type CheckTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBindings(System.Collections.Generic.IDictionary<string, SettingValue> value)
	{
		entries = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type ParseTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStale(bool value)
	{
		isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Type EvaluateTargetType()
	{
		if (targetType == null)
		{
			return typeof(FallbackType);
		}

		return targetType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IDictionary<string, SettingValue> GetRecords()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void OverwriteTargetType(System.Type value)
	{
		targetType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHidden(bool value)
	{
		isEnabled = value;
	}

	/// <summary>
	/// Like the other type writers it only assigns the field. The type read back later depends on
	/// which writer ran most recently, not on the name used to write it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void RecordTargetType(System.Type value)
	{
		targetType = value;
	}
}
