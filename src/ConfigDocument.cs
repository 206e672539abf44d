using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public sealed class ConfigDocument : ConnectionResult
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string host;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string path;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private object[] entries;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IDictionary<string, object> extras;

	public ConfigDocument()
	{
	}

	MessageKind ConnectionResult.Kind
	{
		get
		{
			return MessageKind.MethodCall;
		}
	}

	void ConnectionResult.Parse(object data)
	{
		IDictionary<string, object> json = data as IDictionary<string, object>;
		this.Host = json["H"].ToString();
		this.Path = json["M"].ToString();
		List<object> items = new List<object>();
		foreach (object item in json["A"] as IEnumerable)
		{
			items.Add(item);
		}

		this.Entries = items.ToArray();
		object value;
		if (json.TryGetValue("S", out value))
		{
			this.Extras = value as IDictionary<string, object>;
		}
	}

	public string Host
	{
		get
		{
			return this.host;
		}
		private set
		{
			this.host = value;
		}
	}

	public string Path
	{
		get
		{
			return this.path;
		}
		private set
		{
			this.path = value;
		}
	}

	public object[] Entries
	{
		get
		{
			return this.entries;
		}
		private set
		{
			this.entries = value;
		}
	}

	public IDictionary<string, object> Extras
	{
		get
		{
			return this.extras;
		}
		private set
		{
			this.extras = value;
		}
	}

	public object[] GetEntriesA()
	{
		return this.entries;
	}

	public object[] GetEntriesB()
	{
		return this.entries;
	}

	public object[] GetEntriesC()
	{
		return this.entries;
	}

	public object[] GetEntriesD()
	{
		return this.entries;
	}

	public object[] GetEntriesE()
	{
		return this.entries;
	}

	public object[] GetItems()
	{
		return this.entries;
	}

	public object[] GetItemsA()
	{
		return this.entries;
	}

	public object[] GetItemsB()
	{
		return this.entries;
	}

	public object[] GetItemsC()
	{
		return this.entries;
	}

	public object[] GetItemsD()
	{
		return this.entries;
	}

	public object[] GetItemsE()
	{
		return this.entries;
	}

	public IDictionary<string, object> GetOptions()
	{
		return this.extras;
	}

	public IDictionary<string, object> GetSettings()
	{
		return this.extras;
	}

	public IDictionary<string, object> GetMapping()
	{
		return this.extras;
	}

	public IDictionary<string, object> GetMappingA()
	{
		return this.extras;
	}

	public IDictionary<string, object> GetMappingB()
	{
		return this.extras;
	}

	public IDictionary<string, object> GetMappingC()
	{
		return this.extras;
	}

	public IDictionary<string, object> GetMappingD()
	{
		return this.extras;
	}

	public string GetTitle()
	{
		return this.host;
	}

	public string GetLabel()
	{
		return this.host;
	}

	public string GetLabelE()
	{
		return this.host;
	}

	public string GetLabelF()
	{
		return this.host;
	}

	public string GetLabelG()
	{
		return this.host;
	}

	public string GetPath()
	{
		return this.path;
	}

	public string GetPathB()
	{
		return this.path;
	}

	public string GetPathC()
	{
		return this.path;
	}

	public string GetPathD()
	{
		return this.path;
	}

	public string GetPathE()
	{
		return this.path;
	}

	public string GetPathF()
	{
		return this.path;
	}

	public string GetPathG()
	{
		return this.path;
	}

	public string GetPathH()
	{
		return this.path;
	}

	public string GetPathI()
	{
		return this.path;
	}

	public string GetPathK()
	{
		return this.path;
	}

	public string GetPathL()
	{
		return this.path;
	}

	public string GetPathM()
	{
		return this.path;
	}
}
