/// <summary>
/// Holds a name given at construction plus a value that is assigned later, and renders the two as
/// text.
/// </summary>
public sealed class NameValuePair
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	string name;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	string value;
	public string Name
	{
		[System.Runtime.CompilerServices.CompilerGenerated]
		get
		{
			return this.name;
		}
		[System.Runtime.CompilerServices.CompilerGenerated]
		set
		{
			this.name = value;
		}
	}
	public string Value
	{
		[System.Runtime.CompilerServices.CompilerGenerated]
		get
		{
			return this.value;
		}
		[System.Runtime.CompilerServices.CompilerGenerated]
		set
		{
			this.value = value;
		}
	}
	public NameValuePair(string name)
	{
		Name = name;
	}

	public override string ToString()
	{
		// A null or empty Value gives the bare name: name a with value 1 renders a=1, while with
		// no value it renders just a.
		if (!string.IsNullOrEmpty(Value))
		{
			return Name + '=' + Value;
		}
		return Name;
	}
}
