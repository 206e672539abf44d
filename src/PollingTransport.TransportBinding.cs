using System;
using System.Collections.Generic;

internal sealed partial class PollingTransport : Transport
{
	private void SetConnectionState(TransportState value)
	{
		this.connectionState = value;
	}

	/// <summary>
	///   <para>Send the packet on the transport.</para>
	/// </summary>
	public void SendPacket(Packet packet)
	{
		this.SendPacketsAck(new List<Packet> { packet });
	}

	public bool IsRequestPending()
	{
		return this.pollRequest2 != null;
	}

	/// <summary>
	///   <para>Closes the transport.</para>
	/// </summary>
	public void Close2()
	{
		// Calling this again on a closed transport changes nothing.
		if (this.State2 == TransportState.Closed)
			return;

		this.State2 = TransportState.Closed;
	}

	private void SetContext(SocketManager value)
	{
		this.counter = value;
	}

	public SocketManager Context()
	{
		return this.counter;
	}

	public TransportState ConnectionState()
	{
		return this.connectionState;
	}

	public SocketManager GetPollingContext()
	{
		return this.counter;
	}

	public void SendPacketsPolling(List<Packet> packets)
	{
		// Only an Open transport may post. Both checks throw rather than queue, so the caller has
		// to retry.
		if (this.State2 != TransportState.Open)
			throw new Exception("Transport is not in Open state!");

		// Trying to send another payload before the previous could be sent is not allowed.
		if (this.IsPolling)
			throw new Exception("Sending packets are still in progress!");

		byte[] buffer = null;
		// An empty list fails at packets[0]. That exception is caught below and reported as an
		// internal error, so nothing is posted.
		try
		{
			// First, get the data of the first packet.
			buffer = packets[0].ToTextualPacket();

			// Walkthrough the remaining packets, and concatenate their data parts to one byte array.
			for (int i = 1; i < packets.Count; i++)
			{
				// Resize keeps the old bytes and grows the array, so the copy starts at the old
				// length. For example, 10 bytes plus a 4-byte packet gives 14 bytes, written from
				// offset 10.
				var packetData = packets[i].ToTextualPacket();

				// Resize the buffer to accommodate the new data
				Array.Resize<byte>(ref buffer, buffer.Length + packetData.Length);

				// Copy the packet's data
				Array.Copy(packetData, 0, buffer, buffer.Length - packetData.Length, packetData.Length);
			}

			// The list is cleared only after every packet has serialized. On failure the caller's
			// packets stay in it.
			packets.Clear();
		}
		catch (System.Exception ex)
		{
			((IManagerHost)this.counter).EmitError(ErrorCode.Internal, ex.Message + " " + ex.StackTrace);
			// Errors are reported to the manager instead of propagating, and no request is made.
			return;
		}

		// Then send it as one payload.
		this.pollRequest2 = new HTTPRequest(new Uri(string.Format("{0}?EIO={1}&transport=polling&t={2}-{3}&sid={4}{5}&b64=true",
																 this.counter.Uri.ToString(),
																 4,
																 this.counter.TimestampMs.ToString(),
																 (this.counter.Sequence++).ToString(),
																 this.counter.Engine.SessionId,
																 !this.counter.Options.QueryParamsOnlyForHandshake ? this.counter.Options.AdditionalQueryString() : string.Empty)),
											RequestFlags.Post,
											new RequestCallback(this.OnPollStateChanged));

		this.pollRequest2.DisableCache = true;
		this.pollRequest2.SetHeader("Content-Type", "application/octet-stream");
		this.pollRequest2.RawBody = buffer;

		this.pollRequest2.SubmitRequest();
	}

	public void ReopenPolling()
	{
		// The t value joins the timestamp with a per-request counter. Timestamp 5000 and counter 7
		// give "t=5000-7" and leave the counter at 8, so two URLs built in the same millisecond
		// still differ.
		var uri = new Uri(string.Format("{0}?EIO={1}&transport=polling&t={2}-{3}&sid={4}{5}&b64=true", this.counter.Uri.ToString(), 4, this.counter.TimestampMs.ToString(), (this.counter.Sequence++).ToString(), this.counter.Engine.SessionId, !this.counter.Options.QueryParamsOnlyForHandshake ? this.counter.Options.AdditionalQueryString() : string.Empty));

		var request = new HTTPRequest(uri, new RequestCallback(this.OnPollStateChanged));
		request.DisableCache = true;
		request.DisableRetry = true;
		request.SubmitRequest();

		this.State2 = TransportState.Opening;
	}

	public bool IsRequestIdle()
	{
		return this.pollRequest2 == null;
	}

	public SocketManager GetSocketContext()
	{
		return this.counter;
	}

	public void QueuePacket(Packet packet)
	{
		this.SendPacketsAck(new List<Packet> { packet });
	}

	/// <summary>
	///   <para>Creates the transport for the given socket manager.</para>
	/// </summary>
	/// <param name="protocol">The socket manager that owns this transport.</param>
	public PollingTransport(SocketManager protocol)
	{
		this.counter = protocol;
	}

	private void ProcessPacket2(Packet packet) { this.ProcessMessage(packet); }

	private void ParsePayload(HttpResponse response) { this.ParsePollBody(response); }

	private void OnRejoinRequestFinished(HTTPRequest request, HttpResponse response) { this.OnPollStateChanged(request, response); }

	private void OnPollRequestStateChanged(HTTPRequest request, HttpResponse response) { this.OnPollStateChanged(request, response); }

	private void OnWebSocketRequestStateChanged(HTTPRequest request, HttpResponse response) { this.OnPollStateChanged(request, response); }

	TransportState Transport.State { get { return this.State2; } }

	bool Transport.IsRequestInProgress { get { return this.IsPolling; } }

	// The packets that came with the handshake's answer are read first; they may open the transport already.
	void Transport.Open()
	{
		this.State2 = TransportState.Opening;
		this.ParsePollBody(this.counter.Engine.Response);
		if (this.State2 == TransportState.Opening)
			this.ReopenPolling();
	}

	void Transport.Poll() { this.StartPolling2(); }

	void Transport.Send(Packet packet) { this.SendSinglePacket(packet); }

	void Transport.Send(List<Packet> packets) { this.SendPacketsPolling(packets); }

	void Transport.Close() { this.Close2(); }
}
