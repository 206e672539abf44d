using System;
using System.Globalization;
using System.Reflection;

/// <summary>
/// A value met while an object graph is walked, with its type and the scalar style to write it in.
/// </summary>
public class EventPayload
{
	public EventPayload(object value, Type type)
	{
		Value = value;
		TypeCode = value != null ? value.GetType() : type;
	}

	public object Value { get; private set; }

	public Type TypeCode { get; private set; }

	public ScalarStyle ScalarStyle { get; set; }
}

/// <summary>
/// A property of an object being walked.
/// </summary>
public class EventKey
{
	private readonly PropertyInfo property;

	public EventKey(PropertyInfo property)
	{
		this.property = property;
	}

	public string Name
	{
		get { return property.Name; }
	}

	/// <summary>
	/// Whether the property can be set, so that what is written can be read back.
	/// </summary>
	public bool IsActive
	{
		get { return property.CanWrite; }
	}

	public EventPayload Read(object target)
	{
		return new EventPayload(property.GetValue(target, null), property.PropertyType);
	}
}

/// <summary>
/// Visits the values of an object graph: scalars, the bounds of mappings and sequences, and the entries.
/// </summary>
public interface IEventListener
{
	bool AcceptsPayload(EventPayload payload);

	bool HandlesEvent(EventKey key, EventPayload payload);

	bool HandlesEvent(EventPayload source, EventPayload payload);

	void OnItemSelected(EventPayload payload);

	void OnFlagged(EventPayload payload, Type firstType, Type secondType);

	void OnSecondary(EventPayload payload);

	void OnReference(EventPayload payload, Type referenceType);

	void OnTertiary(EventPayload payload);
}

/// <summary>
/// Takes what is to be written, one event description at a time.
/// </summary>
public interface EventBus
{
	void Emit(LabelEvent item);

	void Emit(ItemSelectedEvent item);

	void Emit(FlaggedItem item);

	void Emit(SecondaryItem item);

	void Emit(ReferenceItem item);

	void Emit(TertiaryItem item);

	void PostEvent(ItemSelectedEvent item) { Emit(item); }

	void PostEvent(FlaggedItem item) { Emit(item); }

	void PostEvent(SecondaryItem item) { Emit(item); }

	void PostEvent(ReferenceItem item) { Emit(item); }

	void PostEvent(TertiaryItem item) { Emit(item); }
}

/// <summary>
/// The description of one event to write, made from the value it comes from.
/// </summary>
public abstract class ChannelBase
{
	protected ChannelBase(EventPayload source)
	{
		Source = source;
	}

	public EventPayload Source { get; private set; }
}

/// <summary>
/// The description of a node to write (scalar, mapping or sequence start), with its anchor and tag.
/// </summary>
public abstract class ItemBase : ChannelBase
{
	protected ItemBase(EventPayload source) : base(source)
	{
	}

	public string Anchor { get; set; }

	public string Tag { get; set; }
}

/// <summary>
/// An alias to write.
/// </summary>
public sealed class LabelEvent : ChannelBase
{
	public LabelEvent(EventPayload source) : base(source)
	{
	}

	public string Text { get; set; }
}

/// <summary>
/// A scalar to write: the value as invariant text ("true"/"false" for booleans, empty for null).
/// </summary>
public sealed class ItemSelectedEvent : ItemBase
{
	public ItemSelectedEvent(EventPayload source) : base(source)
	{
		object value = source.Value;
		Value = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
		Style = source.ScalarStyle;
		IsPlainImplicit = true;
		IsQuotedImplicit = true;
	}

	public string Value { get; set; }

	public ScalarStyle Style { get; set; }

	public bool IsPlainImplicit { get; set; }

	public bool IsQuotedImplicit { get; set; }
}
