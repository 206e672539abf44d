using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests.Audio
{
	public class AudioTests : EngineTest
	{
		const int Music = AudioManager.MusicLayer, Sounds = AudioManager.SoundsLayer;

		static AudioManager NewManager(params string[] keys)
		{
			AudioManager audio = new GameObject("audio").AddComponent<AudioManager>();
			foreach (string key in keys)
				audio.Clips[key] = new AudioClip { name = key };
			return audio;
		}

		static AudioSource Source(AudioManager audio, string key) =>
			audio.GetComponentsInChildren<AudioSource>().Single(s => s.clip.name == key);

		[Fact]
		public void PlayScalesByGroupCueAndSettingsIgnoresUnknownKeysAndReusesTheKeysUnit()
		{
			AudioManager audio = NewManager("click", "beep", "theme");
			audio.Settings.SoundsVolume = 0.8f;
			audio.Settings.MusicVolume = 0.4f;
			audio.SetLayerVolume(Sounds, 0.5f);
			audio.Play(new AudioCue(1, "click", false, true, 0.5f), Sounds);
			audio.Play(new AudioCue(2, "theme", true, true, 1f), Music);
			audio.Play(new AudioCue(3, "nope", false, false, 1f), Sounds);
			AudioSource click = Source(audio, "click");
			Assert.True(click.isPlaying);
			Assert.Equal(0.2f, click.volume, 3);
			Assert.Equal(0.4f, Source(audio, "theme").volume, 3);
			Assert.True(Source(audio, "theme").loop);

			audio.Play(new AudioCue(1, "click", false, true, 1f), Sounds);
			Assert.Same(click, Source(audio, "click"));
			Assert.Equal(0.4f, click.volume, 3);
			Assert.Equal(2, audio.GetComponentsInChildren<AudioSource>().Length);

			// stopsOthers false stops the layer's other units first; true (above) plays alongside.
			audio.Play(new AudioCue(4, "beep", false, false, 1f), Sounds);
			Assert.Equal(new[] { "beep", "theme" },
				audio.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n));
		}

		[Fact]
		public void VolumeChangesReachPlayingUnitsNextFrameAndPersist()
		{
			AudioManager audio = NewManager("click", "theme");
			audio.Play(new AudioCue(1, "click", false, true, 1f), Sounds);
			audio.Play(new AudioCue(2, "theme", true, true, 1f), Music);
			AudioSource click = Source(audio, "click"), theme = Source(audio, "theme");
			audio.Settings.MasterVolume = 0.5f;
			audio.Settings.MusicVolume = 0.4f;
			audio.Settings.SoundsVolume = 0.6f;
			Assert.Equal(1f, click.volume);
			EngineHost.Step(0.02f);
			Assert.Equal(0.3f, click.volume, 3);
			Assert.Equal(0.2f, theme.volume, 3);
			audio.Settings.IsMuted = true;
			EngineHost.Step(0.02f);
			Assert.Equal(0f, click.volume);
			Assert.Equal(0f, theme.volume);

			Application.persistentDataPath = DataDir;
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("_masterVolume"));
			Assert.Equal(0.4f, PlayerPrefs.GetFloat("_musicVolume"));
			Assert.Equal(0.6f, PlayerPrefs.GetFloat("_soundsVolume"));
			Assert.Equal(1, PlayerPrefs.GetInt("_muted"));
			var reloaded = new VolumeSettings();
			Assert.True(reloaded.IsMuted);
			reloaded.IsMuted = false;
			Assert.Equal(0.3f, reloaded.SoundsVolume, 3);
		}

		[Fact]
		public void StopFadesByNineTenthsAFrameOrStopsAtOnce()
		{
			AudioManager audio = NewManager("click", "theme");
			audio.Play(new AudioCue(1, "click", false, true, 0.5f), Sounds);
			audio.Play(new AudioCue(2, "theme", true, true, 1f), Music);
			AudioSource click = Source(audio, "click"), theme = Source(audio, "theme");
			audio.Stop(Sounds, true);
			audio.Stop(Music, false);
			Assert.False(theme.isPlaying);
			EngineHost.Step(0.02f);
			Assert.Equal(0.45f, click.volume, 3);
			EngineHost.Run(20, 0.02f);
			Assert.True(click.isPlaying);
			EngineHost.Step(0.02f);
			Assert.False(click.isPlaying);
		}

		[Fact]
		public void PauseAndResumeALayerOrOneKey()
		{
			AudioManager audio = NewManager("click", "beep", "theme");
			audio.Play(new AudioCue(1, "click", true, true, 1f), Sounds);
			audio.Play(new AudioCue(2, "beep", true, true, 1f), Sounds);
			audio.Play(new AudioCue(3, "theme", true, true, 1f), Music);
			AudioSource click = Source(audio, "click"), beep = Source(audio, "beep"), theme = Source(audio, "theme");
			audio.Pause(Sounds, "click", true);
			Assert.False(click.isPlaying);
			Assert.True(beep.isPlaying);
			audio.Pause(Sounds, true);
			Assert.False(beep.isPlaying);
			Assert.True(theme.isPlaying);
			audio.Pause(Sounds, false);
			Assert.True(click.isPlaying && beep.isPlaying);
			audio.Pause(Music, true); // what the game paused stays paused when the application resumes
			audio.Pause(Sounds, "click", true);
			EngineHost.Pause(true);
			Assert.False(click.isPlaying || beep.isPlaying || theme.isPlaying);
			EngineHost.Pause(false);
			Assert.True(beep.isPlaying);
			Assert.False(click.isPlaying || theme.isPlaying);
		}

		[Fact]
		public void MuteAndUnmuteALayer()
		{
			AudioManager audio = NewManager("click", "beep", "theme");
			audio.Play(new AudioCue(1, "click", true, true, 1f), Sounds);
			audio.Play(new AudioCue(2, "theme", true, true, 1f), Music);
			audio.Mute(Sounds, true);
			audio.Play(new AudioCue(3, "beep", true, true, 1f), Sounds);
			Assert.True(Source(audio, "click").mute);
			Assert.True(Source(audio, "beep").mute);
			Assert.False(Source(audio, "theme").mute);
			audio.Mute(Sounds, false);
			Assert.False(Source(audio, "click").mute || Source(audio, "beep").mute);
		}
	}
}
