/*
 * Lets a handler try to produce an array value for a requested type.
 */
using System;

public interface IArrayHandler
{
    bool TryResolveArrayForInterface(ValueReader reader, Type type, Func<ValueReader, Type, object> resolver, out object result);
}
