// Stand-in for UnityEngine.Object: names, instance ids, fake null for destroyed objects, Destroy at the end of the frame.
using System;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public enum HideFlags { HideInHierarchy = 1, HideInInspector = 2 }

	public class Object
	{
		static int nextRuntimeId;
		static int nextAssetId;
		int instanceId = Interlocked.Decrement(ref nextRuntimeId);
		internal bool destroyed;

		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => instanceId;

		internal void MarkAsAsset() => instanceId = Interlocked.Increment(ref nextAssetId);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj is not null && !obj.destroyed)
				EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj is not null && !obj.destroyed)
				EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is not null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static Object Instantiate(Object original)
		{
			switch (original)
			{
				case GameObject go:
					return go.Clone();
				case Component c:
					return c.gameObject.Clone().GetComponent(c.GetType());
				default:
					var copy = (Object)original.MemberwiseClone();
					copy.instanceId = Interlocked.Decrement(ref nextRuntimeId);
					copy.name = original.name + "(Clone)";
					return copy;
			}
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) =>
			EngineHost.AllGameObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.Components).FirstOrDefault(type.IsInstanceOfType);

		static bool IsNull(Object o) => o is null || o.destroyed;

		public static implicit operator bool(Object exists) => !IsNull(exists);
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);

		public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
		public override int GetHashCode() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";
	}
}
