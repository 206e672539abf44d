namespace CodeStage.AntiCheat.Detectors
{
	using UnityEngine;
	using UnityEngine.Events;

	/// <summary>
	/// Base of the detectors: the shared container object, the running/started state, the detection callback and event,
	/// and the Unity lifecycle that starts, pauses, resumes, stops and disposes a detector through its hooks.
	/// Each detector reads the same state under its own names; the hooks it does not override do nothing.
	/// </summary>
	public abstract class ActDetectorBase : MonoBehaviour
	{
		protected const string ContainerName = "Anti-Cheat Toolkit Detectors";
		protected const string DefaultRootName = ContainerName;

		protected static GameObject detectorsContainer;

		protected static GameObject root
		{
			get { return detectorsContainer; }
			set { detectorsContainer = value; }
		}

		/// <summary>Starts the detector on its first frame (with the Detection Event as its callback).</summary>
		[Tooltip("Start detection on the first frame.")]
		public bool autoStart = true;

		/// <summary>Keeps the detector alive on scene load.</summary>
		[Tooltip("Detector will survive new level (scene) load if checked.")]
		public bool keepAlive = true;

		/// <summary>Disposes the detector after a detection; else it only stops.</summary>
		[Tooltip("Automatically dispose Detector after firing callback.")]
		public bool autoDispose = true;

		[SerializeField]
		protected UnityEvent detectionEvent;

		protected UnityAction detectionAction;
		protected bool detectionEventHasListener;
		protected bool isRunning;
		protected bool started;

		protected UnityAction callback { get { return detectionAction; } set { detectionAction = value; } }
		protected UnityAction OnDetected { get { return detectionAction; } set { detectionAction = value; } }
		protected bool running { get { return isRunning; } set { isRunning = value; } }
		protected bool detectorIsRunning { get { return isRunning; } set { isRunning = value; } }
		protected bool detectorIsStarted { get { return started; } set { started = value; } }

		protected bool Init(ActDetectorBase instance, string detectorName)
		{
			if (instance != null && instance != this && instance.keepAlive)
			{
				Debug.LogWarning("[ACTk] " + detectorName + ": one more instance found in scene, it is destroyed since another one is kept alive.", this);
				Destroy(this);
				return false;
			}

			if (keepAlive)
			{
				DontDestroyOnLoad(gameObject);
			}

			detectionEventHasListener = detectionEvent != null && detectionEvent.GetPersistentEventCount() > 0;
			return true;
		}

		/// <summary>Reports a detection: calls the callback and the Detection Event, then disposes or stops the detector.</summary>
		internal void OnCheatingDetected()
		{
			if (!isRunning)
			{
				return;
			}

			if (detectionAction != null)
			{
				detectionAction();
			}

			if (detectionEventHasListener)
			{
				detectionEvent.Invoke();
			}

			if (autoDispose)
			{
				ReleaseInstance();
			}
			else
			{
				StopDetectionInternal();
			}
		}

		private void Start()
		{
			if (autoStart && !isRunning)
			{
				StartDetectionAutomatically();
				BeginDetectionDefault();
				RestartOnStart();
			}
		}

		private void OnEnable()
		{
			if (started)
			{
				MarkRunningIfCallback();
				ResumeAssemblyWatchVerified();
				ResumeTracking();
			}
		}

		private void OnDisable()
		{
			MarkNotRunning();
			DisarmAssemblyWatch();
			PauseTracking();
		}

		private void StopDetectionInternal()
		{
			ResetDetection();
			StopWatchingAndClear();
			StopTracking();
		}

		protected virtual void OnDestroy()
		{
			StopDetectionInternal();
			if (gameObject == detectorsContainer && GetComponents<ActDetectorBase>().Length <= 1)
			{
				Destroy(gameObject);
			}
		}

		protected virtual void ReleaseInstance()
		{
			DetachInstance();
		}

		protected virtual void DetachInstance()
		{
			StopDetectionInternal();
			Destroy(this);
		}

		// ObscuredCheatingDetector hooks
		protected virtual void StartDetectionAutomatically() { }
		protected virtual void ApplyNullCallback() { }
		protected virtual void ApplyNullCallbackAlt() { }
		protected virtual void ClearCallbackAfterUpdate() { }
		protected virtual void ClearCallbackLate() { }
		protected virtual void ClearCallbackOverride() { }
		protected virtual void ResetDetection() { }
		protected virtual void ClearCallbackFlagged() { }
		protected virtual void ClearOneShotCallback() { }
		protected virtual void ClearCallbackPersistent() { }
		protected virtual void MarkNotRunning() { }
		protected virtual void MarkNotRunningOnResume() { }
		protected virtual void MarkNotRunningOnPause() { }
		protected virtual void MarkNotRunningOnUpdate() { }
		protected virtual void MarkNotRunningAlt() { }
		protected virtual void MarkNotRunningIfCallback() { }
		protected virtual void MarkRunning() { }
		protected virtual void MarkRunningAlt() { }
		protected virtual void MarkRunningOnUpdate() { }
		protected virtual void MarkRunningIfCallback() { }
		protected virtual void MarkRunningIfListener() { }
		protected virtual void MarkRunningOnEnable() { }
		protected virtual void MarkRunningOnStart() { }
		protected virtual void ShutdownOverride() { }
		protected virtual void DestroyDecrement() { }
		protected virtual void DestroyKeepCount() { }
		protected virtual void DestroyKeepCountAlt() { }

		// InjectionDetector hooks
		protected virtual void BeginDetectionDefault() { }
		protected virtual void ResumeDetectionOnEnable() { }
		protected virtual void ArmDetectionDefault() { }
		protected virtual void StopWatchingAndClear() { }
		protected virtual void StopWatchingKeepingFlag() { }
		protected virtual void StopWatchingAndPause() { }
		protected virtual void ResumeAssemblyWatch() { }
		protected virtual void ResumeAssemblyWatchVerified() { }
		protected virtual void ResumeAssemblyWatchListed() { }
		protected virtual void PauseAssemblyWatchFlagged() { }
		protected virtual void PauseAssemblyWatch() { }
		protected virtual void DisarmAssemblyWatch() { }
		protected virtual void DetachInstanceChecked() { }
		protected virtual void DetachInstanceFromHelper() { }

		// SpeedHackDetector hooks
		protected virtual void OnDestroyNoDecrement() { }
		protected virtual void RestartWithSettings() { }
		protected virtual void RestartOnActivate() { }
		protected virtual void RestartOnStart() { }
		protected virtual void RestartOnEnable() { }
		protected virtual void RestartOnValidate() { }
		protected virtual void StartTracking() { }
		protected virtual void StartTrackingOnResume() { }
		protected virtual void PauseTracking() { }
		protected virtual void PauseTrackingOnDisable() { }
		protected virtual void ResumeTracking() { }
		protected virtual void ResumeTrackingOnStart() { }
		protected virtual void PauseOnResume() { }
		protected virtual void StopTracking() { }
		protected virtual void StopTrackingOnDisable() { }
		protected virtual void ReleaseAndClear() { }
		protected virtual void ReleaseAndClearSlot() { }
	}
}
