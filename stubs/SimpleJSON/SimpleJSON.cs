// Stand-in for SimpleJSON (outside code the game carried): JSON.Parse into nodes read by key and index, and objects
// built key by key. The parsing is handed to System.Text.Json. Text that is not JSON (an empty receipt, a base64
// payload) parses to an empty object, so that reading a key finds nothing.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(aJSON ?? ""))
					return JSONNode.From(document.RootElement);
			}
			catch (JsonException)
			{
				return new JSONClass();
			}
		}
	}

	/// <summary>A JSON value: a string, number or boolean as its text; objects and arrays are the subclasses.</summary>
	public class JSONNode
	{
		public JSONNode(string aValue) { Value = aValue; }

		public virtual string Value { get; set; }

		/// <summary>The member under the key, or null when there is none.</summary>
		public virtual JSONNode this[string aKey] { get => null; set { } }

		/// <summary>Whether the key holds a value that is not null.</summary>
		public bool HasValue(string aKey) => this[aKey] is not null;

		public JSONArray AsArray => this as JSONArray;

		public static implicit operator string(JSONNode aNode) => aNode?.Value;

		public static implicit operator JSONNode(string aValue) => new JSONNode(aValue);

		internal static JSONNode From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var members = new JSONClass();
					foreach (JsonProperty property in element.EnumerateObject())
						members[property.Name] = From(property.Value);
					return members;
				case JsonValueKind.Array:
					var items = new JSONArray();
					foreach (JsonElement item in element.EnumerateArray())
						items.Add(From(item));
					return items;
				case JsonValueKind.String:
					return new JSONNode(element.GetString());
				case JsonValueKind.Null:
					return null;
				default:
					return new JSONNode(element.GetRawText());
			}
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public JSONArray() : base("") { }

		public int Count => items.Count;

		/// <summary>The element at the index, or null when there is none.</summary>
		public JSONNode this[int aIndex] => aIndex >= 0 && aIndex < items.Count ? items[aIndex] : null;

		public void Add(JSONNode aItem) => items.Add(aItem);
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();

		public JSONClass() : base("") { }

		public override JSONNode this[string aKey]
		{
			get => members.TryGetValue(aKey, out JSONNode node) ? node : null;
			set => members[aKey] = value;
		}
	}
}
