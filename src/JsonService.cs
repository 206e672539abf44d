/*
 * Turns JSON text into string-keyed dictionaries and turns objects back into JSON text, handing
 * the work to JsonCodec. Every Read method, and Decode through ReadJsonObject, wraps the input in
 * a new JsonStringSource and deserializes it into a Dictionary<string, object>. Every Serialize
 * method, and Encode through SerializeJsonValue, writes into a new JsonStringWriter and returns
 * its text. The Serialize methods use one of three JsonCodec modes: Serialize, SerializePretty or
 * SerializeCompact. No state is kept between calls, so the methods can be called in any order.
 */
using System.Collections.Generic;
/// <summary>
/// Declares no fields, so an instance holds nothing that one call could leave behind for the next.
/// </summary>
public sealed class JsonService : JsonServiceBase
{
	/// <summary>
	/// Forwards to ReadJsonObject, so any change made there also changes what Decode returns.
	/// </summary>
	public IDictionary<string, object> Decode(string json) { return ReadJsonObject(json); }

	/// <summary>
	/// Forwards to SerializeJsonValue, which uses the plain Serialize mode rather than the pretty
	/// or compact one.
	/// </summary>
	public string Encode(object value) { return SerializeJsonValue(value); }

	public IDictionary<string, object> ReadJsonObject(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		// The concrete Dictionary is returned through the IDictionary interface, and its values
		// are whatever objects JsonCodec builds for each JSON member.
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public string SerializeJsonValue(object value)
	{
		// A new writer is made on every call, so text from one call never mixes into the result of
		// another.
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.Serialize(value, writer);
		// Read only after Serialize has returned, so the string holds the complete output.
		return writer.ToString();
	}

	/// <summary>
	/// Has the same body as SerializeJsonValue and SerializeJsonEntry, so all three give the same
	/// text for the same value.
	/// </summary>
	public string SerializeJsonItem(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.Serialize(value, writer);
		return writer.ToString();
	}

	/// <summary>
	/// Uses the pretty mode, as do SerializeJsonIndented, SerializeJsonFormatted and
	/// SerializeJsonReadable.
	/// </summary>
	public string SerializeJsonPretty(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializePretty(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonMap(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	/// <summary>
	/// Uses the compact mode, as do SerializeJsonMinified and SerializeJsonSingleLine.
	/// </summary>
	public string SerializeJsonCompact(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializeCompact(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonRecord(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public string SerializeJsonIndented(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializePretty(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonEntries(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	/// <summary>
	/// Has the same body as ReadJsonObject, so the two parse input the same way.
	/// </summary>
	public IDictionary<string, object> ReadJsonTable(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public string SerializeJsonFormatted(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializePretty(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonFields(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public IDictionary<string, object> ReadJsonProperties(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public IDictionary<string, object> ReadJsonNode(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public string SerializeJsonMinified(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializeCompact(value, writer);
		return writer.ToString();
	}

	/// <summary>
	/// Builds its own source, just as every other Read method does, and shares nothing with them.
	/// </summary>
	public IDictionary<string, object> ReadJsonPayload(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public IDictionary<string, object> ReadJsonDocument(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public IDictionary<string, object> ReadJsonBlock(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	/// <summary>
	/// Uses plain Serialize mode, not the compact one.
	/// </summary>
	public string SerializeJsonEntry(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.Serialize(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonPairs(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public IDictionary<string, object> ReadJsonValues(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	public string SerializeJsonReadable(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializePretty(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonSection(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	/// <summary>
	/// Compact mode, like SerializeJsonCompact.
	/// </summary>
	public string SerializeJsonSingleLine(object value)
	{
		JsonStringWriter writer = new JsonStringWriter();
		JsonCodec.SerializeCompact(value, writer);
		return writer.ToString();
	}

	public IDictionary<string, object> ReadJsonGroup(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}

	/// <summary>
	/// The last Read method, with the same source-then-deserialize body as the rest.
	/// </summary>
	public IDictionary<string, object> ReadJsonContent(string json)
	{
		JsonStringSource source = new JsonStringSource(json);
		return JsonCodec.Deserialize<Dictionary<string, object>>(source);
	}
}
