/// <summary>
/// Reads a text/event-stream HTTP response on a background thread and turns its body into messages
/// built from "id", "event", "data" and "retry" lines. ReadStatusLine decides whether the response
/// is treated as a stream, and StartEventSourceReader then starts the receiver thread. That thread
/// pushes raw bytes through SplitIntoTextLines into ParseLine, which queues each finished message
/// under frameLock. HandleEvents, run by whichever thread calls it, drains that queue to
/// MessageReceived and fires OnClosed once after the reader has set IsComplete.
/// </summary>
internal sealed class ServerSentEventsResponse : HttpResponse, IFrameDispatcher {
    public bool IsComplete { get; private set; }
    public bool IsClosed => IsComplete;
    /// <summary>
    /// Adding or removing a handler here changes the public MessageReceived delegate field
    /// directly.
    /// </summary>
    public event System.Action<ServerSentEventsResponse, KeyValueItem> OnMessage { add { MessageReceived += value; } remove { MessageReceived -= value; } }
    internal void StartReceive() => StartEventSourceReader();
    public System.Action<ServerSentEventsResponse, KeyValueItem> MessageReceived;
    public System.Action<ServerSentEventsResponse> OnClosed;
    private System.Threading.Thread receiverThread;
    /// <summary>
    /// Number of bytes of an unfinished line kept in lineBuffer between calls to
    /// SplitIntoTextLines.
    /// </summary>
    private int lineBufferPosition;
    /// <summary>
    /// The message being built; it is null between messages and created on the first field line.
    /// </summary>
    private KeyValueItem currentMessage;
    /// <summary>
    /// Guards completedMessages, which the receiver thread and the HandleEvents caller both touch.
    /// </summary>
    private object frameLock = new object();
    private byte[] lineBuffer = new byte[1024];
    private System.Collections.Generic.List<KeyValueItem> completedMessages = new System.Collections.Generic.List<KeyValueItem>();
    internal ServerSentEventsResponse(HTTPRequest request, System.IO.Stream stream, bool isStreamed, bool isFromCache) : base(request, stream, isStreamed, isFromCache) {
        // The response starts out flagged as failed, and no code in this class resets the flag.
        Failed = true;
    }
    internal override bool ReadStatusLine(int forceReadRawContentLength = -1, bool readPayloadData = true) {
        // Passing false keeps the body unread, so an event stream is left for the receiver thread.
        bool received = base.ReadStatusLine(forceReadRawContentLength, false);
        SwitchingProtocols = received && StatusCode == 200 && HasHeaderValue("content-type", "text/event-stream");
        if (!SwitchingProtocols) {
            // A response that is not a stream has its body read the normal way, driven by its
            // headers.
            ReadBodyByHeaders(forceReadRawContentLength);
        }
        return received;
    }
    internal void StartEventSourceReader() {
        if (SwitchingProtocols) {
            receiverThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReceiveThreadFunc));
            receiverThread.Name = "EventSource Receiver Thread";
            receiverThread.IsBackground = true;
            receiverThread.Start();
        }
    }
    private void ReceiveThreadFunc() {
        try {
            // A chunked body is decoded chunk by chunk; any other body is read until the stream
            // ends, and the -1 length is never used.
            if (HasHeaderValue("transfer-encoding", "chunked")) {
                ReadChunked(inputStream);
            } else {
                ReadContentLength(inputStream, -1);
            }
        } catch (System.Threading.ThreadAbortException) {
            // An abort marks the request Aborted, and any other exception is stored and marks it
            // Error.
            requestContext.State = RequestState.Aborted;
        } catch (System.Exception ex) {
            requestContext.RequestException = ex;
            requestContext.State = RequestState.Error;
        } finally {
            // Set in every case, so the next HandleEvents call fires OnClosed.
            IsComplete = true;
        }
    }
    private void ReadChunked(System.IO.Stream stream) {
        int chunkSize = ReadChunkSize(stream);
        byte[] buffer = new byte[1024];
        // A chunk size of zero marks the last chunk and ends the loop.
        for (; chunkSize != 0; chunkSize = ReadChunkSize(stream)) {
            if (chunkSize < 0) {
                throw new System.Exception("Invalid chunk size: " + chunkSize);
            }
            int totalRead = 0;
            do {
                if (totalRead == buffer.Length) {
                    // Grows the buffer by doubling but never past the chunk size: for a 3000-byte
                    // chunk it goes from 1024 to 2048 to 3000.
                    System.Array.Resize<byte>(ref buffer, (int)System.Math.Min((long)buffer.Length * 2, (long)chunkSize));
                }
                int read = stream.Read(buffer, totalRead, System.Math.Min(chunkSize, buffer.Length) - totalRead);
                if (read == 0) {
                    throw new System.Exception("The remote server closed the connection unexpectedly!");
                }
                totalRead += read;
            } while (totalRead < chunkSize);
            SplitIntoTextLines(buffer, totalRead);
            // Consumes the line ending that follows the chunk data, up to the LF byte.
            HttpResponse.ReadToken(stream, (byte)10);
        }
        // Reads any trailer header lines that come after the last chunk.
        ReadHeaderFields(stream);
    }
    private void ReadContentLength(System.IO.Stream stream, int contentLength) {
        byte[] buffer = new byte[1024];
        int read;
        do {
            read = stream.Read(buffer, 0, buffer.Length);
            // A final read of 0 passes count 0, so SplitIntoTextLines returns at once and the loop
            // stops.
            SplitIntoTextLines(buffer, read);
        } while (read > 0);
    }
    public void SplitIntoTextLines(byte[] buffer, int count) {
        // A count of -1 means the whole buffer.
        if (count == -1) {
            count = buffer.Length;
        }
        if (count == 0) {
            return;
        }
        int newlineIndex;
        int position = 0;
        do {
            newlineIndex = -1;
            int skipCount = 1;
            // Finds the first CR, LF or CRLF; for CRLF both bytes are skipped afterwards.
            for (int i = position; i < count && newlineIndex == -1; i++) {
                if (buffer[i] == 13) {
                    if (i + 1 < count && buffer[i + 1] == 10) {
                        skipCount = 2;
                    }
                    newlineIndex = i;
                } else if (buffer[i] == 10) {
                    newlineIndex = i;
                }
            }
            int copyEnd = newlineIndex == -1 ? count : newlineIndex;
            // Bytes without a line ending are carried over: "da" and then "ta: x\n" are joined and
            // parsed as "data: x".
            if (lineBuffer.Length < lineBufferPosition + (copyEnd - position)) {
                System.Array.Resize<byte>(ref lineBuffer, lineBufferPosition + (copyEnd - position));
            }
            System.Array.Copy(buffer, position, lineBuffer, lineBufferPosition, copyEnd - position);
            lineBufferPosition += copyEnd - position;
            if (newlineIndex == -1) {
                return;
            }
            ParseLine(lineBuffer, lineBufferPosition);
            lineBufferPosition = 0;
            position = newlineIndex + skipCount;
        } while (newlineIndex != -1 && position < count);
    }
    private void ParseLine(byte[] buffer, int count) {
        // An empty line ends the current message and queues it; a blank line with no message in
        // progress does nothing.
        if (count == 0) {
            if (currentMessage != null) {
                lock (frameLock) {
                    completedMessages.Add(currentMessage);
                }
                currentMessage = null;
            }
            return;
        }
        // A line that starts with a colon is a comment and is ignored.
        if (buffer[0] == 58) {
            return;
        }
        int colonIndex = -1;
        for (int i = 0; i < count && colonIndex == -1; i++) {
            if (buffer[i] == 58) {
                colonIndex = i;
            }
        }
        string field, value;
        if (colonIndex != -1) {
            field = System.Text.Encoding.UTF8.GetString(buffer, 0, colonIndex);
            // One space after the colon is dropped. If nothing follows it, the line returns
            // without changing the message, so a bare "data:" adds nothing.
            if (colonIndex + 1 < count && buffer[colonIndex + 1] == 32) {
                colonIndex++;
            }
            colonIndex++;
            if (colonIndex >= count) {
                return;
            }
            value = System.Text.Encoding.UTF8.GetString(buffer, colonIndex, count - colonIndex);
        } else {
            // A line with no colon uses the whole line as the field name and an empty value.
            field = System.Text.Encoding.UTF8.GetString(buffer, 0, count);
            value = string.Empty;
        }
        if (currentMessage == null) {
            currentMessage = new KeyValueItem();
        }
        switch (field) {
        case "id":
            currentMessage.Group = value;
            break;
        case "event":
            currentMessage.Key = value;
            break;
        case "data":
            // Several data lines are joined: "data: a" then "data: b" gives "a", a newline and
            // "b".
            if (currentMessage.Value != null) {
                currentMessage.Value += System.Environment.NewLine;
            }
            currentMessage.Value += value;
            break;
        case "retry":
            int retryMilliseconds;
            // A retry value that is not an integer is ignored.
            if (int.TryParse(value, out retryMilliseconds)) {
                currentMessage.Duration = System.TimeSpan.FromMilliseconds((double)retryMilliseconds);
            }
            break;
        default:
            break;
        }
    }
    void IFrameDispatcher.HandleEvents() {
        bool isComplete;
        lock (frameLock) {
            // Reads IsComplete under the lock before dispatching, so messages queued before
            // completion are delivered ahead of OnClosed.
            isComplete = IsComplete;
            if (completedMessages.Count > 0) {
                if (MessageReceived != null) {
                    for (int i = 0; i < completedMessages.Count; i++) {
                        try {
                            // A handler that throws is logged, and the remaining messages are
                            // still delivered.
                            MessageReceived.Invoke(this, completedMessages[i]);
                        } catch (System.Exception ex) {
                            HttpManager.ActiveLogger.Exception("EventSourceMessage", "HandleEvents - OnMessage", ex);
                        }
                    }
                }
                completedMessages.Clear();
            }
        }
        if (isComplete) {
            completedMessages.Clear();
            if (OnClosed != null) {
                try {
                    OnClosed.Invoke(this);
                } catch (System.Exception ex) {
                    HttpManager.ActiveLogger.Exception("EventSourceMessage", "HandleEvents - OnClosed", ex);
                } finally {
                    // Cleared even when the handler throws, so OnClosed fires at most once.
                    OnClosed = null;
                }
            }
        }
    }
}
