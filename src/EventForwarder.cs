/*
 * Turns listener callbacks into bus events: each notification wraps its payload in a matching
 * event object and posts it to the bus supplied at construction.
 */
using System;
using UnityEngine;


public sealed class EventForwarder : IEventListener
{
    readonly EventBus _eventPoster;

    /// <summary>
    /// Every filter query here returns true, so no key, source or payload is screened out before
    /// forwarding.
    /// </summary>
    bool IEventListener.HandlesEvent(EventKey key, EventPayload payload)
    {
        return true;
    }

    bool IEventListener.HandlesEvent(EventPayload source, EventPayload payload)
    {
        return true;
    }

    bool IEventListener.AcceptsPayload(EventPayload payload)
    {
        return true;
    }

    /// <summary>
    /// Both type arguments are ignored; only the payload reaches the posted event.
    /// </summary>
    void IEventListener.OnFlagged(EventPayload payload, Type firstType, Type secondType)
    {
        var e = new FlaggedItem(payload);
        this._eventPoster.PostEvent(e);
    }

    void IEventListener.OnItemSelected(EventPayload payload)
    {
        var e = new ItemSelectedEvent(payload);
        this._eventPoster.PostEvent(e);
    }

    void IEventListener.OnTertiary(EventPayload payload)
    {
        var e = new TertiaryItem(payload);
        this._eventPoster.PostEvent(e);
    }

    void IEventListener.OnSecondary(EventPayload payload)
    {
        var e = new SecondaryItem(payload);
        this._eventPoster.PostEvent(e);
    }

    /// <summary>
    /// The reference type is dropped too.
    /// </summary>
    void IEventListener.OnReference(EventPayload payload, Type referenceType)
    {
        var e = new ReferenceItem(payload);
        this._eventPoster.PostEvent(e);
    }

    /// <summary>
    /// The bus is stored as given, without a null check.
    /// </summary>
    public EventForwarder(EventBus eventPoster)
    {
        this._eventPoster = eventPoster;
    }

}
