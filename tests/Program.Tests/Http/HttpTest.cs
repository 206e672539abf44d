using System;
using System.Reflection;
using Servers;
using UnityEngine;
using Xunit;

namespace Program.Tests.Http
{
	/// <summary>
	/// Base of the HTTP tests: fresh stand-in servers, and the HTTP library's static state set back to a first start
	/// (the engine is reset between tests, the library's statics are not), so HTTPUpdateDelegator is made again and
	/// pumps the requests from the host loop.
	/// </summary>
	public abstract class HttpTest : EngineTest
	{
		protected readonly TestServers Servers;

		protected HttpTest()
		{
			ResetLibrary();
			Servers = TestServers.Start();
		}

		public override void Dispose()
		{
			Servers.Dispose();
			ResetLibrary();
			base.Dispose();
		}

		internal static void ResetCookieJar()
		{
			SetStatic(typeof(CookieJar), "loaded", false);
			SetStatic(typeof(CookieJar), "cookieFolder", null);
			SetStatic(typeof(CookieJar), "libraryPath", null);
			SetStatic(typeof(CookieJar), "Cookies", new System.Collections.Generic.List<Cookie>());
		}

		internal static void ResetLibrary()
		{
			HttpManager.ShutdownConnections();
			foreach (string list in new[] { "ActiveConnections", "FreeConnections", "RecycledConnections", "RequestQueue" })
				((System.Collections.IList)typeof(HttpManager).GetField(list, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			HttpManager.ProxySettings = null;
			HttpManager.CertificateVerifier = null;
			HttpManager.DebugEnabled = false;
			SetStatic(typeof(BestHTTP.HTTPUpdateDelegator), "IsCreated", false);
			SetStatic(typeof(CacheConfig), "setupDone", false);
			SetStatic(typeof(CacheConfig), "library", null);
			SetStatic(typeof(CacheConfig), "<CacheFolder>k__BackingField", null);
			ResetCookieJar();
		}

		protected Uri Url(string path) => new Uri(Servers.Http, path);

		/// <summary>Sends the request and runs frames until its callback ran on the main loop.</summary>
		protected HTTPRequest Run(HTTPRequest request, float timeout = 20)
		{
			bool done = false;
			RequestCallback callback = request.Callback;
			request.Callback = (req, resp) => { callback?.Invoke(req, resp); done = true; };
			request.SubmitRequest();
			Assert.True(EngineHost.RunUntil(() => done, timeout), "the request's callback did not run");
			return request;
		}

		protected HttpResponse Get(string path) => Run(new HTTPRequest(Url(path))).Response;
	}
}
