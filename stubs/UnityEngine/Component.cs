// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines and messages are run by EngineHost).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (destroyed || !gameObject.activeInHierarchy) return;
				if (value) EngineHost.SendEnable(this);
				else EngineHost.SendDisable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutine(this, routine);
		public void StopAllCoroutines() => EngineHost.StopAllCoroutines(this);

		public static void print(object message) => Debug.Log(message);
	}
}
