using System.Collections.Generic;

/// <summary>
/// Turns a Socket.IO packet's JSON payload into its argument list and back (SocketManager.Parser).
/// </summary>
public interface ICodec
{
	List<object> Decode(string json);

	string Encode(List<object> values);
}
