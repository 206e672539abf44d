/// <summary>States of an HttpConnection; active ones lie between Initial and Free.</summary>
internal enum AbortReason
{
    Initial,
    Processing,
    Redirected,
    Upgraded,
    WaitForProtocolShutdown,
    WaitForRecycle,
    Free,
    AbortRequested,
    TimedOut,
    Closed
}
