/*
 * Reads a serialized dictionary into any type that implements IDictionary<,>. The handler consumes
 * the start marker, creates the instance, fills it through the generic PopulateDictionary using
 * the interface's key and value types, then consumes the end marker. Keys or values that arrive as
 * ObjectReference are written later from their Resolved events.
 */
using System;
using System.Collections.Generic;

public sealed class DictionaryPopulator : IArrayHandler
{
	private readonly ObjectCreator objectCreator;
	private static readonly GenericMethodInvoker genericInvoker;

	static DictionaryPopulator()
	{
		// The lambda names PopulateDictionary for the invoker, and the real type arguments are
		// supplied on each call.
		genericInvoker = new GenericMethodInvoker(() => PopulateDictionary<object, object>(null, null, null, null));
	}

	public DictionaryPopulator(ObjectCreator creator)
	{
		this.objectCreator = creator;
	}

	bool IArrayHandler.TryResolveArrayForInterface(ValueReader reader, Type type, Func<ValueReader, Type, object> readValue, out object result)
	{
		Type dictionaryInterface = TypeInterfaceHelpers.FindGenericInterface(type, typeof(IDictionary<, >));
		if (dictionaryInterface == null)
		{
			result = false;
			return false;
		}
		reader.Read<DictionaryStart>();
		result = this.objectCreator.Create(type);
		// The arguments follow PopulateDictionary's parameter order; for Dictionary<string, int>
		// the type arguments are string and int.
		DictionaryPopulator.genericInvoker.InvokeGenericWithParams(dictionaryInterface.GetGenericArguments(), new object[]
		{
			reader,
			type,
			readValue,
			result
		});
		reader.Read<DictionaryEnd>();
		return true;
	}

	private static void PopulateDictionary<TKey, TValue>(ValueReader reader, Type type, Func<ValueReader, Type, object> readValue, IDictionary<TKey, TValue> target)
	{
		// Entries are read as key-then-value pairs until the end marker; no count is read.
		while (!reader.IsNext<DictionaryEnd>())
		{
			object key = readValue.Invoke(reader, typeof(TKey));
			ObjectReference keyReference = key as ObjectReference;
			object value = readValue.Invoke(reader, typeof(TValue));
			ObjectReference valueReference = value as ObjectReference;
			if (keyReference == null)
			{
				if (valueReference == null)
				{
					target[(TKey)key] = (TValue)value;
				}
				else
				{
					// The entry is stored only once the value reference resolves.
					valueReference.Resolved += delegate(object resolved)
					{
						target[(TKey)key] = (TValue)resolved;
					};
				}
			}
			else if (valueReference == null)
			{
				keyReference.Resolved += delegate(object resolved)
				{
					target[(TKey)resolved] = (TValue)value;
				};
			}
			else
			{
				// The flag is set by whichever reference resolves first, which saves its result
				// into the captured variable so the second handler can write the entry.
				bool keyArrived = false;
				keyReference.Resolved += delegate(object resolved)
				{
					if (keyArrived)
					{
						target[(TKey)resolved] = (TValue)value;
					}
					else
					{
						key = resolved;
						keyArrived = true;
					}
				};
				valueReference.Resolved += delegate(object resolved)
				{
					if (keyArrived)
					{
						target[(TKey)key] = (TValue)resolved;
					}
					else
					{
						value = resolved;
						keyArrived = true;
					}
				};
			}
		}
	}
}
