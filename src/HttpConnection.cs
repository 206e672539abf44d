/*
 * Runs one HTTP request at a time over a reusable TCP connection, on a new background thread.
 * ProcessRequest marks the connection Processing and starts ProcessThread, which tries the cache,
 * then calls Connect (optionally through a proxy CONNECT tunnel, then TLS), sends the request and
 * reads the response. It loops to reconnect after a first send or receive failure, or to resend
 * after a 401 or 407 challenge. Redirects are recorded on the request and reported through the
 * Redirected state rather than followed here. The finally block sets State under
 * HttpManager.syncRoot; HandleCallback then runs the request's callbacks and ResetState returns
 * the connection to Free.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Security;
using SocketEx;

internal sealed class HttpConnection : IDisposable
{
    /// <summary>
    /// Drives the do-while loop in ProcessThread: any value other than None runs another pass. Only
    /// Reconnect closes the socket first, so Authenticate and ProxyAuthenticate resend on the
    /// existing connection unless it was closed during the pass.
    /// </summary>
    private enum ReconnectStep : int
    {
        None = 0,
        Reconnect = 1,
        Authenticate = 2,
        ProxyAuthenticate = 3,
    }

    /// <summary>
    /// Reused across requests; null after Close, and Connect creates a new one on the next pass.
    /// </summary>
    private TcpClient client;
    /// <summary>
    /// Built once per socket by Connect: the raw socket stream, a TLS stream, or a stream over a
    /// proxy tunnel. Close nulls it, so the next Connect rebuilds it, including the tunnel and
    /// handshake.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Time the last request finished, read by IsStale; ResetState sets it to MinValue after a
    /// timeout.
    /// </summary>
    private DateTime lastProcessTime;

    internal string Identifier { get; private set; }

    /// <summary>
    /// IsActive and IsIdle compare this numerically, so states ordered strictly between Initial and
    /// Free count as active.
    /// </summary>
    internal AbortReason State { get; private set; }

    internal HTTPRequest Request { get; private set; }

    /// <summary>
    /// MaxValue while a request is starting, then the time Connect finished setting up the socket.
    /// </summary>
    internal DateTime LastActivity { get; private set; }

    /// <summary>
    /// Set only by SetStateAndFinish, to the time a TimedOut state was applied.
    /// </summary>
    internal DateTime RedirectedAt { get; private set; }

    /// <summary>
    /// Taken from the first request that carries a proxy while none is set, and kept for later
    /// requests on this connection.
    /// </summary>
    internal ConnectionConfig Proxy { get; private set; }

    /// <summary>
    /// Target of the request on the current pass; cleared by Close.
    /// </summary>
    internal Uri CurrentUri { get; private set; }

    internal bool HasProxyConfig
    {
        get
        {
            return this.Proxy != null;
        }
    }

    internal bool IsActive
    {
        get
        {
            return this.State > AbortReason.Initial && this.State < AbortReason.Free;
        }
    }

    internal bool IsIdle
    {
        get
        {
            return this.State == AbortReason.Initial || this.State == AbortReason.Free;
        }
    }

    internal bool IsStale
    {
        get
        {
            // Example: with a ConnectionTimeout of 20 seconds, a Free connection whose last
            // request finished 25 seconds ago is stale, but the same connection while Processing
            // is not.
            return this.IsIdle && DateTime.UtcNow - this.lastProcessTime > HttpManager.ConnectionTimeout;
        }
    }

    internal HttpConnection(string identifier)
    {
        this.Identifier = identifier;
        this.State = AbortReason.Initial;
        // Starting the clock here lets a connection that never processed a request become stale
        // after the timeout.
        this.lastProcessTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Only a Processing state is rejected; any other state, such as WaitForRecycle or Redirected,
    /// is simply overwritten. The call returns at once, and each request gets its own new thread.
    /// </summary>
    internal void ProcessRequest(HTTPRequest request)
    {
        if (this.State == AbortReason.Processing)
        {
            throw new Exception("Connection already processing a request!");
        }
        this.LastActivity = DateTime.MaxValue;
        this.State = AbortReason.Processing;
        this.Request = request;
        new Thread(new ParameterizedThreadStart(this.ProcessThread)).Start();
    }

    /// <summary>
    /// Disposing the stream makes a blocked read or write on the worker thread fail.
    /// ProcessThread's catch block then reads State and maps AbortRequested to Aborted and TimedOut
    /// to TimedOut on the request.
    /// </summary>
    internal void SetStateAndFinish(AbortReason reason)
    {
        this.State = reason;
        if (this.State == AbortReason.TimedOut)
        {
            this.RedirectedAt = DateTime.UtcNow;
        }
        if (this.stream != null)
        {
            this.stream.Dispose();
        }
    }

    /// <summary>
    /// After a timeout, a MinValue lastProcessTime makes IsStale true as soon as the state is Free.
    /// Clearing Request means InvokeProgressCallbacks and HandleCallback need a new ProcessRequest
    /// before they can run again.
    /// </summary>
    internal void ResetState()
    {
        if (this.State == AbortReason.TimedOut)
        {
            this.lastProcessTime = DateTime.MinValue;
        }
        this.State = AbortReason.Free;
        this.Request = null;
    }

    /// <summary>
    /// Each callback fires only when its flag is set, and the flag is cleared afterwards, even if
    /// the callback threw, so the same progress is not reported twice. A throwing download callback
    /// is logged and does not stop the upload callback. Request must be non-null.
    /// </summary>
    internal void InvokeProgressCallbacks()
    {
        if (this.Request.FormMode != null && this.Request.IsCompleted)
        {
            try
            {
                this.Request.FormMode.Invoke(this.Request, this.Request.Attempts, this.Request.ProgressOffset);
            }
            catch (Exception ex)
            {
                HttpManager.ActiveLogger.Exception("HTTPManager", "HandleProgressCallback - OnProgress", ex);
            }
            this.Request.IsCompleted = false;
        }
        if (this.Request.Listener != null && this.Request.HasSentData)
        {
            try
            {
                this.Request.Listener.Invoke(this.Request, this.Request.BytesSent, this.Request.TotalBytes);
            }
            catch (Exception ex2)
            {
                HttpManager.ActiveLogger.Exception("HTTPManager", "HandleProgressCallback - OnUploadProgress", ex2);
            }
            this.Request.HasSentData = false;
        }
    }

    /// <summary>
    /// For an Upgraded connection, the upgrade callback runs only if the response switched
    /// protocols. The state then moves to WaitForProtocolShutdown in either case. Any other state
    /// runs the request's normal completion callback. Exceptions from either path are logged, not
    /// rethrown.
    /// </summary>
    internal void HandleCallback()
    {
        try
        {
            this.InvokeProgressCallbacks();
            if (this.State == AbortReason.Upgraded)
            {
                if (this.Request != null && this.Request.Response != null && this.Request.Response.SwitchingProtocols)
                {
                    this.Request.InvokeUpgradeCallback();
                }
                this.State = AbortReason.WaitForProtocolShutdown;
            }
            else
            {
                this.Request.InvokeCallback();
            }
        }
        catch (Exception ex)
        {
            HttpManager.ActiveLogger.Exception("HTTPManager", "HandleCallback", ex);
        }
    }

    private Uri GetRedirectUri(string location)
    {
        Uri uri = null;
        try
        {
            // "/path" would read as a file URI on some platforms: only an absolute location is taken as it is
            uri = new Uri(location, UriKind.RelativeOrAbsolute);
            if (!uri.IsAbsoluteUri)
                throw new UriFormatException();
        }
        catch (UriFormatException)
        {
            Uri baseUri = this.Request.BaseUri;
            UriBuilder uriBuilder = new UriBuilder(baseUri.Scheme, baseUri.Host, baseUri.Port, location);
            uri = uriBuilder.Uri;
        }
        return uri;
    }

    /// <summary>
    /// retried allows at most one reconnect per call, shared by send and receive failures.
    /// tryToRedirect lets the finally block report Redirected.
    /// </summary>
    private void ProcessThread(object state)
    {
        bool retried = false;
        bool tryToRedirect = false;
        ReconnectStep action = ReconnectStep.None;
        try
        {
            if (!this.HasProxyConfig && this.Request.HasProxy)
            {
                this.Proxy = this.Request.Proxy;
            }
            // On a cache hit the finally block still runs. Because Response is set, a request
            // still in Processing becomes Finished there.
            if (this.TryLoadFromCache())
            {
                return;
            }
            // Drops a pooled socket that is no longer connected, so Connect opens a fresh one
            // instead of writing to a dead socket.
            if (this.client != null && !this.client.IsConnected())
            {
                this.Close();
            }
            do
            {
                if (action == ReconnectStep.Reconnect)
                {
                    this.Close();
                    Thread.Sleep(100);
                }
                this.CurrentUri = this.Request.TargetUri;
                action = ReconnectStep.None;
                // Connect opens the socket only if it is not connected, and builds the stream only
                // if none exists, so later passes on a live connection reuse both.
                this.Connect();
                // An abort requested while connecting ends the pass here; the catch block turns it
                // into the Aborted request state.
                if (this.State == AbortReason.AbortRequested)
                {
                    throw new Exception("AbortRequested");
                }
                // Adds validators for cache revalidation; a resulting 304 is then filled from the
                // cache in ReceiveResponse.
                if (!this.Request.DisableCache)
                {
                    CacheConfig.AddConditionalHeaders(this.Request);
                }
                // Records whether sending succeeded; the response is read only in that case.
                bool flag8 = false;
                try
                {
                    this.Request.SendRequest(this.stream);
                    flag8 = true;
                }
                catch (Exception ex)
                {
                    // Closing before deciding means a Reconnect pass starts from a new socket, and
                    // a final failure leaves no half-used stream behind.
                    this.Close();
                    // A timeout set by SetStateAndFinish shows up here as a send failure;
                    // rethrowing sends it to the catch block, which maps State to TimedOut.
                    if (this.State == AbortReason.TimedOut)
                    {
                        throw new Exception("AbortRequested");
                    }
                    // The first failure schedules one reconnect when retries are allowed; a second
                    // failure, or one with retries disabled, is rethrown to the catch block.
                    if (!retried && !this.Request.DisableRetry)
                    {
                        retried = true;
                        action = ReconnectStep.Reconnect;
                    }
                    else
                    {
                        throw ex;
                    }
                }
                if (flag8)
                {
                    // False means no status line could be read, and Response has been set to null.
                    bool flag11 = this.ReceiveResponse();
                    if (this.State == AbortReason.TimedOut)
                    {
                        throw new Exception("AbortRequested");
                    }
                    // When the read fails after the one retry is used up, action stays None. The
                    // loop ends with Response null, which the finally block turns into an Error
                    // state.
                    if (!flag11 && !retried && !this.Request.DisableRetry)
                    {
                        retried = true;
                        action = ReconnectStep.Reconnect;
                    }
                    if (this.Request.Response != null)
                    {
                        switch (this.Request.Response.StatusCode)
                        {
                            // Resends only if the request has authentication set, the registry
                            // handler covers the target, and the request has no Authorization
                            // header or the handler reports IsStale. Once an Authorization header
                            // is present, a repeated non-stale 401 ends the loop with the 401 as
                            // the response.
                            case 401:
                                {
                                    string firstHeaderValue = AuthenticationHandlerRegistry.SelectChallenge(this.Request.Response.GetHeaderList("www-authenticate"));
                                    if (!string.IsNullOrEmpty(firstHeaderValue))
                                    {
                                        AuthenticationHandler handler = AuthenticationHandlerRegistry.GetOrAdd(this.Request.TargetUri);
                                        handler.ParseChallenge(firstHeaderValue);
                                        if (this.Request.Authentication != null && handler.Covers(this.Request.TargetUri))
                                        {
                                            if (!this.Request.HasHeader("Authorization") || handler.IsStale)
                                            {
                                                action = ReconnectStep.Authenticate;
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Same logic as 401, for the proxy's challenge; it applies only when
                            // the request has a proxy, and keys the handler on the proxy address.
                            case 407:
                                {
                                    bool hasProxy = this.Request.HasProxy;
                                    if (hasProxy)
                                    {
                                        string firstHeaderValue2 = AuthenticationHandlerRegistry.SelectChallenge(this.Request.Response.GetHeaderList("proxy-authenticate"));
                                        if (!string.IsNullOrEmpty(firstHeaderValue2))
                                        {
                                            AuthenticationHandler handler2 = AuthenticationHandlerRegistry.GetOrAdd(this.Request.Proxy.Address);
                                            handler2.ParseChallenge(firstHeaderValue2);
                                            if (this.Request.Proxy.Handler != null && handler2.Covers(this.Request.Proxy.Address))
                                            {
                                                if (!this.Request.HasHeader("Proxy-Authorization") || handler2.IsStale)
                                                {
                                                    action = ReconnectStep.ProxyAuthenticate;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            // 303 is not in this list, so it is returned like any other status.
                            // Once RedirectCount reaches MaxRedirects, the 3xx response is kept as
                            // the final one.
                            case 301:
                            case 302:
                            case 307:
                            case 308:
                                {
                                    bool flag21 = this.Request.RedirectCount >= this.Request.MaxRedirects;
                                    if (!flag21)
                                    {
                                        this.Request.RedirectCount++;
                                        string value = this.Request.Response.GetFirstHeader("location");
                                        if (!string.IsNullOrEmpty(value))
                                        {
                                            Uri uri = this.GetRedirectUri(value);
                                            // If the before-redirect callback returns false, the
                                            // 3xx response stays as the request's result.
                                            if (!this.Request.InvokeBeforeRedirect(uri))
                                            {
                                                HttpManager.ActiveLogger.Information("HTTPConnection", "OnBeforeRedirection returned False");
                                            }
                                            else
                                            {
                                                // Host is removed so it can be rebuilt for the new
                                                // target. The old target becomes the Referer, and
                                                // clearing Response makes the finally block report
                                                // Redirected instead of finishing the request. The
                                                // loop does not follow the redirect itself.
                                                this.Request.RemoveHeaderKey("Host");
                                                this.Request.SetHeader("Referer", this.Request.TargetUri.ToString());
                                                this.Request.RedirectUri = uri;
                                                this.Request.Response = null;
                                                tryToRedirect = (this.Request.IsRedirected = true);
                                            }
                                        }
                                        else
                                        {
                                            // A redirect status without a location header is
                                            // treated as an error and ends in the catch block with
                                            // the Error request state.
                                            throw new MissingFieldException(string.Format("Got redirect status({0}) without 'location' header!", this.Request.Response.StatusCode.ToString()));
                                        }
                                    }
                                    break;
                                }
                        }
                        bool useCookieJar = this.Request.UseCookieJar;
                        if (useCookieJar)
                        {
                            CookieJar.StoreResponseCookies(this.Request.Response);
                        }
                        // TryStoreInCache does its own null and cacheability checks.
                        this.TryStoreInCache();
                        // A redirect has nulled Response, so redirects always close here.
                        // Otherwise the socket is closed only for a non-failed response carrying
                        // "connection: close", and kept for reuse in all other cases.
                        if (this.Request.Response == null || (!this.Request.Response.Failed && this.Request.Response.HasHeaderValue("connection", "close")))
                        {
                            this.Close();
                        }
                    }
                }
            }
            while (action != ReconnectStep.None);
        }
        catch (TimeoutException ex2)
        {
            // A TimeoutException marks the request ConnectionTimedOut; the finally block then
            // forces the Closed state.
            this.Request.Response = null;
            this.Request.RequestException = ex2;
            this.Request.State = RequestState.ConnectionTimedOut;
            this.Close();
        }
        catch (Exception ex3)
        {
            // Any other exception: a streamed response may have left a partial cache entry, which
            // is deleted. State then decides whether the request counts as Aborted, TimedOut or
            // Error.
            if (this.Request != null)
            {
                bool useStreaming = this.Request.UseStreaming;
                if (useStreaming)
                {
                    CacheConfig.DeleteEntry(this.Request.TargetUri, true);
                }
                this.Request.Response = null;
                switch (this.State)
                {
                    case AbortReason.AbortRequested:
                        this.Request.State = RequestState.Aborted;
                        break;
                    case AbortReason.TimedOut:
                        this.Request.State = RequestState.TimedOut;
                        break;
                    default:
                        this.Request.RequestException = ex3;
                        this.Request.State = RequestState.Error;
                        break;
                }
            }
            this.Close();
        }
        finally
        {
            // Runs on every exit, including the early return after a cache hit.
            if (this.Request != null)
            {
                // The connection's State and the request's state change together under the
                // manager's lock.
                lock (HttpManager.syncRoot)
                {
                    if (this.Request != null && this.Request.Response != null && this.Request.Response.SwitchingProtocols)
                    {
                        this.State = AbortReason.Upgraded;
                    }
                    else
                    {
                        // Example: a finished response on an open socket gives WaitForRecycle, a
                        // failure that closed the socket gives Closed, and a redirect gives
                        // Redirected whether or not the socket closed.
                        this.State = tryToRedirect ? AbortReason.Redirected : ((this.client == null) ? AbortReason.Closed : AbortReason.WaitForRecycle);
                    }
                    // Only requests still in Processing are settled here; states set in the catch
                    // blocks are kept. A Redirected request is left in Processing.
                    if (this.Request.State == RequestState.Processing)
                    {
                        if (this.State == AbortReason.Closed || this.State == AbortReason.WaitForRecycle)
                        {
                            bool hasResponse = this.Request.Response != null;
                            if (hasResponse)
                            {
                                this.Request.State = RequestState.Finished;
                            }
                            else
                            {
                                this.Request.State = RequestState.Error;
                            }
                        }
                    }
                    if (this.Request.State == RequestState.ConnectionTimedOut)
                    {
                        this.State = AbortReason.Closed;
                    }
                    // Restarts the idle clock that IsStale measures.
                    this.lastProcessTime = DateTime.UtcNow;
                }
                // The cache library and cookies are saved after the lock is released.
                CacheConfig.SaveLibrary();
                CookieJar.SaveCookies();
            }
        }
    }

    private void Connect()
    {
        // Through a proxy, the socket goes to the proxy's address, while TLS and the CONNECT line
        // still use the target's host.
        Uri uri = this.Request.HasProxy ? this.Request.Proxy.Address : this.Request.TargetUri;
        if (this.client == null)
        {
            this.client = new TcpClient();
        }
        if (!this.client.Connected)
        {
            // The request's connect timeout is applied before connecting.
            this.client.ConnectTimeout = this.Request.ConnectTimeout;
            this.client.Connect(uri.Host, uri.Port);
            if ((int)HttpManager.ActiveLogger.Level <= 1)
            {
                HttpManager.ActiveLogger.Information("HTTPConnection", "Connected to " + uri.Host + ":" + uri.Port.ToString());
            }
        }
        else
        {
            if ((int)HttpManager.ActiveLogger.Level <= 1)
            {
                HttpManager.ActiveLogger.Information("HTTPConnection", "Already connected to " + uri.Host + ":" + uri.Port.ToString());
            }
        }
        lock (HttpManager.syncRoot)
        {
            // Updated under the same lock that guards the state changes in ProcessThread.
            this.LastActivity = DateTime.UtcNow;
        }
        if (this.stream == null)
        {
            bool flag7 = ResponseFactory.IsSecureScheme(this.Request.TargetUri);
            if (this.HasProxyConfig)
            {
                // A tunnel is opened when the proxy is not KeepAlive, or when the target is secure
                // and AllowRedirect is set. Otherwise a proxied request is sent directly to the
                // proxy over the stream built below.
                if (!this.Proxy.KeepAlive || (flag7 && this.Proxy.AllowRedirect))
                {
                    this.stream = this.client.GetStream();
                    BinaryWriter bw = new BinaryWriter(this.stream);
                    bool okToSendFlag2;
                    // Repeats the CONNECT exchange while a 407 calls for another attempt with
                    // credentials.
                    do
                    {
                        okToSendFlag2 = false;
                        // Each header ends with CRLF, and the bare CRLF written after the headers
                        // ends the block.
                        TextExtensions.WriteAsciiString(bw, string.Format("CONNECT {0}:{1} HTTP/1.1", this.Request.TargetUri.Host, this.Request.TargetUri.Port));
                        bw.Write(HTTPRequest.CrLf);
                        TextExtensions.WriteAsciiString(bw, "Proxy-Connection: Keep-Alive");
                        bw.Write(HTTPRequest.CrLf);
                        TextExtensions.WriteAsciiString(bw, "Connection: Keep-Alive");
                        bw.Write(HTTPRequest.CrLf);
                        TextExtensions.WriteAsciiString(bw, string.Format("Host: {0}:{1}", this.Request.TargetUri.Host, this.Request.TargetUri.Port));
                        bw.Write(HTTPRequest.CrLf);
                        if (this.HasProxyConfig && this.Proxy.Handler != null)
                        {
                            switch (this.Proxy.Handler.Kind)
                            {
                                case AuthenticationType.Basic:
                                    {
                                        // Example: Title "u" and Detail "p" join as "u:p", whose
                                        // UTF-8 bytes encode to "Basic dTpw".
                                        string value = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(this.Proxy.Handler.Title + ":" + this.Proxy.Handler.Detail));
                                        bw.Write(TextExtensions.StringToAsciiBytes(string.Format("Proxy-Authorization: {0}", value)));
                                        bw.Write(HTTPRequest.CrLf);
                                        break;
                                    }
                                case AuthenticationType.Unknown:
                                case AuthenticationType.Digest:
                                    {
                                        // On the first attempt no handler may be registered yet,
                                        // so no header is sent. The resulting 407 registers one
                                        // through GetOrAdd for the next pass.
                                        AuthenticationHandler handler = AuthenticationHandlerRegistry.Find(this.Proxy.Address);
                                        if (handler != null)
                                        {
                                            string value2 = handler.GetAuthorizationHeader(this.Request, this.Proxy.Handler);
                                            if (!string.IsNullOrEmpty(value2))
                                            {
                                                bw.Write(TextExtensions.StringToAsciiBytes(string.Format("Proxy-Authorization: {0}", value2)));
                                                bw.Write(HTTPRequest.CrLf);
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                        bw.Write(HTTPRequest.CrLf);
                        bw.Flush();
                        // The proxy's reply is read from the same socket stream, before any TLS is
                        // layered on it.
                        this.Request.FinalResponse = new CompressedStream(this.Request, this.stream, false, false);
                        if (!this.Request.FinalResponse.ReadStatusLine(-1, true))
                        {
                            throw new Exception("Connection to the Proxy Server failed!");
                        }
                        if ((int)HttpManager.ActiveLogger.Level <= 1)
                        {
                            HttpManager.ActiveLogger.Information("HTTPConnection", string.Concat(new object[]
                            {
                                "Proxy returned - status code: ",
                                this.Request.FinalResponse.StatusCode,
                                " message: ",
                                this.Request.FinalResponse.ReasonPhrase
                            }));
                        }
                        int statusCode = this.Request.FinalResponse.StatusCode;
                        // A 407 repeats the CONNECT only under the same conditions as in
                        // ProcessThread. A 407 that is not repeated ends the loop without an
                        // exception.
                        if (statusCode == 407)
                        {
                            string firstHeaderValue = AuthenticationHandlerRegistry.SelectChallenge(this.Request.FinalResponse.GetHeaderList("proxy-authenticate"));
                            if (!string.IsNullOrEmpty(firstHeaderValue))
                            {
                                AuthenticationHandler handler2 = AuthenticationHandlerRegistry.GetOrAdd(this.Proxy.Address);
                                handler2.ParseChallenge(firstHeaderValue);
                                if (this.Proxy.Handler != null && handler2.Covers(this.Proxy.Address))
                                {
                                    if (!this.Request.HasHeader("Proxy-Authorization") || handler2.IsStale)
                                    {
                                        okToSendFlag2 = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other unsuccessful status aborts the connect, and the exception
                            // message carries the status, reason phrase and body.
                            if (!this.Request.FinalResponse.IsSuccess)
                            {
                                throw new Exception(string.Format("Proxy returned Status Code: \"{0}\", Message: \"{1}\" and Response: {2}", this.Request.FinalResponse.StatusCode, this.Request.FinalResponse.ReasonPhrase, this.Request.FinalResponse.Text));
                            }
                        }
                    }
                    while (okToSendFlag2);
                }
            }
            if (flag7)
            {
                // Both TLS paths wrap the socket stream, so after a CONNECT the handshake runs
                // through the tunnel with the target host. The BouncyCastle path is taken only
                // when UseCookies and a certificate verifier are both set, and it passes the
                // target host in a one-item list.
                if (this.Request.UseCookies && this.Request.CertificateVerifier != null)
                {
                    TlsClientProtocol tls = new TlsClientProtocol(this.client.GetStream(), new SecureRandom());
                    IList<string> hosts = new List<string>(1)
                    {
                        this.Request.TargetUri.Host
                    };
                    tls.Connect(new LegacyTlsClient(this.Request.TargetUri, this.Request.CertificateVerifier, (IClientCredentialsProvider)null, hosts));
                    this.stream = tls.Stream;
                }
                else
                {
                    // Certificate checks go to the request's ValidateCertificateDefault, and the
                    // handshake uses the target host name.
                    SslStream tmpStream = new SslStream(this.client.GetStream(), false, new RemoteCertificateValidationCallback((sender, cert, chain, errors) => this.Request.ValidateCertificateDefault(cert, chain)));
                    if (!tmpStream.IsAuthenticated)
                    {
                        tmpStream.AuthenticateAsClient(this.Request.TargetUri.Host);
                    }
                    this.stream = tmpStream;
                }
            }
            else
            {
                // Plain HTTP uses the socket stream as is; with a proxy and no tunnel, this stream
                // talks to the proxy.
                this.stream = this.client.GetStream();
            }
        }
    }

    /// <summary>
    /// Returns true only when caching is enabled, the entry is fresh, and a response could be read
    /// from it. If reading throws, the entry is deleted and the request falls back to the network.
    /// </summary>
    private bool TryLoadFromCache()
    {
        bool flag = this.Request.DisableCache || !CacheConfig.CacheSupported;
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            try
            {
                if (CacheConfig.IsFresh(this.Request))
                {
                    this.Request.Response = CacheConfig.ReadResponse(this.Request);
                    if (this.Request.Response != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                CacheConfig.DeleteEntry(this.Request.TargetUri, true);
            }
            result = false;
        }
        return result;
    }

    private void TryStoreInCache()
    {
        // Streamed responses are never stored, and IsCacheable decides for the given URI, method
        // and response.
        if (!this.Request.UseStreaming && !this.Request.DisableCache && this.Request.Response != null && CacheConfig.CacheSupported && CacheConfig.IsCacheable(this.Request.TargetUri, this.Request.Method, this.Request.Response))
        {
            CacheConfig.Store(this.Request.TargetUri, this.Request.Method, this.Request.Response);
        }
    }

    /// <summary>
    /// Uses the request's ProtocolVersion, or one derived from the target URI when it is left at
    /// its default. Returns false with Response null when no status line arrives.
    /// </summary>
    private bool ReceiveResponse()
    {
        CacheEntry protocol = (this.Request.ProtocolVersion == default(CacheEntry)) ? ResponseFactory.GetProtocolKind(this.Request.TargetUri) : this.Request.ProtocolVersion;
        this.Request.Response = ResponseFactory.CreateResponse(protocol, this.Request, this.stream, this.Request.UseStreaming, false);
        bool flag = !this.Request.Response.ReadStatusLine(-1, true);
        bool result;
        if (flag)
        {
            this.Request.Response = null;
            result = false;
        }
        else
        {
            // On 304 the body comes from the cached entry. Example: with a 512-byte cached body
            // and no content-length on the 304, the header "512" is added, and 512 bytes are read
            // from the cache stream with Uncompressed set.
            if (this.Request.Response.StatusCode == 304)
            {
                int contentLength;
                using (Stream cacheStream = CacheConfig.OpenBody(this.Request.TargetUri, out contentLength))
                {
                    if (!this.Request.Response.HasHeader("content-length"))
                    {
                        this.Request.Response.Headers.Add("content-length", new List<string>(1)
                        {
                            contentLength.ToString()
                        });
                    }
                    this.Request.Response.Uncompressed = true;
                    this.Request.Response.ReadContentLength(cacheStream, contentLength);
                }
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// CurrentUri is cleared even without a client. Errors from closing the socket are ignored, and
    /// the finally block always nulls the stream and client, so the next Connect starts over.
    /// </summary>
    private void Close()
    {
        this.CurrentUri = null;
        if (this.client != null)
        {
            try
            {
                this.client.Close();
            }
            catch
            {
            }
            finally
            {
                this.stream = null;
                this.client = null;
            }
        }
    }

    /// <summary>
    /// Shutdown, Abort and Dispose all just close the socket, leaving State unchanged;
    /// SetStateAndFinish is what records an abort or timeout.
    /// </summary>
    public void Shutdown()
    {
        this.Close();
    }

    public void Abort()
    {
        this.Close();
    }

    public void Dispose()
    {
        this.Close();
    }
}
