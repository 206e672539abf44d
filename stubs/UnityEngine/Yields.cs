// Stand-in for the things a coroutine may yield: Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// CustomYieldInstruction and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal Coroutine() { }
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
