/*
 * Static factory methods that each build one new request, pass timeout into its constructor,
 * attach the onSucceeded, onFailed and onProgress callbacks and the userData object, then start
 * the request on url with the option flag and return it. Methods that take savePath build a
 * ResumableDownloadHandler around that path, and the rest build a plain AsyncWebRequest; both are
 * returned as AsyncWebRequest. The methods differ only in how each callback is attached (direct
 * event subscription or an Add…Handler helper), which user-data setter is used, and whether
 * StartGet, StartGetUncached or StartGetAlt begins the request. The class holds no fields, so no
 * state is shared between calls.
 */
using System;

public class RequestFactory
{
	/// <summary>
	/// Resumable download with success via AddSucceededHandler, failure via AddFailedHandlerThree
	/// and user data via SetUserDataAlt. For example, FetchWithUrlAndData("u", "p", s, f) builds
	/// ResumableDownloadHandler("p", 5f), passes the default null onProgress and userData through,
	/// and ends with StartGet("u", true).
	/// </summary>
	public static AsyncWebRequest FetchWithUrlAndData(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		// timeout goes straight to the constructor; with the default it is 5f, and nothing here
		// checks it for zero or negative values.
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandler(onSucceeded);
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserDataAlt(userData);
		// The start call comes after every handler and the user data are attached, so they are
		// already set when the request begins; every method here keeps this order.
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Plain request started with StartGetUncached; differs from FetchWithSetup only in subscribing
	/// onProgress straight to the Progressed event instead of using AddProgressHandler.
	/// </summary>
	public static AsyncWebRequest FetchWithDataPlain(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandler(onSucceeded);
		request.Failed += onFailed;
		// onProgress defaults to null and is passed to the subscription unchanged; no method here
		// checks any callback for null before registering it.
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Same callback routes and StartGetUncached start as FetchUrlWithFinal, but on a plain
	/// AsyncWebRequest with no save path.
	/// </summary>
	public static AsyncWebRequest FetchWithErrorHandler(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download started with StartGet; failure and progress are subscribed to their
	/// events directly, while success goes through AddSucceededHandler and user data through
	/// SetUserData.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithEventHandler(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandler(onSucceeded);
		request.Failed += onFailed;
		request.Progressed += onProgress;
		request.SetUserData(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Plain request whose failure callback goes through AddFailedHandlerTwo, started with
	/// StartGetAlt; success and progress use AddSucceededHandler and AddProgressHandler.
	/// </summary>
	public static AsyncWebRequest FetchWithPrefixCallbacks(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandler(onSucceeded);
		request.AddFailedHandlerTwo(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Resumable counterpart of FetchWithErrorHandler: identical callback and user-data routes and
	/// the same StartGetUncached start, with savePath handed to the constructor.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithFinal(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download started with StartGetAlt; only progress is attached by direct event
	/// subscription, and user data is set through SetUserDataAlt.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithCancel(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandler(onSucceeded);
		request.AddFailedHandlerThree(onFailed);
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Same helpers and StartGetUncached start as FetchUrlWithSetup, but on a plain AsyncWebRequest
	/// with no save path.
	/// </summary>
	public static AsyncWebRequest FetchOnStart(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download using AddSucceededHandlerAlt and AddFailedHandlerAlt, started with
	/// StartGetAlt; differs from FetchUrlWithProgressSetup in progress (direct event) and user data
	/// (SetUserDataAlt).
	/// </summary>
	public static AsyncWebRequest FetchUrlOnStart(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerAlt(onFailed);
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// All three callbacks are subscribed directly to the events, user data goes through
	/// SetUserData, and StartGet begins the request; FetchWithNotifyAndFlag subscribes the same way
	/// but uses SetUserDataAlt and StartGetAlt.
	/// </summary>
	public static AsyncWebRequest FetchWithCompleteAll(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.Failed += onFailed;
		request.Progressed += onProgress;
		request.SetUserData(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Plain request started with StartGetUncached; onFailed is subscribed to Failed directly, and
	/// the other two callbacks go through AddSucceededHandler and AddProgressHandler.
	/// </summary>
	public static AsyncWebRequest FetchWithSetup(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandler(onSucceeded);
		request.Failed += onFailed;
		request.AddProgressHandler(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Its body matches FetchWithFinalOnly line for line, so a change meant for both has to be made
	/// in each.
	/// </summary>
	public static AsyncWebRequest FetchWithSetupAndFlag(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.Failed += onFailed;
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Success and failure are subscribed directly to the events, progress goes through
	/// AddProgressHandler and user data through SetUserDataAlt, started with StartGet.
	/// </summary>
	public static AsyncWebRequest FetchWithHandlersAndFlag(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.Failed += onFailed;
		request.AddProgressHandler(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Differs from FetchWithSetupAndFlag in registering failure through AddFailedHandler and
	/// setting user data through SetUserDataAlt; both start with StartGet.
	/// </summary>
	public static AsyncWebRequest FetchWithProgress(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandler(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download; replacing its StartGetAlt call with StartGetUncached would make its body
	/// the same as FetchUrlWithRetry.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithProgressSetup(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerAlt(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download started with StartGet; failure is routed through AddFailedHandlerTwo and
	/// success by direct subscription to Succeeded.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithNotify(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandlerTwo(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Differs from FetchWithNotifyFinal only in registering onFailed through AddFailedHandlerAlt
	/// instead of AddFailedHandler.
	/// </summary>
	public static AsyncWebRequest FetchWithNotifyAndSetup(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandlerAlt(onFailed);
		request.Progressed += onProgress;
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Same registration, user-data and start steps as FetchUrlWithNotifyFlag, but it builds a
	/// plain AsyncWebRequest and takes no savePath.
	/// </summary>
	public static AsyncWebRequest FetchWithNotifyAndFlag(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.Failed += onFailed;
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Uses AddSucceededHandlerAlt, AddProgressHandlerAlt and SetUserDataAlt, AddFailedHandlerThree
	/// for failure, and StartGetAlt; FetchWithRetryOnly differs only in using AddSucceededHandler.
	/// </summary>
	public static AsyncWebRequest FetchWithRetry(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Plain request started with StartGet; failure goes through AddFailedHandlerTwo while success
	/// and progress use AddSucceededHandlerAlt and AddProgressHandlerAlt.
	/// </summary>
	public static AsyncWebRequest FetchWithRetryAndCancel(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerTwo(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserData(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download started with StartGetUncached; it shares every callback and user-data
	/// route with FetchUrlWithProgressSetup.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithRetry(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerAlt(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download started with StartGetAlt; failure goes through AddFailedHandlerAlt, and
	/// progress is subscribed to the Progressed event directly.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithNotifyAndFinal(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandler(onSucceeded);
		request.AddFailedHandlerAlt(onFailed);
		request.Progressed += onProgress;
		request.SetUserData(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Plain request; FetchUrlWithDelay uses the same success, failure, progress and start routes,
	/// but sets user data through SetUserDataAlt and writes to savePath.
	/// </summary>
	public static AsyncWebRequest FetchWithRetryDelay(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandler(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserData(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Started with StartGet; differs from FetchWithNotifyFinal in its user-data setter
	/// (SetUserDataAlt) and its start method.
	/// </summary>
	public static AsyncWebRequest FetchWithNotifyAndCancel(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandler(onFailed);
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Plain request: AddSucceededHandler, AddFailedHandlerThree and AddProgressHandlerAlt for the
	/// callbacks, SetUserDataAlt for user data, and StartGetAlt to begin.
	/// </summary>
	public static AsyncWebRequest FetchWithRetryOnly(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandler(onSucceeded);
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download with all three callbacks subscribed directly to their events, user data
	/// set through SetUserDataAlt, and StartGetAlt as the start.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithNotifyFlag(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.Succeeded += onSucceeded;
		request.Failed += onFailed;
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// The class has no fields, so an instance carries no state; all request building happens in
	/// the static methods, which need no instance.
	/// </summary>
	public RequestFactory()
	{
	}

	/// <summary>
	/// Success and progress are direct event subscriptions, failure goes through AddFailedHandler,
	/// and StartGetUncached begins the request.
	/// </summary>
	public static AsyncWebRequest FetchWithNotifyFinal(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandler(onFailed);
		request.Progressed += onProgress;
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Resumable download started with StartGet; FetchWithRetryDelay is the plain-request variant,
	/// which sets user data through SetUserData instead.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithDelay(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandler(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGet(url, option);
		return request;
	}

	/// <summary>
	/// Plain request started with StartGetAlt; success is a direct event subscription, failure goes
	/// through AddFailedHandler and progress through AddProgressHandlerAlt.
	/// </summary>
	public static AsyncWebRequest FetchWithDelayFinal(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandler(onFailed);
		request.AddProgressHandlerAlt(onProgress);
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Differs from FetchWithDelayFinal in registering failure through AddFailedHandlerThree and
	/// progress by direct subscription to Progressed.
	/// </summary>
	public static AsyncWebRequest FetchWithFinalAndNotify(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.Succeeded += onSucceeded;
		request.AddFailedHandlerThree(onFailed);
		request.Progressed += onProgress;
		request.SetUserDataAlt(userData);
		request.StartGetAlt(url, option);
		return request;
	}

	/// <summary>
	/// Resumable counterpart of FetchOnStart: same helpers and StartGetUncached start, with
	/// savePath handed to the ResumableDownloadHandler constructor.
	/// </summary>
	public static AsyncWebRequest FetchUrlWithSetup(string url, string savePath, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		ResumableDownloadHandler request = new ResumableDownloadHandler(savePath, timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.AddFailedHandlerThree(onFailed);
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGetUncached(url, option);
		return request;
	}

	/// <summary>
	/// Identical in body to FetchWithSetupAndFlag, so either gives the same request setup for the
	/// same arguments.
	/// </summary>
	public static AsyncWebRequest FetchWithFinalOnly(string url, Action<AsyncWebRequest> onSucceeded, Action<AsyncWebRequest> onFailed, Action<AsyncWebRequest> onProgress = null, object userData = null, float timeout = 5f, bool option = true)
	{
		AsyncWebRequest request = new AsyncWebRequest(timeout);
		request.AddSucceededHandlerAlt(onSucceeded);
		request.Failed += onFailed;
		request.AddProgressHandler(onProgress);
		request.SetUserData(userData);
		request.StartGet(url, option);
		return request;
	}
}
