/*
 * Keeps one detector component per process in a static field, which code here reads through
 * Instance or through GetInstanceOne, GetInstanceTwo and GetInstanceThree, all of which return
 * that same field. The static entry points find or create that component, adding it to a shared
 * container GameObject when none exists. They then hand off to one of several private routines
 * that check isRunning and enabled, require either a passed callback or an inspector listener, and
 * set callback, started and isRunning in different combinations. Awake and OnDestroy keep a static
 * reference count and subscribe to scene loads, and each scene load decides whether the component
 * releases itself. Protected overrides let the base class drive the same flags through its
 * lifecycle.
 */
namespace CodeStage.AntiCheat.Detectors
{
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Detector for the protection against memory cheats.
	/// </summary>
	[AddComponentMenu("Code Stage/Anti-Cheat Toolkit/Obscured Cheating Detector")]
	public class ObscuredCheatingDetector : ActDetectorBase
	{
		internal const string DetectorDisplayName = "Obscured Cheating Detector";
		/// <summary>
		/// Prepended to the messages of InternalStart and StartDetection so the source of a log
		/// line is visible in the console.
		/// </summary>
		internal const string LogPrefix = "[ACTk] " + DetectorDisplayName + ": ";

		/// <summary>
		/// Max allowed difference between encrypted and fake values in ObscuredFloat. Increase in case of false positives.
		/// </summary>
		[Tooltip("Max allowed difference between encrypted and fake values in ObscuredFloat. Increase in case of false positives.")]
		public float floatEpsilon = 0.0001f;

		/// <summary>
		/// Max allowed difference between encrypted and fake values in ObscuredVector2. Increase in case of false positives.
		/// </summary>
		[Tooltip("Max allowed difference between encrypted and fake values in ObscuredVector2. Increase in case of false positives.")]
		public float vector2Epsilon = 0.1f;

		/// <summary>
		/// Max allowed difference between encrypted and fake values in ObscuredVector3. Increase in case of false positives.
		/// </summary>
		[Tooltip("Max allowed difference between encrypted and fake values in ObscuredVector3. Increase in case of false positives.")]
		public float vector3Epsilon = 0.1f;

		/// <summary>
		/// Max allowed difference between encrypted and fake values in ObscuredQuaternion. Increase in case of false positives.
		/// </summary>
		[Tooltip("Max allowed difference between encrypted and fake values in ObscuredQuaternion. Increase in case of false positives.")]
		public float quaternionEpsilon = 0.1f;

		/// <summary>
		/// Incremented in Awake and decremented in OnDestroy and DestroyDecrement, so duplicates
		/// that Init rejected are counted too. ProcessSceneLoad reads a value below 2 as this being
		/// the only detector component alive.
		/// </summary>
		private static int referencesCount;
		/// <summary>
		/// The registered detector. Every static accessor and entry point reads this one field.
		/// </summary>
		private static ObscuredCheatingDetector instance;

		// This detector's name for the started state; the base's autoDispose field stays the inspector setting.
		private new bool autoDispose { get { return started; } set { started = value; } }

		/// <summary>
		/// Being private, this stops other code from calling new. Components come from AddComponent
		/// in the creation helpers below or from a scene setup.
		/// </summary>
		private ObscuredCheatingDetector()
		{
		}

		/// <summary>
		/// Returns current ObscuredCheatingDetector instance. May be null if no ObscuredCheatingDetector exists in the scene.
		/// </summary>
		public static ObscuredCheatingDetector Instance
		{
			get { return instance; }
			private set { instance = value; }
		}

		/// <summary>
		/// Returns the registered detector, or creates one on the shared container. AddComponent
		/// runs Awake at once, which may already register the new component. The assignment
		/// afterwards makes Instance point at it either way.
		/// </summary>
		private static ObscuredCheatingDetector GetOrCreateInstance
		{
			get
			{
				if (Instance != null)
				{
					return Instance;
				}

				// The container is created only when the shared container field is empty, so a
				// later detector reuses it.
				if (detectorsContainer == null)
				{
					detectorsContainer = new GameObject(ContainerName);
				}

				Instance = detectorsContainer.AddComponent<ObscuredCheatingDetector>();
				return Instance;
			}
		}

		/// <summary>
		/// Don't use this! Only internal use.
		/// </summary>
		internal static bool IsDetectorRunning { get { return (object)instance != null && instance.isRunning; } }

		/// <summary>
		/// Don't use this! Only internal use.
		/// </summary>
		internal static bool IsDetectorActive()
		{
			// The object casts do a plain reference check that skips Unity's overloaded ==. A
			// destroyed component that is still stored in the field therefore passes, and its
			// isRunning is read.
			return (object)GetInstanceTwo() != null && GetInstanceThree().isRunning;
		}

		internal static bool IsRunningInstance()
		{
			return (object)GetInstanceOne() != null && GetInstanceOne().isRunning;
		}

		/// <summary>
		/// GetInstanceOne, GetInstanceTwo and GetInstanceThree are interchangeable, since each
		/// returns the same static field.
		/// </summary>
		public static ObscuredCheatingDetector GetInstanceOne()
		{
			return instance;
		}

		public static ObscuredCheatingDetector GetInstanceTwo()
		{
			return instance;
		}

		public static ObscuredCheatingDetector GetInstanceThree()
		{
			return instance;
		}

		/// <summary>
		/// Like SetInstanceAlt, this overwrites the field with no check on what is already
		/// registered.
		/// </summary>
		private static void SetInstance(ObscuredCheatingDetector detector)
		{
			instance = detector;
		}

		private static void SetInstanceAlt(ObscuredCheatingDetector detector)
		{
			instance = detector;
		}

		/// <summary>
		/// Same lookup as GetOrCreateInstance. The display name is used only when this call is the
		/// one that creates the container. An existing container keeps its name.
		/// </summary>
		private static ObscuredCheatingDetector GetOrCreateNamedInstance()
		{
			if (GetInstanceTwo() != null)
			{
				return GetInstanceOne();
			}

			if (detectorsContainer == null)
			{
				detectorsContainer = new GameObject(DetectorDisplayName);
			}

			Instance = detectorsContainer.AddComponent<ObscuredCheatingDetector>();
			return GetInstanceTwo();
		}

		/// <summary>
		/// Differs from GetOrCreateNamedInstance only in the name given to a container it has to
		/// create.
		/// </summary>
		private static ObscuredCheatingDetector GetOrCreateInstanceForApply()
		{
			if (GetInstanceThree() != null)
			{
				return GetInstanceOne();
			}

			if (detectorsContainer == null)
			{
				detectorsContainer = new GameObject("mounted");
			}

			Instance = detectorsContainer.AddComponent<ObscuredCheatingDetector>();
			return GetInstanceThree();
		}

		/// <summary>
		/// Same pattern again: reuses the registered detector, otherwise creates the container if
		/// needed and adds a component.
		/// </summary>
		private static ObscuredCheatingDetector GetOrCreateInstanceAlt()
		{
			if (GetInstanceTwo() != null)
			{
				return GetInstanceTwo();
			}

			if (detectorsContainer == null)
			{
				detectorsContainer = new GameObject("DownloadProgress");
			}

			Instance = detectorsContainer.AddComponent<ObscuredCheatingDetector>();
			return Instance;
		}

		/// <summary>
		/// Registers the new component through SetInstanceAlt rather than the Instance setter, with
		/// the same result.
		/// </summary>
		private static ObscuredCheatingDetector GetOrCreateInstanceOdd()
		{
			if (GetInstanceThree() != null)
			{
				return Instance;
			}

			if (detectorsContainer == null)
			{
				detectorsContainer = new GameObject("Invalid token '{0}' in input string");
			}

			SetInstanceAlt(detectorsContainer.AddComponent<ObscuredCheatingDetector>());
			return GetInstanceOne();
		}

		/// <summary>
		/// The count goes up before Init, so it includes every component. Init gets the currently
		/// registered detector and the display name, and only when it returns true does this
		/// component become Instance. The sceneLoaded subscription is undone in OnDestroy.
		/// </summary>
		private void Awake()
		{
			referencesCount++;
			if (Init(Instance, DetectorDisplayName))
			{
				Instance = this;
			}
			SceneManager.sceneLoaded += StartOnSceneLoadIfNeeded;
		}

		/// <summary>
		/// Overrides default ActDetectorBase method to update the references counter.
		/// </summary>
		protected override void OnDestroy()
		{
			// The base teardown runs first, then the count drops and the scene-load handler is
			// detached.
			base.OnDestroy();
			referencesCount--;
			SceneManager.sceneLoaded -= StartOnSceneLoadIfNeeded;
		}

		/// <summary>
		/// Starts detection if the detector exists in scene.
		/// </summary>
		public static void StartDetection()
		{
			// With a null callback, InternalStart relies on the inspector Detection Event. Without
			// one, it disables the component and does not start.
			if (instance != null)
            {                
                instance.InternalStart(null);
            }
			else
			{
				Debug.LogError(LogPrefix + "can't be started since it doesn't exists in scene or not yet initialized!");
			}
		}

		/// <summary>
		/// Stops detection.
		/// </summary>
		public static void StopDetection()
		{
			if (instance != null)
			{
				// ResetDetection does nothing unless the detector is started or running.
				instance.ResetDetection();
			}
		}

		/// <summary>
		/// Releases the instance of the class if it exists.
		/// </summary>
		public static void Dispose()
		{
			if (instance != null)
			{
				// Releases through the override below, which also clears the static field when it
				// held this component.
				instance.ReleaseInstance();
			}
		}

		/// <summary>
		/// Starts detection, creating the detector if it doesn't exist yet.
		/// </summary>
		/// <param name="onCheatingDetected"> Action to use as the detection callback.<br /></param>
		public static void StartDetection(UnityAction onCheatingDetected)
		{
			// Unlike the parameterless overload, this creates the detector when needed. The given
			// action replaces any callback stored before.
			GetOrCreateInstance.InternalStart(onCheatingDetected);
		}

		/// <summary>
		/// Same outcome as StartDetection(), reached through the accessors, with a different error
		/// text when no detector exists.
		/// </summary>
		public static void StartDetectionDefault()
		{
			if (GetInstanceTwo() != null)
			{
				GetInstanceOne().InternalStart(null);
			}
			else
			{
				Debug.LogError("Action NOT added! Actions limit exceeded");
			}
		}

		/// <summary>
		/// StartDetectionBasic, StartDetectionWithCallback, StartDetectionAlt and StartDetectionOdd
		/// each end in StartDetectionInternal. That leaves the detector running with started true,
		/// just as InternalStart does, and they differ only in which creation helper they use.
		/// </summary>
		public static void StartDetectionBasic(UnityAction onCheatingDetected)
		{
			GetOrCreateInstanceAlt().StartDetectionInternal(onCheatingDetected);
		}

		public static void StartDetectionWithCallback(UnityAction onCheatingDetected)
		{
			GetOrCreateNamedInstance().StartDetectionInternal(onCheatingDetected);
		}

		public static void StartDetectionAlt(UnityAction onCheatingDetected)
		{
			GetOrCreateInstanceOdd().StartDetectionInternal(onCheatingDetected);
		}

		public static void StartDetectionOdd(UnityAction onCheatingDetected)
		{
			GetOrCreateInstanceAlt().StartDetectionInternal(onCheatingDetected);
		}

		/// <summary>
		/// Needs an inspector listener, since the callback passed on is null.
		/// </summary>
		public static void StartDetectionNull()
		{
			if (GetInstanceTwo() != null)
			{
				GetInstanceThree().StartDetectionInternal(null);
			}
			else
			{
				Debug.LogError("{0}: {1}");
			}
		}

		/// <summary>
		/// SetCallbackInternal stores the callback but ends with started and isRunning both false,
		/// so detection is not running afterwards.
		/// </summary>
		public static void SetCallbackBasic(UnityAction onCheatingDetected)
		{
			GetOrCreateInstanceAlt().SetCallbackInternal(onCheatingDetected);
		}

		/// <summary>
		/// ApplyCallback has the same outcome as SetCallbackInternal: it stores the callback
		/// without running.
		/// </summary>
		public static void SetCallbackViaApply(UnityAction onCheatingDetected)
		{
			GetOrCreateInstanceForApply().ApplyCallback(onCheatingDetected);
		}

		/// <summary>
		/// StartWithoutAutoStop leaves the detector running with started false when an inspector
		/// listener exists, and disables the component when none does.
		/// </summary>
		public static void ShutdownInstance()
		{
			if (Instance != null)
			{
				GetInstanceThree().StartWithoutAutoStop(null);
			}
			else
			{
				Debug.LogError("op_Implicit");
			}
		}

		public static void StopDetectionSilently()
		{
			if (Instance != null)
			{
				// Clears callback and both flags, if either flag was set.
				GetInstanceThree().ResetDetection();
			}
			else
			{
				Debug.LogError(" ");
			}
		}

		public static void ClearCallbackInstance()
		{
			if (Instance != null)
			{
				// With a null action this succeeds only when an inspector listener exists.
				// Otherwise ApplyCallback disables the component, and a running detector only gets
				// a warning.
				Instance.ApplyCallback(null);
			}
			else
			{
				Debug.LogError("_sendMeLog");
			}
		}

		public static void DisableCallbackOnInstance()
		{
			if (GetInstanceThree() != null)
			{
				// DisableCallback with null takes the same branches as ApplyCallback with null.
				GetInstanceOne().DisableCallback(null);
			}
			else
			{
				Debug.LogError("Add random value");
			}
		}

		public static void ClearCallbackStatic()
		{
			if (GetInstanceOne() != null)
			{
				// StartDetectionOddInternal with null starts the detector when a listener exists.
				// Without one it sets enabled to true and returns without running.
				GetInstanceOne().StartDetectionOddInternal(null);
			}
			else
			{
				Debug.LogError("MoolahAppStore");
			}
		}

		public static void ActivateDetection()
		{
			if (GetInstanceTwo() != null)
			{
				// ActivateInternal with null starts running with started false. Without a listener
				// it sets enabled to true and returns.
				Instance.ActivateInternal(null);
			}
			else
			{
				Debug.LogError("Estimated size (bytes):");
			}
		}

		public static void ActivateDetectionAlt()
		{
			if (GetInstanceTwo() != null)
			{
				GetInstanceThree().ActivateInternal(null);
			}
			else
			{
				Debug.LogError("Desired Fragment Size: {0:N} KBytes");
			}
		}

		/// <summary>
		/// These four reset variants differ only in which accessor they call, and all of them reach
		/// the same field.
		/// </summary>
		public static void ResetActiveDetector()
		{
			if (GetInstanceThree() != null)
			{
				Instance.ResetDetection();
			}
		}

		public static void ResetActiveDetectorAlt()
		{
			if (GetInstanceThree() != null)
			{
				GetInstanceThree().ResetDetection();
			}
		}

		public static void ResetDetectorAlt()
		{
			if (Instance != null)
			{
				GetInstanceTwo().ResetDetection();
			}
		}

		public static void ResetDetectorInstance()
		{
			if (GetInstanceThree() != null)
			{
				GetInstanceTwo().ResetDetection();
			}
		}

		public static void ReleaseInstanceStatic()
		{
			// Same as Dispose, reached through the Instance property.
			if (Instance != null)
			{
				Instance.ReleaseInstance();
			}
		}

		/// <summary>
		/// The scene and load mode are not used, so every load type is handled alike.
		/// </summary>
		private void StartOnSceneLoadIfNeeded(Scene arg0, LoadSceneMode arg1)
		{
			ProcessSceneLoad();
		}

		/// <summary>
		/// Example: one detector (count 1) and keepAlive false, so it releases itself. With a count
		/// of 2, because a new scene brought a second one, only the component that is not
		/// registered releases, and only if keepAlive is false. The registered detector survives
		/// without keepAlive in that case.
		/// </summary>
		private void ProcessSceneLoad()
		{
			if (referencesCount < 2)
			{
				if (!keepAlive)
				{
					ReleaseInstance();
				}
				return;
			}

			if (!keepAlive && instance != this)
			{
				ReleaseInstance();
			}
		}

		/// <summary>
		/// Checks run in order: already running, then disabled, then callback sources. Having both
		/// an action and an inspector listener is allowed with a warning, and both then fire.
		/// Having neither disables the component instead of starting it.
		/// </summary>
		private void InternalStart(UnityAction onCheatingDetected = null)
		{
			if (isRunning)
			{
				Debug.LogWarning(LogPrefix + "already running!", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning(LogPrefix + "disabled but StartDetection still called from somewhere (see stack trace for this message)!", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning(LogPrefix + "has properly configured Detection Event in the inspector, but still get started with Action callback. Both Action and Detection Event will be called on detection. Are you sure you wish to do this?", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning(LogPrefix + "was started without any callbacks. Please configure Detection Event in the inspector, or pass the callback Action to the StartDetection method.", this);
				enabled = false;
				return;
			}

			// A null action overwrites a callback stored earlier, leaving only the inspector
			// event.
			callback = onCheatingDetected;
			autoDispose = true;
			isRunning = true;
		}

		/// <summary>
		/// Same guards as InternalStart, but it ends stopped with started false. In effect it only
		/// records the callback.
		/// </summary>
		private void ApplyCallback(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("op_Implicit", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("CURRENT_RESOLUTION", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("tag:yaml.org,2002:bool", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("GZipStream", this);
				enabled = false;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = false;
			isRunning = false;
		}

		/// <summary>
		/// Its branches and final state are identical to ApplyCallback.
		/// </summary>
		private void DisableCallback(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("assets/gamedata/", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("LoginResult: state: ", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("ca", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("Proxy-Authorization", this);
				enabled = false;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = false;
			isRunning = false;
		}

		/// <summary>
		/// Identical outcome to ApplyCallback and DisableCallback, with different log texts.
		/// </summary>
		private void SetCallbackInternal(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("{0}/{1}/SceneRoot_{2}_config.ab", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("ConditionExtension::mathFunction - unknown type: ", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("Two.png", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("RightTrigger", this);
				enabled = false;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = false;
			isRunning = false;
		}

		/// <summary>
		/// Same guards and final state as InternalStart: callback stored, started and running.
		/// </summary>
		private void StartDetectionInternal(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("demoUint", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("{0} joined at {1}\n\tIsAuthenticated: {2} IsAdmin: {3} UserName: {4}", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("Error: {0}", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("HTTPRequest", this);
				enabled = false;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = true;
			isRunning = true;
		}

		/// <summary>
		/// Two differences from InternalStart. With no callback source it sets enabled to true
		/// rather than false. On success it runs with started false, which ClearCallbackFlagged
		/// will not stop.
		/// </summary>
		private void ActivateInternal(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("Accept-Encoding", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("HTTPS certificate check error", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("SocialWrapper Start", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("yy_MM_dd__hh_mm_ss", this);
				enabled = true;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = false;
			isRunning = true;
		}

		/// <summary>
		/// Like InternalStart on success, but with no callback source it sets enabled to true and
		/// returns without running.
		/// </summary>
		private void StartDetectionOddInternal(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("true", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("getExternalStorageDirectory", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("ObscuredFloat:", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("Processing", this);
				enabled = true;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = true;
			isRunning = true;
		}

		/// <summary>
		/// Runs with started false. Only ResetDetection, not the started-gated clear methods, will
		/// stop it.
		/// </summary>
		private void StartWithoutAutoStop(UnityAction onCheatingDetected)
		{
			if (isRunning)
			{
				Debug.LogWarning("Object disposed", this);
				return;
			}

			if (!enabled)
			{
				Debug.LogWarning("}", this);
				return;
			}

			if (onCheatingDetected != null && detectionEventHasListener)
			{
				Debug.LogWarning("Left", this);
			}

			if (onCheatingDetected == null && !detectionEventHasListener)
			{
				Debug.LogWarning("ObscuredString:", this);
				enabled = false;
				return;
			}

			callback = onCheatingDetected;
			autoDispose = false;
			isRunning = true;
		}

		/// <summary>
		/// Passes no action, so an automatic start needs the inspector Detection Event.
		/// </summary>
		protected override void StartDetectionAutomatically()
		{
			InternalStart(null);
		}

		protected override void ApplyNullCallback()
		{
			ApplyCallback(null);
		}

		protected override void ApplyNullCallbackAlt()
		{
			StartWithoutAutoStop(null);
		}

		protected override void ClearCallbackAfterUpdate()
		{
			SetCallbackInternal(null);
		}

		protected override void ClearCallbackLate()
		{
			SetCallbackInternal(null);
		}

		protected override void ClearCallbackOverride()
		{
			DisableCallback(null);
		}

		/// <summary>
		/// Returns early only when both flags are false. Otherwise the callback and both flags are
		/// cleared, so calling this twice is harmless.
		/// </summary>
		protected override void ResetDetection()
		{
			if (!autoDispose && !isRunning)
			{
				return;
			}

			callback = null;
			autoDispose = false;
			isRunning = false;
		}

		/// <summary>
		/// Gated on started, so a detector started through ActivateInternal or StartWithoutAutoStop
		/// keeps running here.
		/// </summary>
		protected override void ClearCallbackFlagged()
		{
			if (!autoDispose)
			{
				return;
			}

			callback = null;
			autoDispose = false;
			isRunning = false;
		}

		/// <summary>
		/// Stops and drops the callback but leaves started true, so a later ResetDetection still
		/// passes its guard.
		/// </summary>
		protected override void ClearOneShotCallback()
		{
			if (!autoDispose)
			{
				return;
			}

			callback = null;
			autoDispose = true;
			isRunning = false;
		}

		protected override void ClearCallbackPersistent()
		{
			if (!autoDispose)
			{
				return;
			}

			callback = null;
			autoDispose = true;
			isRunning = false;
		}

		/// <summary>
		/// These five set isRunning false unconditionally and keep both the callback and started.
		/// </summary>
		protected override void MarkNotRunning()
		{
			isRunning = false;
		}

		protected override void MarkNotRunningOnResume()
		{
			isRunning = false;
		}

		protected override void MarkNotRunningOnPause()
		{
			isRunning = false;
		}

		protected override void MarkNotRunningOnUpdate()
		{
			isRunning = false;
		}

		protected override void MarkNotRunningAlt()
		{
			isRunning = false;
		}

		/// <summary>
		/// Acts only when a callback or inspector listener exists. Otherwise isRunning stays as it
		/// was.
		/// </summary>
		protected override void MarkNotRunningIfCallback()
		{
			if (callback == null && !detectionEventHasListener)
			{
				return;
			}

			isRunning = false;
		}

		protected override void MarkRunning()
		{
			isRunning = true;
		}

		protected override void MarkRunningAlt()
		{
			isRunning = true;
		}

		protected override void MarkRunningOnUpdate()
		{
			isRunning = true;
		}

		/// <summary>
		/// The conditional MarkRunning variants only mark the detector running when something would
		/// receive a detection.
		/// </summary>
		protected override void MarkRunningIfCallback()
		{
			if (callback == null && !detectionEventHasListener)
			{
				return;
			}

			isRunning = true;
		}

		protected override void MarkRunningIfListener()
		{
			if (callback == null && !detectionEventHasListener)
			{
				return;
			}

			isRunning = true;
		}

		protected override void MarkRunningOnEnable()
		{
			if (callback == null && !detectionEventHasListener)
			{
				return;
			}

			isRunning = true;
		}

		protected override void MarkRunningOnStart()
		{
			if (callback == null && !detectionEventHasListener)
			{
				return;
			}

			isRunning = true;
		}

		/// <summary>
		/// Clears the static field only when it holds this component, so releasing a duplicate
		/// leaves the registered detector in place.
		/// </summary>
		protected override void ReleaseInstance()
		{
			base.ReleaseInstance();
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Same as ReleaseInstance, through the accessor and setter helpers.
		/// </summary>
		protected override void ShutdownOverride()
		{
			base.ReleaseInstance();
			if (GetInstanceTwo() == this)
			{
				SetInstance(null);
			}
		}

		/// <summary>
		/// Decrements the count like OnDestroy but does not detach the scene-load handler.
		/// </summary>
		protected override void DestroyDecrement()
		{
			base.OnDestroy();
			referencesCount--;
		}

		/// <summary>
		/// Subtracting zero leaves referencesCount unchanged, so this destroyed component still
		/// counts in ProcessSceneLoad.
		/// </summary>
		protected override void DestroyKeepCount()
		{
			base.OnDestroy();
			referencesCount -= 0;
		}

		protected override void DestroyKeepCountAlt()
		{
			base.OnDestroy();
			referencesCount -= 0;
		}
	}
}
