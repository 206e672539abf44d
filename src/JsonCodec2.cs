/*
 * Wraps JsonParser behind a set of parse and serialize methods on a JsonServiceBase subclass. Each
 * Serialize method forwards its value unchanged to JsonParser.Encode, and Encode routes through
 * SerializeValue. Each Parse method calls JsonParser.Decode with a success flag passed by
 * reference, casts the result to IDictionary<string, object>, and returns it only if the flag ends
 * true, otherwise null. The parse methods differ only in the flag's starting value:
 * ParseObjectStrict, ParseMapStrict, ParseMapRaw, ParseObjectFlagged and ParseMapUnchecked start
 * it false, and the rest start it true. Decode routes through ParseMap, and the class itself
 * declares no fields.
 */
using System.Collections.Generic;

public sealed class JsonCodec2 : JsonServiceBase
{
    /// <summary>
    /// Decodes through ParseMap, so its flag starts true and any result that is not a dictionary
    /// comes back as null.
    /// </summary>
    public IDictionary<string, object> Decode(string json) { return ParseMap(json); }
    /// <summary>
    /// Encodes through SerializeValue, which hands the value straight to JsonParser.Encode.
    /// </summary>
    public string Encode(object value) { return SerializeValue(value); }
    public IDictionary<string, object> ParseObjectStrict(string json)
    {
        // The flag starts false, so a dictionary is returned only if Decode sets the flag to true
        // during the call.
        var success = false;
        // The as cast turns any decoded value that is not an IDictionary<string, object> into null
        // instead of throwing.
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeValue(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseMap(string json)
    {
        // Starting at true means the result is kept unless Decode clears the flag.
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public IDictionary<string, object> ParseList(string json)
    {
        // Runs the same steps as ParseMap, including the cast to a dictionary.
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public IDictionary<string, object> ParseMapStrict(string json)
    {
        // Same false start as ParseObjectStrict: the result is null unless Decode reports success.
        var success = false;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeKey(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeText(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseObjectLenient(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeNumber(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeBoolean(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseMapLenient(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public IDictionary<string, object> ParseMapRaw(string json)
    {
        // Starts false, while ParseObjectRaw starts true.
        var success = false;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeDate(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeGuid(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseListLenient(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeEnum(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeBytes(object value)
    {
        return JsonParser.Encode(value);
    }
    /// <summary>
    /// Null handling is left to JsonParser.Encode; the value is not checked here.
    /// </summary>
    public string SerializeNull(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseListChecked(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeList(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseMapChecked(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeMap(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeDecimal(object value)
    {
        return JsonParser.Encode(value);
    }
    /// <summary>
    /// Forwards the value unchanged, like every other Serialize method in this class.
    /// </summary>
    public string SerializeRaw(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseObjectNested(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeFloat(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseObjectFlagged(string json)
    {
        // False start: a result needs Decode to set the flag.
        var success = false;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public IDictionary<string, object> ParseObjectRaw(string json)
    {
        var success = true;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
    public string SerializeInteger(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeTimestamp(object value)
    {
        return JsonParser.Encode(value);
    }
    public string SerializeDouble(object value)
    {
        return JsonParser.Encode(value);
    }
    public IDictionary<string, object> ParseMapUnchecked(string json)
    {
        // Also starts false, so like the Strict variants it needs Decode to set the flag.
        var success = false;
        var result = JsonParser.Decode(json, ref success) as IDictionary<string, object>;
        return success ? result : null;
    }
}
