public static class PathValidator
{
	public static bool IsNullOrEmpty(string value) => string.IsNullOrEmpty(value);

	public static bool IsEmpty(string value) => IsNullOrEmpty(value);
}
