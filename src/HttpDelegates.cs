public delegate void RequestCallback(HTTPRequest originalRequest, HttpResponse response);

public delegate void HTTPStatusHandler(HTTPRequest originalRequest, int downloaded, int downloadLength);

public delegate void RequestListener(HTTPRequest request, long uploaded, long uploadLength);

public delegate bool RedirectDelegate(HTTPRequest originalRequest, HttpResponse response, System.Uri redirectUri);
