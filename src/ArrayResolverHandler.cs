/*
 * Reads array values for array types: the element type is passed to a shared invoker so the
 * generic ReadItems runs for that element, collecting items into a list and copying them into an
 * array of that exact element type.
 */
using System;
using System.Collections.Generic;

public sealed class ArrayResolverHandler : IArrayHandler
{
    private static readonly GenericMethodInvoker invoker;

    static ArrayResolverHandler()
    {
        invoker = new GenericMethodInvoker(() => ReadItems<object>(null, null, null));
    }

    private static TItem[] ReadItems<TItem>(ValueReader reader, Type type, Func<ValueReader, Type, object> resolver)
    {
        List<TItem> items = new List<TItem>();
        ArrayCollector.ReadItems<TItem>(reader, type, resolver, items);
        return items.ToArray();
    }

    public ArrayResolverHandler() : base()
    {
    }

    bool IArrayHandler.TryResolveArrayForInterface(ValueReader reader, Type type, Func<ValueReader, Type, object> resolver, out object result)
    {
        if (!type.IsArray)
        {
            result = false;
            return false;
        }
        // The element type becomes the generic argument, so a request for int[] runs
        // ReadItems<int> and yields an int[] rather than object[].
        result = invoker.InvokeGenericWithParams(new Type[]
        {
            type.GetElementType()
        }, new object[]
        {
            reader,
            type,
            resolver
        });
        return true;
    }
}
