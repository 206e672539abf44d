/// <summary>
/// The theme of the native Android dialogs; it reaches the Java side as its integer value.
/// </summary>
public enum LogSeverity
{
	Traditional,
	HoloDark,
	HoloLight,
	DeviceDefaultDark,
	DeviceDefaultLight,
}
