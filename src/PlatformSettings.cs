/// <summary>Settings handed to a platform service (StubPlatformService).</summary>
public class PlatformSettings {
}
