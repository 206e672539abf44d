/// <summary>
/// Every explicit EventBus.Emit overload converts one item type into one record and passes it
/// straight to the sink, so callers reach these methods only through an EventBus reference.
/// </summary>
public sealed class EventTranslator : EventBus
{
    private readonly IEventSink sink;

    public EventTranslator(IEventSink sink)
    {
        this.sink = sink;
    }

    /// <summary>
    /// The item's contents are ignored, and every TertiaryItem becomes a new, argument-less
    /// FlushRecord.
    /// </summary>
    void EventBus.Emit(TertiaryItem item)
    {
        sink.Emit(new FlushRecord());
    }

    void EventBus.Emit(FlaggedItem item)
    {
        sink.Emit(new DictionaryStart(item.Anchor, item.Tag, item.Enabled, item.Owner));
    }

    void EventBus.Emit(LabelEvent item)
    {
        sink.Emit(new LabelRecord(item.Text));
    }

    /// <summary>
    /// As with TertiaryItem, nothing from the item is carried into DictionaryEnd.
    /// </summary>
    void EventBus.Emit(SecondaryItem item)
    {
        sink.Emit(new DictionaryEnd());
    }

    void EventBus.Emit(ReferenceItem item)
    {
        sink.Emit(new ListBeginMarker(item.Anchor, item.Tag, item.Active, item.Data));
    }

    void EventBus.Emit(ItemSelectedEvent item)
    {
        sink.Emit(new MemberRecord(item.Anchor, item.Tag, item.Value, item.Style, item.IsPlainImplicit, item.IsQuotedImplicit));
    }
}
