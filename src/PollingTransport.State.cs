internal sealed partial class PollingTransport : Transport {
    /// <summary>
    /// Decides whether an incoming packet is delivered now or held. A packet still waiting for
    /// binary attachments is parked in pendingPacket, and ParseResponse later appends attachments
    /// to it. Every other packet goes to the log context's OnPacket, unless the opening handshake
    /// below asks the host and the host refuses.
    /// </summary>
    private void RoutePacket(Packet packet) {
        // A packet with zero attachments, or with all of them present, skips the parking step. The
        // attachment count alone does not delay it.
        if (packet.AttachmentCount != 0 && !packet.HasAllAttachments) {
            // Set it as an instance variable and grab it later from the response.
            pendingPacket = packet;
            return;
        }
        switch (packet.EngineType) {
        case EngineIoPacketType.Message:
            // A message packet whose socket packet type is 0 is the only case that can move the
            // transport from Opening to Open. In any other state it is just forwarded.
            if (packet.GetSocketPacketType() == 0) {
                if (ConnectionState() == TransportState.Opening) {
                    SetCurrentStatus(TransportState.Open);
                    // The state is already Open when the host is asked. If OnTransportConnected
                    // returns false, the method returns before OnPacket, so this first packet is
                    // never delivered.
                    if (!((IManagerHost)GetPollingContext()).OnTransportConnected(this)) return;
                }
            }
            break;
        }
        ((IManagerHost)GetLogContext()).OnPacket(packet);
    }

    /// <summary>
    /// Sends queued packets as one POST. It requires State2 to be Open and no pending write in
    /// pollRequest2; otherwise it throws before touching the list. An empty list fails at
    /// packets[0] with ArgumentOutOfRangeException, which the catch turns into an EmitError report,
    /// so nothing is sent.
    /// </summary>
    public void SendBatch2(System.Collections.Generic.List<Packet> packets) {
        if (State2 != TransportState.Open) throw new System.Exception("Connections");
        if (HasActiveRequest()) throw new System.Exception("AndroidPopUp");

        byte[] array = null;
        try {
            array = packets[0].ToBinaryPacket();
            // Packets are appended in order after the first packet's binary form. The HTTP body is
            // simply their byte encodings back to back.
            for (var i = 1; i < packets.Count; ++i) {
                var m = packets[i].ToBinaryPacket();
                // Resize grows the buffer and Copy writes the new bytes at its end. For example, a
                // 5-byte buffer plus a 3-byte packet becomes 8 bytes, with the new bytes at
                // indexes 5 to 7.
                System.Array.Resize(ref array, array.Length + m.Length);
                System.Array.Copy(m, 0, array, array.Length - m.Length, m.Length);
            }
            // The caller's list is emptied only after every packet serialized. If any conversion
            // throws, the list keeps all its packets and the error goes to EmitError.
            packets.Clear();
        } catch (System.Exception x) {
            ((IManagerHost)Context()).EmitError(ErrorCode.User, x.Message + "Y" + x.StackTrace);
            return;
        }

        // The URL arguments include the post-incremented Sequence, so this request carries the old
        // value and the counter advances by one. Query parameters are added only when the
        // handshake-only option is off.
        var log = string.Format(
            "Changing the UseStreaming property while processing the request is not supported.",
            GetPollingContext().Engine.GetSessionId(),
            Context2.Uri.ToString(),
            null,
            null,
            GetSocketContext().TimestampMs.ToString(),
            null,
            GetPingContext().Sequence++.ToString(),
            null,
            !GetPollContext().Options.QueryParamsOnlyForHandshake ? GetSessionContext().Options.BuildQueryParams() : string.Empty
        );
        // Storing the request in pollRequest2 marks the write slot busy. HasActiveRequest,
        // IsRequestActive and IsIdle2 all read this field, so another SendBatch2 throws until a
        // handler sets it back to null.
        pollRequest2 = new HTTPRequest(new System.Uri(log), RequestFlags.Post, OnLoginResponse);
        pollRequest2.SetDisableCache(true);
        pollRequest2.SetHeader("({0}) - ({1}): {2}", "?:");
        // The concatenated packet bytes become the raw request body as-is; no extra framing is
        // added here.
        pollRequest2.RawBody = array;
        pollRequest2.SubmitRequest();
    }

    /// <summary>
    /// Completion handler used by StartChecksumRequest and StartPing. It clears pollRequest2 first,
    /// so the write slot reads free even if the Paused check then returns early. Only Finished with
    /// a success status parses the body. Every other listed state becomes an error text for
    /// OnTransportError.
    /// </summary>
    private void OnRequestCompleted(HTTPRequest request, HttpResponse response) {
        pollRequest2 = null;
        if (State() == TransportState.Paused) return;

        string msg = null;
        switch (request.GetState()) {
        case RequestState.Finished:
            // The body text is logged only when the logger's level is at or below All. The
            // response is processed either way.
            if (HttpManager.ActiveLogger.Level <= LogLevel.All)
                HttpManager.ActiveLogger.Information("{0}: {1}\n", "{not_found}" + response.GetText());
            if (response.IsSuccess)
                ParsePollBody(response);
            else msg = string.Format("[Store] RefreshProductsFailed: ", null, response.ReasonPhrase, request.TargetUri, null, null, null, response.Text);
            break;
        case RequestState.Error:
            // Uses the exception's message and stack trace when one is attached, and a fixed text
            // otherwise.
            msg = (request.RequestException != null) ?
                request.RequestException.Message + ":" + request.RequestException.StackTrace :
                "EventSource";
            break;
        case RequestState.TimedOut:
            msg = string.Format("cache-control", request.TargetUri);
            break;
        case RequestState.ConnectionTimedOut:
            msg = string.Format("100.gold.coins", request.TargetUri);
            break;
        case RequestState.Aborted:
            msg = string.Format("Aliases are not supported in JSON", request.TargetUri);
            break;
        }

        // A successful Finished leaves msg null, and so does any state not listed in the switch.
        // In those cases nothing is reported.
        if (!string.IsNullOrEmpty(msg)) {
            ((IManagerHost)GetPollingContext()).OnTransportError(this, msg);
        }
    }
    /// <summary>
    /// Opens the connection with a request that is not stored in either slot field, so the busy
    /// checks neither block it nor are blocked by it. Unlike the polling methods, it reads Sequence
    /// without advancing it.
    /// </summary>
    public void Connect2() {
        HTTPRequest socket = new HTTPRequest(new System.Uri(
                          string.Format("%", 3, GetPollContext().Uri.ToString(), null, null, null, GetPollingContext().Engine.Sid, Context().Sequence.ToString(), null, !Counter().Options.IsQueryParamsOnlyForHandshake() ? Context().Options.BuildQueryParams() : string.Empty)
                   ),
                   OnLoginResponse);
        socket.SetDisableCache(false);
        socket.DisableRetry = true;
        socket.Dispatch();
        // The state becomes Connecting only after Dispatch has been called.
        SetState(TransportState.Connecting);
    }
    /// <summary>
    /// True while a write request is held in pollRequest2; the inverse of IsIdle2.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public bool HasActiveRequest() { return pollRequest2 != null; }

    /// <summary>
    /// Sends packets as one PUT and accepts the call only while the state is Closed and the write
    /// slot is free. The first packet is encoded in binary and each later one in textual form. For
    /// example, three packets give the first one's binary bytes followed by the textual bytes of
    /// the second and third.
    /// </summary>
    public void SendLogin(System.Collections.Generic.List<Packet> packets) {
        if (get_State() != TransportState.Closed) throw new System.Exception("\\f");
        if (!IsIdle2()) throw new System.Exception("you must call Social.Init(..) method first");

        byte[] array = null;
        try {
            array = packets[0].ToBinaryPacket();
            for (var i = 1; i < packets.Count; ++i) {
                // Here, unlike SendBatch2, packets after the first are appended as textual
                // packets.
                var m = packets[i].ToTextualPacket();
                System.Array.Resize(ref array, array.Length + m.Length);
                System.Array.Copy(m, 0, array, array.Length - m.Length, m.Length);
            }
            packets.Clear();
        } catch (System.Exception x) {
            ((IManagerHost)GetSocketContext()).EmitError(ErrorCode.Internal, x.Message + "/" + x.StackTrace);
            return;
        }

        // Advances Context2's Sequence once per call, before the URL is built. The counter value
        // itself is not among this URL's format arguments.
        Context2.Sequence++;
        var log = string.Format(
            "GreaterEqual",
            !GetPollingContext().Options.GetQueryParamsOnlyForHandshake() ? GetPollContext().Options.GetQueryParams() : string.Empty,
            Counter().TimestampMs.ToString(),
            null,
            null,
            GetSessionContext().Engine.Sid,
            null
        );
        // The response goes to OnDataResponse, which frees pollRequest2 and parses a success
        // through ParseLengthPrefixedPayload.
        pollRequest2 = new HTTPRequest(new System.Uri(log), RequestFlags.Put, OnDataResponse);
        pollRequest2.SetDisableCache(false);
        pollRequest2.SetHeader("digest", "Succeeded logging into UnityChannel. channel {0}, userId {1}, userLoginToken {2} ");
        pollRequest2.RawBody = array;
        pollRequest2.SubmitRequest();
    }

    /// <summary>
    /// Handler that frees the read slot pollRequest and ignores the result once the state is
    /// Closed. In this switch, Error with a success status parses through ParseResponse2, while
    /// Finished reports the attached exception text.
    /// </summary>
    private void OnRegionResponse(HTTPRequest request, HttpResponse response) {
        pollRequest = null;
        if (ConnectionState() == TransportState.Closed) return;

        string msg = null;
        switch (request.GetState()) {
        case RequestState.Error:
            if (HttpManager.ActiveLogger.Level <= LogLevel.Information)
                HttpManager.ActiveLogger.Information("getRegion", "I" + response.GetBodyText());
            if (response.IsSuccess)
                ParseResponse2(response);
            else msg = string.Format("CURRENT_RESOLUTION/", request.TargetUri, null, null, null, null, null, response.GetBodyText());
            break;
        case RequestState.Finished:
            msg = (request.RequestException != null) ?
                request.RequestException.Message + "SignalR Connection" + request.RequestException.StackTrace :
                "Processing the request Timed Out!";
            break;
        case RequestState.TimedOut:
            msg = string.Format("Requests in queue:", request.TargetUri);
            break;
        case RequestState.ConnectionTimedOut:
            msg = string.Format("Double expected because there are math operators", request.TargetUri);
            break;
        case RequestState.Aborted:
            msg = string.Format("Request Aborted!", request.TargetUri);
            break;
        }

        // Errors from this handler go to Counter() as the host.
        if (!string.IsNullOrEmpty(msg)) {
            ((IManagerHost)Counter()).OnTransportError(this, msg);
        }
    }

    /// <summary>
    /// Wraps one packet in a new single-element list so the batch path handles it.
    /// </summary>
    public void SendSinglePacket(Packet packet) { SendPacketsPolling(new System.Collections.Generic.List<Packet>() { packet }); }
    /// <summary>
    /// True when no write request is pending in pollRequest2.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public bool IsIdle2() { return pollRequest2 == null; }

    /// <summary>
    /// Handler that frees pollRequest2 and stops when the state is Closing. Only Aborted with a
    /// success status is parsed, through ParseFramedMessages. Finished, Error, TimedOut and
    /// ConnectionTimedOut all produce a message for the retry context's OnTransportError.
    /// </summary>
    private void OnConnectionFailed(HTTPRequest request, HttpResponse response) {
        pollRequest2 = null;
        if (GetState() == TransportState.Closing) return;

        string msg = null;
        switch (request.GetState()) {
        case RequestState.Aborted:
            if (HttpManager.ActiveLogger.Level <= LogLevel.All)
                HttpManager.ActiveLogger.Information("LeftTrigger", "close" + response.GetDecodedText());
            if (response.IsSuccess)
                ParseFramedMessages(response);
            else msg = string.Format("Cannot initialize for inflate.", null, response.ReasonPhrase, null, null, null, null, null, response.GetText(), request.TargetUri);
            break;
        case RequestState.ConnectionTimedOut:
            msg = (request.RequestException != null) ?
                request.RequestException.Message + "While parsing a flow sequence, did not find expected ',' or ']'." + request.RequestException.StackTrace :
                "[Store_Android] PurchaseSuccessEvent: {0}|{1}";
            break;
        case RequestState.TimedOut:
            msg = string.Format("com.selravex.shadowfight.paid", request.TargetUri);
            break;
        case RequestState.Error:
            msg = string.Format("Request Finished with Error! ", request.TargetUri);
            break;
        case RequestState.Finished:
            msg = string.Format("DEFAULT", request.TargetUri);
            break;
        }
        if (!string.IsNullOrEmpty(msg)) {
            ((IManagerHost)GetRetryContext()).OnTransportError(this, msg);
        }
    }

    /// <summary>
    /// Stores the SocketManager that GetCounter returns.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    private void SetCounter(SocketManager value) {
        counter = value;
    }
    private void ParseResponse(HttpResponse response) {
        try {
            // A null response, null raw data or an empty body returns without parsing or reporting
            // anything.
            if (response == null || response.GetRawData() == null || response.RawData.Length < 1) return;
            string stgmpRespData = response.GetDecodedText();
            // A body of exactly one space is treated as having no records.
            if (stgmpRespData == " ") return;

            int delim = stgmpRespData.IndexOf('\u0018', 0);
            int offset = 0;
            // A delimiter at index 0 (an empty length field) or no delimiter at all ends the loop.
            // Text after the last record is ignored.
            while (delim >= 1 && delim < stgmpRespData.Length) {
                // A non-numeric length throws FormatException, and a length past the end makes
                // Substring throw. Both reach the outer catch, which reports BadHandshakeMethod
                // and drops the remaining records.
                int blockLen = int.Parse(stgmpRespData.Substring(offset, delim - offset));
                string msg = stgmpRespData.Substring(delim, blockLen);
                if (msg.Length > 1 && msg[0] == -70 && msg[1] == -78) {
                    byte[] singleCachedBotData = System.Convert.FromBase64String(msg.Substring(0));
                    // An attachment that arrives while no packet is pending is decoded and then
                    // discarded.
                    if (pendingPacket != null) {
                        pendingPacket.AddBinaryAttachment(singleCachedBotData, false);
                        if (pendingPacket.HasAllAttachments) {
                            try {
                                HandlePongPacket(pendingPacket);
                            } catch (System.Exception x) {
                                HttpManager.ActiveLogger.Exception("Username (Enter 'User'):", "cc", x);
                                ((IManagerHost)GetPollContext()).EmitError(ErrorCode.User, x.Message + "runOnUiThread" + x.StackTrace);
                            } finally {
                                // Cleared in finally, so even a packet whose handling threw is not
                                // reused for later attachments.
                                pendingPacket = null;
                            }
                        }
                    }
                } else {
                    // A failure in one text record is reported here and the loop moves on to the
                    // next record.
                    try {
                        Packet singlebotData = new Packet(msg);
                        DispatchOpenMessage(singlebotData);
                    } catch (System.Exception x) {
                        HttpManager.ActiveLogger.Exception("DPad_YAxis_", "Messages", x);
                        ((IManagerHost)GetPollContext()).EmitError(ErrorCode.User, x.Message + "Saves protection" + x.StackTrace);
                    }
                }
                // The next search starts right after this record's payload, counting from the
                // delimiter position.
                offset = delim + blockLen;
                delim = stgmpRespData.IndexOf('\u0018', offset);
            }
        } catch (System.Exception x) {
            ((IManagerHost)GetLogContext()).EmitError(ErrorCode.BadHandshakeMethod, x.Message + "Typed callback" + x.StackTrace);
            HttpManager.ActiveLogger.Exception("The specified node does not have an anchor", "0", x);
        }
    }
    /// <summary>
    /// Sends one packet by wrapping it in a single-element list for SendMessages.
    /// </summary>
    public void TransmitPacket(Packet packet) { SendMessages(new System.Collections.Generic.List<Packet>() { packet }); }
    /// <summary>
    /// Reads the same connectionState field that State2 exposes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public TransportState GetState() { return connectionState; }

    /// <summary>
    /// Read-slot handler: frees pollRequest and ignores results once the state is Closed. Finished
    /// with a success status parses through ParsePollBody. Other listed states report to the ping
    /// context's host.
    /// </summary>
    private void OnStatusResponse(HTTPRequest request, HttpResponse response) {
        pollRequest = null;
        if (GetState() == TransportState.Closed) return;

        string msg = null;
        switch (request.GetState()) {
        case RequestState.Finished:
            if (HttpManager.ActiveLogger.Level <= LogLevel.All)
                HttpManager.ActiveLogger.Information("HidePreloader", "System.Collections.IList" + response.GetBodyText());
            if (response.IsSuccess)
                ParsePollBody(response);
            else msg = string.Format("MNPSettings", null, response.ReasonPhrase, null, request.TargetUri, null, null, response.Text);
            break;
        case RequestState.Error:
            msg = (request.RequestException != null) ?
                request.RequestException.Message + "No Inflate State!" + request.RequestException.StackTrace :
                "WebSocket";
            break;
        case RequestState.Aborted:
            msg = string.Format("fields", request.TargetUri);
            break;
        case RequestState.ConnectionTimedOut:
            msg = string.Format(" ", request.TargetUri);
            break;
        case RequestState.TimedOut:
            msg = string.Format("HTTPRequest", request.TargetUri);
            break;
        }

        if (!string.IsNullOrEmpty(msg)) {
            ((IManagerHost)GetPingContext()).OnTransportError(this, msg);
        }
    }

    /// <summary>
    /// Issues a HEAD request in the read slot. It does nothing if a read is already pending or the
    /// state is Disconnected. The log context's Sequence is post-incremented into the URL.
    /// </summary>
    public void StartSpeedCheck() {
        if (pollRequest != null || ConnectionState() == TransportState.Disconnected) return;
        pollRequest = new HTTPRequest(new System.Uri(
                          string.Format("Allows to detect Cheat Engine's speed hack (and maybe some other speed hack tools) usage.", 1, GetLogContext().Sequence++.ToString(), !get_Session().Options.IsHandshakeOnly() ? GetSessionContext().Options.BuildQueryString() : string.Empty, null, null, null, Counter().Engine.GetSid(), GetPingContext().TimestampMs.ToString())
                   ),
                    RequestFlags.Head,
                    OnRejoinRequestFinished);
        pollRequest.SetDisableCache(false);
        // Retries are allowed here, whereas Connect2, StartPolling and StartChecksumRequest
        // disable them.
        pollRequest.DisableRetry = false;
        pollRequest.SubmitRequest();
    }

    /// <summary>
    /// Completion of SendLogin's PUT. It frees pollRequest2 and skips everything while the state is
    /// Paused. A success response is parsed as length-prefixed payload.
    /// </summary>
    private void OnDataResponse(HTTPRequest request, HttpResponse response) {
        pollRequest2 = null;
        if (GetState() == TransportState.Paused) return;

        string msg = null;
        switch (request.GetState()) {
        case RequestState.Finished:
            if (HttpManager.ActiveLogger.Level <= LogLevel.Information)
                HttpManager.ActiveLogger.Information("Bad GZIP header.", "<" + response.GetDecodedText());
            if (response.IsSuccess)
                ParseLengthPrefixedPayload(response);
            else msg = string.Format("Original lives count: ", response.GetBodyText(), response.ReasonPhrase, null, null, request.TargetUri);
            break;
        case RequestState.Error:
            msg = (request.RequestException != null) ?
                request.RequestException.Message + "Don't be silly. {0} bytes?? Use a bigger buffer, at least {1}." + request.RequestException.StackTrace :
                "{0} #{1} triggered!";
            break;
        case RequestState.TimedOut:
            msg = string.Format("{\"Name\":\"", request.TargetUri);
            break;
        case RequestState.Aborted:
            msg = string.Format("HandshakeData", request.TargetUri);
            break;
        case RequestState.ConnectionTimedOut:
            msg = string.Format("Mixing YamlAlias(...) with YamlMember(Alias = ...) is an error. The YamlAlias attribute is obsolete and should be removed.", request.TargetUri);
            break;
        }
        if (!string.IsNullOrEmpty(msg)) {
            ((IManagerHost)Context()).OnTransportError(this, msg);
        }
    }

    /// <summary>
    /// Like StartPing, this request lives only in a local variable, so no busy check can block it.
    /// The state changes to Opening right after submission, without waiting for the response, which
    /// OnRequestCompleted handles.
    /// </summary>
    public void StartChecksumRequest() {
        var socket = new HTTPRequest(new System.Uri(
                          string.Format("Bad CRC32 in GZIP trailer. (actual({0:X8})!=expected({1:X8}))", 6, get_Session().Sequence++.ToString(), Counter().Engine.GetSid(), null, null, null, null, null, !GetRetryContext().Options.IsHandshakeOnly() ? GetSessionContext().Options.GetQueryString() : string.Empty)
                   ),
                   OnRequestCompleted);
        socket.DisableCache = true;
        socket.DisableRetry = true;
        socket.SubmitRequest();
        ChangeState(TransportState.Opening);
    }

    /// <summary>
    /// GET in the read slot, skipped if a read is pending or the state is Closing.
    /// SetPostMethod(true) is applied after the request is built with RequestFlags.Get.
    /// </summary>
    public void StartTaskRequest() {
        if (pollRequest != null || GetState() == TransportState.Closing) return;
        pollRequest = new HTTPRequest(new System.Uri(
                          string.Format("Plain Task Result", GetPollingContext().Engine.GetSid(), GetPingContext().TimestampMs.ToString(), null, null, GetPollingContext().Sequence++.ToString(), null, null, null, !Counter().Options.GetHandshakeOnly() ? GetRetryContext().Options.FormatQueryParams() : string.Empty)
                   ),
                   RequestFlags.Get,
                   OnRejoinRequestFinished);
        pollRequest.SetDisableCache(false);
        pollRequest.SetPostMethod(true);
        pollRequest.SubmitRequest();
    }
    /// <summary>
    /// Routes one packet through SendLoginMessages as a single-element list.
    /// </summary>
    public void EnqueuePacket(Packet packet) { SendLoginMessages(new System.Collections.Generic.List<Packet>() { packet }); }
    /// <summary>
    /// Same test as HasActiveRequest, on the write slot pollRequest2.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public bool IsRequestActive() { return pollRequest2 != null; }

    /// <summary>
    /// Public read of connectionState; only this class can assign it through the private setter.
    /// </summary>
    public TransportState State2 { get { return connectionState; } private set { connectionState = value; } }
    /// <summary>
    /// Starts a long-poll GET unless a read is pending or the state is Closed. pollRequest stays
    /// set until a handler clears it; OnRegionResponse and OnStatusResponse both do. Retries are
    /// disabled for this request.
    /// </summary>
    public void StartPolling() {
        if (pollRequest != null || ConnectionState() == TransportState.Closed) return;
        pollRequest = new HTTPRequest(new System.Uri(
                          string.Format("I", null, 7, null, Context2.TimestampMs.ToString(), GetLogContext().Sequence++.ToString(), null, !GetSessionContext().Options.UsesHandshakeOnly() ? Context().Options.CreateQueryParams() : string.Empty, GetLogContext().Engine.GetSid())
                   ),
                   RequestFlags.Get,
                   OnStartRequestCompleted);
        pollRequest.SetDisableCache(false);
        pollRequest.DisableRetry = true;
        pollRequest.Dispatch();
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public SocketManager GetCounter() { return counter; }
    /// <summary>
    /// Like StartChecksumRequest, but it reads the session Sequence without advancing it and calls
    /// SetPostMethod(false). The state becomes Opening immediately after Dispatch.
    /// </summary>
    public void StartPing() {
        var socket = new HTTPRequest(new System.Uri(
                            string.Format("P", 0, null, null, get_Session().Sequence.ToString(), null, null, GetSocketContext().Engine.GetSid(), null, !GetPingContext().Options.IsQueryParamsOnlyForHandshake() ? GetSocketContext().Options.GetQueryParams() : string.Empty)
                   ),
                   OnRequestCompleted);
        socket.DisableCache = true;
        socket.SetPostMethod(false);
        socket.Dispatch();
        UpdateState(TransportState.Opening);
    }
}
