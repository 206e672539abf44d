/*
 * Base MonoBehaviour that lazily caches common component lookups, keeps a per-instance event table
 * keyed by integer event types, forwards log calls with this component as default context, and
 * runs delayed callbacks as coroutines. callEvent invokes a type's listeners synchronously, in
 * registration order. OnDestroy empties the table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ExtentionBehaviour : MonoBehaviour {

	private GameObject m_gameObject;
	public GameObject CachedGameObject {
		get {
			// Unity's overloaded boolean test also treats a destroyed object as false, so the
			// cache is refilled instead of returning a dead reference.
			if (!this.m_gameObject) {
				this.m_gameObject = base.gameObject;
			}
			return this.m_gameObject;
		}
		
	}
	
	private Transform m_transform;
	public Transform CachedTransform {
		get {
			if (!this.m_transform) {
				this.m_transform = base.transform;
			}
			return this.m_transform;
		}
		
	}
	
	private Renderer m_renderer;
	public Renderer CachedRenderer {
		get {
			// With no Renderer attached, GetComponent yields null and the lookup repeats on every
			// access.
			if (!this.m_renderer) {
				this.m_renderer = base.GetComponent <Renderer>();
			}
			return this.m_renderer;
		}
		
	}
	
	private Animator m_animator;
	public Animator CachedAnimator {
		get {
			if (!this.m_animator) {
				this.m_animator = base.GetComponent <Animator>();
			}
			return this.m_animator;
		}
		
	}
	
		
	public enum EventKind
	{
		SimpeEvent,
	}

	public class EventPayload {
		public EventPayload(int eventType, object data, object sender) {
			Sender = sender;
			Data = data;
			EventType = eventType;
		}

		public int EventType {
			get;
			private set;
		}

		public object Sender {
			get;
			private set;
		}

		public object Data {
			get;
			private set;
		}

	}

	private readonly Dictionary<int, List<Action<EventPayload>>> listeners = new Dictionary<int, List<Action<EventPayload>>>();

	/// <summary>
	/// A listener added twice for one type is called twice per event.
	/// </summary>
	public void addEventListener (int eventType, Action<EventPayload> listener) {
		if (!this.listeners.ContainsKey (eventType)) {
			this.listeners.Add (eventType, new List<Action<EventPayload>>());
		}
		this.listeners[eventType].Add (listener);
	}
	public void addEventListener (int[] eventTypes, Action<EventPayload> listener) {
		for (int i=0; i<eventTypes.Length; i++) {
			addEventListener(eventTypes[i], listener);
		}
	}
	
	public void removeEventListener (int eventType, Action<EventPayload> listener) {
		if (this.listeners.ContainsKey (eventType)) {
			// List.Remove drops only the first match, so the loop clears every duplicate.
			while (this.listeners[eventType].Contains (listener)) {
				this.listeners[eventType].Remove(listener);
			}
		}
	}
	
	public void removeEvent (int eventType) {
		if (this.listeners.ContainsKey (eventType)) {
			this.listeners.Remove (eventType);
		}
	}
	
	public void callEvent (int eventType, object data = null) {
		if (this.listeners.ContainsKey (eventType)) {
			// Iterating a copy lets listeners add or remove registrations mid-dispatch without
			// breaking the loop.
			List<Action<EventPayload>> snapshot = new List<Action<EventPayload>> (this.listeners[eventType]);
			for (int i=0; i<snapshot.Count; i++) {
                    // Skips listeners removed during this dispatch; ones added now wait for the
                    // next call.
                    if (snapshot[i] != null && this.listeners.ContainsKey(eventType) && this.listeners[eventType].Contains (snapshot[i])) {
                        snapshot[i] (new EventPayload(eventType, data, this));
                    }
                }
		}
	}

	
	protected void ReportMessageC (System.Object message, UnityEngine.Object context = null) {
		// Without a context, the log entry points at this component.
		Logger.Log (message, context ?? this);
	}
	
	protected void ReportMessageI (System.Object message, UnityEngine.Object context = null) {
		Logger.LogWarning (message, context ?? this);
	}
	
	protected void ReportMessageG (System.Object message, UnityEngine.Object context = null) {
		Logger.LogError (message, context ?? this);
	}
	
	protected void ReportErrorC (System.Exception exception, UnityEngine.Object context = null) {
		Logger.LogException (exception, context ?? this);
	}
	
	protected void StartDelayedCallA (System.Action callback, float delay) {
		StartCoroutine (DelayedCall(callback, delay));
	}
	
	/// <summary>
	/// Overrides should call the base method, or the listener table is not cleared.
	/// </summary>
	protected virtual void OnDestroy () {
		removeEvents ();
	}
	
	private void removeEvents () {
		this.listeners.Clear ();
	}

	private IEnumerator DelayedCall (System.Action callback, float delay) {
		// The coroutine belongs to this component, so the callback is not run if it is destroyed
		// first.
		yield return new WaitForSeconds (delay);
		callback ();
	}

}
