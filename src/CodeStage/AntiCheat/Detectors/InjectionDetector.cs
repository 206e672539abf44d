/*
 * Watches the managed assemblies in the current app domain and reports detection when one does not
 * match a name-and-hash record read from a binary resource. One component sits on a shared root
 * GameObject and is reached through the static Instance property. The start, resume and arm paths
 * each load the records on first use and scan every assembly already loaded. Only if that scan is
 * clean do they subscribe a handler to AppDomain.AssemblyLoad, so later loads are checked too. The
 * stop, pause, disarm and destroy paths remove those handlers again, and each scene load may
 * detach the instance unless keepAlive is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>
    /// Detects managed assemblies loaded into the app domain which are not listed in the fingerprints resource.
    /// </summary>
    [AddComponentMenu("Code Stage/Anti-Cheat Toolkit/Injection Detector")]
    public class InjectionDetector : ActDetectorBase
    {
        internal const string DetectorName = "Injection Detector";
        internal const string LogPrefix = "[ACTk] Injection Detector: ";

        /// <summary>
        /// Incremented in Awake and decremented in OnDestroy; OnNewSceneLoaded reads it to decide
        /// which instance a scene load may detach.
        /// </summary>
        private static int instancesCount;

        /// <summary>
        /// Set when the resource is missing or a record has no hash; once set, the start paths
        /// report detection at once instead of scanning.
        /// </summary>
        private bool banned;
        /// <summary>
        /// Null until ReadMetaData assigns it; the start paths use that null to know the records
        /// still have to be read.
        /// </summary>
        private InjectionDetector.AssemblyRecord[] knownAssemblies;
        /// <summary>
        /// Lookup of two-digit lowercase hex strings indexed by byte value, built at the end of
        /// ReadMetaData and used by the key-to-string helpers.
        /// </summary>
        private string[] hex;

        /// <summary>
        /// Allows to access Instance of Cheating Detector directly.
        /// </summary>
        public static InjectionDetector Instance { get; private set; }

        /// <summary>
        /// Returns the existing Instance, otherwise creates the shared root object if needed and
        /// adds a new component; AddComponent runs Awake before the assignment below.
        /// </summary>
        private static InjectionDetector GetOrCreateInstance
        {
            get
            {
                if (Instance != null)
                    return Instance;

                if (ActDetectorBase.root == null)
                    ActDetectorBase.root = new GameObject(DefaultRootName);
                Instance = ActDetectorBase.root.AddComponent<InjectionDetector>();
                return Instance;
            }
        }

        /// <summary>
        /// Unity components are created through AddComponent, so the constructor is kept private.
        /// </summary>
        private InjectionDetector()
        {
        }

        /// <summary>
        /// Asks the base Init whether this component becomes the Instance given the current one,
        /// then subscribes to scene loads; OnDestroy removes that subscription.
        /// </summary>
        private void Awake()
        {
            instancesCount++;
            if (Init(Instance, DetectorName))
                Instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        /// <summary>
        /// Unlike the callback overload, this never creates an instance, and with no callback it
        /// only runs when a Detection Event listener is configured in the inspector.
        /// </summary>
        public static void StartDetection()
        {
            if (Instance != null)
                Instance.StartDetectionInternal(null);
            else
                Debug.LogError(LogPrefix + "can't be started since it doesn't exists in scene or not yet initialized!");
        }

        public static void StartDetection(UnityAction callback)
        {
            GetOrCreateInstance.StartDetectionInternal(callback);
        }

        public static void ResumeDetection()
        {
            if (Instance != null)
                GetInstance().ResumeDetectionInternal(null);
            else
                Debug.LogError("error");
        }

        public static void ArmDetectionWithCallback(UnityAction callback)
        {
            GetOrCreateInstance.ArmDetectionInternal(callback);
        }

        /// <summary>
        /// Order matters: guards first, then callback and flags, then the records, then the initial
        /// scan, and only then the load subscription.
        /// </summary>
        private void StartDetectionInternal(UnityAction callback)
        {
            if (running)
            {
                Debug.LogWarning(LogPrefix + "already running!", this);
                return;
            }

            if (!enabled)
            {
                Debug.LogWarning(LogPrefix + "disabled but StartDetection still called from somewhere (see stack trace for this message)!", this);
                return;
            }

            if (callback != null && detectionEventHasListener)
            {
                Debug.LogWarning(LogPrefix + "has properly configured Detection Event in the inspector, but still get started with Action callback. Both Action and Detection Event will be called on detection. Are you sure you wish to do this?", this);
            }

            // With neither a callback nor an inspector listener there is nowhere to report, so the
            // component disables itself and returns.
            if (callback == null && !detectionEventHasListener)
            {
                Debug.LogWarning(LogPrefix + "was started without any callbacks. Please configure Detection Event in the inspector, or pass the callback Action to the StartDetection method.", this);
                enabled = false;
                return;
            }

            // Replaces any earlier callback, including with null when only the inspector listener
            // is used.
            OnDetected = callback;

            started = true;
            running = true;

            if (knownAssemblies == null)
            {
                ReadMetaData();
            }

            // need initial detection cycle to see if anything has been injected before this module run
            if (banned)
            {
                OnCheatingDetected();
                return;
            }

            // On detection no AssemblyLoad handler is added; on a clean scan CheckAssembly watches
            // each later load with the same IsAssemblyOk test.
            if (FindBadAssemblies())
            {
                OnCheatingDetected();
            }
            else
            {
                AppDomain.CurrentDomain.AssemblyLoad += CheckAssembly;
            }
        }

        /// <summary>
        /// Follows the same guards and order as StartDetectionInternal, but scans with
        /// FindUnknownAssemblies and watches later loads through CheckListedAssembly, which uses
        /// the five-byte GetHashV1 variant.
        /// </summary>
        private void ResumeDetectionInternal(UnityAction callback)
        {
            if (running)
            {
                Debug.LogWarning(" ms", this);
                return;
            }

            if (!enabled)
            {
                Debug.LogWarning("True", this);
                return;
            }

            if (callback != null && detectionEventHasListener)
            {
                Debug.LogWarning("up", this);
            }

            if (callback == null && !detectionEventHasListener)
            {
                Debug.LogWarning("sin", this);
                enabled = true;
                return;
            }

            OnDetected = callback;

            started = true;
            running = true;

            if (knownAssemblies == null)
            {
                ReadMetaData();
            }

            if (banned)
            {
                OnCheatingDetected();
                return;
            }

            if (FindUnknownAssemblies())
            {
                OnCheatingDetected();
            }
            else
            {
                AppDomain.CurrentDomain.AssemblyLoad += CheckListedAssembly;
            }
        }

        /// <summary>
        /// Runs the same sequence as ResumeDetectionInternal, with the same scan and the same
        /// CheckListedAssembly subscription.
        /// </summary>
        private void ArmDetectionInternal(UnityAction callback)
        {
            if (running)
            {
                Debug.LogWarning("null", this);
                return;
            }

            if (!enabled)
            {
                Debug.LogWarning("/", this);
                return;
            }

            if (callback != null && detectionEventHasListener)
            {
                Debug.LogWarning("SALT", this);
            }

            if (callback == null && !detectionEventHasListener)
            {
                Debug.LogWarning(" Count = ", this);
                enabled = false;
                return;
            }

            OnDetected = callback;

            started = true;
            running = true;

            if (knownAssemblies == null)
            {
                ReadMetaData();
            }

            if (banned)
            {
                OnCheatingDetected();
                return;
            }

            if (FindUnknownAssemblies())
            {
                OnCheatingDetected();
            }
            else
            {
                AppDomain.CurrentDomain.AssemblyLoad += CheckListedAssembly;
            }
        }

        /// <summary>
        /// The base-class hooks pass a null callback, so they only start watching when an inspector
        /// listener exists.
        /// </summary>
        protected override void BeginDetectionDefault()
        {
            StartDetectionInternal(null);
        }

        protected override void ResumeDetectionOnEnable()
        {
            ResumeDetectionInternal(null);
        }

        protected override void ArmDetectionDefault()
        {
            ArmDetectionInternal(null);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            OnNewSceneLoaded();
        }

        /// <summary>
        /// With two or more live instances only a non-keepAlive one that is not the current
        /// Instance is detached; with a single instance it is detached unless keepAlive is set.
        /// </summary>
        private void OnNewSceneLoaded()
        {
            if (instancesCount >= 2)
            {
                if (!keepAlive && InjectionDetector.Instance != this)
                    DetachInstance();
            }
            else
            {
                if (!keepAlive)
                    DetachInstance();
            }
        }

        /// <summary>
        /// Stops Detector. You may start it later with StartDetection.
        /// </summary>
        public static void StopDetection()
        {
            if (Instance != null)
                Instance.StopWatchingAndClear();
        }

        public static void Dispose()
        {
            if (Instance != null)
                Instance.DetachInstance();
        }

        public static void ReleaseInstance()
        {
            if (FindInstance() != null)
                FindInstance().DetachInstance();
        }

        /// <summary>
        /// Removes both handler kinds and clears the callback and flags, so a later StartDetection
        /// passes the running guard again; removing a delegate that was never added has no effect
        /// on a C# event.
        /// </summary>
        protected override void StopWatchingAndClear()
        {
            if (!started)
                return;

            AppDomain.CurrentDomain.AssemblyLoad -= CheckAssembly;
            AppDomain.CurrentDomain.AssemblyLoad -= CheckListedAssembly;
            OnDetected = null;
            started = false;
            running = false;
        }

        /// <summary>
        /// Unsubscribes only CheckAssembly and drops the callback while leaving started and running
        /// set, so the running guard still turns away a new start.
        /// </summary>
        protected override void StopWatchingKeepingFlag()
        {
            if (!started)
                return;

            AppDomain.CurrentDomain.AssemblyLoad -= CheckAssembly;
            OnDetected = null;
            started = true;
            running = true;
        }

        protected override void StopWatchingAndPause()
        {
            if (!started)
                return;

            AppDomain.CurrentDomain.AssemblyLoad -= CheckAssembly;
            OnDetected = null;
            started = true;
            running = true;
        }

        /// <summary>
        /// Each resume variant returns early when there is nowhere to report and subscribes a
        /// different handler; CheckLoadedAssembly and CheckAssembly apply the same test.
        /// </summary>
        protected override void ResumeAssemblyWatch()
        {
            if (OnDetected == null && !detectionEventHasListener)
                return;

            running = true;
            AppDomain.CurrentDomain.AssemblyLoad += CheckLoadedAssembly;
        }

        protected override void ResumeAssemblyWatchVerified()
        {
            if (OnDetected == null && !detectionEventHasListener)
                return;

            running = true;
            AppDomain.CurrentDomain.AssemblyLoad += CheckAssembly;
        }

        protected override void ResumeAssemblyWatchListed()
        {
            if (OnDetected == null && !detectionEventHasListener)
                return;

            running = false;
            AppDomain.CurrentDomain.AssemblyLoad += CheckListedAssembly;
        }

        /// <summary>
        /// Removes only CheckLoadedAssembly; handlers added by the other paths stay subscribed.
        /// </summary>
        protected override void PauseAssemblyWatchFlagged()
        {
            running = true;
            AppDomain.CurrentDomain.AssemblyLoad -= CheckLoadedAssembly;
        }

        protected override void PauseAssemblyWatch()
        {
            running = true;
            AppDomain.CurrentDomain.AssemblyLoad -= CheckAssembly;
        }

        protected override void DisarmAssemblyWatch()
        {
            running = false;
            AppDomain.CurrentDomain.AssemblyLoad -= CheckAssembly;
        }

        /// <summary>
        /// Unsubscribes the scene handler and CheckListedAssembly and lowers the live-instance
        /// count that OnNewSceneLoaded relies on.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneManager.sceneLoaded -= OnSceneLoaded;
            AppDomain.CurrentDomain.AssemblyLoad -= CheckListedAssembly;
            instancesCount--;
        }

        /// <summary>
        /// Clears the static Instance only when it points to this component, so detaching a
        /// duplicate leaves the live one in place.
        /// </summary>
        protected override void DetachInstance()
        {
            base.DetachInstance();
            if (InjectionDetector.Instance == this)
                InjectionDetector.Instance = null;
        }

        protected override void DetachInstanceChecked()
        {
            base.DetachInstance();
            if (FindInstance() == this)
                Instance = null;
        }

        protected override void DetachInstanceFromHelper()
        {
            base.DetachInstance();
            if (PeekInstance() == this)
                Instance = null;
        }

        /// <summary>
        /// GetInstance, FindInstance and PeekInstance all return the same static Instance property.
        /// </summary>
        public static InjectionDetector GetInstance()
        {
            return InjectionDetector.Instance;
        }

        public static InjectionDetector FindInstance()
        {
            return InjectionDetector.Instance;
        }

        public static InjectionDetector PeekInstance()
        {
            return InjectionDetector.Instance;
        }

        #region init detection data from meta file
        /// <summary>
        /// Resource layout: an Int32 count, then that many length-prefixed strings as written by
        /// BinaryWriter. Each string is XOR-transformed with the key passed below and split on ':'
        /// into a name and integer hashes. Example: a transformed string "Foo:12:-5" yields name
        /// "Foo" and hashes {12, -5}.
        /// </summary>
        private void ReadMetaData()
        {
            TextAsset fingerPrintsMetaFile = (TextAsset)Resources.Load("fndid", typeof(TextAsset));
            // With no resource knownAssemblies stays null, so each later start reads again and
            // reaches banned again.
            if (fingerPrintsMetaFile == null)
            {
                banned = true;
                return;
            }

            string[] separator = new string[]{ ":" };
            MemoryStream stream = new MemoryStream(fingerPrintsMetaFile.bytes);
            BinaryReader reader = new BinaryReader(stream);

            int itemsCount = reader.ReadInt32();
            knownAssemblies = new InjectionDetector.AssemblyRecord[itemsCount];
            for (int i = 0; i < itemsCount; i += 1)
            {
                string unpackedString = reader.ReadString();
                unpackedString = ObscuredString.XorTransform(unpackedString, "Nadia");
                string[] itemInfo = unpackedString.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                int assemblyInfoLength = itemInfo.Length;
                // One entry or none means a record without hashes; because empty entries are
                // dropped, "Foo::" also yields one entry and sets banned.
                if (assemblyInfoLength <= 1)
                {
                    // error initializing data
                    banned = true;
                    // On this early return knownAssemblies is already assigned but only partly
                    // filled, so it is not null and will not be read again; banned stays true.
                    reader.Close();
                    stream.Close();
                    return;
                }

                string name = itemInfo[0];
                int[] data = new int[assemblyInfoLength - 1];
                for (int j = 1; j < itemInfo.Length; j += 1)
                {
                    // int.Parse throws FormatException on non-numeric text, and the exception
                    // leaves the calling start path.
                    data[j - 1] = int.Parse(itemInfo[j]);
                }
                knownAssemblies[i] = new InjectionDetector.AssemblyRecord(name, data);
            }

            reader.Close();
            stream.Close();
            Resources.UnloadAsset(fingerPrintsMetaFile);
            // Built only after every record parsed; the helpers below need it, and GetHash or
            // GetHashV1 calls them for any assembly with a long enough key token.
            hex = new string[256];
            for (int i = 0; i < 256; i += 1)
            {
                hex[i] = i.ToString("x2");
            }
        }

        /// <summary>
        /// Joins the hex of the first eight bytes into 16 characters; for bytes starting 0x0A, 0xFF
        /// the result begins "0aff". GetHash calls it only for tokens of at least eight bytes.
        /// </summary>
        private string ShortKeyToString(byte[] data)
        {
            string res = string.Empty;

            for (int n = 0; n < 8; n++)
            {
                res += hex[data[n]];
            }
            return res;
        }

        /// <summary>
        /// Same as ShortKeyToString but for the first five bytes, giving 10 characters; GetHashV1
        /// calls it only for tokens of at least five bytes.
        /// </summary>
        private string FullKeyToString(byte[] data)
        {
            string res = string.Empty;

            for (int n = 0; n < 5; n++)
            {
                res += hex[data[n]];
            }
            return res;
        }
        #endregion
        #region helpers
        /// <summary>
        /// CheckAssembly and CheckLoadedAssembly run the same test, but as separate delegates they
        /// can be subscribed and removed independently.
        /// </summary>
        private void CheckAssembly(object sender, AssemblyLoadEventArgs loadEvent)
        {
            if (!IsAssemblyOk(loadEvent.LoadedAssembly))
            {
                OnCheatingDetected();
            }
        }

        private void CheckLoadedAssembly(object sender, AssemblyLoadEventArgs loadEvent)
        {
            if (!IsAssemblyOk(loadEvent.LoadedAssembly))
            {
                OnCheatingDetected();
            }
        }

        /// <summary>
        /// Uses IsAssemblyListed, so the assembly must match a stored hash computed by GetHashV1.
        /// </summary>
        private void CheckListedAssembly(object sender, AssemblyLoadEventArgs loadEvent)
        {
            if (!IsAssemblyListed(loadEvent.LoadedAssembly))
            {
                OnCheatingDetected();
            }
        }

        /// <summary>
        /// An empty assembly list counts as detection; otherwise the loop stops at the first
        /// assembly that fails IsAssemblyOk.
        /// </summary>
        private bool FindBadAssemblies()
        {
            bool isDetected = false;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length == 0)
            {
                isDetected = true;
            }
            else
            {
                foreach (Assembly assembly in assemblies)
                {
                    if (!IsAssemblyOk(assembly))
                    {
                        isDetected = true;
                        break;
                    }
                }
            }
            return isDetected;
        }

        /// <summary>
        /// Applies the same IsAssemblyOk test as FindBadAssemblies, with an indexed loop.
        /// </summary>
        private bool FindUnknownAssemblies()
        {
            bool isDetected = false;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length == 0)
            {
                isDetected = true;
            }
            else
            {
                Assembly assembly;
                for (int i = 0; i < assemblies.Length; i++)
                {
                    assembly = assemblies[i];
                    if (!IsAssemblyOk(assembly))
                    {
                        isDetected = true;
                        break;
                    }
                }
            }
            return isDetected;
        }

        /// <summary>
        /// Linear search where a record passes only if both the simple name and the computed hash
        /// match; a known name with an unlisted hash fails. With duplicate names, any record
        /// holding the hash is enough.
        /// </summary>
        private bool IsAssemblyOk(Assembly assembly)
        {
            string name = assembly.GetName().Name;
            int hash = GetHash(assembly);

            bool valid = false;
            for (int i = 0; i < knownAssemblies.Length; i++)
            {
                InjectionDetector.AssemblyRecord known = knownAssemblies[i];
                if (known.AssemblyName == name && Array.IndexOf(known.Hashes, hash) != -1)
                {
                    valid = true;
                    break;
                }
            }
            return valid;
        }

        /// <summary>
        /// Same search as IsAssemblyOk, but the hash comes from GetHashV1.
        /// </summary>
        private bool IsAssemblyListed(Assembly assembly)
        {
            string name = assembly.GetName().Name;
            int hash = GetHashV1(assembly);

            bool valid = false;
            for (int i = 0; i < knownAssemblies.Length; i++)
            {
                InjectionDetector.AssemblyRecord known = knownAssemblies[i];
                if (known.AssemblyName == name && Array.IndexOf(known.Hashes, hash) != -1)
                {
                    valid = true;
                    break;
                }
            }
            return valid;
        }

        /// <summary>
        /// Hashes the name plus 16 hex characters when the token has at least eight bytes, else the
        /// name alone. The loop mixes in each character and runs in the default unchecked context,
        /// where overflow wraps and right shifts keep the sign. Example for "A": 65, plus
        /// 65&lt;&lt;10 gives 66625, XOR with 66625&gt;&gt;6 (1041) gives 65616.
        /// </summary>
        private int GetHash(Assembly assembly)
        {
            string parsedString;
            AssemblyName name = assembly.GetName();
            byte[] token = name.GetPublicKeyToken();

            if (token.Length >= 8)
            {
                parsedString = name.Name + ShortKeyToString(token);
            }
            else
            {
                parsedString = name.Name;
            }

            int hash = 0;
            for (int i = 0, len = parsedString.Length; i < len; ++i)
            {
                hash += parsedString[i];
                hash += (hash << 10);
                hash ^= (hash >> 6);
            }
            hash += (hash << 3);
            hash ^= (hash >> 11);
            hash += (hash << 15);
            return hash;
        }

        /// <summary>
        /// Same scheme as GetHash but with five key bytes (10 hex characters) and shifts of 17/13
        /// and 5/7/29, so its results match only stored hashes computed this way.
        /// </summary>
        private int GetHashV1(Assembly assembly)
        {
            string parsedString;
            AssemblyName name = assembly.GetName();
            byte[] token = name.GetPublicKeyToken();

            if (token.Length >= 5)
            {
                parsedString = name.Name + FullKeyToString(token);
            }
            else
            {
                parsedString = name.Name;
            }

            int hash = 0;
            for (int i = 0, len = parsedString.Length; i < len; i++)
            {
                hash += parsedString[i];
                hash += (hash << 17);
                hash ^= (hash >> 13);
            }
            hash += (hash << 5);
            hash ^= (hash >> 7);
            hash += (hash << 29);
            return hash;
        }
        #endregion

        /// <summary>
        /// Holds one assembly name with the hashes accepted for it; the fields are readonly, but
        /// the array elements can still be changed.
        /// </summary>
        private class AssemblyRecord
        {
            public readonly string AssemblyName;
            public readonly int[] Hashes;

            public AssemblyRecord(string assemblyName, int[] hashes)
            {
                this.AssemblyName = assemblyName;
                this.Hashes = hashes;
            }
        }
    }
}
