using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Makes the objects that the deserializers fill; a collection interface gets a List or a Dictionary.
/// </summary>
public sealed class ObjectCreator
{
	private static readonly Dictionary<Type, Type> Defaults = new Dictionary<Type, Type>
	{
		{ typeof(IEnumerable), typeof(List<object>) },
		{ typeof(ICollection), typeof(List<object>) },
		{ typeof(IList), typeof(List<object>) },
		{ typeof(IDictionary), typeof(Dictionary<object, object>) },
		{ typeof(IEnumerable<>), typeof(List<>) },
		{ typeof(ICollection<>), typeof(List<>) },
		{ typeof(IList<>), typeof(List<>) },
		{ typeof(IDictionary<,>), typeof(Dictionary<,>) }
	};

	public object Create(Type type)
	{
		Type concrete;
		if (type.IsGenericType && Defaults.TryGetValue(type.GetGenericTypeDefinition(), out concrete))
		{
			type = concrete.MakeGenericType(type.GetGenericArguments());
		}
		else if (Defaults.TryGetValue(type, out concrete))
		{
			type = concrete;
		}
		return Activator.CreateInstance(type, true);
	}
}

/// <summary>
/// Stands for the value of an alias whose anchored node is not read yet; Resolved gives the value once it is.
/// </summary>
public sealed class ObjectReference
{
	public event Action<object> Resolved;

	public void Resolve(object value)
	{
		if (Resolved != null)
		{
			Resolved(value);
		}
	}
}

internal static class ArrayCollector
{
	/// <summary>
	/// Reads a sequence into items; an item that is an ObjectReference keeps its place until it is resolved.
	/// </summary>
	public static void ReadItems<TItem>(ValueReader reader, Type type, Func<ValueReader, Type, object> readValue, IList<TItem> items)
	{
		reader.ExpectEvent<ListBeginMarker>();
		while (!reader.IsEvent<FlushRecord>())
		{
			object value = readValue(reader, typeof(TItem));
			ObjectReference reference = value as ObjectReference;
			if (reference != null)
			{
				int index = items.Count;
				items.Add(default(TItem));
				reference.Resolved += resolved => items[index] = (TItem)resolved;
			}
			else
			{
				items.Add((TItem)value);
			}
		}
		reader.ExpectEvent<FlushRecord>();
	}
}

public static class TypeCodeResolver
{
	public static bool IsGenericType(Type type) { return type.IsGenericType; }

	public static bool IsInterface(Type type) { return type.IsInterface; }

	public static bool IsEnum(Type type) { return type.IsEnum; }

	public static TypeCode GetTypeCode(Type type) { return Type.GetTypeCode(type); }

	/// <summary>
	/// Whether an instance can be made without arguments: a value type or a public parameterless constructor.
	/// </summary>
	public static bool IsSupported(Type type)
	{
		return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null;
	}

	/// <summary>
	/// Rethrows the exception that a reflection call threw, with its own stack trace.
	/// </summary>
	public static Exception UnwrapTargetInvocation(TargetInvocationException exception)
	{
		ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
		return exception.InnerException;
	}
}

public static class ObjectConverter
{
	/// <summary>
	/// Converts a scalar's text to the type through the type's TypeConverter, else Convert.ChangeType.
	/// </summary>
	public static object ChangeType(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
		{
			return value;
		}
		TypeConverter converter = TypeDescriptor.GetConverter(type);
		if (converter.CanConvertFrom(value.GetType()))
		{
			return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
		}
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}

/// <summary>
/// A user's conversion of the events of one node to a value of the types it takes.
/// </summary>
public interface Converter
{
	bool CanConvert(Type type);

	object ConvertValue(IEventParser parser, Type type);
}

/// <summary>
/// Picks the type to make of a node when the target type leaves it open.
/// </summary>
public interface ITypeResolver
{
	bool Resolve(Node2 node, ref Type type);
}

/// <summary>
/// A part of the deserialization state that has work to do once the whole document is read.
/// </summary>
public interface Tickable
{
	void Tick();
}
