/*
 * Wraps an event payload in an ItemBase and adds an ItemData value and an active flag, which are
 * stored and returned without checks.
 */
using System;
using Object = UnityEngine.Object;

public sealed class ReferenceItem : ItemBase
{
    private bool active;
    private ItemData data;
    /// <summary>
    /// Sets no fields, so Active reads false until it is assigned.
    /// </summary>
    public ReferenceItem(EventPayload payload)
    : base(payload)
    {
    }

    public ItemData Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
        }
    }
}
