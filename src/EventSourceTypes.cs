/// <summary>States of an EventSourceClient; the order matters (states from Closing on end the delivery).</summary>
public enum ConnectionState
{
    Initial,
    Connecting,
    Open,
    Retrying,
    Closing,
    Closed
}

public delegate void ConnectionHandler(EventSourceClient eventSource);

public delegate void EventSourceMessageHandler(EventSourceClient eventSource, KeyValueItem message);

public delegate void ErrorHandler(EventSourceClient eventSource, string error);

public delegate bool EventSourceFilter(EventSourceClient eventSource);

public delegate void StateChangedHandler(EventSourceClient eventSource, ConnectionState oldState, ConnectionState newState);

public delegate void MessageListener(EventSourceClient eventSource, KeyValueItem message);
