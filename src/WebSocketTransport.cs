using System;
using System.Collections.Generic;

/// <summary>
/// The Socket.IO transport over one WebSocket: "2probe" / "3probe" / "5" upgrade handshake, then one text frame per
/// packet and one binary frame (led by the byte 4) per attachment.
/// </summary>
internal sealed class WebSocketTransport : Transport
{
    private WebSocket2 implementation;

    private Packet pendingPacket;

    public TransportState State { get; private set; }

    public SocketManager Manager { get; private set; }

    public bool IsRequestInProgress { get { return false; } }

    public WebSocketTransport(SocketManager manager)
    {
        State = TransportState.Closed;
        Manager = manager;
    }

    public void Open()
    {
        if (State != TransportState.Closed)
            return;

        UriBuilder builder = new UriBuilder(Manager.Uri);
        builder.Scheme = ResponseFactory.IsSecureScheme(Manager.Uri) ? "wss" : "ws";
        builder.Query = string.Format("EIO={0}&transport=websocket&sid={1}{2}", SocketManager.ProtocolVersion, Manager.Engine.SessionId,
                                      !Manager.Options.QueryParamsOnlyForHandshake ? Manager.Options.AdditionalQueryString() : string.Empty);

        implementation = new WebSocket2(builder.Uri);
        implementation.Opened = OnOpen;
        implementation.MessageReceived = OnMessage;
        implementation.BinaryReceived = OnBinary;
        implementation.Failed = OnFailed;
        implementation.ErrorReceived = OnClosed;
        implementation.Open();

        State = TransportState.Connecting;
    }

    private void OnOpen(WebSocket2 ws)
    {
        if (ws != implementation)
            return;

        State = TransportState.Opening;
        implementation.Send("2probe");
    }

    private void OnMessage(WebSocket2 ws, string message)
    {
        if (ws != implementation)
            return;

        if (State == TransportState.Opening)
        {
            if (message == "3probe")
            {
                implementation.Send("5");
                State = TransportState.Open;
                ((IManagerHost)Manager).OnTransportConnected(this);
                // The packets that came with the handshake's answer, the root namespace's connect among them.
                new PollingTransport(Manager).ParsePollBody(Manager.Engine.Response);
            }
            return;
        }

        Packet packet;
        try
        {
            packet = new Packet(message);
        }
        catch (Exception ex)
        {
            ((IManagerHost)Manager).EmitError(ErrorCode.Internal, ex.Message + " " + ex.StackTrace);
            return;
        }

        if (packet.AttachmentCount != 0 && !packet.HasAllAttachments)
            pendingPacket = packet;
        else
            Dispatch(packet);
    }

    private void OnBinary(WebSocket2 ws, byte[] data)
    {
        if (ws != implementation || pendingPacket == null)
            return;

        pendingPacket.AddBinaryAttachment(data, false);
        if (pendingPacket.HasAllAttachments)
        {
            Packet packet = pendingPacket;
            pendingPacket = null;
            Dispatch(packet);
        }
    }

    private void Dispatch(Packet packet)
    {
        try
        {
            ((IManagerHost)Manager).OnPacket(packet);
        }
        catch (Exception ex)
        {
            HttpManager.ActiveLogger.Exception("WebSocketTransport", "OnPacket", ex);
            ((IManagerHost)Manager).EmitError(ErrorCode.Internal, ex.Message + " " + ex.StackTrace);
        }
    }

    private void OnFailed(WebSocket2 ws, Exception ex)
    {
        if (ws != implementation || State == TransportState.Closed)
            return;

        ((IManagerHost)Manager).OnTransportError(this, ex != null ? ex.Message : "WebSocket failed");
    }

    private void OnClosed(WebSocket2 ws, ushort code, string message)
    {
        if (ws != implementation || State == TransportState.Closed)
            return;

        ((IManagerHost)Manager).OnTransportError(this, string.Format("WebSocket closed: {0} {1}", code, message));
    }

    public void Poll()
    {
    }

    public void Send(Packet packet)
    {
        if (State == TransportState.Closed || State == TransportState.Paused)
            return;

        implementation.Send(packet.ToHeaderString());

        if (packet.Attachments != null)
            foreach (byte[] attachment in packet.Attachments)
            {
                byte[] frame = new byte[attachment.Length + 1];
                frame[0] = 4;
                Array.Copy(attachment, 0, frame, 1, attachment.Length);
                implementation.Send(frame);
            }
    }

    public void Send(List<Packet> packets)
    {
        foreach (Packet packet in packets)
            Send(packet);
        packets.Clear();
    }

    public void Close()
    {
        if (State == TransportState.Closed)
            return;

        State = TransportState.Closed;
        if (implementation != null)
            implementation.Close();
        implementation = null;
    }
}
