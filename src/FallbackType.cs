/// <summary>The type the settings metadata reports when none was bound.</summary>
public class FallbackType
{
}
