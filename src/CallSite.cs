using System;
using System.Collections.Generic;

/// <summary>
/// A SignalR hub on the client: the server's calls of its methods reach the handlers set with On, and Call calls a
/// method of the server's hub, with callbacks for its result, its error and its progress.
/// </summary>
public class CallSite
{
	readonly Dictionary<string, TypedHandler> methods = new Dictionary<string, TypedHandler>(StringComparer.OrdinalIgnoreCase);
	readonly Dictionary<ulong, InvocationFrame> calls = new Dictionary<ulong, InvocationFrame>();

	public string Name { get; private set; }

	public ConnectionOptions Connection { get; internal set; }

	public CallSite(string name)
	{
		Name = name;
	}

	/// <summary>Sets the handler of the server's calls of a client method.</summary>
	public void On(string method, TypedHandler handler)
	{
		methods[method] = handler;
	}

	public bool Call(string method, Handler onResult, params object[] args) => Invoke(method, onResult, null, null, args);

	public bool Call(string method, Handler onResult, RetryPolicy onError, params object[] args) => Invoke(method, onResult, onError, null, args);

	public bool Call(string method, Handler onResult, RetryPolicy onError, CallOptions onProgress, params object[] args) => Invoke(method, onResult, onError, onProgress, args);

	public bool NHIPPOHJPCE(string method, Handler onResult, RetryPolicy onError, params object[] args) => Invoke(method, onResult, onError, null, args);

	/// <summary>Sends {"H":hub,"M":method,"A":args,"I":id}; false when the connection is not connected.</summary>
	bool Invoke(string method, Handler onResult, RetryPolicy onError, CallOptions onProgress, object[] args)
	{
		if (Connection == null)
			return false;
		ulong id = Connection.NextInvocationId();
		calls[id] = new InvocationFrame(this, method, args ?? new object[0], id, onResult, onError, onProgress);
		var message = new Dictionary<string, object> { { "H", Name }, { "M", method }, { "A", args ?? new object[0] }, { "I", id.ToString() } };
		if (Connection.Send(message))
			return true;
		calls.Remove(id);
		return false;
	}

	/// <summary>A result, error or progress of one of this hub's calls; false when the call is not this hub's.</summary>
	internal bool OnResult(ConnectionResult message)
	{
		ulong id = ((IServerMessage)message).ChatId;
		InvocationFrame frame;
		if (!calls.TryGetValue(id, out frame))
			return false;
		switch (message.Type)
		{
			case MessageKind.Result:
				calls.Remove(id);
				frame.Target?.Invoke(this, frame, (ChatResponse)message);
				break;
			case MessageKind.Failure:
				calls.Remove(id);
				if (frame.Policy != null)
					frame.Policy(this, frame, (ServerResponse)message);
				else
					HttpManager.ActiveLogger.Warning("Hub - " + Name, frame.Key + " failed: " + ((ServerResponse)message).Text);
				break;
			case MessageKind.Progress:
				frame.Options?.Invoke(this, frame, (ProgressPacket)message);
				break;
		}
		return true;
	}

	/// <summary>The server called a method of this hub on the client.</summary>
	internal void OnMethodCall(ConfigDocument call)
	{
		TypedHandler handler;
		if (methods.TryGetValue(call.Path, out handler))
			handler(this, call);
		else
			HttpManager.ActiveLogger.Warning("Hub - " + Name, "No handler for the server's call of " + call.Path);
	}
}
