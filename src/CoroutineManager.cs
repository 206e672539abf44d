/*
 * Runs coroutines through a lazily created singleton that lasts across scene loads. It wraps each
 * enumerator in a handle and steps it manually, so the routine does not advance while the
 * application is paused. StartRoutine registers a handle keyed by the enumerator and launches a
 * driver loop. StopRoutine finds the handle by that same enumerator, deactivates it, and also
 * calls Unity's StopCoroutine. The handle table is static and shared by every handle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineManager : MonoBehaviour {
	private static CoroutineManager instance = null;

	public static CoroutineManager Instance {
		get {
			if (instance == null) {
				// Created on first access and kept across scene loads; later accesses return the
				// same component.
				instance = new GameObject ("[CoroutineManager]").AddComponent<CoroutineManager> ();
				DontDestroyOnLoad (instance.gameObject);
			}
			return instance;
		}
	}

	private bool _isPaused = false;

	public bool IsPaused {
		get { return _isPaused; }
		private set { _isPaused = value; }
	}

	private void Awake(){
		IsPaused = false;
	}

	private void OnApplicationPause(bool paused){
		IsPaused = paused;
	}

	private class CoroutineHandle {
		private static Dictionary<IEnumerator, CoroutineHandle> handles = new Dictionary<IEnumerator, CoroutineHandle> ();

		private IEnumerator _enumerator;

		public IEnumerator Enumerator {
			get { return _enumerator; }
			private set { _enumerator = value; }
		}

		private bool _isActive;

		public bool IsActive {
			get { return _isActive; }
			private set { _isActive = value; }
		}

		public object Current {
			get { return Enumerator.Current; }
		}

		public CoroutineHandle(IEnumerator coroutine){
			Enumerator = coroutine;
			IsActive = true;
			// Dictionary.Add throws if the same enumerator is started again while its handle is
			// still registered.
			handles.Add (coroutine, this);
		}

		public bool MoveNextOrStopC(){
			if (Enumerator != null && Enumerator.MoveNext ())
				return true;
			// A finished or null enumerator deactivates and unregisters the handle, so FindHandleC
			// afterwards returns null for it.
			StopHandleC ();
			return false;
		}

		public static CoroutineHandle FindHandleC(IEnumerator coroutine){
			CoroutineHandle result = null;
			handles.TryGetValue (coroutine, out result);
			return result;
		}

		public void StopHandleC(){
			if (!IsActive)
				return;
			IsActive = false;
			handles.Remove (Enumerator);
		}
	}

	public IEnumerator StartRoutine(IEnumerator coroutine)
	{
		CoroutineHandle link = new CoroutineHandle (coroutine);
		StartCoroutine (RunHandle (link));
		return coroutine;
	}

	private IEnumerator RunHandle(CoroutineHandle link)
	{
		// Waits one frame before the first MoveNext, so the routine's body starts the frame after
		// StartRoutine.
		yield return null;
		while (link.IsActive) {
			// While paused, yields null each frame without advancing, then resumes from the same
			// point.
			if (IsPaused)
				yield return null;
			else if (link.MoveNextOrStopC ())
				yield return link.Current;
		}
	}

	/// 停止指定的协程
	public void StopRoutine(IEnumerator coroutine)
	{
		CoroutineHandle link = CoroutineHandle.FindHandleC (coroutine);
		if (link != null)
			link.StopHandleC ();

		// Deactivating the handle makes the RunHandle loop exit at its next IsActive check.
		StopCoroutine (coroutine);
	}

	/// <summary>
	/// Each of these accessors returns the same singleton.
	/// </summary>
	public static CoroutineManager GetInstanceTimeout() { return Instance; }
	public static CoroutineManager GetInstanceStream() { return Instance; }
	public static CoroutineManager GetInstanceNewline() { return Instance; }
	public static CoroutineManager GetInstanceState() { return Instance; }
	public static CoroutineManager GetInstanceSpaced() { return Instance; }
	public static CoroutineManager GetInstanceProduct() { return Instance; }
	public static CoroutineManager GetInstanceFormat() { return Instance; }

	/// <summary>
	/// Each of these forwards to StartRoutine unchanged.
	/// </summary>
	public IEnumerator StartTrackedB(IEnumerator coroutine) { return StartRoutine (coroutine); }
	public IEnumerator StartTrackedC(IEnumerator coroutine) { return StartRoutine (coroutine); }
	public IEnumerator StartTrackedD(IEnumerator coroutine) { return StartRoutine (coroutine); }
	public IEnumerator StartTrackedE(IEnumerator coroutine) { return StartRoutine (coroutine); }
	public IEnumerator StartTrackedF(IEnumerator coroutine) { return StartRoutine (coroutine); }
	public IEnumerator StartTrackedCoroutine(IEnumerator coroutine) { return StartRoutine (coroutine); }
}
