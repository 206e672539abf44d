/*
 * Caches avatar textures by entry name and downloads missing ones, one at a time. GetAvatar either
 * answers from the cache at once or queues the callback under the name. A lazily created,
 * scene-persistent component checks the queue each frame and runs a coroutine that stores the
 * texture, invokes the queued callbacks and dequeues the name.
 */
namespace Selravex.Social {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class Avatars : MonoBehaviour {
		private class PendingRequest {
			public ConfigEntry Request;
			public System.Action<string, Texture> Callback;
		}
		private static Avatars instance;

		private static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		private static readonly Dictionary<string, PendingRequest> pending = new Dictionary<string, PendingRequest>();

		private bool isLoading;

		public static void GetAvatar(ConfigEntry entry, System.Action<string, Texture> callback) {
			EnsureInstance();
			if (textures.ContainsKey(entry.Name)) {
				callback.Invoke(entry.Name, textures[entry.Name]);
			} else if (pending.ContainsKey(entry.Name)) {
				// Combining delegates lets one download answer every caller waiting on this name.
				pending[entry.Name].Callback += callback;
			} else {
				pending.Add(entry.Name, new PendingRequest {
					Request = entry, Callback = callback
				});
			}
		}

		void Update() {
			// isLoading is cleared only when the coroutine ends, so at most one download runs.
			if (!isLoading && pending.Count > 0) {
				StartCoroutine(DownloadNext());
			}
		}

		private IEnumerator DownloadNext() {
			isLoading = true;
			PendingRequest request = null;
			// The request left is whichever entry the dictionary enumerates last, not necessarily
			// the oldest.
			foreach (KeyValuePair<string, PendingRequest> item in pending)
			{request = item.Value;}
			if (request != null) {
				WWW www = new WWW(request.Request.Path);
				yield return www;
				if (string.IsNullOrEmpty(www.error)) {
					if (textures.ContainsKey(request.Request.Name)) {
						textures[request.Request.Name] = www.texture;
					} else {
						textures.Add(request.Request.Name, www.texture);
					}
					request.Callback.Invoke(request.Request.Name, textures[request.Request.Name]);
				}
				// The name is removed even when the download fails, so its callbacks are dropped
				// and a later GetAvatar queues it afresh.
				pending.Remove(request.Request.Name);
			}
			isLoading = false;
		}

		static void EnsureInstance() {
			// Unity's bool conversion also treats a destroyed component as absent, so one is
			// recreated.
			if (instance)
				return;

			instance = new GameObject("_avatar").AddComponent<Avatars>();
			DontDestroyOnLoad(instance.gameObject);
		}
	}
}
