/// <summary>Options handed to a platform service (StubPlatformService).</summary>
public class PlatformOptions {
}
