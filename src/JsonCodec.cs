using System.IO;

/// <summary>
/// Object mapping over JsonParser: JSON from a JsonStringSource to a typed value, and a value to a JsonStringWriter.
/// A value of another shape than T, or malformed JSON, gives default(T).
/// </summary>
public static class JsonCodec
{
	public static T Deserialize<T>(JsonStringSource source)
	{
		object value = JsonParser.Decode(source.ReadToEnd());
		return value is T ? (T)value : default(T);
	}

	public static void Serialize(object value, JsonStringWriter writer)
	{
		writer.Write(JsonParser.Encode(value));
	}

	public static void SerializePretty(object value, JsonStringWriter writer) { Serialize(value, writer); }
	public static void SerializeCompact(object value, JsonStringWriter writer) { Serialize(value, writer); }
}

/// <summary>JSON text read by JsonCodec.</summary>
public sealed class JsonStringSource : StringReader
{
	public JsonStringSource(string json) : base(json)
	{
	}
}

/// <summary>Collects what JsonCodec writes; ToString gives the JSON text.</summary>
public sealed class JsonStringWriter : StringWriter
{
}
