/// <summary>
/// A ChannelBase subtype that only forwards its payload to the base constructor.
/// </summary>
public sealed class SecondaryItem : ChannelBase
{
    public SecondaryItem(EventPayload payload)
    : base(payload)
    {
    }
}
