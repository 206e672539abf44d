using System;
using System.Collections.Generic;

/// <summary>
/// The SignalR server's message frame {"C":id,"M":[...],"G":groups,"T":1,"L":ms}: its items are hub method
/// calls (ConfigDocument), hub call progress (ProgressPacket) or a persistent connection's data (ValueHolder).
/// </summary>
public sealed class RetryHint : ConnectionResult
{
	public string MessageId { get; private set; }

	public string GroupsToken { get; private set; }

	/// <summary>T: the server asks the client to reconnect.</summary>
	public bool ShouldReconnect { get; private set; }

	/// <summary>L: how long a long-polling client waits before its next poll.</summary>
	public TimeSpan? LongPollDelay { get; private set; }

	public List<ConnectionResult> Data { get; private set; }

	MessageKind ConnectionResult.Type => MessageKind.Multiple;

	void ConnectionResult.Parse(object data)
	{
		var json = (IDictionary<string, object>)data;
		object value;
		if (json.TryGetValue("C", out value))
			MessageId = value.ToString();
		if (json.TryGetValue("G", out value))
			GroupsToken = value.ToString();
		ShouldReconnect = json.TryGetValue("T", out value) && value.ToString() == "1";
		if (json.TryGetValue("L", out value))
			LongPollDelay = TimeSpan.FromMilliseconds(Convert.ToDouble(value));
		Data = new List<ConnectionResult>();
		if (json.TryGetValue("M", out value) && value is IEnumerable<object> items)
			foreach (object item in items)
			{
				var call = item as IDictionary<string, object>;
				ConnectionResult message = call != null && call.ContainsKey("H") && call.ContainsKey("M") ? new ConfigDocument()
					: call != null && call.ContainsKey("P") && call.ContainsKey("I") ? new ProgressPacket()
					: (ConnectionResult)new ValueHolder();
				message.Parse(item);
				Data.Add(message);
			}
	}
}
