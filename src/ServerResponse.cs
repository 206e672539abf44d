/*
 * Fills a failure message from a decoded dictionary in Parse: the required numeric "I" entry
 * becomes Id, and each optional entry, "E", "H", "D", "T" and "S", fills one property, leaving it
 * at its default when absent.
 */
using System.Collections.Generic;

public sealed class ServerResponse : ConnectionResult, IServerMessage
{
	public ulong Id { get; private set; }

	public bool IsEnabled { get; private set; }

	public string Text { get; private set; }

	public IDictionary<string, object> Details { get; private set; }

	public string StackTrace { get; private set; }

	public IDictionary<string, object> Extras { get; private set; }

	public ServerResponse()
	{
	}

	MessageKind ConnectionResult.Type {
		get {
			return MessageKind.Failure;
		}
	}

	void ConnectionResult.Parse(object data)
	{
		var dictionary = data as IDictionary<string, object>;
		Id = ulong.Parse(dictionary["I"].ToString());
		object value;
		if (dictionary.TryGetValue("E", out value)) {
			Text = value.ToString();
		}
		if (dictionary.TryGetValue("H", out value)) {
			// "H" must parse as an integer; only the value 1 sets IsEnabled, so 0 or 2 both leave
			// it false.
			IsEnabled = int.Parse(value.ToString()) == (1) ? true : false;
		}
		if (dictionary.TryGetValue("D", out value)) {
			Details = value as IDictionary<string, object>;
		}
		if (dictionary.TryGetValue("T", out value)) {
			StackTrace = value.ToString();
		}
		if (dictionary.TryGetValue("S", out value)) {
			Extras = value as IDictionary<string, object>;
		}
	}
}
