/// <summary>
/// Holds a start, end and position, and fixes at construction whether they form a valid range. Only
/// the three-argument constructor can mark it valid; the other constructors leave it invalid with
/// Start and End at zero.
/// </summary>
public sealed class ByteRange
{
	public int End
	{
		get;
		private set;
	}

	public int Position
	{
		get;
		private set;
	}

	public bool IsValid
	{
		get;
		private set;
	}

	public int Start
	{
		get;
		private set;
	}

	internal ByteRange()
	{
		this.Position = -1;
		this.IsValid = false;
	}

	internal ByteRange(int position)
	{
		this.Position = position;
		this.IsValid = false;
	}

	internal ByteRange(int start, int end, int position)
	{
		this.Start = start;
		this.End = end;
		this.Position = position;
		// Valid needs Start <= End and Position past End: (0, 99, 100) is valid, but (0, 100, 100)
		// is not.
		this.IsValid = (this.Start <= this.End && this.Position > this.End);
	}

	public override string ToString()
	{
		return string.Format("{0}-{1}/{2} (valid: {3})", new object[] { this.Start, this.End, this.Position, this.IsValid });
	}
}
