using System;
using System.Collections.Generic;
internal sealed class Listener
{
/// <summary>
/// Handlers run from a snapshot copied into handlerCache, so changes to Listeners made inside a
/// handler do not disturb this loop. A throwing handler is reported to the socket and logged, and
/// the remaining handlers still run.
/// </summary>
public void DispatchParams(Socket socket, Packet packet, params object[] args) {
if (handlerCache == null || handlerCache.Length < Listeners.Count) {
System.Array.Resize(ref handlerCache, Listeners.Count);
}
Listeners.CopyTo(handlerCache);
for (int a = 0; a < handlerCache.Length; a++) {
try {
if (handlerCache[a] != null) {
handlerCache[a].Invoke(socket, packet, args);
}
} catch (System.Exception b) {
((IEventEmitter)socket).EmitError(ErrorCode.User, b.Message + " " + b.StackTrace);
HttpManager.ActiveLogger.Exception("EventDescriptor", "Call", b);
}
// Removal happens after every call, including calls that threw.
if (RemoveOnInvoke) {
Listeners.Remove(handlerCache[a]);
}
// Clearing the slot releases the handler reference before the next dispatch.
handlerCache[a] = null;
}
}
List < Handler2 > listeners;
bool removeOnInvoke, persistent;
Handler2[] handlerCache;
public Listener(bool removeOnInvoke, bool persistent, Handler2 handler) {
RemoveOnInvoke = removeOnInvoke;
Persistent = persistent;
Listeners = new System.Collections.Generic.List < Handler2 > (1);
if (handler != null) {
Listeners.Add(handler);
}
}
public bool Persistent {
get {
return persistent;
}
private set {
persistent = value;
}
}
public bool RemoveOnInvoke {
get {
return removeOnInvoke;
}
private set {
removeOnInvoke = value;
}
}
public List < Handler2 > Listeners {
get {
return listeners;
}
private set {
listeners = value;
}
}
public bool IsOnce { get { return RemoveOnInvoke; } }
public bool IsAsync { get { return Persistent; } }
public List < Handler2 > Handlers { get { return Listeners; } }
public void Invoke(Socket socket, Packet packet, params object[] args) { DispatchParams(socket, packet, args); }
}
