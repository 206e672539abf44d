// Stand-in for UnityEngine.Time: a clock that EngineHost advances each frame (real time by default).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; set; }
		public static float unscaledDeltaTime => deltaTime;
		public static float time { get; set; }
		public static float unscaledTime => time;
		public static float timeSinceLevelLoad => time - EngineHost.LevelLoadTime;
		public static float realtimeSinceStartup => time;
		public static int frameCount { get; set; }
		public static float timeScale { get; set; } = 1f;
	}
}
