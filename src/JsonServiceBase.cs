using System.Collections.Generic;

/// <summary>
/// The JSON encoder of a SignalR connection: a message frame to a dictionary and a value to JSON text.
/// </summary>
public interface JsonServiceBase
{
	IDictionary<string, object> Decode(string json);

	string Encode(object value);
}
