/*
 * Spins this object about its local Y axis at speed degrees per second.
 */
using UnityEngine;

namespace CodeStage.AntiCheat.Examples
{
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour
	{
		[Range(1, 100)]
		public float speed = 5f;
		void Update()
		{
			// Scaling by deltaTime makes the turn rate independent of frame rate.
			base.transform.Rotate(0f, speed * Time.deltaTime, 0f);
		}
	}
}
