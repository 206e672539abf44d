using System.Diagnostics;

public sealed class ValueHolder : ConnectionResult
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private object current;

	public ValueHolder()
	{
	}

	MessageKind ConnectionResult.Kind
	{
		get
		{
			return MessageKind.Data;
		}
	}

	void ConnectionResult.Parse(object data)
	{
		this.Current = data;
	}

	public object Current
	{
		get
		{
			return this.current;
		}
		private set
		{
			this.current = value;
		}
	}

	public object GetValue()
	{
		return this.current;
	}

	public object GetPayload()
	{
		return this.current;
	}

	public object GetContent()
	{
		return this.current;
	}

	public object GetCache()
	{
		return this.current;
	}

	public object GetSnapshot()
	{
		return this.current;
	}

	public object GetBuffer()
	{
		return this.current;
	}

	public object GetHandle()
	{
		return this.current;
	}

	public object GetOwner()
	{
		return this.current;
	}

	public object GetReference()
	{
		return this.current;
	}

	public object GetTag()
	{
		return this.current;
	}
}
