/// <summary>
/// One token from LzMatchEncoder.EncodeTokenDelta: a literal, a match (Distance is the offset less one), or both.
/// </summary>
internal class SymbolSink
{
	public SymbolKind Kind;

	public byte Literal;

	public int Distance;

	public int Length;
}

internal enum SymbolKind
{
	HasSymbol,
	HasMatch,
	HasSymbolAndMatch
}
