/*
 * Two nested helpers: ServerConnection holds key, format and value strings and writes them out as
 * a JSON array of three-string arrays, while CellValue wraps one text value and parses it as a
 * number only when read.
 */
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
	public class ServerConnection
	{
		private string key;

		private string format;

		private string value;

		public static string JoinAsJsonArray(ServerConnection[] entries)
		{
			string text = "[";
			// For two entries this builds "[[a,b,c],[d,e,f]]" (each item quoted), and an empty
			// array gives "[]".
			for (int i = 0; i < entries.Length; i++)
			{
				text += entries[i].ToJsonItem();
				if (i != entries.Length - 1)
				{
					text += ",";
				}
			}
			text += "]";
			return text;
		}

		public static ServerConnection CreateWithFormat(string key, string format, object value)
		{
			return new ServerConnection
			{
				key = key,
				format = format,
				value = value.ToString()
			};
		}

		private ServerConnection()
		{
		}

		public string ToJsonItem()
		{
			return string.Format("[\"{0}\",\"{1}\",\"{2}\"]", key, format, value);
		}
	}

	public partial class CellValue
	{
		private readonly string rawValue;

		public CellValue(string value)
		{
			// Null becomes empty, so TextValue and ToString never return null.
			rawValue = ((value != null) ? value : string.Empty);
		}

		public float FloatValue
		{
			get
			{
				// Parses with the current culture on every read and throws if the text isn't
				// numeric, including empty text.
				return float.Parse(rawValue);
			}
		}

		public int IntValue
		{
			get
			{
				return int.Parse(rawValue);
			}
		}

		public override string ToString()
		{
			return TextValue;
		}

		public string TextValue
		{
			get
			{
				return rawValue;
			}
		}
	}
}
