using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's sound system: the volume settings, the clip table and one group per layer (music, sounds), played
/// through the pool of units that Awake builds under this object.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public const int MusicLayer = 0;
	public const int SoundsLayer = 1;

	/// <summary>Clip key to clip, shared by the groups; the caller fills it.</summary>
	public readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

	private AudioGroup[] groups;

	public VolumeSettings Settings { get; private set; }

	private void Awake()
	{
		this.Settings = new VolumeSettings();
		this.groups = new AudioGroup[] { new AudioGroup(MusicLayer, true, this.Clips), new AudioGroup(SoundsLayer, false, this.Clips) };
		AudioUnitPool.CreateUnitPoolGroup26(this);
	}

	/// <summary>
	/// Plays the cue on the layer. A cue made with stopsOthers false stops the layer's other units first; one made
	/// with true plays alongside them.
	/// </summary>
	public void Play(AudioCue cue, int layer)
	{
		AudioGroup group = this.groups[layer];
		cue.AttachSettings(this.Settings);
		cue.ApplyMusicOverride(group.IsMusic);
		group.Play(cue);
	}

	public void SetLayerVolume(int layer, float volume)
	{
		this.groups[layer].Volume = volume;
	}

	/// <summary>fade true lowers the volume by x0.9 a frame before stopping; false stops at once.</summary>
	public void Stop(int layer, bool fade)
	{
		this.groups[layer].StopAll(fade);
	}

	public void Pause(int layer, bool pause)
	{
		this.groups[layer].PauseOrResumeAll(pause);
	}

	public void Pause(int layer, string key, bool pause)
	{
		this.groups[layer].PauseOrResumeUnit(pause, key);
	}

	public void Mute(int layer, bool mute)
	{
		if (mute)
		{
			this.groups[layer].MuteAll();
		}
		else
		{
			this.groups[layer].Unmute();
		}
	}

	private readonly List<Selravex.Audio.AudioUnit> heldByApplication = new List<Selravex.Audio.AudioUnit>();

	/// <summary>The application pause holds the units still playing (not those the game paused); its resume lets go of those alone.</summary>
	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			this.heldByApplication.AddRange(this.GetComponentsInChildren<Selravex.Audio.AudioUnit>().Where(unit => !unit.IsHeld && !unit.IsInactive));
			this.heldByApplication.ForEach(unit => unit.Pause());
		}
		else
		{
			this.heldByApplication.ForEach(unit => unit.UnPause());
			this.heldByApplication.Clear();
		}
	}
}
