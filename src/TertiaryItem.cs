/// <summary>
/// A ChannelBase subtype that hands its payload to the base constructor unchanged.
/// </summary>
public sealed class TertiaryItem : ChannelBase
{
    public TertiaryItem(EventPayload payload)
    : base(payload)
    {
    }
}
