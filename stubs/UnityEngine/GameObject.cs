// Stand-in for UnityEngine.GameObject: a named list of components; AddComponent runs Awake and OnEnable at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		bool active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Components.Add(transform);
			EngineHost.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get; }
		public bool activeInHierarchy => active && !destroyed && !isAsset && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineHost.ActivateChanged(this, value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => EngineHost.AddComponent(this, componentType, null);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => Components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children)
				list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.AllGameObjects)
			{
				if (go.name != path[0] || !go.activeInHierarchy || go.transform.parent is not null) continue;
				Transform t = go.transform;
				for (int i = 1; i < path.Length && t is not null; i++)
					t = t.Find(path[i]);
				if (t is not null) return t.gameObject;
			}
			return EngineHost.AllGameObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in Components.ToArray())
				if (!c.destroyed && c is MonoBehaviour)
					received |= EngineHost.Invoke(c, methodName, value);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject Clone()
		{
			var copy = new GameObject(name + "(Clone)");
			copy.active = active;
			foreach (Component c in Components)
				if (c is not Transform && !c.destroyed)
					EngineHost.AddComponent(copy, c.GetType(), n => EngineHost.CopyFields(c, n));
			return copy;
		}
	}
}
