/*
 * Keeps a per-socket map from event names to listener groups and sends packets to them. Handlers
 * are grouped into listeners by their once/async flags and are added or removed by event name.
 * HandleMessageEvent emits a packet first under the id parsed from its JSON, then under its
 * packet-type or engine-type name. It decodes the arguments only when a listener needs them.
 */
using System.Collections.Generic;

internal sealed class EventTable
{
    private Socket Socket { get; set; }

    private Dictionary<string, List<Listener>> table = new Dictionary<string, List<Listener>>();

    public EventTable(Socket socket)
    {
        Socket = socket;
    }

    public void AddPatternListener(string eventName, Handler2 handler, bool isOnce, bool isAsync)
    {
        List<Listener> listeners;
        if (!table.TryGetValue(eventName, out listeners))
        {
            table.Add(eventName, listeners = new List<Listener>(1));
        }

        // A new handler joins the listener that already has the same once/async flags, so an event
        // has at most one listener for each flag combination.
        Listener listener = listeners.Find(l => l.IsOnce == isOnce && l.IsAsync == isAsync);
        if (listener == null)
        {
            listeners.Add(new Listener(isOnce, isAsync, handler));
        }
        else
        {
            listener.Handlers.Add(handler);
        }
    }

    public void RemoveListeners(string eventName)
    {
        table.Remove(eventName);
    }

    public void RemoveHandler(string eventName, Handler2 handler)
    {
        List<Listener> listeners;
        if (table.TryGetValue(eventName, out listeners))
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                // Empty listeners and the table entry stay in place, so HasSubscriber still
                // reports the name afterwards.
                listeners[i].Handlers.Remove(handler);
            }
        }
    }

    public void EmitEvent(string eventName, Packet packet, params object[] args)
    {
        // Skips building the log string unless the logger level is at or below All.
        if (HttpManager.ActiveLogger.Level <= Loglevels.All)
        {
            HttpManager.ActiveLogger.Verbose("EventTable", "Call - " + eventName);
        }

        List<Listener> listeners;
        if (table.TryGetValue(eventName, out listeners))
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                // Every listener gets the same args array, which is null when nothing was decoded.
                listeners[i].Invoke(Socket, packet, args);
            }
        }
    }

    public void HandleMessageEvent(Packet packet)
    {
        string eventName = packet.ParseIdFromJson();
        // Falls back to the engine-level type name when the socket-level type is Unknown.
        string typeName = packet.PacketType != PacketType.Unknown
            ? EnumNames.GetNameFor(packet.PacketType)
            : EnumNames.GetNameFor(packet.EngineType);
        object[] args = null;

        // Returns before any parsing when neither name has an entry in the table.
        if (!HasSubscriber(eventName) && !HasSubscriber(typeName))
        {
            return;
        }

        if (packet.EngineType == EngineIoPacketType.Message)
        {
            if (packet.PacketType == PacketType.Event || packet.PacketType == PacketType.BinaryEvent)
            {
                if (ShouldDecodePayload(eventName))
                {
                    args = packet.ParseArgumentsOnce(Socket.Manager.Encoder);
                }
            }
        }

        if (!string.IsNullOrEmpty(eventName))
        {
            EmitEvent(eventName, packet, args);
        }

        // If the id pass already decoded the packet, its args are reused instead of being parsed
        // again.
        if (!packet.IsDecoded && ShouldDecodePayload(typeName))
        {
            args = packet.ParseArgumentsOnce(Socket.Manager.Encoder);
        }

        if (!string.IsNullOrEmpty(typeName))
        {
            EmitEvent(typeName, packet, args);
        }
    }

    public void ClearListeners()
    {
        table.Clear();
    }

    public void ClearHandlers()
    {
        ClearListeners();
    }

    private bool ShouldDecodePayload(string eventName)
    {
        List<Listener> listeners;
        if (table.TryGetValue(eventName, out listeners))
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                // Only async listeners that still hold handlers need decoded arguments, and an
                // unknown name yields false.
                if (listeners[i].IsAsync && listeners[i].Handlers.Count > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool HasSubscriber(string eventName)
    {
        return table.ContainsKey(eventName);
    }
}
