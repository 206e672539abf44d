/// <summary>
/// The unread bytes of LzMatchEncoder's window that SymbolEncoder copies into a stored block.
/// </summary>
internal class SourceWindow
{
	public byte[] Buffer;

	public int Offset;

	public int Count;

	public void ConsumeBytes(int count)
	{
		Offset += count;
		Count -= count;
	}
}
