using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Walks an object graph for an IEventListener: scalars, dictionaries as mappings, other enumerables as
/// sequences, and other objects as mappings of the properties the HandlerFactory gives.
/// </summary>
public abstract class MessageHandlerBase
{
	private readonly HandlerFactory factory;

	private readonly int maxDepth;

	protected MessageHandlerBase(ConnectionSettings settings, HandlerFactory factory, ChannelOptions options, int order)
	{
		ValidationRules = settings;
		this.factory = factory;
		maxDepth = order;
	}

	protected ConnectionSettings ValidationRules { get; private set; }

	public void Traverse(EventPayload graph, IEventListener listener)
	{
		Traverse(graph, listener, 0);
	}

	private void Traverse(EventPayload value, IEventListener listener, int depth)
	{
		if (depth > maxDepth)
		{
			throw new InvalidOperationException("Too much recursion when walking the object graph.");
		}
		if (!listener.AcceptsPayload(value))
		{
			return;
		}
		if (value.Value == null || Type.GetTypeCode(value.TypeCode) != TypeCode.Object)
		{
			listener.OnItemSelected(value);
		}
		else if (value.Value is IDictionary)
		{
			listener.OnFlagged(value, typeof(object), typeof(object));
			foreach (DictionaryEntry entry in (IDictionary)value.Value)
			{
				EventPayload key = new EventPayload(entry.Key, typeof(object));
				EventPayload item = new EventPayload(entry.Value, typeof(object));
				if (listener.HandlesEvent(key, item))
				{
					Traverse(key, listener, depth + 1);
					Traverse(item, listener, depth + 1);
				}
			}
			listener.OnSecondary(value);
		}
		else if (value.Value is IEnumerable)
		{
			listener.OnReference(value, typeof(object));
			foreach (object item in (IEnumerable)value.Value)
			{
				Traverse(new EventPayload(item, typeof(object)), listener, depth + 1);
			}
			listener.OnTertiary(value);
		}
		else
		{
			ValidateDeserializableType(value, listener, depth);
		}
	}

	/// <summary>
	/// Writes an object as a mapping from its property names to their values.
	/// </summary>
	protected virtual void ValidateDeserializableType(EventPayload request, IEventListener listener, int index)
	{
		listener.OnFlagged(request, typeof(string), typeof(object));
		foreach (EventKey key in factory.GetRegistrations(request.TypeCode, request.Value))
		{
			EventPayload item = key.Read(request.Value);
			if (listener.HandlesEvent(key, item))
			{
				Traverse(new EventPayload(key.Name, typeof(string)), listener, index + 1);
				Traverse(item, listener, index + 1);
			}
		}
		listener.OnSecondary(request);
	}
}

/// <summary>
/// What a walk of an object graph uses beside the type inspection: the type converters.
/// </summary>
public sealed class ConnectionSettings
{
	public ConnectionSettings(params Converter[] converters)
	{
		Converters = converters;
	}

	public IEnumerable<Converter> Converters { get; private set; }
}

/// <summary>
/// How the types of the values are chosen; the walk takes each value's own type.
/// </summary>
public sealed class ChannelOptions
{
}

/// <summary>
/// Gives the properties of a type that a walk writes.
/// </summary>
public interface HandlerFactory
{
	IEnumerable<EventKey> GetRegistrations(Type type, object context);
}

public abstract class RegistrationProvider : HandlerFactory
{
	public abstract IEnumerable<EventKey> GetRegistrations(Type type, object context);
}

/// <summary>
/// The public instance properties of a type that can be read.
/// </summary>
public sealed class ReadablePropertyProvider : RegistrationProvider
{
	public override IEnumerable<EventKey> GetRegistrations(Type type, object context)
	{
		return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
			.Where(property => property.CanRead && property.GetIndexParameters().Length == 0)
			.Select(property => new EventKey(property));
	}
}
