// Stand-in for the game's gateway server, the PHP endpoints that ServerProviderBase posts to: join, put, get, time, wipe
// and query. Every form must carry `sig`: the lower-hex MD5 (UTF-8) of the other fields sorted by name (ordinal) as
// "name=value", followed by the signing key; anything else is refused with 403. The state is two in-memory tables,
// "users" (id, uid, photo, fname, lname) and "data" (uid, alias, data); query filters, orders and limits them by
// value, with no SQL text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public sealed class Gateway
	{
		/// <summary>The key the forms are signed with: the client's placeholder unless a test sets another.</summary>
		public static string SigningKey = "SIGNING_KEY_PLACEHOLDER";

		readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>
		{
			["users"] = new List<Dictionary<string, string>>(),
			["data"] = new List<Dictionary<string, string>>(),
		};

		sealed class Refusal : Exception
		{
			public Refusal(string message) : base(message) { }
		}

		/// <summary>Maps the endpoints, with state of their own, at the root of the app.</summary>
		public static void Map(WebApplication app) => new Gateway().MapOn(app);

		void MapOn(WebApplication app)
		{
			Api(app, "join", Join);
			Api(app, "put", f => { Put(Need(f, "uid"), Need(f, "alias"), Need(f, "data")); return ""; });
			Api(app, "get", f => Escape(Find(Need(f, "uid"), Need(f, "alias"))?["data"] ?? ""));
			Api(app, "time", f => DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
			Api(app, "wipe", f => { string uid = Need(f, "uid"); foreach (var rows in tables.Values) rows.RemoveAll(r => r["uid"] == uid); return ""; });
			app.MapPost("/query.php", async (HttpContext c) =>
			{
				IFormCollection form = await c.Request.ReadFormAsync();
				if (!Signed(form)) return Results.Text("bad sig", statusCode: 403);
				try
				{
					lock (tables) return Json(new Dictionary<string, object> { ["error"] = "", ["response"] = Query(form) });
				}
				catch (Exception e) when (e is Refusal || e is JsonException || e is FormatException)
				{
					return Json(new Dictionary<string, object> { ["error"] = e.Message, ["response"] = new string[0] });
				}
			});
		}

		/// <summary>An endpoint answering {"Result":...,"ErrorMessage":...}.</summary>
		void Api(WebApplication app, string name, Func<IFormCollection, string> handle)
		{
			app.MapPost("/" + name + ".php", async (HttpContext c) =>
			{
				IFormCollection form = await c.Request.ReadFormAsync();
				if (!Signed(form)) return Results.Text("bad sig", statusCode: 403);
				try
				{
					lock (tables) return Json(new Dictionary<string, string> { ["Result"] = handle(form), ["ErrorMessage"] = "" });
				}
				catch (Refusal e)
				{
					return Json(new Dictionary<string, string> { ["Result"] = "", ["ErrorMessage"] = e.Message });
				}
			});
		}

		static IResult Json(object body) => Results.Text(JsonSerializer.Serialize(body), "application/json");

		static bool Signed(IFormCollection form)
		{
			var text = new StringBuilder();
			foreach (string key in form.Keys.Where(k => k != "sig").OrderBy(k => k, StringComparer.Ordinal))
				text.Append(key).Append('=').Append(form[key].ToString());
			text.Append(SigningKey);
			return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text.ToString()))) == form["sig"].ToString();
		}

		static string Need(IFormCollection form, string name)
		{
			if (!form.ContainsKey(name)) throw new Refusal("missing " + name);
			return form[name].ToString();
		}

		/// <summary>"new" for a first join, "known" when the uid has joined before (its names are updated).</summary>
		string Join(IFormCollection form)
		{
			List<Dictionary<string, string>> users = tables["users"];
			string uid = Need(form, "uid");
			Dictionary<string, string> user = users.Find(r => r["uid"] == uid);
			bool known = user != null;
			if (!known)
			{
				int id = users.Count == 0 ? 1 : users.Max(r => int.Parse(r["id"], CultureInfo.InvariantCulture)) + 1;
				users.Add(user = Row(("id", id.ToString(CultureInfo.InvariantCulture)), ("uid", uid)));
			}
			foreach (string name in new[] { "photo", "fname", "lname" })
				user[name] = Need(form, name);
			return known ? "known" : "new";
		}

		static Dictionary<string, string> Row(params (string name, string value)[] cells)
		{
			var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var (name, value) in cells) row[name] = value;
			return row;
		}

		Dictionary<string, string> Find(string uid, string alias) => tables["data"].Find(r => r["uid"] == uid && r["alias"] == alias);

		void Put(string uid, string alias, string data)
		{
			Dictionary<string, string> row = Find(uid, alias);
			if (row == null) tables["data"].Add(Row(("uid", uid), ("alias", alias), ("data", data)));
			else row["data"] = data;
		}

		/// <summary>Stored text as the client's decoding expects it: "/" as \/, quotes as \", a newline as a literal \r\n.</summary>
		static string Escape(string data) => data.Replace("/", "\\/").Replace("\"", "\\\"").Replace("\n", "\\r\\n");

		string[][] Query(IFormCollection form)
		{
			if (!tables.TryGetValue(Need(form, "table"), out List<Dictionary<string, string>> rows))
				throw new Refusal("no table " + form["table"]);
			string[] fields = JsonSerializer.Deserialize<string[]>(Need(form, "fields"));
			IEnumerable<Dictionary<string, string>> found = rows;
			foreach (string[] where in Array(form, "where", new string[0][]))
				found = found.Where(r => Matches(Compare(Cell(r, where[0]), where[2]), where[1])).ToList();
			List<Dictionary<string, string>> list = found.ToList();
			string[][] order = Array(form, "order", new string[0]).Select(o => o.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
			list.Sort((a, b) =>
			{
				foreach (string[] key in order)
				{
					int c = Compare(Cell(a, key[0]), Cell(b, key[0]));
					if (c != 0) return key.Length > 1 && key[1].Equals("desc", StringComparison.OrdinalIgnoreCase) ? -c : c;
				}
				return 0;
			});
			if (form.ContainsKey("limit")) list = list.Take(int.Parse(form["limit"].ToString(), CultureInfo.InvariantCulture)).ToList();
			return list.Select(r => fields.Select(f => Cell(r, f)).ToArray()).ToArray();
		}

		static T Array<T>(IFormCollection form, string name, T none) => form.ContainsKey(name) ? JsonSerializer.Deserialize<T>(form[name].ToString()) : none;

		static string Cell(Dictionary<string, string> row, string name)
		{
			if (!row.TryGetValue(name, out string value)) throw new Refusal("no field " + name);
			return value;
		}

		/// <summary>Numbers compare as numbers, other text ordinally.</summary>
		static int Compare(string a, string b)
		{
			if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
				return x.CompareTo(y);
			return string.CompareOrdinal(a, b);
		}

		static bool Matches(int c, string op)
		{
			switch (op)
			{
				case "=": return c == 0;
				case "!=": case "<>": return c != 0;
				case "<": return c < 0;
				case ">": return c > 0;
				case "<=": return c <= 0;
				case ">=": return c >= 0;
				default: throw new Refusal("bad operator " + op);
			}
		}
	}
}
