using System;
using System.Collections.Generic;

/// <summary>The answer of a SignalR server to the negotiate request.</summary>
public sealed class NegotiationData
{
	public string ConnectionToken { get; private set; }

	/// <summary>No message for this long means the connection is lost; null when the server sends no keep-alives.</summary>
	public TimeSpan? KeepAliveTimeout { get; private set; }

	public TimeSpan DisconnectTimeout { get; private set; }

	public TimeSpan ConnectionTimeout { get; private set; }

	public bool TryWebSockets { get; private set; }

	public string ProtocolVersion { get; private set; }

	public TimeSpan LongPollDelay { get; private set; }

	public static NegotiationData Parse(IDictionary<string, object> json)
	{
		return new NegotiationData
		{
			ConnectionToken = json["ConnectionToken"] as string,
			KeepAliveTimeout = json.TryGetValue("KeepAliveTimeout", out object keepAlive) && keepAlive != null ? Seconds(keepAlive) : (TimeSpan?)null,
			DisconnectTimeout = Seconds(json["DisconnectTimeout"]),
			ConnectionTimeout = Seconds(json["ConnectionTimeout"]),
			TryWebSockets = json.TryGetValue("TryWebSockets", out object tryWebSockets) && (bool)tryWebSockets,
			ProtocolVersion = json["ProtocolVersion"] as string,
			LongPollDelay = json.TryGetValue("LongPollDelay", out object delay) ? Seconds(delay) : TimeSpan.Zero
		};
	}

	static TimeSpan Seconds(object value) => TimeSpan.FromSeconds(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
}
