using Selravex.Social;

/// <summary>
/// The current social user under the names the gateway client reads; the holder is SocialWrapper.CurrentUser.
/// </summary>
public static class AppSettings
{
	public static ConfigEntry CurrentUser => SocialWrapper.CurrentUser;

	public static ConfigEntry Current => CurrentUser;

	public static ConfigEntry Instance => CurrentUser;
}
