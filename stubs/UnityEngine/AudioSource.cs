// Stand-in for UnityEngine.AudioSource: plays nothing; it keeps the state the game sets and reads (clip, volume, mute,
// loop, spatial blend, playing). A clip plays until it is stopped or paused.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float spatialBlend { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}
}
