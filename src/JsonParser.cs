using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The JSON reader and writer of the Socket.IO and SignalR code. Objects decode to Dictionary&lt;string, object&gt;,
/// arrays to List&lt;object&gt;, numbers to double; text after the first value is ignored. Malformed input gives
/// null with success false.
/// </summary>
public static class JsonParser
{
	public static object Decode(string json)
	{
		bool success = true;
		return Decode(json, ref success);
	}

	public static object Decode(string json, ref bool success)
	{
		success = json != null;
		int index = 0;
		object value = success ? ParseValue(json, ref index, ref success) : null;
		return success ? value : null;
	}

	public static string Encode(object value)
	{
		StringBuilder builder = new StringBuilder();
		WriteValue(value, builder);
		return builder.ToString();
	}

	private static object ParseValue(string json, ref int index, ref bool success)
	{
		SkipWhitespace(json, ref index);
		char c = index < json.Length ? json[index] : '\0';
		if (c == '{') return ParseObject(json, ref index, ref success);
		if (c == '[') return ParseArray(json, ref index, ref success);
		if (c == '"') return ParseString(json, ref index, ref success);
		if (c == '-' || char.IsDigit(c)) return ParseNumber(json, ref index, ref success);
		if (ReadWord(json, ref index, "true")) return true;
		if (ReadWord(json, ref index, "false")) return false;
		success = ReadWord(json, ref index, "null");
		return null;
	}

	private static Dictionary<string, object> ParseObject(string json, ref int index, ref bool success)
	{
		Dictionary<string, object> table = new Dictionary<string, object>();
		index++;
		if (ReadChar(json, ref index, '}')) return table;
		do
		{
			SkipWhitespace(json, ref index);
			string name = index < json.Length && json[index] == '"' ? ParseString(json, ref index, ref success) : null;
			if (name == null || !ReadChar(json, ref index, ':')) break;
			object value = ParseValue(json, ref index, ref success);
			if (!success) break;
			table[name] = value;
			if (ReadChar(json, ref index, '}')) return table;
		} while (ReadChar(json, ref index, ','));
		success = false;
		return null;
	}

	private static List<object> ParseArray(string json, ref int index, ref bool success)
	{
		List<object> list = new List<object>();
		index++;
		if (ReadChar(json, ref index, ']')) return list;
		do
		{
			object value = ParseValue(json, ref index, ref success);
			if (!success) break;
			list.Add(value);
			if (ReadChar(json, ref index, ']')) return list;
		} while (ReadChar(json, ref index, ','));
		success = false;
		return null;
	}

	private static string ParseString(string json, ref int index, ref bool success)
	{
		StringBuilder builder = new StringBuilder();
		for (index++; index < json.Length; index++)
		{
			char c = json[index];
			if (c == '"')
			{
				index++;
				return builder.ToString();
			}
			if (c == '\\' && ++index < json.Length)
			{
				c = json[index];
				switch (c)
				{
					case 'b': c = '\b'; break;
					case 'f': c = '\f'; break;
					case 'n': c = '\n'; break;
					case 'r': c = '\r'; break;
					case 't': c = '\t'; break;
					case 'u':
						int code;
						if (index + 4 >= json.Length || !int.TryParse(json.Substring(index + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) break;
						c = (char)code;
						index += 4;
						break;
				}
			}
			builder.Append(c);
		}
		success = false;
		return null;
	}

	private static object ParseNumber(string json, ref int index, ref bool success)
	{
		int start = index;
		while (index < json.Length && "+-.eE0123456789".IndexOf(json[index]) >= 0) index++;
		double number;
		success = double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		return number;
	}

	private static void SkipWhitespace(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index])) index++;
	}

	private static bool ReadChar(string json, ref int index, char expected)
	{
		SkipWhitespace(json, ref index);
		if (index >= json.Length || json[index] != expected) return false;
		index++;
		return true;
	}

	private static bool ReadWord(string json, ref int index, string word)
	{
		if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0) return false;
		index += word.Length;
		return true;
	}

	private static void WriteValue(object value, StringBuilder builder)
	{
		IConvertible number = value as IConvertible;
		if (value == null) builder.Append("null");
		else if (value is bool) builder.Append((bool)value ? "true" : "false");
		else if (value is string || value is char) WriteString(value.ToString(), builder);
		else if (number != null && number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal)
			builder.Append(number.ToDouble(CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
		else if (value is IDictionary)
		{
			string separator = "{";
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				builder.Append(separator);
				WriteString(entry.Key.ToString(), builder);
				builder.Append(':');
				WriteValue(entry.Value, builder);
				separator = ",";
			}
			builder.Append(separator == "{" ? "{}" : "}");
		}
		else if (value is IEnumerable)
		{
			builder.Append('[');
			int start = builder.Length;
			foreach (object item in (IEnumerable)value)
			{
				if (builder.Length > start) builder.Append(',');
				WriteValue(item, builder);
			}
			builder.Append(']');
		}
		else WriteString(value.ToString(), builder);
	}

	private static void WriteString(string text, StringBuilder builder)
	{
		builder.Append('"');
		foreach (char c in text)
		{
			switch (c)
			{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
					else builder.Append(c);
					break;
			}
		}
		builder.Append('"');
	}
}
