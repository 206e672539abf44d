/*
 * Fills a result message from a decoded dictionary: the "I" entry, which must be present and
 * numeric, becomes ChatId, and optional "R" and "S" entries fill Payload and Extras.
 */
using System.Collections.Generic;

public sealed class ChatResponse : ConnectionResult, IServerMessage
{
	public ulong ChatId { get; private set; }

	public object Payload { get; private set; }

	public IDictionary<string, object> Extras { get; private set; }

	public ChatResponse()
	{
	}

	MessageKind ConnectionResult.Type {
		get {
			return MessageKind.Result;
		}
	}

	void ConnectionResult.Parse(object data)
	{
		var dictionary = data as IDictionary<string, object>;
		ChatId = ulong.Parse(dictionary["I"].ToString());
		object value;
		if (dictionary.TryGetValue("R", out value)) {
			Payload = value;
		}
		if (dictionary.TryGetValue("S", out value)) {
			// An "S" value that is not a dictionary leaves Extras null.
			Extras = value as IDictionary<string, object>;
		}
	}
}
