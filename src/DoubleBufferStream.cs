/*
 * Passes bytes from a writing thread to a reading thread through two memory buffers, one being
 * filled while the other is read. Each Write appends to the write buffer and then tries to swap
 * the two buffers, and it signals an auto-reset event. A blocked Read waits on that event and
 * swaps once its own buffer is drained. CompleteWrites marks the end of input, after which Read
 * returns 0 once nothing is left in either buffer.
 */
using System;
using System.IO;
using System.Threading;

public sealed class DoubleBufferStream : Stream
{
    /// <summary>
    /// Set only by CompleteWrites; once true, further Write or CompleteWrites calls throw.
    /// </summary>
    private bool noMoreData;

    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public override void Flush()
    {
    }

    private bool IsReadBufferEmpty
    {
        get
        {
            lock (this.locker)
            {
                return this.readBuffer.Position == this.readBuffer.Length;
            }
        }
    }

    public override long Position
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public DoubleBufferStream(string name) : this()
    {
        this.Name = name;
    }

    /// <summary>
    /// A swap happens only when the reader has consumed everything, so no unread byte is lost. For
    /// example, if 10 bytes were written into a drained pair, the write buffer is rewound and
    /// becomes the read buffer at position 0 with 10 bytes, and the emptied old read buffer takes
    /// new writes. Returns whether the swap happened.
    /// </summary>
    private bool SwitchBuffers()
    {
        lock (this.locker)
        {
            if (this.readBuffer.Position == this.readBuffer.Length)
            {
                this.writeBuffer.Seek(0L, SeekOrigin.Begin);
                // Truncating also moves the position back to 0, so the recycled buffer's next
                // writes start at its beginning.
                this.readBuffer.SetLength(0L);
                MemoryStream temp = this.writeBuffer;
                this.writeBuffer = this.readBuffer;
                this.readBuffer = temp;
                return true;
            }
        }
        return false;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.noMoreData)
        {
            throw new ArgumentException("noMoreData already set!");
        }
        lock (this.locker)
        {
            this.writeBuffer.Write(buffer, offset, count);
            this.SwitchBuffers();
        }
        // Signalled outside the lock. An auto-reset event stays set until a waiter consumes it, so
        // a write made while no reader is waiting still wakes the next Read.
        this.ARE.Set();
    }

    public void CompleteWrites()
    {
        if (this.noMoreData)
        {
            throw new ArgumentException("noMoreData already set!");
        }
        HttpManager.ActiveLogger.Information("UploadStream", string.Format("{0} - Finish", this.Name));
        this.noMoreData = true;
        this.ARE.Set();
    }

    private MemoryStream readBuffer = new MemoryStream();

    private MemoryStream writeBuffer = new MemoryStream();

    /// <summary>
    /// Wakes a reader that is blocked waiting for data or for completion.
    /// </summary>
    private AutoResetEvent ARE = new AutoResetEvent(false);

    private object locker = new object();

    public DoubleBufferStream()
    {
        this.readBuffer = new MemoryStream();
        this.writeBuffer = new MemoryStream();
        this.Name = string.Empty;
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public string Name { get; private set; }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.noMoreData)
        {
            if (this.readBuffer.Position == this.readBuffer.Length)
            {
                // After this swap, control falls through. The wait loop is skipped because
                // noMoreData is set, and the locked read below returns the swapped-in bytes.
                if (this.writeBuffer.Length > 0L)
                {
                    this.SwitchBuffers();
                }
                else
                {
                    HttpManager.ActiveLogger.Information("UploadStream", string.Format("{0} - Read - End Of Stream", this.Name));
                    return 0;
                }
            }
            else
            {
                return this.readBuffer.Read(buffer, offset, count);
            }
        }
        // Blocks until data can be swapped in or writing is complete. A swap is tried after each
        // wake-up because a Write can find unread bytes and skip its own swap.
        while (this.IsReadBufferEmpty && !this.noMoreData)
        {
            this.ARE.WaitOne();
            lock (this.locker)
            {
                if (this.IsReadBufferEmpty && this.writeBuffer.Length > 0L)
                {
                    this.SwitchBuffers();
                }
            }
        }
        int result = -1;
        lock (this.locker)
        {
            result = this.readBuffer.Read(buffer, offset, count);
        }
        return result;
    }

    /// <summary>
    /// Logs the disposal and releases both buffers and the event, then clears the fields.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            HttpManager.ActiveLogger.Information("UploadStream", string.Format("{0} - Dispose", this.Name));
            this.readBuffer.Dispose();
            this.readBuffer = null;
            this.writeBuffer.Dispose();
            this.writeBuffer = null;
            this.ARE.Close();
            this.ARE = null;
        }
        base.Dispose(disposing);
    }

    public override bool CanRead
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override bool CanWrite
    {
        get
        {
            return true;
        }
    }
}
