using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace CodeStage.AntiCheat.Detectors
{
	/// <summary>
	/// Detector for game clock manipulations, known as speed hack.
	/// </summary>
	/// <remarks>
	/// Place this component in your scene or use singleton via static StartDetection() / StopDetection() methods.
	/// </remarks>
	[AddComponentMenu("Code Stage/Anti-Cheat Toolkit/Speed Hack Detector")]
	public class SpeedHackDetector : ActDetectorBase
	{
		internal const string DetectorTitle = "Speed Hack Detector";
		internal const string LogPrefix = "[ACTk] Speed Hack Detector: ";

		private const long TICKS_PER_SEC = 1000 * 1000 * 10; // 10,000,000 - number of ticks in one second (this is constant: http://msdn.microsoft.com/en-us/library/system.datetime.ticks.aspx)
		private const int TICKS_INTERVAL = 500 * 10000; // 5,000,000 - = 0.5 sec, this is the time gap ticks diff used to detect speed hack

		#region singleton implementation

		private static int instancesCount;
		private static SpeedHackDetector instance;

		private SpeedHackDetector() { }

		/// <summary>
		/// Returns singleton instance of the SpeedHackDetector.
		/// </summary>
		/// <remarks>
		/// If there was no instances of the SpeedHackDetector before, first instance become singleton and stay alive while any other instances will be destroyed on scene change.
		/// </remarks>
		public static SpeedHackDetector Instance
		{
			get { return instance; }
			private set { instance = value; }
		}

		private static SpeedHackDetector InstanceOrNew
		{
			get
			{
				if (Instance != null)
					return Instance;

				if (detectorsContainer == null)
					detectorsContainer = new GameObject(ContainerName);

				Instance = detectorsContainer.AddComponent<SpeedHackDetector>();
				return Instance;
			}
		}

		/// <summary>
		/// Starts Speed Hack Detection with specified detection interval and callback Action.<br />
		/// Creates singleton instance of the SpeedHackDetector detector if necessary and uses it to proceed.
		/// </summary>
		/// <param name="callback">Action which will be called on speed hack detection (can be null if you have configured Detection Event).</param>
		/// <param name="interval">Time (in seconds) between detector checks.</param>
		public static void StartDetection(UnityAction callback, float interval)
		{
			StartDetection(callback, interval, InstanceOrNew.maxFalsePositives);
		}

		/// <summary>
		/// Starts Speed Hack Detection with specified callback Action.<br />
		/// Creates singleton instance of the SpeedHackDetector detector if necessary and uses it to proceed.
		/// </summary>
		/// <param name="callback">Action which will be called on speed hack detection (can be null if you have configured Detection Event).</param>
		public static void StartDetection(UnityAction callback)
		{
			StartDetection(callback, InstanceOrNew.interval);
		}

		/// <summary>
		/// Starts existing singleton instance of the SpeedHackDetector with parameters which it was configured with in the inspector.
		/// It must exists in the scene and initialized to proceed or you'll get error in console.
		/// </summary>
		public static void StartDetection()
		{
			if (Instance != null)
				Instance.StartDetectionInternal(null, Instance.interval, Instance.maxFalsePositives, Instance.coolDown);
			else
				Debug.LogError(LogPrefix + "can't be started since it doesn't exists in scene or not yet initialized!");
		}

		/// <summary>
		/// Stops detection on existing singleton instance of the SpeedHackDetector.
		/// Won't have any effect if singleton SpeedHackDetector instance isn't in the scene.
		/// After calling this method you always should check detector status with IsRunning before attempting to start it again. Otherwise you'll get a warning message about your attempt.
		/// </summary>
		public static void StopDetection()
		{
			if (Instance != null)
				Instance.StopTracking();
		}

		/// <summary>
		/// Stops detection and destroys existing singleton instance of the SpeedHackDetector.
		/// Won't have any effect if singleton SpeedHackDetector instance isn't in the scene.
		/// After calling this method you will lose all configuration and should create and configure new SpeedHackDetector instance if you wish to use it again.
		/// </summary>
		public static void Dispose()
		{
			if (Instance != null)
				Instance.ReleaseInstance();
		}

		/// <summary>
		/// Starts Speed Hack Detection with callback Action and only henceforth changed parameters.
		/// Overrides values set in the inspector.
		/// </summary>
		/// <param name="callback">Action which will be called on speed hack detection (can be null if you have configured Detection Event).</param>
		/// <param name="interval">Time (in seconds) between detector checks.</param>
		/// <param name="maxFalsePositives">Maximum false positives count allowed before registering speed hack.</param>
		public static void StartDetection(UnityAction callback, float interval, byte maxFalsePositives)
		{
			StartDetection(callback, interval, maxFalsePositives, InstanceOrNew.coolDown);
		}

		/// <summary>
		/// Starts Speed Hack Detection with callback Action and only henceforth changed parameters.
		/// Overrides values set in the inspector.
		/// </summary>
		/// <param name="callback">Action which will be called on speed hack detection (can be null if you have configured Detection Event).</param>
		/// <param name="interval">Time (in seconds) between detector checks.</param>
		/// <param name="maxFalsePositives">Maximum false positives count allowed before registering speed hack.</param>
		/// <param name="coolDown">Amount of sequential successful checks before clearing internal false positives counter.\nSet 0 to disable Cool Down feature.</param>
		public static void StartDetection(UnityAction callback, float interval, byte maxFalsePositives, int coolDown)
		{
			InstanceOrNew.StartDetectionInternal(callback, interval, maxFalsePositives, coolDown);
		}

		#endregion

		#region private and protected members

		/// <summary>Detector checks interval (in seconds).</summary>
		[Tooltip("Time (in seconds) between detector checks.")]
		public float interval = 1;
		/// <summary>Maximum allowed number of false positives before reporting speed hack.</summary>
		[Tooltip("Maximum false positives count allowed before registering speed hack.")]
		public byte maxFalsePositives = 3;
		/// <summary>
		/// Amount of sequential successful checks before clearing internal false positives counter. Set 0 to disable Cool Down feature.
		/// </summary>
		[Tooltip("Amount of sequential successful checks before clearing internal false positives counter.\nSet 0 to disable Cool Down feature.")]
		public int coolDown = 30;

		private byte falsePositivesCounter; // reports hacked if exceeds max
		private int coolDownProgress;

		private long lastTicks;
		private long lastTicksGame;
		private long prevTicks;
		private long prevTicksDaemon;

		void Awake()
		{
			instancesCount++;

			if (Init(Instance, DetectorTitle))
				Instance = this;

			SceneManager.sceneLoaded += SceneLoadedHandler;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			instancesCount--;
			SceneManager.sceneLoaded -= SceneLoadedHandler;
		}

		protected override void OnDestroyNoDecrement()
		{
			base.OnDestroy();
		}

		private void SceneLoadedHandler(Scene scene, LoadSceneMode mode)
		{
			DisposeIfUnneeded();
		}

		private void DisposeIfUnneeded()
		{
			if (instancesCount < 2)
			{
				if (!keepAlive)
					ReleaseInstance();
			}
			else if (!keepAlive && Instance != this)
			{
				ReleaseInstance();
			}
		}

		protected override void RestartWithSettings()
		{
			StartDetectionInternal(null, interval, maxFalsePositives, coolDown);
		}

		protected override void RestartOnActivate()
		{
			StartDetectionInternal(null, interval, maxFalsePositives, coolDown);
		}

		protected override void RestartOnStart()
		{
			StartDetectionInternal(null, interval, maxFalsePositives, coolDown);
		}

		protected override void RestartOnEnable()
		{
			StartDetectionInternal(null, interval, maxFalsePositives, coolDown);
		}

		protected override void RestartOnValidate()
		{
			StartDetectionInternal(null, interval, maxFalsePositives, coolDown);
		}

		protected override void StartTracking()
		{
			if (!detectorIsStarted)
				return;

			detectionAction = null;
			detectorIsStarted = true;
			detectorIsRunning = true;
		}

		protected override void StartTrackingOnResume()
		{
			if (!detectorIsStarted)
				return;

			detectorIsStarted = true;
			detectorIsRunning = true;
		}

		protected override void PauseTracking()
		{
			detectorIsRunning = false;
		}

		protected override void PauseTrackingOnDisable()
		{
			detectorIsRunning = false;
		}

		protected override void ResumeTracking()
		{
			if (detectionAction == null && !detectionEventHasListener)
				return;

			detectorIsRunning = true;
		}

		protected override void ResumeTrackingOnStart()
		{
			if (detectionAction == null && !detectionEventHasListener)
				return;

			detectorIsRunning = true;
		}

		protected override void PauseOnResume()
		{
			if (detectionAction == null && !detectionEventHasListener)
				return;

			detectorIsRunning = false;
		}

		protected override void StopTracking()
		{
			if (!detectorIsStarted)
				return;

			detectionAction = null;
			detectorIsStarted = false;
			detectorIsRunning = false;
		}

		protected override void StopTrackingOnDisable()
		{
			if (!detectorIsStarted)
				return;

			detectionAction = null;
			detectorIsStarted = false;
			detectorIsRunning = false;
		}

		protected override void ReleaseInstance()
		{
			base.ReleaseInstance();
			if (Instance == this)
				Instance = null;
		}

		protected override void ReleaseAndClear()
		{
			base.ReleaseInstance();
			if (Instance == this)
				Instance = null;
		}

		protected override void ReleaseAndClearSlot()
		{
			base.ReleaseInstance();
			if (Instance == this)
				Instance = null;
		}

		private void ResetTimer()
		{
			lastTicksGame = Environment.TickCount * 10000L;
			lastTicks = DateTime.UtcNow.Ticks;
			prevTicks = lastTicks;
			prevTicksDaemon = lastTicks;
		}

		// actual detection code, called over specified period
		private void Update()
		{
			if (!detectorIsRunning)
				return;

			var currentTicks = DateTime.UtcNow.Ticks;
			var deltaTicks = currentTicks - prevTicks;
			if (deltaTicks < 0 || deltaTicks > TICKS_PER_SEC)
			{
				// nice try! :)
				ResetTimer();
				return;
			}

			prevTicks = currentTicks;

			var realDelta = (long)(interval * TICKS_PER_SEC);
			if (currentTicks - prevTicksDaemon >= realDelta)
			{
				var ticksGame = Environment.TickCount * 10000L;
				var deltaGame = currentTicks - lastTicks;
				var gameTicksDiff = ticksGame - lastTicksGame - deltaGame;

				if (Mathf.Abs(gameTicksDiff) > TICKS_INTERVAL)
				{
					// speed hack detected, increasing positives count
					falsePositivesCounter++;
					if (falsePositivesCounter > maxFalsePositives)
						OnCheatingDetected();
					else
					{
						coolDownProgress = 0;
						ResetTimer();
					}
				}
				else
				{
					if (falsePositivesCounter > 0 && coolDown > 0)
					{
						coolDownProgress++;
						if (coolDownProgress >= coolDown)
						{
							falsePositivesCounter = 0;
						}
					}
				}

				prevTicksDaemon = currentTicks;
			}
		}

		#endregion

		/// <summary>
		/// Starts detection with UnityEvent or callback Action passed as a parameter.
		/// Overrides detector configuration.
		/// </summary>
		/// <param name="callback">Action which will be called on speed hack detection (can be null if you have configured Detection Event).</param>
		/// <param name="interval">Time (in seconds) between detector checks.</param>
		/// <param name="maxFalsePositives">Maximum false positives count allowed before registering speed hack.</param>
		/// <param name="coolDown">Amount of sequential successful checks before clearing internal false positives counter.\nSet 0 to disable Cool Down feature.</param>
		private void StartDetectionInternal(UnityAction callback, float interval, byte maxFalsePositives, int coolDown)
		{
			if (detectorIsRunning)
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
			else if (callback == null && !detectionEventHasListener)
			{
				Debug.LogWarning(LogPrefix + "was started without any callbacks. Please configure Detection Event in the inspector, or pass the callback Action to the StartDetection method.", this);
				enabled = false;
				return;
			}

			detectionAction = callback;
			this.interval = interval;
			this.maxFalsePositives = maxFalsePositives;
			this.coolDown = coolDown;

			ResetTimer();
			falsePositivesCounter = 0;
			coolDownProgress = 0;

			detectorIsStarted = true;
			detectorIsRunning = true;
		}

		void OnApplicationPause(bool value)
		{
			if (!value)
			{
				ResetTimer();
			}
		}
	}
}
