// Stand-in for UnityEngine.AudioSource: plays nothing; it keeps the state the game sets and reads (clip, volume, mute,
// loop, spatial blend, playing or paused). A clip plays until it is stopped or paused.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float spatialBlend { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { paused = isPlaying; isPlaying = false; }
		public void UnPause() { if (paused) Play(); }
	}
}
