/*
 * Reads a dictionary from the reader's token stream for any requested type that implements
 * IDictionary. It consumes the start token, creates the instance through the object creator, then
 * reads key and value pairs with the supplied callback until the end token. An entry whose key or
 * value is an ObjectReference is added only when the Resolved event fires, so it may land after
 * the map is returned and out of stream order.
 */
using System;
using System.Collections;

public sealed class DictionaryReader : IArrayHandler
{
    private readonly ObjectCreator objectCreator;

    public DictionaryReader(ObjectCreator objectCreator)
    {
        this.objectCreator = objectCreator;
    }

    bool IArrayHandler.TryResolveArrayForInterface(ValueReader reader, Type type, Func<ValueReader, Type, object> readValue, out object result)
    {
        if (!typeof(IDictionary).IsAssignableFrom(type))
        {
            result = false;
            return false;
        }

        reader.Consume<DictionaryStart>();
        IDictionary map = (IDictionary)objectCreator.Create(type);

        // Peek only checks for the end token without consuming it, so the loop stops before the
        // closing token.
        while (!reader.Peek<DictionaryEnd>())
        {
            // The key must be read before its value, because each readValue call advances the
            // reader.
            object key = readValue(reader, typeof(object));
            ObjectReference keyReference = key as ObjectReference;
            object value = readValue(reader, typeof(object));
            ObjectReference valueReference = value as ObjectReference;

            if (keyReference == null && valueReference == null)
            {
                map.Add(key, value);
            }
            else if (keyReference == null)
            {
                valueReference.Resolved += resolvedValue => map.Add(key, resolvedValue);
            }
            else if (valueReference == null)
            {
                keyReference.Resolved += resolvedKey => map.Add(resolvedKey, value);
            }
            else
            {
                // Both parts are references: the entry is added once the second one resolves.
                bool awaitingKey = false;
                keyReference.Resolved += resolvedKey =>
                {
                    // Whichever reference resolves first stores its result in the captured
                    // variable and sets the flag; the second one adds the completed pair.
                    if (awaitingKey)
                    {
                        map.Add(resolvedKey, value);
                    }
                    else
                    {
                        key = resolvedKey;
                        awaitingKey = true;
                    }
                };
                valueReference.Resolved += resolvedValue =>
                {
                    if (awaitingKey)
                    {
                        map.Add(key, resolvedValue);
                    }
                    else
                    {
                        value = resolvedValue;
                        awaitingKey = true;
                    }
                };
            }
        }

        result = map;
        // The closing token is consumed only after the loop has stopped at it.
        reader.Consume<DictionaryEnd>();
        return true;
    }
}
