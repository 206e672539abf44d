/// <summary>
/// Carries one call's origin, key, arguments, sequence number, handler, retry policy and options in
/// readonly fields set once by the constructor; only the Arguments array reference is fixed, so its
/// elements can still change.
/// </summary>
public struct InvocationFrame
{
    public readonly CallSite Origin;
    public readonly string Key;
    public readonly object[] Arguments;
    public readonly ulong Sequence;
    public readonly Handler Target;
    public readonly RetryPolicy Policy;
    public readonly CallOptions Options;

    public InvocationFrame(CallSite origin, string key, object[] arguments, ulong sequence, Handler target, RetryPolicy policy, CallOptions options)
    {
        Origin = origin;
        Key = key;
        Arguments = arguments;
        Sequence = sequence;
        Target = target;
        Policy = policy;
        Options = options;
    }
}
