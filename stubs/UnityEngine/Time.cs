// Stand-in for UnityEngine.Time: a clock that EngineHost advances each frame (real time by default).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; set; }
		public static float time { get; set; }
		public static float realtimeSinceStartup => time;
		public static int frameCount { get; set; }
	}
}
