/// <summary>
/// Holds an identifier and a progress value that Parse reads out of a nested dictionary message;
/// afterwards both the properties and the Get methods return them, and Kind marks the object as a
/// progress message.
/// </summary>
public sealed class ProgressPacket : ConnectionResult, IServerMessage
{
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ulong identifier;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double progress;
    public ulong GetIdentifier()
    {
        return identifier;
    }
    public double Progress
    {
        get
        {
            return progress;
        }
        private set
        {
            progress = value;
        }
    }
    public ulong Identifier
    {
        get
        {
            return identifier;
        }
        private set
        {
            identifier = value;
        }
    }
    MessageKind ConnectionResult.Kind
    {
        get
        {
            return MessageKind.Progress;
        }
    }
    public ProgressPacket()
    {
    }
    void ConnectionResult.Parse(object data)
    {
        // Parse expects a dictionary whose "P" entry is itself a dictionary holding "I" and "D".
        System.Collections.Generic.IDictionary<string, object> a = data as System.Collections.Generic.IDictionary<string, object>;
        System.Collections.Generic.IDictionary<string, object> b = a["P"] as System.Collections.Generic.IDictionary<string, object>;
        // Each value goes through ToString before parsing, so a boxed number such as 42 becomes
        // "42" and then 42UL.
        Identifier = ulong.Parse(b["I"].ToString());
        Progress = double.Parse(b["D"].ToString());
    }
    public double GetProgress()
    {
        return progress;
    }
}
