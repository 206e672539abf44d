// Stand-in for UnityEngine.Transform: hierarchy, position, rotation and scale (no physics, no rendering; the code only
// rotates, so positions and scales keep their start values).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position { get; }
		Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale { get; } = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parentTransform is null ? this : parentTransform.root;

		public void SetParent(Transform p)
		{
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}

		public Transform Find(string n)
		{
			foreach (Transform child in children)
				if (child.gameObject.name == n) return child;
			return null;
		}

		public Quaternion rotation => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;

		public Vector3 eulerAngles => rotation.eulerAngles;

		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
	}
}
