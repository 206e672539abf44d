/// <summary>The common type of the command bridges (SocialActionBridge).</summary>
public interface CommandBase {
}
