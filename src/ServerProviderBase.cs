/*
 * Sends player requests (join, saving and loading keyed data, time sync, wiping the user, and
 * queries) through a MonoBehaviour that lives on a shared "_server" GameObject. Each public call
 * runs CheckInit, which invokes the subclass's Init so that Init<T> can find or create that object
 * and set Instance. The call then builds an IEnumerator request object through an overridable
 * factory method. Join, SaveData, LoadData and WipeUser park the request in pendingCoroutines
 * while the current-user check fails, and Update starts it once the check passes; TimeSync and the
 * callback form of Query start at once. The synchronous Query waits on its own WWW call and throws
 * on any error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public abstract partial class ServerProviderBase : MonoBehaviour
{
	private static GameObject serverObject;

	protected static GameObject ServerObject
	{
		get
		{
			return ServerProviderBase.serverObject;
		}
	}

	public static ServerProviderBase Instance { get; protected set; }

	/// <summary>
	/// Reuses a "_server" object already in the scene, found by name, or else creates one that is
	/// kept across scene loads. It likewise reuses an existing T component before adding one, so
	/// repeated calls leave a single T on the object and Instance points at it.
	/// </summary>
	protected static T Init<T>() where T : ServerProviderBase
	{
		ServerProviderBase.serverObject = GameObject.Find("_server");
		if (ServerProviderBase.serverObject == null)
		{
			ServerProviderBase.serverObject = new GameObject("_server");
			UnityEngine.Object.DontDestroyOnLoad(ServerProviderBase.serverObject);
		}
		T t = ServerProviderBase.serverObject.GetComponent<T>();
		if (t == null)
		{
			t = ServerProviderBase.serverObject.AddComponent<T>();
		}
		ServerProviderBase.Instance = t;
		return t;
	}

	protected abstract string GetBaseUrl();

	protected abstract void Init();

	/// <summary>
	/// Init is invoked on every request, so it must be safe to repeat. The check afterwards uses
	/// Unity's object truthiness, so a destroyed object fails just as a null field does. Returns
	/// false and logs when Init did not call Init&lt;T&gt;.
	/// </summary>
	protected bool CheckInit()
	{
		this.Init();

		if (!ServerProviderBase.serverObject)
		{
			Logger.Error("ServerCall terminated. you should call Init<T>() from your Init() method! (where T is your inherited class)");
			return false;
		}
		return true;
	}

	private readonly List<IEnumerator> pendingCoroutines = new List<IEnumerator>();

	/// <summary>
	/// Clearing the static field here means the next CheckInit passes only if Init runs
	/// Init&lt;T&gt; again, which recreates the object.
	/// </summary>
	protected void OnDestroy()
	{
		ServerProviderBase.serverObject = null;
	}

	internal void Update()
	{
		// Unity calls this each frame; nothing held is started while the current-user check still
		// fails.
		if (this.pendingCoroutines.Count > 0 && ConfigEntry.IsNotNullFifth(AppSettings.CurrentUser))
		{
			// Held requests start in the order they were held, once there is a current user. The
			// list is then cleared so none starts twice.
			for (int i = 0; i < this.pendingCoroutines.Count; i++)
			{
				base.StartCoroutine(this.pendingCoroutines[i]);
			}
			this.pendingCoroutines.Clear();
		}
	}

	public virtual void Join(Action<bool> onLogin, Action<string> onLoginError)
	{
		if (!CheckInit())
		{
			return;
		}
		IEnumerator ie = this.JoinRequest(onLogin, onLoginError);
		// The request is held rather than dropped: Update later starts this same enumerator, so
		// its callbacks fire only after the user check passes.
		if (!ConfigEntry.IsNotNullFifth(AppSettings.CurrentUser))
		{
			Logger.Warning("ServerProvider.Join(..) hold while SocialWrapper.CurrentUser is null");
			this.pendingCoroutines.Add(ie);
		}
		else
		{
			base.StartCoroutine(ie);
		}
	}

	protected virtual IEnumerator JoinRequest(Action<bool> onLogin, Action<string> onLoginError)
	{
		ServerProviderBase.ControllerStartRequest request = new ServerProviderBase.ControllerStartRequest();
		request.OnError = onLoginError;
		request.OnResult = onLogin;
		request.Owner = this;
		return request;
	}

	public virtual void SaveData(string key, string value, Action onSave, Action<string> onSaveError)
	{
		if (!CheckInit())
		{
			return;
		}
		IEnumerator ie = this.SaveDataRequest(key, value, onSave, onSaveError);
		if (!ConfigEntry.IsNotNullFifth(AppSettings.CurrentUser))
		{
			Logger.Warning("ServerProvider.SaveData(..) hold while SocialWrapper.CurrentUser is null");
			this.pendingCoroutines.Add(ie);
		}
		else
		{
			base.StartCoroutine(ie);
		}
	}

	protected virtual IEnumerator SaveDataRequest(string key, string value, Action onSave, Action<string> onSaveError)
	{
		ServerProviderBase.DataUploadRequest request = new ServerProviderBase.DataUploadRequest();
		request.Key = key;
		request.Value = value;
		request.OnError = onSaveError;
		request.OnSuccess = onSave;
		request.Owner = this;
		return request;
	}

	public virtual void LoadData(string key, Action<string> onLoad, Action<string> onLoadError)
	{
		if (!CheckInit())
		{
			return;
		}
		IEnumerator ie = this.LoadDataRequest(key, onLoad, onLoadError);
		if (!ConfigEntry.IsNotNullFifth(AppSettings.CurrentUser))
		{
			Logger.Warning("ServerProvider.LoadData(..) holden while SocialWrapper.CurrentUser is null");
			this.pendingCoroutines.Add(ie);
		}
		else
		{
			base.StartCoroutine(ie);
		}
	}

	protected virtual IEnumerator LoadDataRequest(string key, Action<string> onLoad, Action<string> onLoadError)
	{
		ServerProviderBase.DownloadEnumerator request = new ServerProviderBase.DownloadEnumerator();
		// The key is passed on through FallbackMessage; the request object decides how it is used.
		request.FallbackMessage = key;
		request.OnError = onLoadError;
		request.OnSuccess = onLoad;
		request.Owner = this;
		return request;
	}

	/// <summary>
	/// Undoes JSON-style escapes in a fixed order. For example, the text a\/b \"c\" becomes a/b
	/// "c", and each literal backslash-r-backslash-n sequence becomes one newline. Null or empty
	/// input yields an empty string.
	/// </summary>
	protected string DeleteAssetBundleString(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return string.Empty;
		}
		return data.Replace("\\/", "/").Replace("\\\"", "\"").Replace("\\r\\n", "\n");
	}

	public virtual void TimeSync(Action<long> onSync, Action<string> onSyncError)
	{
		if (!CheckInit())
		{
			return;
		}
		IEnumerator ie = this.TimeSyncRequest(onSync, onSyncError);
		// Unlike Join, SaveData, LoadData and WipeUser, time sync is started even when the
		// current-user check fails.
		base.StartCoroutine(ie);
	}

	protected virtual IEnumerator TimeSyncRequest(Action<long> onSync, Action<string> onSyncError)
	{
		ServerProviderBase.LongRequestIterator request = new ServerProviderBase.LongRequestIterator();
		request.OnError = onSyncError;
		request.OnSuccess = onSync;
		request.Owner = this;
		return request;
	}

	public virtual void WipeUser(Action onWipe, Action<string> onWipeError)
	{
		if (!CheckInit())
		{
			return;
		}
		IEnumerator ie = this.WipeUserRequest(onWipe, onWipeError);
		if (!ConfigEntry.IsNotNullFifth(AppSettings.CurrentUser))
		{
			Logger.Warning("ServerProvider.WipeUser(..) hold while SocialWrapper.CurrentUser is null");
			this.pendingCoroutines.Add(ie);
		}
		else
		{
			base.StartCoroutine(ie);
		}
	}

	protected virtual IEnumerator WipeUserRequest(Action onWipe, Action<string> onWipeError)
	{
		ServerProviderBase.FormRequestIterator request = new ServerProviderBase.FormRequestIterator();
		request.onError = onWipeError;
		request.onSuccess = onWipe;
		request.owner = this;
		return request;
	}

	public virtual ServerProviderBase.QueryResult Query(ServerProviderBase.DiagnosticReport data)
	{
		// Posts the report's select form to query.php under the subclass's base URL, then loops in
		// place until the download finishes or reports an error.
		WWW www = new WWW(string.Format("{0}/query.php", this.GetBaseUrl()), ServerProviderBase.DiagnosticReport.ToSelectForm(data));
		while (!www.isDone && string.IsNullOrEmpty(www.error))
		{
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			throw new Exception(www.error);
		}
		// Escaped quotes are unescaped before parsing. A reply whose error field is empty or
		// missing yields a QueryResult built from the response array. Otherwise the error text is
		// thrown as an exception, as a transport error is above.
		string data2 = www.text.Replace("\\\"", "\"");
		JSONNode jsonnode = JSON.Parse(data2);
		if (string.IsNullOrEmpty(jsonnode["error"]))
		{
			return new ServerProviderBase.QueryResult(jsonnode["response"].AsArray, data);
		}
		throw new Exception(jsonnode["error"]);
	}

	public virtual void Query(ServerProviderBase.DiagnosticReport data, Action<ServerProviderBase.QueryResult> onReply, Action<string> onError)
	{
		// Starts the query at once, without CheckInit and without the current-user hold.
		base.StartCoroutine(this.QueryRequest(data, onReply, onError));
	}

	protected virtual IEnumerator QueryRequest(ServerProviderBase.DiagnosticReport data, Action<ServerProviderBase.QueryResult> onReply, Action<string> onError)
	{
		ServerProviderBase.QueryRequestIterator request = new ServerProviderBase.QueryRequestIterator();
		request.query = data;
		request.onError = onError;
		request.onSuccess = onReply;
		request.owner = this;
		return request;
	}

	public partial class DiagnosticReport
	{
		/// <summary>
		/// ParameterNames returns the names array itself rather than a copy, so callers can change
		/// its elements.
		/// </summary>
		public string[] ParameterNames
		{
			get
			{
				return this.names;
			}
			private set
			{
				this.names = value;
			}
		}

		private string label;

		private string[] names;

		private ServerProviderBase.ServerConnection[] connections;

		private string[] details;

		private int? limit;
	}
}
