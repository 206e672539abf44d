/// <summary>
/// Converts the reader's current value to an interface target type using the first supplied
/// converter that accepts that type. The converter sequence is enumerated on every call in its own
/// order, so earlier converters take precedence.
/// </summary>
public sealed class TypeConverterResolver : IArrayHandler {
    private readonly System.Collections.Generic.IEnumerable<Converter> converters;
    
    /// <summary>
    /// Carries the target type into an instance-method predicate so it can be passed to
    /// FirstOrDefault as a delegate.
    /// </summary>
    private sealed class TypeFilter {
        internal System.Type targetType;
        
        internal bool CanConvertCandidate16(Converter converter) {
            return converter.CanConvert(targetType);
        }
    }

    public TypeConverterResolver(System.Collections.Generic.IEnumerable<Converter> converters) {
        if (converters == null)
            throw new System.ArgumentNullException("converters");
        this.converters = converters;
    }

    bool IArrayHandler.TryResolveArrayForInterface(ValueReader reader, System.Type targetType, System.Func<ValueReader, System.Type, object> fallback, out object result) {
        TypeConverterResolver.TypeFilter filter = new TypeConverterResolver.TypeFilter();
        filter.targetType = targetType;
        Converter converter = System.Linq.Enumerable.FirstOrDefault<Converter>(converters, new System.Func<Converter, bool>(filter.CanConvertCandidate16));
        // No converter accepts the type, so report failure with a null result.
        if (converter == null) {
            result = null;
            return false;
        }
        result = converter.ConvertValue(reader.CurrentValue, filter.targetType);
        return true;
    }
}
