/// <summary>
/// Holds the LZMA coder state type that CipherEngine's StepState records for each step of the path search.
/// </summary>
public static class CoderStates
{
	public struct ChannelContext
	{
	}
}
