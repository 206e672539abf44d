/*
 * Builds a list from reader events. After a list-begin marker it reads values until a flush
 * record. Any value that is an ObjectReference gets a null placeholder, which is filled once the
 * reference resolves.
 */
using System;
using System.Collections;

public sealed class ListDecoder : IArrayHandler {

	private readonly ObjectCreator objectCreator;

	public ListDecoder(ObjectCreator creator)
	{
		objectCreator = creator;
	}

	bool IArrayHandler.TryResolveArrayForInterface(ValueReader reader, Type type, Func<ValueReader, Type, object> readValue, out object result)
	{
		if (!typeof(IList).IsAssignableFrom(type))
		{
			result = false;
			return false;
		}
		reader.ExpectEvent<ListBeginMarker>();
		IList items = (IList)objectCreator.Create(type);
		while (!reader.IsEvent<FlushRecord>())
		{
			object value = readValue(reader, typeof(object));
			ObjectReference reference = value as ObjectReference;
			if (reference != null)
			{
				// The slot is taken before the placeholder is added, so the callback overwrites
				// that exact position even after later items are appended.
				int index = items.Count;
				items.Add((object)null);
				reference.Resolved += delegate(object resolved)
				{
					items[index] = resolved;
				};
			}
			else
			{
				items.Add(value);
			}
		}
		result = items;
		reader.ExpectEvent<FlushRecord>();
		return true;
	}
}
