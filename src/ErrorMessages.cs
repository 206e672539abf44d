internal static class ErrorMessages
{
	/// <summary>The text of a deflate error message; it is passed through as it is.</summary>
	public static string Get(string message)
	{
		return message;
	}
}
