/*
 * Downloads an asset bundle over HTTP when a button is pressed, builds it in memory and shows one
 * texture from it in an immediate-mode GUI panel. OnGUI unloads any earlier bundle and then starts
 * the DownloadAssetBundle coroutine. That coroutine polls the request and, on success, hands the
 * created bundle to ProcessAssetBundle, which keeps the bundle and loads the texture from it.
 * OnGUI and the coroutines share _status, which the panel displays, and IsDownloading, which hides
 * the button while a download runs.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A simple example that shows how to load contents from an AssetBundle.
/// </summary>
public sealed class AssetBundleSample : MonoBehaviour
{
	private string _status = "Waiting for user interaction";
	private UnityEngine.AssetBundle _assetBundle;
	private const string URL = "https://besthttp.azurewebsites.net/Content/AssetBundle.html";

	private UnityEngine.Texture2D AssetBundleTexture;
	/// <summary>
	/// Stays true through the whole of DownloadAssetBundle, including each failure branch, so only
	/// one download can be started at a time.
	/// </summary>
	private bool IsDownloading;

	/// <summary>
	/// Unload(true) also destroys assets already loaded from the bundle, including the displayed
	/// texture.
	/// </summary>
	private void OnDestroy()
	{
		if (this._assetBundle != null)
		{
			this._assetBundle.Unload(true);
			this._assetBundle = null;
		}
	}

    private void OnGUI()
    {
        GuiLayoutUtility.DrawBoxedSection(GuiLayoutUtility.PanelRect, true, new System.Action(delegate() {
        GUILayout.Label("Status: " + this._status, new UnityEngine.GUILayoutOption[] {});
        if (this.AssetBundleTexture != null)
        {
            GUILayout.Box(this.AssetBundleTexture, GUILayout.MaxHeight(256f));
        }

        if (!this.IsDownloading)
        {
            if (GUILayout.Button("Start Download", new UnityEngine.GUILayoutOption[0]))
            {
                // Unity cannot keep two copies of the same bundle loaded at once, so the old one
                // is released before the new download starts.
                this.UnloadBundle();
                StartCoroutine(this.DownloadAssetBundle());
            }
        }
}));
    }

    private void UnloadBundle()
    {
        if (this._assetBundle != null)
        {
            this._assetBundle.Unload(true);
            this._assetBundle = null;
        }
    }

    private IEnumerator DownloadAssetBundle()
    {
        IsDownloading = true;
        var req = new HTTPRequest(new System.Uri(URL)).SubmitRequest();
        
        _status = "Download started";

        // States ordered below Finished are the in-progress ones; a dot is appended every 0.1
        // seconds, so one second of waiting adds about ten dots.
        while (req.State < RequestState.Finished)
        {
            yield return new WaitForSeconds(0.1f);
            _status += ".";
        }

        switch (req.State)
        {
            case RequestState.Finished:
                if (req.Response.IsSuccess)
                {
                    _status = string.Format("AssetBundle downloaded! Loaded from local cache: {0}", req.Response.IsFromCache.ToString());
                    // The response bytes are turned into a bundle asynchronously, and yielding the
                    // create request waits until assetBundle can be read.
                    var createRequest = AssetBundle.LoadFromMemoryAsync(req.Response.Data);

                    yield return createRequest;

                    // Yielding the nested coroutine keeps IsDownloading true until the texture
                    // load has completed as well.
                    yield return StartCoroutine(ProcessAssetBundle(createRequest.assetBundle));
                }
                else
                {
                    // The transfer completed, but the response was not a success, so the status
                    // code, message and body text are shown.
                    _status = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                req.Response.StatusCode,
                                                req.Response.Message,
                                                req.Response.DataAsText);
                    Logger.LogWarning(this._status);
                }
                break;

            case RequestState.Error:
                _status = "Request Finished with Error! " + (req.RequestException != null ?
                                                        (req.RequestException.Message + "\n" + req.RequestException.StackTrace) :
                                                        "No Exception");
                Logger.LogError(_status);
                break;

            case RequestState.Aborted:
                _status = "Request Aborted!";
                Logger.LogWarning(this._status);
                break;

            case RequestState.ConnectionTimedOut:
                _status = "Connection Timed Out!";
                Logger.LogError(this._status);
                break;

            case RequestState.TimedOut:
                _status = "Processing the request Timed Out!";
                Logger.LogError(this._status);
                break;
        }
        
        IsDownloading = false;
    }

    private IEnumerator ProcessAssetBundle(UnityEngine.AssetBundle assetbundle)
    {
        // If bundle creation failed, nothing is stored and no texture is loaded.
        if (assetbundle != null)
        {
            _assetBundle = assetbundle;

            AssetBundleRequest request = _assetBundle.LoadAssetAsync("9443182_orig", typeof(Texture2D));

            yield return request;
            // The as-cast gives null when the asset is missing or is not a Texture2D, and OnGUI
            // then draws no box.
            this.AssetBundleTexture = request.asset as Texture2D;
        }
        yield break;
    }
}
