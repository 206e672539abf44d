/// <summary>States of an HTTPRequest; the order matters, the code compares states with &lt; and &gt;=.</summary>
public enum RequestState
{
    Initial,
    Queued,
    Processing,
    Finished,
    Error,
    Aborted,
    ConnectionTimedOut,
    TimedOut,
    Cancelled,
    Rejected
}
