/// <summary>The base of the SignalR transports that send over plain requests: each message is a send request with the form field "data".</summary>
public abstract class ITransport : IConnectionOwner
{
	protected ITransport(string name, ConnectionOptions connection) : base(name, connection)
	{
	}

	protected override void SendQueuedText(string json)
	{
		var request = new HTTPRequest(ConnectionContext.BuildUri(ConnectionMode.Send, this), RequestFlags.Post, true, true, OnSendFinished);
		request.AddField("data", json);
		ConnectionContext.PrepareRequest(request, ConnectionMode.Send);
		request.SubmitRequest();
	}

	/// <summary>The answer of a send request is the hub call's result or error.</summary>
	void OnSendFinished(HTTPRequest request, HttpResponse response)
	{
		string reason = ErrorOf("Send", request, response);
		if (reason != null)
		{
			ConnectionContext.Error(reason);
			return;
		}
		ConnectionResult message = string.IsNullOrEmpty(response.Text) ? null : Parse(ConnectionContext.JsonEncoder, response.Text);
		if (message != null)
			ConnectionContext.OnMessage(message);
	}
}
