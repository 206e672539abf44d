/*
 * Turns an upgraded HTTP response stream into a websocket connection. A background thread reads
 * frames, answers pings and close frames, and queues data frames under frameLock. BFALGBCBCKC then
 * empties that queue on the calling thread and raises TextReceived, BinaryReceived, FrameReceived
 * and Closed. Every outgoing frame goes through Send(FrameBase), which encodes the frame and
 * writes it under sendLock; byte arrays larger than MaxFragmentSize are split into several frames.
 * Nothing is read until StartReceive runs, and StartPinging subscribes the connection so that
 * LBCOOGPJBAN can send periodic pings.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
public sealed class WebSocketConnection : HttpResponse, EngineBase, IFrameDispatcher {
    /// <summary>
    /// These callbacks are invoked from BFALGBCBCKC, not from the receiver thread.
    /// </summary>
    public Action<WebSocketConnection, string> TextReceived;
    public Action<WebSocketConnection, byte[]> BinaryReceived;
    public Action<WebSocketConnection, WebSocketFrame2> FrameReceived;
    public Action<WebSocketConnection, ushort, string> Closed;
    /// <summary>
    /// This holds the last close frame received, and its payload supplies the code and reason
    /// passed to Closed.
    /// </summary>
    private WebSocketFrame2 closeFrame;
    /// <summary>
    /// Fragments are buffered here only while FrameReceived is null, and only the receiver thread
    /// touches this list.
    /// </summary>
    private List<WebSocketFrame2> incompleteFrames = new List<WebSocketFrame2>();
    /// <summary>
    /// The receiver thread fills this queue and BFALGBCBCKC empties it, both while holding
    /// frameLock.
    /// </summary>
    private List<WebSocketFrame2> completeFrames = new List<WebSocketFrame2>();
    private object frameLock = new object();
    private Thread receiverThread;
    private object sendLock = new object();
    /// <summary>
    /// This is set once a ConnectionClose frame has been written, so no second close frame and no
    /// further pongs are sent.
    /// </summary>
    private bool closeSent;
    private bool closed;
    /// <summary>
    /// MinValue marks that no pinging tick has happened yet.
    /// </summary>
    private DateTime lastPing = DateTime.MinValue;
    internal WebSocketConnection( HTTPRequest request, Stream stream, bool isStreamed, bool isFromCache)
        : base( request, stream, isStreamed, isFromCache) {
        Failed = true;
        closed = false;
        MaxFragmentSize = 32767;
    }
    public void Close() {
        Close(1000, "Bye!");
    }
    public ushort MaxFragmentSize {
        get;
        private set;
    }
    internal void StartReceive() {
        // The receiver thread is only created after a successful protocol switch; otherwise no
        // frames are ever read.
        if (SwitchingProtocols) {
            receiverThread = new Thread(ReceiveThreadFunc);
            receiverThread.Name = "WebSocket Receiver Thread";
            receiverThread.IsBackground = true;
            receiverThread.Start();
        }
    }
    public void Close(ushort code, string message) {
        // Once closed, this returns without sending, as Send also would.
        if (closed) {
            return;
        }
        Send(new CloseFrame(code, message));
    }
    public void StartPinging(int frequency) {
        if (frequency < 100) {
            throw new ArgumentException("frequency must be at least 100 millisec!");
        }
        PingFrequency = TimeSpan.FromMilliseconds((double)frequency);
        // Subscribing makes LBCOOGPJBAN get called; the receiver thread unsubscribes when it
        // exits.
        HttpManager.Cookies.Subscribe(this);
    }
    public TimeSpan PingFrequency {
        get;
        private set;
    }
    void IFrameDispatcher.BFALGBCBCKC() {
        // While handlers run under frameLock, the receiver thread blocks when it tries to queue a
        // frame.
        lock (frameLock) {
            for (int i = 0; i < completeFrames.Count; i++) {
                WebSocketFrame2 frame = completeFrames[i];
                try {
                    switch (frame.Opcode) {
                    case FrameOpcode.Continuation:
                        if (FrameReceived != null) {
                            FrameReceived(this, frame);
                        }
                        break;
                    case FrameOpcode.Text:
                        // Unfinished Text or Binary frames reach this queue only when
                        // FrameReceived is set, and they go to it unchanged.
                        if (frame.Fin) {
                            if (TextReceived != null) {
                                TextReceived(this, Encoding.UTF8.GetString(frame.Payload, 0, frame.Payload.Length));
                            }
                        } else if (FrameReceived != null) {
                            FrameReceived(this, frame);
                        }
                        break;
                    case FrameOpcode.Binary:
                        if (frame.Fin) {
                            if (BinaryReceived != null) {
                                BinaryReceived(this, frame.Payload);
                            }
                        } else if (FrameReceived != null) {
                            FrameReceived(this, frame);
                        }
                        break;
                    }
                } catch (Exception ex) {
                    HttpManager.ActiveLogger.Exception("WebSocketResponse", "HandleEvents", ex);
                }
            }
            // The queue is cleared after the loop, so each frame is dispatched once.
            completeFrames.Clear();
        }
        if (IsClosed && Closed != null && requestContext.State == RequestState.Processing) {
            try {
                // If the close frame has no two-byte code, Closed receives 0 and an empty message.
                ushort code = 0;
                string message = string.Empty;
                if (closeFrame != null && closeFrame.Payload != null && closeFrame.Payload.Length >= 2) {
                    // The code is big-endian on the wire; on a little-endian machine the bytes
                    // 0x03 0xE8 are reversed in place so that BitConverter reads 1000.
                    if (BitConverter.IsLittleEndian) {
                        Array.Reverse(closeFrame.Payload, 0, 2);
                    }
                    code = BitConverter.ToUInt16(closeFrame.Payload, 0);
                    if (closeFrame.Payload.Length > 2) {
                        message = Encoding.UTF8.GetString(closeFrame.Payload, 2, closeFrame.Payload.Length - 2);
                    }
                }
                Closed(this, code, message);
            } catch (Exception ex) {
                HttpManager.ActiveLogger.Exception("WebSocketResponse", "HandleEvents - OnClosed", ex);
            }
        }
    }

    public void Send(byte[] data, ulong offset, ulong count) {
        if (data == null) {
            throw new ArgumentNullException("data must not be null!");
        }
        // For example, with a data length of 10 and an offset of 4, a count of 6 passes and a
        // count of 7 throws.
        if (offset + count > (ulong)data.Length) {
            throw new ArgumentOutOfRangeException("offset + count >= data.Length");
        }
        // For example, a count of 70000 with a MaxFragmentSize of 32767 sends 32767 bytes as a
        // non-final frame, then 32767, then a final frame of 4466.
        if (count > MaxFragmentSize) {
            // Holding sendLock across all fragments keeps sends from other threads from
            // interleaving with them; the nested Send calls re-enter the same lock.
            lock (sendLock) {
                Send(new WebSocketFrame(data, offset, MaxFragmentSize, false));
                ulong position = offset + MaxFragmentSize;
                while (position < offset + count) {
                    ulong payloadLength = Math.Min(MaxFragmentSize, (offset + count) - position);
                    Send(new BinaryFrame(data, position, payloadLength, position + payloadLength >= offset + count));
                    position += payloadLength;
                }
            }
        } else {
            Send(new WebSocketFrame(data, offset, count, true));
        }
    }

    public void Send(string message) {
        if (message == null) {
            throw new ArgumentNullException("message must not be null!");
        }
        Send(new TextFrame(message));
    }

    public void Send(FrameBase frame) {
        if (frame == null) {
            throw new ArgumentNullException("frame is null!");
        }
        // After the connection closes, frames are dropped without error.
        if (IsClosed) {
            return;
        }
        byte[] a = frame.Encode();
        lock (sendLock) {
            inputStream.Write(a, 0, a.Length);
            inputStream.Flush();
        }
        // closeSent is set only after the close frame has been written and flushed.
        if (frame.Opcode == FrameOpcode.ConnectionClose) {
            closeSent = true;
        }
    }

    public bool IsClosed {
        get {
            return closed;
        }
    }

    void EngineBase.LBCOOGPJBAN(TimeSpan elapsed) {
        // The first tick only records the time, so the first ping waits one full PingFrequency.
        if (lastPing == DateTime.MinValue) {
            lastPing = DateTime.UtcNow;
            return;
        }
        // A ping goes out once at least PingFrequency has passed since the last one.
        if ((DateTime.UtcNow - lastPing) >= PingFrequency) {
            Send(new PingMessage(string.Empty));
            lastPing = DateTime.UtcNow;
        }
    }

    public void Send(byte[] data) {
        if (data == null) {
            throw new ArgumentNullException("data must not be null!");
        }
        if (data.Length > MaxFragmentSize) {
            lock (sendLock) {
                Send(new WebSocketFrame(data, 0, MaxFragmentSize, false));
                // This uses the same split as the offset overload, starting at index 0.
                ulong offset = MaxFragmentSize;
                while (offset < (ulong)data.Length) {
                    ulong payloadLength = Math.Min(MaxFragmentSize, (ulong)data.Length - offset);
                    Send(new BinaryFrame(data, offset, payloadLength, offset + payloadLength >= (ulong)data.Length));
                    offset += payloadLength;
                }
            }
        } else {
            Send(new WebSocketFrame(data));
        }
    }

    private void ReceiveThreadFunc() {
        try {
            // Only this thread sets closed to true; Close on another thread just sends a close
            // frame.
            while (!closed) {
                try {
                    WebSocketFrame2 frame = new WebSocketFrame2();
                    frame.ReadFrame(inputStream);
                    // Frames from the server must be unmasked; a masked frame is answered with
                    // close code 1002, and reading continues.
                    if (frame.IsMasked) {
                        Close(1002, "Protocol Error: masked frame received from server!");
                        continue;
                    }
                    // With FrameReceived set, each fragment is passed on as it arrives; otherwise
                    // fragments are held until the final Continuation frame.
                    if (!frame.Fin) {
                        if (FrameReceived == null) {
                            incompleteFrames.Add(frame);
                        } else {
                            lock (frameLock) {
                                completeFrames.Add(frame);
                            }
                        }
                        continue;
                    }
                    switch (frame.Opcode) {
                    case FrameOpcode.Continuation:
                        if (FrameReceived == null) {
                            // The buffered fragments are merged into this final frame and the
                            // buffer is emptied for the next message.
                            frame.ConcatenateFrames(incompleteFrames);
                            incompleteFrames.Clear();
                        }
                        lock (frameLock) {
                            completeFrames.Add(frame);
                        }
                        break;
                    case FrameOpcode.Text:
                    case FrameOpcode.Binary:
                        lock (frameLock) {
                            completeFrames.Add(frame);
                        }
                        break;
                    case FrameOpcode.Ping:
                        // No pong is sent once this side has sent a close frame or the connection
                        // is closed.
                        if (!closeSent && !closed) {
                            Send(new PongMessage(frame));
                        }
                        break;
                    case FrameOpcode.ConnectionClose:
                        closeFrame = frame;
                        // A received close is answered with a close frame unless one was already
                        // sent.
                        if (!closeSent) {
                            Send(new CloseFrame());
                        }
                        // Because the send above sets closeSent, the loop ends once the close
                        // handshake is complete.
                        closed = closeSent;
                        break;
                    }
                } catch (ThreadAbortException) {
                    // An aborted thread marks the request Aborted and ends the loop.
                    incompleteFrames.Clear();
                    requestContext.State = RequestState.Aborted;
                    closed = true;
                } catch (Exception ex) {
                    // Any other failure is stored on the request, which moves it to the Error
                    // state and ends the loop.
                    requestContext.RequestException = ex;
                    requestContext.State = RequestState.Error;
                    closed = true;
                }
            }
        } finally {
            // Unsubscribing here stops pinging however the loop ends.
            HttpManager.Cookies.Unsubscribe(this);
        }
    }
}
