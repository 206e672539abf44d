/// <summary>
/// Holds the LZMA coder state type that CipherEngine's StepState records for each step of the path search.
/// </summary>
public static class COBFDBAHMLN
{
	public struct ChannelContext
	{
	}
}
