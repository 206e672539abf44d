/// <summary>What the settings metadata keeps per member name (TypedSettings.Entries); nothing reads it yet.</summary>
internal struct SettingValue
{
}
