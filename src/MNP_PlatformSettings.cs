/// <summary>
/// The native popups' settings.
/// </summary>
public class MNP_PlatformSettings
{
	public static MNP_PlatformSettings Instance { get; } = new MNP_PlatformSettings();

	public LogSeverity AndroidDialogTheme;
}
