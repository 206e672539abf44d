/*
 * Wraps an event payload in an ItemBase and adds a MappingStyle owner and an enabled flag, both of
 * which the code stores and returns without checks.
 */
using System;
using Object = UnityEngine.Object;

public sealed class FlaggedItem : ItemBase
{
    private bool enabled;
    private MappingStyle owner;

    public MappingStyle Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
    /// <summary>
    /// Passes the payload to ItemBase; Enabled stays false until it is set.
    /// </summary>
    public FlaggedItem(EventPayload payload)
    : base(payload)
    {
    }
}
