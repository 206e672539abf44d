/*
 * Keeps a single hidden, scene-persistent component that prepares the cache folder and loads
 * cookies on Awake, drives HttpManager's connection updates every frame, and shuts connections
 * down when the application quits; CheckInstance finds or creates it on first use.
 */
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Helper class to do house keeping.
    /// </summary>
    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        static HTTPUpdateDelegator Instance = null;
        static bool IsCreated = false;

        void Awake()
        {
            CacheConfig.SetupCacheFolder();
            CookieJar.InitializePaths();
            CookieJar.LoadCookies();
        }

        void Update()
        {
            HttpManager.UpdateConnections();
        }

        void OnApplicationQuit()
        {
            HttpManager.ShutdownConnections();
        }

        public static void CheckInstance()
        {
            try
            {
                if (!IsCreated)
                {
                    Instance = UnityEngine.Object.FindObjectOfType(typeof (HTTPUpdateDelegator)) as HTTPUpdateDelegator;

                    if (Instance == null)
                    {
                        var go = new GameObject("HTTP Update Delegator");
                        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                        // Surviving scene loads keeps Update pumping connections across scene
                        // changes.
                        UnityEngine.Object.DontDestroyOnLoad(go);

                        Instance = go.AddComponent<HTTPUpdateDelegator>();
                    }

                    // Set only after a lookup or creation succeeds, so a failed attempt is retried
                    // on the next call.
                    IsCreated = true;
                }
            }
            catch
            {
                // Any exception is only logged, and IsCreated stays false.
                HttpManager.ActiveLogger.Information("HTTPUpdateDelegator", "Please call the BestHTTP.HTTPManager.Setup() from one of Unity's event(eg. awake, start) before you send any request!");
            }
        }
    }
}
