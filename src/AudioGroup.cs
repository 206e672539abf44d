/*
 * Tracks the sounds playing on one layer, keeping at most one playing unit per clip key in a
 * dictionary. The Play variants look up the cue's clip in the clip table handed in at
 * construction. They then reuse the unit already registered under that key, or claim a new one
 * from AudioUnitPool, and copy the group's Muted flag onto it. Mute, pause and stop methods fan
 * out over every registered unit, and the stop methods also empty the dictionary. The Forget,
 * Remove and Detach methods drop one unit by identity.
 */
using UnityEngine;
using System.Collections.Generic;

class AudioGroup
{
	/// <summary>
	/// Keyed by clip key, so a second cue with the same key replays on the existing unit instead of
	/// adding another.
	/// </summary>
	readonly Dictionary<string, Selravex.Audio.AudioUnit> units = new Dictionary<string, Selravex.Audio.AudioUnit>();
	private Dictionary<string, AudioClip> clips;

	/// <summary>
	/// Set by the mute and unmute methods and copied onto each unit a Play method starts, so sounds
	/// started while muted begin muted.
	/// </summary>
	public bool Muted;

	public int Layer { get; private set; }
	public bool IsMusic { get; private set; }
	public float Volume { get; set; }
	public bool HasUnits { get { return this.units.Count != 0; } }
	public bool IsSfx { get { return !this.IsMusic; } }

	/// <summary>
	/// Volume starts at 1 and Muted at false; the clip table is kept by reference and is only read
	/// here.
	/// </summary>
	internal AudioGroup(int layer, bool isMusic, Dictionary<string, AudioClip> clips)
	{
		this.IsMusic = isMusic;
		this.Layer = layer;
		this.clips = clips;
		this.Muted = false;
		this.Volume = 1;
	}
	public int GetLayer()
	{
		return this.Layer;
	}
	public int GetLayerIndex()
	{
		return this.Layer;
	}
	public int GetLayerNumber()
	{
		return this.Layer;
	}
	public int GetLayerId()
	{
		return this.Layer;
	}
	public bool ReadMusicFlag()
	{
		return this.IsMusic;
	}
	public bool IsNotMusic()
	{
		return !this.ReadMusicFlag();
	}
	public bool ReadMusicState()
	{
		return this.IsMusic;
	}
	public bool GetMusicValue()
	{
		return this.IsMusic;
	}
	public bool ReadMusicBacking()
	{
		return this.IsMusic;
	}
	public bool MatchesMusicFlag()
	{
		return this.ReadMusicFlag();
	}
	public float GetVolume()
	{
		return this.Volume;
	}
	public float GetVolumeLevel()
	{
		return this.Volume;
	}
	public void SetVolume(float value)
	{
		this.Volume = value;
	}
	public void SetVolumeValue(float value)
	{
		this.Volume = value;
	}
	/// <summary>
	/// Clears the group flag first, so units started afterwards by a Play method also come up
	/// unmuted.
	/// </summary>
	public void ResumeAll()
	{
		this.Muted = false;
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.SetMuteCheck(false);
		}
	}
	public void StopAllImmediate(bool fade = false)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.StopWithFade(fade);
		}
		// Clearing happens after the loop because removing entries while enumerating Values would
		// make the enumerator throw.
		this.units.Clear();
	}
	internal void SetAllSuspended(bool pause)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			if (pause)
			{
				unit.PauseAndHold();
			}
			else
			{
				unit.ResumeOnHold();
			}
		}
	}
	public void StopAllFaded(bool fade = false)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.StopAndResetBus(fade);
		}
		this.units.Clear();
	}
	public void Unmute()
	{
		this.Muted = false;
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.Muted = false;
		}
	}
	public void MuteAll()
	{
		this.Muted = true;
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.SetMuted(true);
		}
	}
	public void MuteUnits()
	{
		this.Muted = true;
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.Muted = true;
		}
	}
	public void SilenceGroup()
	{
		this.Muted = true;
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.SetMuteFlag(true);
		}
	}
	internal void Play(AudioCue cue)
	{
		// A key absent from the clip table, or a clip that Unity treats as destroyed, makes the
		// bool test fail. The cue is then ignored without touching the units already playing.
		AudioClip clip = (!this.clips.ContainsKey(cue.ClipKey) ? null : this.clips[cue.ClipKey]);
		if (!clip)
		{
			return ;
		}
		if (!cue.StopsOthers)
		{
			this.StopAll(false);
		}
		// Same key already registered: playback restarts on that unit instead of claiming another
		// from the pool.
		if (this.units.ContainsKey(cue.ClipKey))
		{
			this.units[cue.ClipKey].StartPlaybackNoSpatial(this, cue, clip);
			this.units[cue.ClipKey].Muted = this.Muted;
			return ;
		}
		// If the pool returns nothing, the Unity bool test fails, the cue is dropped and nothing
		// is registered, so the dictionary only holds units that actually started.
		Selravex.Audio.AudioUnit unit = AudioUnitPool.ClaimFlaggedUnit();
		if (unit)
		{
			unit.StartPlaybackNoSpatial(this, cue, clip);
			unit.Muted = this.Muted;
			this.units.Add(cue.ClipKey, unit);
		}
	}
	internal void PlayCueByKey(AudioCue cue)
	{
		AudioClip clip = (!this.clips.ContainsKey(cue.ClipKey) ? null : this.clips[cue.ReadClipName()]);
		if (!clip)
		{
			return ;
		}
		if (!cue.ReadStopsFlag())
		{
			this.StopAllLayer(true);
		}
		if (this.units.ContainsKey(cue.ReadKeyName()))
		{
			this.units[cue.ReadClipKey()].StartLoopingPlayback(this, cue, clip);
			this.units[cue.ReadClipKey()].SetMuted(this.Muted);
			return ;
		}
		Selravex.Audio.AudioUnit unit = AudioUnitPool.ClaimFreeUnit();
		if (unit)
		{
			unit.StartPlaybackNoSpatial(this, cue, clip);
			unit.SetMuted(this.Muted);
			this.units.Add(cue.ReadClipKey(), unit);
		}
	}
	internal void PlayCueFallback(AudioCue cue)
	{
		AudioClip clip = (!this.clips.ContainsKey(cue.ReadClipKey()) ? null : this.clips[cue.ReadKeyName()]);
		if (!clip)
		{
			return ;
		}
		if (!cue.ReadStopsOthers())
		{
			this.StopAllFaded(false);
		}
		if (this.units.ContainsKey(cue.ClipKey))
		{
			this.units[cue.ReadClipName()].StartPlaybackNoSpatial(this, cue, clip);
			this.units[cue.ReadClipKey()].SetMuteCheck(this.Muted);
			return ;
		}
		Selravex.Audio.AudioUnit unit = AudioUnitPool.ReserveUnitForFade();
		if (unit)
		{
			unit.StartSpatialPlayback(this, cue, clip);
			unit.SetMuteCheck(this.Muted);
			this.units.Add(cue.ClipKey, unit);
		}
	}
	public void ReleaseAll(bool fade = false)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.StopAndClear(fade);
		}
		this.units.Clear();
	}
	internal void SetAllActiveState(bool pause)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			if (pause)
			{
				unit.PauseAfterHold();
			}
			else
			{
				unit.ResumeFromHold();
			}
		}
	}
	public void ForgetUnit(Selravex.Audio.AudioUnit unit)
	{
		// Linear search by reference. The return right after Remove keeps MoveNext from running on
		// a modified dictionary, which would throw. Only the first matching entry is removed, and
		// an unknown unit changes nothing.
		for (Dictionary<string, Selravex.Audio.AudioUnit>.Enumerator enumerator = this.units.GetEnumerator();enumerator.MoveNext();)
		{
			KeyValuePair<string, Selravex.Audio.AudioUnit> entry = enumerator.Current;
			if (entry.Value == unit)
			{
				this.units.Remove(entry.Key);
				return ;
			}
		}
	}
	public void RemoveUnit(Selravex.Audio.AudioUnit unit)
	{
		for (Dictionary<string, Selravex.Audio.AudioUnit>.Enumerator enumerator = this.units.GetEnumerator();enumerator.MoveNext();)
		{
			KeyValuePair<string, Selravex.Audio.AudioUnit> entry = enumerator.Current;
			if (entry.Value == unit)
			{
				this.units.Remove(entry.Key);
				return ;
			}
		}
	}
	public void DetachUnit(Selravex.Audio.AudioUnit unit)
	{
		for (Dictionary<string, Selravex.Audio.AudioUnit>.Enumerator enumerator = this.units.GetEnumerator();enumerator.MoveNext();)
		{
			KeyValuePair<string, Selravex.Audio.AudioUnit> entry = enumerator.Current;
			if (entry.Value == unit)
			{
				this.units.Remove(entry.Key);
				return ;
			}
		}
	}
	public void StopAllLayer(bool fade = false)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.StopWithFadeOut(fade);
		}
		this.units.Clear();
	}
	public void StopAll(bool fade = false)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			unit.Stop(fade);
		}
		this.units.Clear();
	}
	/// <summary>
	/// Only pauses or resumes; unlike the stop methods it keeps every unit registered, so a later
	/// resume reaches the same units.
	/// </summary>
	internal void PauseOrResumeAll(bool pause)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			if (pause)
			{
				unit.Pause();
			}
			else
			{
				unit.UnPause();
			}
		}
	}
	internal void SetAllPausedState(bool pause)
	{
		foreach (Selravex.Audio.AudioUnit unit in this.units.Values)
		{
			if (pause)
			{
				unit.PauseHeld();
			}
			else
			{
				unit.ResumeIfHeld();
			}
		}
	}
	/// <summary>
	/// A key with no registered unit leaves everything unchanged.
	/// </summary>
	internal void SetUnitPausedByKey(bool pause, string key)
	{
		if (this.units.ContainsKey(key))
		{
			if (pause)
			{
				this.units[key].PauseHeld();
			}
			else
			{
				this.units[key].ResumeIfLooping();
			}
		}
	}
	internal void PauseOrResumeUnit(bool pause, string key)
	{
		if (this.units.ContainsKey(key))
		{
			if (pause)
			{
				this.units[key].Pause();
			}
			else
			{
				this.units[key].UnPause();
			}
		}
	}
}
