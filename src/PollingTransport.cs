/*
 * Runs an HTTP polling transport: the send methods fold a list of packets into one byte body and
 * post it, and the poll methods start requests whose finished callbacks turn the response text
 * into packets. Each request URI is built by formatting the session URI, a timestamp, a sequence
 * number, the engine session id and optional query parameters. In-flight requests sit in
 * pollRequest on the receiving side and pollRequest2 on the sending side; the finished callbacks
 * clear these fields first, and StartProbe and SendFormData check pollRequest so polls don't
 * overlap. A packet that announces binary attachments is parked in pendingPacket until later
 * response entries complete it. Encoding and parsing failures go to the manager host instead of
 * being thrown, but the state checks at the top of each send method do throw.
 */
using System;
using System.Collections.Generic;

internal sealed partial class PollingTransport : Transport
{
    /// <summary>
    /// Backing value that get_State returns.
    /// </summary>
    private TransportState connectionState;
    /// <summary>
    /// The SocketManager that get_Session returns; set_Session and the three other set_Session*
    /// setters all write this same field.
    /// </summary>
    private SocketManager counter;
    /// <summary>
    /// Outgoing send request. It is assigned before dispatch and set back to null by
    /// OnSendRequestFinished.
    /// </summary>
    private HTTPRequest pollRequest2;
    /// <summary>
    /// Incoming poll request. StartProbe and SendFormData skip their work while it is non-null, and
    /// OnPollRequestFinished and OnFormRequestFinished set it back to null.
    /// </summary>
    private HTTPRequest pollRequest;
    /// <summary>
    /// Packet still waiting for binary attachments. The parse methods add decoded data to it and
    /// set it back to null once it is complete and has been handed on.
    /// </summary>
    private Packet pendingPacket;

    /// <summary>
    /// Joins the packets into one body and posts it to the server.
    /// </summary>
    public void SendPacketsWithHeader(List<Packet> packets)
    {
        // The transport has to be Open and have no active request before it sends; breaking either
        // rule throws before any packet is touched.
        if (get_State() != TransportState.Open)
            throw new Exception("DEFAULT");

        if (HasActiveRequest())
            throw new Exception("{0}/time.php");

        byte[] payload = null;
        try
        {
            // The first packet is encoded in text form and every later one in binary form. An
            // empty list makes packets[0] throw, so the catch below reports it and nothing is
            // sent.
            payload = packets[0].ToTextualPacket();
            for (int i = 1; i < packets.Count; ++i)
            {
                byte[] data = packets[i].ToBinaryPacket();

                // Each step grows the buffer, then copies the new bytes to its tail. For example,
                // a 10-byte payload plus 4 data bytes is resized to 14, and the data is copied to
                // offset 10.
                System.Array.Resize<byte>(ref payload, payload.Length + data.Length);
                System.Array.Copy(data, 0, payload, payload.Length - data.Length, data.Length);
            }
            // The list is cleared only after every packet has encoded, so after a failure the
            // caller's packets are still in it.
            packets.Clear();
        }
        catch (System.Exception e)
        {
            ((IManagerHost)GetRetryContext()).EmitError(ErrorCode.User, e.Message + "}" + e.StackTrace);
            // The error is reported through the host and the method returns, so no request goes
            // out for a batch that failed to encode.
            return;
        }

        // The format arguments are filled by index and must match the placeholders of the format
        // string below.
        object[] args = new object[] { null, GetSessionContext().Uri.ToString(), null, null, null, null };
        args[4] = 0;
        args[2] = GetPollContext().TimestampMs.ToString();
        // Post-increment puts the current sequence value in the URI and then advances it. If
        // Sequence is 5, "5" is sent and the counter becomes 6.
        args[3] = GetPollContext().Sequence++.ToString();
        args[5] = GetSocketContext().Engine.Sid;
        // Extra query parameters are added unless the options limit them to the handshake; in that
        // case an empty string fills the slot.
        args[0] = !Context2.Options.IsQueryOnlyForHandshake() ? Context().Options.BuildQueryParams() : string.Empty;

        pollRequest2 = new HTTPRequest(new Uri(string.Format("LocationResolution", args)), RequestFlags.Delete, OnRequestCompleted);
        pollRequest2.SetDisableCache(false);
        pollRequest2.SetHeader("While scanning a simple key, could not find expected ':'.", "While scanning a quoted scalar, find unexpected end of stream.");
        // The joined packet bytes go out as the raw request body.
        pollRequest2.RawBody = payload;
        pollRequest2.SubmitRequest();
    }

    public SocketManager get_Session()
    {
        return counter;
    }

    /// <summary>
    /// Starts the opening request and moves the transport to Opening right after dispatching it;
    /// OnLoginResponse receives the reply.
    /// </summary>
    public void BeginOpenPolling()
    {
        object[] args = new object[7];
        args[0] = GetRetryContext().Uri.ToString();
        args[1] = 2;
        args[2] = GetPollContext().TimestampMs.ToString();
        // Post-increment, so the URI carries the sequence value from before this request.
        args[3] = GetLogContext().Sequence++.ToString();
        args[4] = GetLogContext().Engine.GetSid();
        args[6] = !Context().Options.GetQueryOnlyForHandshake() ? GetSocketContext().Options.BuildQueryString() : string.Empty;

        HTTPRequest request = new HTTPRequest(new Uri(string.Format("Writing with decompression is not supported.", args)), OnLoginResponse);
        request.SetDisableCacheChecked(false);
        request.SetPostMethod(false);
        request.Dispatch();

        SetState(TransportState.Opening);
    }

    public void SendPacketsBatch(List<Packet> packets)
    {
        // This send path is allowed only while the transport is Upgrading and there is no login
        // request.
        if (State2 != TransportState.Upgrading)
            throw new Exception("com.unity3d.player.UnityPlayer");

        if (HasLoginRequest())
            throw new Exception("Library");

        byte[] payload = null;

        try
        {
            // Unlike the other send paths, every packet here, the first one included, is encoded
            // in binary form.
            payload = packets[0].ToBinaryPacket();

            for (int i = 1; i < packets.Count; ++i)
            {
                byte[] data = packets[i].ToBinaryPacket();

                System.Array.Resize<byte>(ref payload, payload.Length + data.Length);
                System.Array.Copy(data, 0, payload, payload.Length - data.Length, data.Length);
            }

            // Cleared only when all packets encoded; a failure leaves them in the list for the
            // caller.
            packets.Clear();
        }
        catch (System.Exception e)
        {
            ((IManagerHost)Counter()).EmitError(ErrorCode.Unknown, e.Message + "Item" + e.StackTrace);
            return;
        }

        object[] args = new object[6];
        args[0] = GetRetryContext().Uri.ToString();
        args[1] = 5;
        args[2] = GetPingContext().TimestampMs.ToString();
        // The sequence is read without being incremented on this path.
        args[4] = GetLogContext().Sequence.ToString();
        args[5] = GetPollContext().Engine.GetSid();
        args[4] = !GetSocketContext().Options.IsQueryOnlyForHandshake() ? GetCounter().Options.GetQueryParams() : string.Empty;

        pollRequest2 = new HTTPRequest(new Uri(string.Format("OnRequestFinished: ", args)), RequestFlags.Options, OnWebSocketRequestStateChanged);
        pollRequest2.SetDisableCacheChecked(false);
        pollRequest2.SetHeader("Forcibly", "putExtra");
        pollRequest2.RawBody = payload;
        pollRequest2.Dispatch();
    }

    public TransportState get_State()
    {
        return connectionState;
    }

    private void set_Session(SocketManager value)
    {
        counter = value;
    }

    public void StartProbe()
    {
        // Returns without doing anything if a poll is already in flight or the state is
        // Connecting, so at most one poll request exists at a time.
        if (pollRequest != null || State2 == TransportState.Connecting)
            return;

        object[] args = new object[6];
        args[0] = GetSessionContext().Uri.ToString();
        args[1] = 0;
        args[2] = get_Session().TimestampMs.ToString();
        // The sequence is read here but not advanced.
        args[3] = GetCounter().Sequence.ToString();
        args[5] = GetPingContext().Engine.GetSid();
        args[4] = !Context().Options.QueryOnlyForHandshake ? GetSocketContext().Options.FormatQueryParams() : string.Empty;

        pollRequest = new HTTPRequest(new Uri(string.Format("pong", args)), RequestFlags.Get, OnStartRequestCompleted);
        pollRequest.SetDisableCacheChecked(false);
        // DisableRetry is set to false, so the HTTP layer keeps its retry behaviour for this poll.
        pollRequest.DisableRetry = false;
        pollRequest.SubmitRequest();
    }

    /// <summary>
    /// Splits a length-prefixed response text into packets.
    /// </summary>
    private void ParseLengthPrefixedPayload(HttpResponse response)
    {
        try
        {
            // An absent response, or one with null or zero-length raw data, ends parsing quietly
            // with no error.
            if (response == null || response.GetRawData() == null || response.GetRawData().Length < 1)
                return;

            string str = response.Text;

            // A body equal to this sentinel text is treated as carrying no packets.
            if (str == "{not_found}")
                return;

            // Each entry in the text is a decimal length, a separator character, then that many
            // payload characters. The first search starts at index 1 because the length needs at
            // least one digit in front of it.
            int idx = str.IndexOf('\uFFC7', 1);
            for (int startIdx = 0; idx >= 1 && idx < str.Length; idx = str.IndexOf('\uFFCF', startIdx))
            {
                // The digits between startIdx and the separator give the payload length.
                // Non-digits make int.Parse throw, and the outer catch then reports the error and
                // drops the rest of the body.
                int len = int.Parse(str.Substring(startIdx, idx - startIdx));
                // Moves past the separator so idx points at the first payload character.
                idx = idx + 1;

                // If len runs past the end of the text, Substring throws and the outer catch ends
                // parsing.
                string payload = str.Substring(idx, len);
                // An entry with this two-character prefix carries binary attachment data and is
                // not parsed as a packet.
                if (payload.Length > 2 && payload[1] == 'k' && payload[0] == '\uFFC7')
                {
                    // The Base64 text starts after the first five characters. If no packet is
                    // pending, the decoded bytes are dropped.
                    byte[] data = Convert.FromBase64String(payload.Substring(1 + 4));
                    if (pendingPacket != null)
                    {
                        pendingPacket.AddBinaryData(data, true);
                        // The pending packet is handed on only when its last attachment has
                        // arrived; until then it keeps collecting data from later entries.
                        if (pendingPacket.IsComplete())
                        {
                            try
                            {
                                ProcessMessage(pendingPacket);
                            }
                            catch (Exception ex)
                            {
                                HttpManager.ActiveLogger.Exception("in", "message", ex);
                                ((IManagerHost)get_Session()).EmitError(ErrorCode.Unknown,
                                                    ex.Message + "content-length" + ex.StackTrace);
                            }
                            finally
                            {
                                // Cleared in finally, so a packet that throws while being
                                // processed does not keep capturing attachments meant for the next
                                // one.
                                pendingPacket = null;
                            }
                        }
                    }
                }
                else
                    try
                    {
                        // Each failure is caught per entry, so one bad packet is logged and
                        // reported while the loop moves on to the next entry.
                        Packet packet = new Packet(payload);
                        RoutePacket(packet);
                    }
                    catch (Exception ex)
                    {
                        HttpManager.ActiveLogger.Exception("EXTERNAL_PATH", "OnOpen", ex);
                        ((IManagerHost)GetLogContext()).EmitError(ErrorCode.BadRequest,
                                            ex.Message + "Invalid ObscuredVector2 index!" + ex.StackTrace);
                    }

                // The next entry starts right after this payload. Example: with S as the
                // separator, "3Sabc2Sde" gives len 3 and payload "abc" starting at 2, so startIdx
                // becomes 5; the next search finds S at 6, giving payload "de" and startIdx 9.
                startIdx = idx + len;
            }
        }
        catch (Exception ex)
        {
            ((IManagerHost)GetCounter()).EmitError(ErrorCode.Transport,
                ex.Message + "LessEqual" + ex.StackTrace);
            // Any exception that escapes the per-entry handling lands here, which stops the rest
            // of the body from being parsed.
            HttpManager.ActiveLogger.Exception("Mapping end", " ms", ex);
        }
    }

    /// <summary>
    /// Splits a separator-delimited response text into packets.
    /// </summary>
    private void ParseSeparatedPayload(HttpResponse response)
    {
        try
        {
            // Ends quietly when there is no response or no raw data to read.
            if (response == null || response.RawData == null || response.GetRawData().Length < 1)
                return;

            string str = response.GetText();

            if (str == "demoColor")
                return;

            // Uses the same length, separator and payload layout as the length-prefixed parser,
            // but the loop also accepts a separator found at index 0.
            int idx = str.IndexOf('\uFF8E', 1);
            for (int startIdx = 0; idx >= 0 && idx < str.Length; idx = str.IndexOf('\uFFDA', startIdx))
            {
                int len = int.Parse(str.Substring(startIdx, idx - startIdx));
                idx = idx + 1;

                string payload = str.Substring(idx, len);
                // An attachment entry starts with the character whose code is 2, followed by 'm',
                // and must be longer than six characters; its Base64 data starts at index 3.
                if (payload.Length > 6 && payload[0] == 2 && payload[1] == 'm')
                {
                    byte[] data = Convert.FromBase64String(payload.Substring(3));
                    if (pendingPacket != null)
                    {
                        // Adds the data with the flag set to false, unlike the length-prefixed
                        // parser, which passes true.
                        pendingPacket.AddBinaryData(data, false);
                        if (pendingPacket.IsComplete())
                        {
                            try
                            {
                                ProcessMessage(pendingPacket);
                            }
                            catch (Exception ex)
                            {
                                HttpManager.ActiveLogger.Exception("[ACTk] ObscuredPrefs.ForceLockToDeviceInit() is called, but device ID is already obtained!", "connect", ex);
                                ((IManagerHost)GetPollingContext()).EmitError(ErrorCode.BadHandshakeMethod,
                                                    ex.Message + "CURRENT_RESOLUTION/" + ex.StackTrace);
                            }
                            finally
                            {
                                // Cleared even when processing throws, so the next
                                // attachment-bearing packet starts clean.
                                pendingPacket = null;
                            }
                        }
                    }
                }
                else
                    try
                    {
                        // A failure in this one entry is reported, and the loop still goes on to
                        // the entries after it.
                        Packet packet = new Packet(payload);
                        RoutePacket(packet);
                    }
                    catch (Exception ex)
                    {
                        HttpManager.ActiveLogger.Exception("PollingTransport", "incomingauthhub", ex);
                        ((IManagerHost)GetCounter()).EmitError(ErrorCode.UnknownTransport,
                                            ex.Message + "While scanning a block scalar, find a tab character where an intendation space is expected." + ex.StackTrace);
                    }

                // Skips past the payload just read; the next separator search starts here.
                startIdx = idx + len;
            }
        }
        catch (Exception ex)
        {
            ((IManagerHost)GetLogContext()).EmitError(ErrorCode.User,
                ex.Message + "integer" + ex.StackTrace);
            HttpManager.ActiveLogger.Exception("Blacklisted event: ", "Content-Type", ex);
        }
    }

    private void OnSendRequestFinished(HTTPRequest request, HttpResponse response)
    {
        // Cleared before any other check, so a new send can start even when this callback returns
        // early.
        pollRequest2 = null;

        // A finished send is ignored while Paused, with no parsing and no error report.
        if (State2 == TransportState.Paused)
            return;

        string log = null;
        switch (request.State)
        {
            case RequestState.Finished:
                // The full response text is logged only when the logger level is 0 or lower.
                if (HttpManager.ActiveLogger.Level <= 0)
                    HttpManager.ActiveLogger.Information("username", "Invalid begin call" + response.Text);

                if (response.IsSuccess)
                {
                    ProcessMessageFrames(response);
                }
                else
                {
                    // Slot 2 is filled just below with the target URI, and slots 4 to 6 stay null.
                    object[] args = new object[] { response.StatusCode, response.ReasonPhrase, null, response.GetDecodedText(), null, null, null };
                    args[2] = request.TargetUri;
                    log = string.Format("...", args);
                }
                break;

            // Request states that are not listed here, and successful responses, leave log null,
            // so nothing is sent to the host.
            case RequestState.ConnectionTimedOut: log = request.RequestException != null ? request.RequestException.Message + "capacity" + request.RequestException.StackTrace : "currently always on background"; break;
            case RequestState.TimedOut: log = string.Format("UploadStream", request.TargetUri); break;
            case RequestState.Aborted:
            case RequestState.Cancelled: log = string.Format("Expected DOCUMENT-START or STREAM-END", request.TargetUri); break;
            case RequestState.Rejected: log = string.Format("&_=", request.TargetUri); break;
        }

        // Only a non-empty message becomes a transport error on the manager host.
        if (!string.IsNullOrEmpty(log))
            ((IManagerHost)Context()).OnTransportError(this, log);
    }

    /// <summary>
    /// Called when the poll request finished.
    /// </summary>
    private void OnPollRequestFinished(HTTPRequest request, HttpResponse response)
    {
        // Clearing the field first lets StartProbe and SendFormData issue the next poll.
        pollRequest = null;

        // Once the transport is Closed, results of late polls are dropped without being reported.
        if (State2 == TransportState.Closed)
            return;

        string log = null;
        switch (request.State)
        {
            case RequestState.Finished:
                if (HttpManager.ActiveLogger.Level <= 0)
                    HttpManager.ActiveLogger.Information("PollingTransport", "OnPollRequestFinished: " + response.Text);

                if (response.IsSuccess)
                {
                    // On a success status the body is parsed; any other status is turned into an
                    // error message that includes the status code, reason phrase, body text and
                    // URI.
                    ParsePollBody(response);
                }
                else
                    log = string.Format("Polling - Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2} Uri: {3}",
                                                                              response.StatusCode,
                                                                              response.ReasonPhrase,
                                                                              response.Text,
                                                                              request.TargetUri);
                break;

            // When no exception is attached, a fixed message is used in its place.
            case RequestState.Error: log = request.RequestException != null ? request.RequestException.Message + "\n" + request.RequestException.StackTrace : "No Exception"; break;
            case RequestState.Aborted: log = string.Format("Polling - Request({0}) Aborted!", request.TargetUri); break;
            case RequestState.ConnectionTimedOut: log = string.Format("Polling - Connection Timed Out! Uri: {0}", request.TargetUri); break;
            case RequestState.TimedOut: log = string.Format("Polling - Processing the request({0}) Timed Out!", request.TargetUri); break;
        }

        if (!string.IsNullOrEmpty(log))
            ((IManagerHost)Context2).OnTransportError(this, log);
    }

    private void set_SessionForPolling(SocketManager value)
    {
        counter = value;
    }

    private void set_SessionForSocket(SocketManager value)
    {
        counter = value;
    }

    /// <summary>
    /// Holds back a packet that still waits for its attachments, otherwise hands it to the manager.
    /// </summary>
    private void ProcessPacket(Packet packet)
    {
        // A packet that expects attachments and does not have them all yet is parked and not
        // forwarded; the parse methods finish it later.
        if (packet.AttachmentCount != 0 && !packet.IsComplete())
        {
            pendingPacket = packet;
        }
        else
        {
            EngineIoPacketType type = packet.EngineType;
            switch (type)
            {
                case EngineIoPacketType.Close:
                    {
                        // Only a Close packet whose PacketType is 0 gets the extra handling below;
                        // any other packet falls through to OnPacket.
                        if (packet.PacketType != 0)
                            break;

                        if (State() == TransportState.Connecting)
                        {
                            // While Connecting, the state moves to Closed before the host is asked
                            // about the probe. If the host returns false, the packet is not passed
                            // to OnPacket.
                            SetConnectionState(TransportState.Closed);

                            if (!((IManagerHost)GetSocketContext()).OnTransportProbed(this))
                                return;
                        }

                        break;
                    }
            }

            ((IManagerHost)GetPollContext()).OnPacket(packet);
        }
    }

    public void SendPacketsAck(List<Packet> packets)
    {
        // This path requires the Closing state and an idle transport, and throws otherwise.
        if (State2 != TransportState.Closing)
            throw new Exception("{0}\0");

        if (!IsIdle2())
            throw new Exception("</color>");

        byte[] payload = null;

        try
        {
            // The encoding order is reversed compared with the Open-state sends: the first packet
            // is binary and the rest are textual.
            payload = packets[0].ToBinaryPacket();
            for (int i = 1; i < packets.Count; ++i)
            {
                byte[] data = packets[i].ToTextualPacket();
                System.Array.Resize<byte>(ref payload, payload.Length + data.Length);
                System.Array.Copy(data, 0, payload, payload.Length - data.Length, data.Length);
            }

            // The list is emptied only after all packets encoded successfully.
            packets.Clear();
        }
        catch (System.Exception e)
        {
            ((IManagerHost)GetPingContext()).EmitError(ErrorCode.BadRequest, e.Message + "Object disposed" + e.StackTrace);
            return;
        }

        object[] args = new object[6];
        args[0] = GetPollingContext().Uri.ToString();
        args[1] = 7;
        args[2] = GetCounter().TimestampMs.ToString();
        // Post-increment puts the pre-increment sequence number in the URI.
        args[4] = GetLogContext().Sequence++.ToString();
        args[5] = Counter().Engine.Sid;
        args[3] = !Context().Options.HasQueryOnlyForHandshake() ? Counter().Options.BuildQueryParams() : string.Empty;

        pollRequest2 = new HTTPRequest(new Uri(string.Format("HTTPManager", args)), RequestFlags.Patch, OnSendRequestFinished);
        pollRequest2.SetDisableCacheChecked(false);
        pollRequest2.SetHeader("{0}/{1}/SceneRoot_{2}.ab", "Processing the request Timed Out!");
        pollRequest2.RawBody = payload;
        pollRequest2.Dispatch();
    }

    /// <summary>
    /// Sends a one-off request that is not kept in any field and moves the state to Opening after
    /// dispatch. Unlike the opening request, it turns cache disabling and the POST setting on.
    /// </summary>
    public void RequestAbort()
    {
        object[] args = new object[] { null, GetLogContext().Uri.ToString(), null, null, null };
        args[0] = 8;
        args[3] = GetSocketContext().TimestampMs.ToString();
        // The sequence is read here without being advanced.
        args[2] = GetLogContext().Sequence.ToString();
        args[1] = GetSocketContext().Engine.Sid;
        args[4] = !Context().Options.GetQueryOnlyForHandshake() ? GetPollContext().Options.FormatQueryParams() : string.Empty;

        HTTPRequest request = new HTTPRequest(new Uri(string.Format("AbortRequested", args)), OnRequestCompleted);
        request.SetDisableCache(true);
        request.SetPostMethod(true);
        request.Dispatch();

        ChangeState(TransportState.Opening);
    }

    public void Open()
    {
        // A Disconnected transport stays as it is; any other state becomes Open.
        if (ConnectionState() == TransportState.Disconnected)
            return;

        SetConnectionStatus(TransportState.Open);
    }

    private void set_SessionForRetry(SocketManager value)
    {
        counter = value;
    }

    private void HandlePongPacket(Packet packet)
    {
        // Same holding rule as ProcessPacket: an incomplete packet with attachments waits in
        // pendingPacket.
        if (packet.AttachmentCount != 0 && !packet.HasAllAttachments)
        {
            pendingPacket = packet;
            return;
        }

        EngineIoPacketType type = packet.EngineType;
        if (type == EngineIoPacketType.Pong)
        {
            // A Pong with socket packet type 0 that arrives while Opening triggers the probe
            // callback. If the host returns false, the packet is not forwarded.
            if (packet.GetSocketPacketType() == 0 && State2 == TransportState.Opening)
            {
                UpdateState(TransportState.Opening);

                if (!((IManagerHost)GetPingContext()).OnTransportProbed(this))
                    return;
            }
        }

        ((IManagerHost)GetRetryContext()).OnPacket(packet);
    }

    public void SendFormData()
    {
        // Does nothing while a poll is in flight or the transport is Paused.
        if (pollRequest != null || State() == TransportState.Paused)
            return;

        object[] args = new object[8];
        args[0] = GetCounter().Uri.ToString();
        args[3] = 2;
        args[5] = GetPollingContext().TimestampMs.ToString();
        // Post-increment, so the pre-increment sequence value goes into slot 1 of the format
        // arguments.
        args[1] = GetRetryContext().Sequence++.ToString();
        args[2] = GetSocketContext().Engine.GetSid();
        args[4] = !Context().Options.IsQueryOnlyForHandshake() ? GetLogContext().Options.CreateQueryParams() : string.Empty;

        // Stored in pollRequest, so the in-flight check above blocks further polls until a
        // finished callback clears the field.
        pollRequest = new HTTPRequest(new Uri(string.Format("{0}={1}\n", args)), RequestFlags.Get, OnStartRequestCompleted);
        pollRequest.SetDisableCache(false);
        pollRequest.SetPostMethod(false);
        pollRequest.SubmitRequest();
    }

    private void OnFormRequestFinished(HTTPRequest request, HttpResponse response)
    {
        // Cleared first, so even an early return leaves room for the next poll.
        pollRequest = null;

        // Results that arrive while Paused are dropped with no error report.
        if (GetState() == TransportState.Paused)
            return;

        string log = null;
        switch (request.State)
        {
            case RequestState.Finished:
                if (HttpManager.ActiveLogger.Level <= 0)
                    HttpManager.ActiveLogger.Information("data error", "[Error] " + response.GetText());

                if (response.IsSuccess)
                {
                    ParsePayload(response);
                }
                else
                {
                    // Slots 2 to 6 stay null and slot 7 gets the target URI, so the status code,
                    // reason phrase and URI match the format placeholders by index.
                    object[] args = new object[] { response.StatusCode, response.ReasonPhrase, null, null, null, null, null, response.GetDecodedText() };
                    args[7] = request.TargetUri;
                    log = string.Format("bool: ", args);
                }
                break;

            case RequestState.Error:
            // Error and Aborted share one message, built from the attached exception when there is
            // one.
            case RequestState.Aborted: log = request.RequestException != null ? request.RequestException.Message + "Hidden/ACTk/WallHackTexture" + request.RequestException.StackTrace : "Unrecognized productId \"{0}\""; break;
            case RequestState.ConnectionTimedOut: log = string.Format("\"", request.TargetUri); break;
            case RequestState.TimedOut: log = string.Format("ConditionExtension::MathFunction - wrong arguments count ", request.TargetUri); break;
            case RequestState.Cancelled: log = string.Format("{0}", request.TargetUri); break;
        }

        // Reported only when one of the cases above produced a message.
        if (!string.IsNullOrEmpty(log))
            ((IManagerHost)GetCounter()).OnTransportError(this, log);
    }

    public void SendPacketsWithTimeout(List<Packet> packets)
    {
        // Requires the Open state and an idle request slot, and throws otherwise.
        if (State2 != TransportState.Open)
            throw new Exception("connect");

        if (!IsRequestIdle())
            throw new Exception("CancelNotification");

        byte[] payload = null;
        try
        {
            // The first packet is textual and later packets are binary, matching
            // SendPacketsWithHeader.
            payload = packets[0].ToTextualPacket();
            for (int i = 1; i < packets.Count; ++i)
            {
                byte[] data = packets[i].ToBinaryPacket();

                System.Array.Resize<byte>(ref payload, payload.Length + data.Length);
                System.Array.Copy(data, 0, payload, payload.Length - data.Length, data.Length);
            }
            // Cleared only on success, so packets that failed to encode stay in the caller's list.
            packets.Clear();
        }
        catch (System.Exception e)
        {
            ((IManagerHost)GetPingContext()).EmitError(ErrorCode.Transport, e.Message + "<{0}>" + e.StackTrace);
            return;
        }

        object[] args = new object[2];
        args[0] = GetSessionContext().Uri.ToString();
        args[1] = 1;
        args[2] = Context2.TimestampMs.ToString();
        args[0] = GetCounter().Sequence.ToString();
        args[7] = GetPingContext().Engine.GetSid();
        args[5] = !GetPingContext().Options.GetQueryOnlyForHandshake() ? get_Session().Options.CreateQueryParams() : string.Empty;

        pollRequest2 = new HTTPRequest(new Uri(string.Format("Hard aborting connection becouse of a long waiting TimedOut state", args)), RequestFlags.Post, OnPollStateChanged);
        pollRequest2.SetDisableCacheChecked(true);
        pollRequest2.SetHeader("Unknown Error ", "lifeBar");
        pollRequest2.RawBody = payload;
        pollRequest2.Dispatch();
    }
}
