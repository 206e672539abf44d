/*
 * Describes one playable sound: an id, the key of its clip, loop and stop-others flags, a base
 * volume clamped to 0–1, and whether it counts as music. The effective volume multiplies that base
 * by the music or sounds level of an attached VolumeSettings. A settings object therefore has to
 * be bound through one of the internal attach methods before Volume or GetScaledVolume is read.
 * The many Read, Set, Apply and Bind methods are plain aliases over the same few fields.
 */
using UnityEngine;
public class AudioCue
{
	private float baseVolume;
	private VolumeSettings settings;

	public int Id { get; private set; }
	public string ClipKey { get; private set; }
	public bool Loop { get; private set; }
	public bool StopsOthers { get; private set; }
	public bool IsMusic { get; private set; }

	/// <summary>
	/// Reading depends on settings being attached and on IsMusic, which the constructor leaves
	/// false until an Apply method changes it. For example, a base of 0.5 on a music cue with
	/// MusicVolume 0.8 gives 0.4. Writing clamps the value, so 1.5 stores 1 and -0.2 stores 0.
	/// </summary>
	public float Volume { get { return this.baseVolume * ((!this.IsMusic ? this.settings.SoundsVolume : this.settings.MusicVolume)); } set { this.baseVolume = Mathf.Clamp01(value); } }
	public AudioCue(int id, string key, bool loop, bool stopsOthers, float volume)
	{
		this.Volume = volume;
		this.StopsOthers = stopsOthers;
		this.Loop = loop;
		this.ClipKey = key;
		this.Id = id;
	}
	public int ReadCueId()
	{
		return this.Id;
	}
	public int ReadIdValue()
	{
		return this.Id;
	}
	public int ReadIdNumber()
	{
		return this.Id;
	}
	public int ReadCueNumber()
	{
		return this.Id;
	}
	public int ReadCueIdentifier()
	{
		return this.Id;
	}
	public string ReadClipKey()
	{
		return this.ClipKey;
	}
	public string ReadKeyName()
	{
		return this.ClipKey;
	}
	public string ReadClipName()
	{
		return this.ClipKey;
	}
	public bool ReadLoopFlag()
	{
		return this.Loop;
	}
	public bool ReadLoop()
	{
		return this.Loop;
	}
	public bool ReadStopsOthers()
	{
		return this.StopsOthers;
	}
	public bool ReadStopsFlag()
	{
		return this.StopsOthers;
	}
	public bool ReadCueMusic()
	{
		return this.IsMusic;
	}
	public bool ReadMusicState()
	{
		return this.IsMusic;
	}
	public bool ReadMusicFlagValue()
	{
		return this.IsMusic;
	}
	public bool ReadMusicFlagState()
	{
		return this.IsMusic;
	}
	public void SetBaseVolume(float value)
	{
		this.baseVolume = Mathf.Clamp01(value);
	}
	public void SetVolumeScale(float value)
	{
		this.baseVolume = Mathf.Clamp01(value);
	}
	public float GetScaledVolume()
	{
		return this.baseVolume * ((!this.ReadMusicState() ? this.settings.GetMasterScaled4() : this.settings.GetMusicScaled4()));
	}
	internal void ApplyMusicOverride(bool isMusic)
	{
		this.IsMusic = isMusic;
	}
	internal void ApplyMusicFlag(bool isMusic)
	{
		this.IsMusic = isMusic;
	}
	internal void ApplyMusicState(bool isMusic)
	{
		this.IsMusic = isMusic;
	}
	internal void ApplyMusicFlagAlt(bool isMusic)
	{
		this.IsMusic = isMusic;
	}
	internal void AttachSettings(VolumeSettings volumeSettings)
	{
		this.settings = volumeSettings;
	}
	internal void BindSettings(VolumeSettings volumeSettings)
	{
		this.settings = volumeSettings;
	}
	internal void BindSettingsNew(VolumeSettings volumeSettings)
	{
		this.settings = volumeSettings;
	}
	internal void BindSettingsAlt(VolumeSettings volumeSettings)
	{
		this.settings = volumeSettings;
	}
}
