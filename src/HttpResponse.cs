using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Represents an Http response to an Http request made by an Http client.
/// </summary>
public class HttpResponse : IDisposable
{
    #region Constants

    internal const byte CarriageReturn = 13; // '\r'

    internal const byte LineFeed = 10; // '\n'

    public const int DefaultBufferSize = 4096;

    #endregion

    #region Protected properties

    protected string textCache;
    protected Texture2D cachedTexture;

    #endregion

    #region Privates

    private int majorVersion;
    private int minorVersion;
    private int statusCode;
    private string reasonPhrase;
    private bool keepAlive;
    private bool aborted;
    private bool uncompressed;
    private Dictionary<string, List<string>> headers;
    private byte[] rawData;
    private bool switchingProtocols;
    private List<Cookie> cookies;
    private bool failed;

    #endregion

    #region Privates

    /// <summary>
    /// The request that this response belongs to
    /// </summary>
    internal HTTPRequest requestContext;

    /// <summary>
    /// Stream that the response is read from
    /// </summary>
    protected Stream inputStream;

    /// <summary>
    /// List of downloaded data from the stream
    /// </summary>
    protected List<byte[]> pendingChunks;

    /// <summary>
    /// Partial downloaded data
    /// </summary>
    protected byte[] chunkBuffer;

    /// <summary>
    /// Position in the current fragment
    /// </summary>
    protected int chunkBufferCount;

    /// <summary>
    /// A Stream that writes to the cache
    /// </summary>
    protected Stream cacheStream;

    /// <summary>
    /// Number of bytes written into the cache stream
    /// </summary>
    protected int cacheOffset;

    #endregion

    internal HttpResponse(HTTPRequest request, Stream stream, bool keepAlive, bool uncompressed)
    {
        this.requestContext = request;
        this.inputStream = stream;
        this.KeepAlive = keepAlive;
        this.Uncompressed = uncompressed;

        this.Failed = false;
    }

    protected object syncLock = new object();

    internal void Abort()
    {
        this.Aborted = true;
        this.Dispose();
    }

    public void Dispose()
    {
        if (this.cacheStream != null)
        {
            this.cacheStream.Dispose();
            this.cacheStream = null;
        }
    }

    /// <summary>
    /// Reads the body until the server closes the connection, then decodes it and sets the RawData field.
    /// </summary>
    protected void ReadUntilClose(Stream stream)
    {
        NetworkStream ns = stream as NetworkStream;

        using (MemoryStream bufferStream = new MemoryStream())
        {
            byte[] buffer = new byte[Math.Max(requestContext.StreamFragmentSize, HttpResponse.DefaultBufferSize)];
            int count = 0;
            int readByte = 0;

            do
            {
                count = 0;

                do
                {
                    readByte = 0;

                    if (ns != null)
                    {
                        // read out only the data that is already available
                        for (int i = count; i < buffer.Length && ns.DataAvailable; ++i)
                        {
                            int readed = stream.ReadByte();
                            if (readed < 0)
                                break;
                            
                            buffer[i] = (byte)readed; 
                            readByte ++;
                        }

                        // nothing available yet: wait for more data or the end of the stream
                        if (readByte == 0)
                            readByte = stream.Read(buffer, count, buffer.Length - count);
                    }
                    else
                        readByte = stream.Read(buffer, count, buffer.Length - count);
                    
                    count += readByte;
                    
                    this.requestContext.Attempts += readByte;

                    // Progress report
                    this.requestContext.ProgressOffset = this.requestContext.Attempts;
                    this.requestContext.IsCompleted = (this.IsSuccess || this.Uncompressed);

                } while (count < buffer.Length && readByte > 0);
                
                if (this.requestContext.UseStreaming)
                    this.AppendToCache(buffer, 0, count);
                else
                    bufferStream.Write(buffer, 0, count);

            } while (readByte > 0);

            // We dispatch all existing data before we return with a response.
            // It helps to keep the order of the the fragments we sent in streaming mode.
            if (this.requestContext.UseStreaming)
                this.FlushCache();

            // If it's a regular request, parse and set the Data property.
            if (!this.requestContext.UseStreaming)
                this.RawData = DecodeContent(bufferStream);
        }
    }

    protected void ReadHeaderFields(Stream stream)
    {
        string line = ReadToken(stream, (byte)':', HttpResponse.LineFeed).Trim();
        while (line != string.Empty)
        {
            string fielName = HttpResponse.ReadToken(stream, HttpResponse.LineFeed);
            AddHeader(line, fielName);
            line = ReadToken(stream, (byte)':', HttpResponse.LineFeed);
        }
    }

    /// <summary>
    /// Reads the stream until the given byte or the end of the stream, and returns the read bytes as trimmed text.
    /// </summary>
    public static string ReadToken(Stream stream, byte stopByte)
    {
        using (MemoryStream bufferStream = new MemoryStream())
        {
            for (int buff = stream.ReadByte(); buff != stopByte && buff != -1; buff = stream.ReadByte())
                bufferStream.WriteByte((byte)buff);

            return TextExtensions.BytesToAsciiString(bufferStream.ToArray()).Trim();
        }
    }

    /// <summary>
    /// Returns with the content of the response in text format.
    /// </summary>
    public string GetText()
    {
        if (this.RawData == null)
            return string.Empty;

        if (!string.IsNullOrEmpty(this.textCache))
            return this.textCache;

        return this.textCache = System.Text.Encoding.UTF8.GetString(this.GetRawData(), 0, this.RawData.Length);
    }

    /// <summary>
    /// Headers are accessible through this dictionary that is keyed by lower case strings, and stores a list of strings as values.
    /// </summary>
    public Dictionary<string, /*values*/List<string>> GetHeaderMap()
    {
        return this.headers;
    }

    /// <summary>
    /// Http status code returned by the server.
    /// </summary>
    public int GetStatusCode()
    {
        return this.statusCode;
    }

    /// <summary>
    /// True, if the server switched to another protocol.
    /// </summary>
    public bool IsSwitchingProtocols()
    {
        return this.switchingProtocols;
    }

    /// <summary>
    /// Returns with the downloaded fragments and clears the list, or null if there are none.
    /// </summary>
    public List<byte[]> TakePendingChunks()
    {
        lock (this.syncLock)
        {
            if (this.pendingChunks == null || this.pendingChunks.Count == 0)
                return null;

            List<byte[]> chunks = new List<byte[]>(this.pendingChunks);
            this.pendingChunks.Clear();
            return chunks;
        }
    }

    /// <summary>
    /// True, if the connection can be kept alive.
    /// </summary>
    public bool KeepAlive
    {
        get { return this.keepAlive; }
        protected set { this.keepAlive = value; }
    }

    protected byte[] DecodeContent(Stream stream)
    {
        stream.Seek(0, SeekOrigin.Begin);

        List<string> an = this.Uncompressed ? null : GetHeaderList("content-encoding");
        Stream decodeStream = null;

        if (an == null)
            decodeStream = stream;
        else
        {
            switch (an[0])
            {
                case "gzip":
                    decodeStream = new GzipDecodeStream(stream, CompressionDirection.Decompress);
                    break;

                case "deflate":
                    decodeStream = new DeflateDecodeStream(stream, CompressionDirection.Decompress);
                    break;

                default:
                    decodeStream = stream;
                    break;
            }
        }

        using (MemoryStream ms = new MemoryStream((int)stream.Length))
        {
            byte[] buffer = new byte[1024];
            int count = 0;
            while ((count = decodeStream.Read(buffer, 0, buffer.Length)) > 0)
                ms.Write(buffer, 0, count);

            return ms.ToArray();
        }
    }

    protected void OnReadBlock()
    {
    }

    /// <summary>
    /// Returns with the first value of the given header. If it's not found or there are no headers returns null.
    /// </summary>
    public string GetHeaderValue(string headerName)
    {
        if (this.Headers == null)
            return null;

        headerName = headerName.ToLower();

        List<string> values;
        if (!GetHeaderMap().TryGetValue(headerName, out values) || values.Count == 0)
            return null;

        return values[0];
    }

    internal bool HasPendingChunks()
    {
        lock (this.syncLock)
            return this.pendingChunks != null && this.pendingChunks.Count > 0;
    }

    /// <summary>
    /// True, if the content must not be decoded.
    /// </summary>
    public bool Uncompressed
    {
        get { return this.uncompressed; }
        internal set { this.uncompressed = value; }
    }

    protected void AddHeader(string headerName, string value)
    {
        headerName = headerName.ToLower();

        if (this.Headers == null)
            this.Headers = new Dictionary<string, List<string>>();

        List<string> values;
        if (!this.Headers.TryGetValue(headerName, out values))
            this.Headers.Add(headerName, values = new List<string>(1));

        values.Add(value);
    }

    /// <summary>
    /// Headers that the server sent for this response, keyed by lower case strings.
    /// </summary>
    public Dictionary<string, /*values*/List<string>> Headers
    {
        get { return this.headers; }
        protected set { this.headers = value; }
    }

    /// <summary>
    /// Minor part of the Http version the server used.
    /// </summary>
    public int MinorVersion
    {
        get { return this.minorVersion; }
        protected set { this.minorVersion = value; }
    }

    /// <summary>
    /// Quick access to the headers read from the response.
    /// </summary>
    public string GetFirstHeader(string headerName)
    {
        if (this.Headers == null)
            return null;

        headerName = headerName.ToLower();

        List<string> values;
        if (!this.Headers.TryGetValue(headerName, out values) || values.Count == 0)
            return null;

        return values[0];
    }

    /// <summary>
    /// Reads the stream until one of the given bytes or the end of the stream, and returns the read bytes as text.
    /// </summary>
    public static string ReadRawToken(Stream stream, byte stopByte1, byte stopByte2)
    {
        using (MemoryStream bufferStream = new MemoryStream())
        {
            for (int buff = stream.ReadByte(); buff != stopByte1 && buff != stopByte2 && buff != -1; buff = stream.ReadByte())
                bufferStream.WriteByte((byte)buff);

            return TextExtensions.BytesToAsciiString(bufferStream.ToArray());
        }
    }

    /// <summary>
    /// True, if the response was aborted.
    /// </summary>
    public bool Aborted
    {
        get { return this.aborted; }
        internal set { this.aborted = value; }
    }

    /// <summary>
    /// Query the given headers for a value.
    /// </summary>
    public bool HasHeaderValue(string headerName, string value)
    {
        List<string> values = GetHeaderList(headerName);
        if (values == null)
            return false;

        for (int i = 0; i < values.Count; ++i)
            if (string.Compare(values[i], value, StringComparison.OrdinalIgnoreCase) == 0)
                return true;

        return false;
    }

    /// <summary>
    /// Gets the HttpStatus and the Message from the server, then fills up the Headers Dictionary with the sent headers from the server.
    /// </summary>
    internal virtual bool ReadStatusLine(int forceReadRawContentLength = -1, bool readPayloadData = true)
    {
        string str = string.Empty;
        try
        {
            str = ReadToken(this.inputStream, (byte)' ');
        }
        catch
        {
            if (requestContext.ThrowOnError)
                throw;
            return false;
        }
        
        if(requestContext.ThrowOnError == false && string.IsNullOrEmpty(str))
            return false;

        string[] param = str.Split(new char[] { '/', '.' });
        this.MajorVersion = int.Parse(param[1]);
        this.MinorVersion = int.Parse(param[2]);

        int statusCode;
        string s = ReadRawToken(this.inputStream, (byte)' ', HttpResponse.LineFeed);

        if (requestContext.ThrowOnError)
            statusCode = int.Parse(s);
        else if (!int.TryParse(s, out statusCode))
            return false;

        this.StatusCode = statusCode;
        
        if(s.Length > 0 && s[s.Length - 1] != '\n'/*10*/ && s[s.Length - 1] != HttpResponse.CarriageReturn)
            this.ReasonPhrase = HttpResponse.ReadToken(this.inputStream, HttpResponse.LineFeed);
        else
            this.ReasonPhrase = string.Empty;

        // Parse the Response Header.
        this.ReadHeaderFields(this.inputStream);

        this.SwitchingProtocols = this.StatusCode == 101 && 
                            (this.HasHeaderValue("connection", "upgrade") || this.HasHeader("upgrade"));
        
        if (!readPayloadData)
            return true;

        return this.ReadBodyByHeaders(forceReadRawContentLength);
    }

    /// <summary>
    /// The content of the response in text format.
    /// </summary>
    public string Text
    {
        get
        {
            if (this.RawData == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(this.textCache))
                return this.textCache;

            return this.textCache = System.Text.Encoding.UTF8.GetString(this.RawData, 0, this.RawData.Length);
        }
    }

    /// <summary>
    /// Major part of the Http version the server used.
    /// </summary>
    public int MajorVersion
    {
        get { return this.majorVersion; }
        protected set { this.majorVersion = value; }
    }

    /// <summary>
    /// Reads the body of the response in the way its status code and headers tell.
    /// </summary>
    protected bool ReadBodyByHeaders(int forceReadRawContentLength)
    {
        // A given length is read as it is, without decoding the content
        if (forceReadRawContentLength != -1)
        {
            this.Uncompressed = true;
            this.ReadContentLength(this.inputStream, forceReadRawContentLength);
            return true;
        }

        // http://tools.ietf.org/html/rfc2616#section-4.3
        // 1.) Informal status code, no body
        // 2.) No content status code, no body
        // 3.) It's a response to a HEAD request, that has no content
        if (this.StatusCode >= 100 && this.StatusCode < 200 || this.StatusCode == 204 || this.StatusCode == 304 ||
            requestContext.Method == RequestFlags.Head)
            return true;

        if (this.HasHeaderValue("transfer-encoding", "chunked"))
        {
            ReadChunked(this.inputStream);
        }
        else
        {
            List<string> sizeStrs = GetHeaderList("content-length");
            List<string> cr = GetHeaderList("content-range");

            if (sizeStrs != null && cr == null)
                ReadContentLength(this.inputStream, int.Parse(sizeStrs[0]));
            else if (cr != null)
            {
                ByteRange range = ParseContentRange();
                ReadContentLength(this.inputStream, range.End - range.Start + 1);
            }
            else
                ReadUntilClose(this.inputStream);
        }

        return true;
    }

    #region Properties

    /// <summary>
    /// Headers are accessible through this dictionary that is keyed by lower case strings, and stores a list of strings as values.
    /// </summary>
    public Dictionary<string, /*values*/List<string>> GetHeaderDictionary()
    {
        return this.headers;
    }

    /// <summary>
    /// Replaces the headers of the response.
    /// </summary>
    protected void SetHeaders(Dictionary<string, /*values*/List<string>> value)
    {
        this.headers = value;
    }

    #endregion Properties

    /// <summary>
    /// Reads the stream until one of the given bytes or the end of the stream, and returns the read bytes as trimmed text.
    /// </summary>
    public static string ReadToken(Stream stream, byte stopByte1, byte stopByte2)
    {
        using (MemoryStream bufferStream = new MemoryStream())
        {
            for (int buff = stream.ReadByte(); buff != stopByte1 && buff != stopByte2 && buff != -1; buff = stream.ReadByte())
                bufferStream.WriteByte((byte)buff);

            return TextExtensions.BytesToAsciiString(bufferStream.ToArray()).Trim();
        }
    }

    /// <summary>
    /// Returns with all values of the given header, or null if it's not found.
    /// </summary>
    public List<string> GetHeaderValues(string headerName)
    {
        if (GetHeaderMap() == null)
            return null;

        headerName = headerName.ToLower();

        List<string> values;
        if (!this.Headers.TryGetValue(headerName, out values) || values.Count == 0)
            return null;

        return values;
    }

    #region Streaming

    protected void AppendToCache(byte[] buffer, int offset, int count)
    {
        if (this.chunkBuffer == null)
        {
            this.chunkBuffer = new byte[requestContext.StreamFragmentSize];
            this.chunkBufferCount = 0;
        }

        if (this.chunkBufferCount + count <= requestContext.StreamFragmentSize)
        {
            Array.Copy(buffer, offset, this.chunkBuffer, this.chunkBufferCount, count);
            this.chunkBufferCount += count;

            if (this.chunkBufferCount == requestContext.StreamFragmentSize)
            {
                this.QueueChunk(this.chunkBuffer);
                this.chunkBuffer = null;
                this.chunkBufferCount = 0;
            }
        }
        else
        {
            int length = requestContext.StreamFragmentSize - this.chunkBufferCount;
            AppendToCache(buffer, offset, length);
            AppendToCache(buffer, offset + length, count - length);
        }
    }

    /// <summary>
    /// True, if the response failed.
    /// </summary>
    public bool Failed
    {
        get { return this.failed; }
        protected set { this.failed = value; }
    }

    /// <summary>
    /// Reads the size of the next chunk.
    /// </summary>
    protected int ReadChunkSize(Stream stream)
    {
        string str = ReadToken(stream, HttpResponse.LineFeed);
        string[] parts = str.Split(new char[] { ';' });
        string hexa = parts[0];

        int value;
        if (Int32.TryParse(hexa, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value) && value >= 0)
            return value;
        else
            throw new Exception(string.Format("Can't parse '{0}' as a hex number!", hexa));
    }
    #endregion Streaming

    /// <summary>
    /// The message returned by the remote server immediately following the HttpStatus code for the current response.
    /// </summary>
    public string ReasonPhrase
    {
        get { return this.reasonPhrase; }
        protected set { this.reasonPhrase = value; }
    }

    /// <summary>
    /// If the content type is an image format, We can represents is as a Texture object.
    /// </summary>
    public Texture2D Texture
    {
        get
        {
            if (this.RawData == null)
                return null;

            if (this.cachedTexture != null)
                return this.cachedTexture;

            this.cachedTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
            this.cachedTexture.LoadImage(this.RawData);

            return this.cachedTexture;
        }
    }

    /// <summary>
    /// Query the given headers for a value.
    /// </summary>
    public bool HasHeader(string headerName)
    {
        List<string> values = GetHeaderList(headerName);
        if (values == null)
            return false;

        return true;
    }

    /// <summary>
    /// Reads the given number of bytes as the body of the response.
    /// </summary>
    internal void ReadContentLength(Stream stream, int contentLength)
    {
        if (contentLength < 0)
            throw new Exception(string.Format("Invalid content length: {0}", contentLength));

        this.PrepareCacheWrite();

        this.requestContext.ProgressOffset = contentLength;
        this.requestContext.IsCompleted = this.IsSuccess || this.Uncompressed;

        using (MemoryStream bufferStream = new MemoryStream(this.requestContext.UseStreaming ? 0 : Math.Min(contentLength, Math.Max(requestContext.StreamFragmentSize, HttpResponse.DefaultBufferSize))))
        {
            byte[] buffer = new byte[Math.Max(requestContext.StreamFragmentSize, HttpResponse.DefaultBufferSize)];
            int readByte = 0;

            while (contentLength > 0)
            {
                readByte = 0;

                this.OnReadBlock();

                do
                {
                    int count = stream.Read(buffer, readByte, Math.Min(contentLength, buffer.Length - readByte));
                    if (count == 0)
                        throw new Exception("The remote server closed the connection unexpectedly!");

                    readByte += count;

                    contentLength -= count;
                    this.requestContext.Attempts += count;
                    this.requestContext.IsCompleted = this.IsSuccess || this.Uncompressed;

                } while (readByte < buffer.Length && contentLength > 0);

                if (this.requestContext.UseStreaming)
                    this.AppendToCache(buffer, 0, readByte);
                else
                    bufferStream.Write(buffer, 0, readByte);
            }

            if (this.requestContext.UseStreaming)
                this.FlushCache();

            if (!this.requestContext.UseStreaming)
                this.RawData = DecodeContent(bufferStream);
        }
    }

    /// <summary>
    /// Returns with the parsed text of the response.
    /// </summary>
    public string GetDecodedText()
    {
        if (this.RawData == null)
            return string.Empty;

        if (!string.IsNullOrEmpty(this.textCache))
            return this.textCache;

        return this.textCache = System.Text.Encoding.UTF8.GetString(this.GetRawData(), 0, this.RawData.Length);
    }

    protected void FlushCache()
    {
        if (this.chunkBuffer != null)
        {
            Array.Resize<byte>(ref this.chunkBuffer, chunkBufferCount);
            QueueChunk(this.chunkBuffer);
            this.chunkBuffer = null;
            this.chunkBufferCount = 0;
        }

        if (this.cacheStream != null)
        {
            this.cacheStream.Dispose();
            this.cacheStream = null;

            CacheConfig.SetBodyLength(requestContext.TargetUri, cacheOffset);
        }
    }

    /// <summary>
    /// True, if the server switched to another protocol.
    /// </summary>
    public bool SwitchingProtocols
    {
        get { return this.switchingProtocols; }
        protected set { this.switchingProtocols = value; }
    }

    protected void QueueChunk(byte[] buffer)
    {
        lock (this.syncLock)
        {
            if (this.pendingChunks == null)
                this.pendingChunks = new List<byte[]>();

            this.pendingChunks.Add(buffer);

            if (this.cacheStream != null)
            {
                this.cacheStream.Write(buffer, 0, buffer.Length);
                this.cacheOffset += buffer.Length;
            }
        }
    }

    /// <summary>
    /// Http status code returned by the server.
    /// </summary>
    public int StatusCode
    {
        get { return this.statusCode; }
        protected set { this.statusCode = value; }
    }
    /// <summary>
    /// If the request is successful, it's true
    /// </summary>
    public bool IsSuccess { get { return this.StatusCode >= 200 && this.StatusCode < 300 || this.StatusCode == 304; } }

    /// <summary>
    /// Sets the major part of the Http version.
    /// </summary>
    protected void SetMajorVersion(int value)
    {
        this.majorVersion = value;
    }

    /// <summary>
    /// Returns with the major part of the Http version.
    /// </summary>
    public int GetMajorVersion()
    {
        return this.majorVersion;
    }

    /// <summary>
    /// True, if the content must not be decoded.
    /// </summary>
    public bool IsUncompressed()
    {
        return this.uncompressed;
    }

    internal void SetUncompressed(bool value)
    {
        this.uncompressed = value;
    }

    protected void SetKeepAlive(bool value)
    {
        this.keepAlive = value;
    }

    /// <summary>
    /// Returns with the content of the response in text format.
    /// </summary>
    public string GetBodyText()
    {
        if (this.GetRawData() == null)
            return string.Empty;

        if (!string.IsNullOrEmpty(this.textCache))
            return this.textCache;

        return this.textCache = System.Text.Encoding.UTF8.GetString(this.GetRawData(), 0, this.RawData.Length);
    }

    #region Privates

    protected void ReadChunked(Stream stream)
    {
        this.PrepareCacheWrite();

        using (MemoryStream bufferStream = new MemoryStream())
        {
            // size of the first chunk
            int chunkLength = this.ReadChunkSize(stream);

            byte[] buffer = new byte[Math.Max(requestContext.StreamFragmentSize, HttpResponse.DefaultBufferSize)];

            int length = 0;

            requestContext.ProgressOffset = chunkLength;
            requestContext.IsCompleted = this.IsSuccess || this.Uncompressed;

            while (chunkLength != 0)
            {
                int readBytes = 0;

                this.OnReadBlock();

                do
                {
                    int count = stream.Read(buffer, 0, Math.Min(chunkLength - readBytes, buffer.Length));
                    if (count == 0)
                        throw new Exception("The remote server closed the connection unexpectedly!");

                    // In streaming mode the data is collected into fragments, otherwise it's stored for decoding
                    if (this.requestContext.UseStreaming)
                        this.AppendToCache(buffer, 0, count);
                    else
                        bufferStream.Write(buffer, 0, count);

                    readBytes += count;
                } while (readBytes < chunkLength);

                // read the tailing CRLF
                HttpResponse.ReadToken(stream, HttpResponse.LineFeed);

                // get the next chunk's size
                length += readBytes;

                chunkLength = this.ReadChunkSize(stream);

                requestContext.ProgressOffset += chunkLength;
                requestContext.Attempts = length;
                requestContext.IsCompleted = this.IsSuccess || this.Uncompressed;
            }
            
            if (this.requestContext.UseStreaming)
                this.FlushCache();

            this.ReadHeaderFields(stream);
        
            if (!this.requestContext.UseStreaming)
                this.RawData = DecodeContent(bufferStream);
        }
    }
    #endregion Privates 

    #region Public Interface

    /// <summary>
    /// Returns with the byte range of the content-range header, or null if there is no such header.
    /// </summary>
    public ByteRange ParseContentRange()
    {
        List<string> values = GetHeaderList("content-range");
        if (values == null)
            return null;

        // It has the following format: Content-Range: bytes 31-60/7865
        // Or, when Content-Length is unknown: Content-Range: bytes 3434-53444/*
        string[] parts = values[0].Split(new char[] { ' ', '-', '/' }, StringSplitOptions.RemoveEmptyEntries);

        if (parts[1] == "*")
            return new ByteRange(int.Parse(parts[2]));
        else
            return new ByteRange(int.Parse(parts[1]), int.Parse(parts[2]), parts[3] != "*" ? int.Parse(parts[3]) : -1);
    }

    /// <summary>
    /// Cookies of the response.
    /// </summary>
    public List<Cookie> Cookies { get { return this.cookies; } internal set { this.cookies = value; } }

    /// <summary>
    /// The data of the response in byte[] format
    /// </summary>
    public byte[] RawData { get { return this.rawData; } internal set { this.rawData = value; } }
    public byte[] Data => RawData;
    public bool IsFromCache => Uncompressed;
    public string DataAsText => Text;
    public string Message => ReasonPhrase;

    /// <summary>
    /// Returns with all values of the given header, or null if it's not found.
    /// </summary>
    public List<string> GetHeaderList(string headerName)
    {
        if (this.Headers == null)
            return null;

        headerName = headerName.ToLower();

        List<string> values;
        if (!this.Headers.TryGetValue(headerName, out values) || values.Count == 0)
            return null;

        return values;
    }

    /// <summary>
    /// The data of the response in byte[] format
    /// </summary>
    public byte[] GetRawData()
    {
        return this.rawData;
    }

    protected void PrepareCacheWrite()
    {
        if (!requestContext.DisableCache && requestContext.UseStreaming && !Uncompressed && CacheConfig.IsCacheable(requestContext.TargetUri, requestContext.Method, this))
            this.cacheStream = CacheConfig.PrepareStreamedCache(requestContext.TargetUri, this);

        cacheOffset = 0;
    }
    #endregion Public Interface
}
