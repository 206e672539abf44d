/*
 * Keeps master, sound and music volume levels plus a mute flag, loading them from PlayerPrefs when
 * constructed and saving each change back at once. The raw levels are stored separately, while the
 * public getters return effective levels: each channel times the master, and zero for every
 * channel while muted. Each volume setter clamps to 0..1, ignores changes smaller than 0.01, then
 * raises the affected change events with the new effective level before saving. Subscribers attach
 * through the two public events, whose accessors update the private handler fields without locks.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public class VolumeSettings
{
	public delegate void VolumeChangedHandler(float volume);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private VolumeChangedHandler SoundsVolumeChanged;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private VolumeChangedHandler MusicVolumeChanged;
	private float masterVolume;
	private float soundsVolume;
	private float musicVolume;
	private bool muted;

	protected virtual void RaiseMusicVolumeChanged3(float volume)
	{
		if (MusicVolumeChanged != null)
		{
			MusicVolumeChanged(volume);
		}
	}

	/// <summary>
	/// Missing keys fall back to full volume (1) and unmuted; the mute flag is stored as an int,
	/// with 1 meaning muted.
	/// </summary>
	internal VolumeSettings()
	{
		masterVolume = PlayerPrefs.GetFloat("_masterVolume", 1f);
		musicVolume = PlayerPrefs.GetFloat("_musicVolume", 1f);
		soundsVolume = PlayerPrefs.GetFloat("_soundsVolume", 1f);
		muted = PlayerPrefs.GetInt("_muted", 0) == 1;
	}

	/// <summary>
	/// Each accessor builds a new combined delegate and swaps it in only if the field still holds
	/// the delegate it read, retrying otherwise, so concurrent subscribe or unsubscribe calls are
	/// not lost.
	/// </summary>
	public event VolumeChangedHandler SoundsVolumeChanged2
	{
		add
		{
			VolumeChangedHandler current = SoundsVolumeChanged;
			VolumeChangedHandler previous;
			do
			{
				previous = current;
				VolumeChangedHandler combined = (VolumeChangedHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref SoundsVolumeChanged, combined, previous);
			}
			while ((object)current != previous);
		}
		remove
		{
			VolumeChangedHandler current = SoundsVolumeChanged;
			VolumeChangedHandler previous;
			do
			{
				previous = current;
				VolumeChangedHandler combined = (VolumeChangedHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref SoundsVolumeChanged, combined, previous);
			}
			while ((object)current != previous);
		}
	}

	public event VolumeChangedHandler MusicVolumeChanged2
	{
		add
		{
			VolumeChangedHandler current = MusicVolumeChanged;
			VolumeChangedHandler previous;
			do
			{
				previous = current;
				VolumeChangedHandler combined = (VolumeChangedHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref MusicVolumeChanged, combined, previous);
			}
			while ((object)current != previous);
		}
		remove
		{
			VolumeChangedHandler current = MusicVolumeChanged;
			VolumeChangedHandler previous;
			do
			{
				previous = current;
				VolumeChangedHandler combined = (VolumeChangedHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref MusicVolumeChanged, combined, previous);
			}
			while ((object)current != previous);
		}
	}

	public float GetMasterScaled4() => SoundsVolume;

	public float GetMusicScaled4() => MusicVolume;

	public float MasterVolume
	{
		get
		{
			// While muted this returns 0, which zeroes both scaled volumes but keeps the stored
			// levels for when mute is lifted.
			if (IsMuted)
			{
				return 0f;
			}
			return masterVolume;
		}
		set
		{
			value = Mathf.Clamp01(value);
			// Changes under 0.01 are dropped, so setting 0.505 when the stored level is 0.5 does
			// nothing and raises no event.
			if (!(Math.Abs(value - masterVolume) < 0.01f))
			{
				masterVolume = value;
				// The master scales both channels, so both events fire; for example master 0.5
				// with sounds 0.8 reports 0.4.
				RaiseSoundsVolumeChanged1(SoundsVolume);
				RaiseMusicVolumeChanged3(MusicVolume);
				PlayerPrefs.SetFloat("_masterVolume", masterVolume);
				PlayerPrefs.Save();
			}
		}
	}

	protected virtual void RaiseSoundsVolumeChanged1(float volume)
	{
		if (SoundsVolumeChanged != null)
		{
			SoundsVolumeChanged(volume);
		}
	}

	public bool IsMuted
	{
		get
		{
			return muted;
		}
		set
		{
			if (value != muted)
			{
				muted = value;
				// Muting or unmuting changes both effective levels, so both events fire with the
				// new values, 0 when muted.
				RaiseSoundsVolumeChanged1(SoundsVolume);
				RaiseMusicVolumeChanged3(MusicVolume);
				PlayerPrefs.SetInt("_muted", muted ? 1 : 0);
				PlayerPrefs.Save();
			}
		}
	}

	public float SoundsVolume
	{
		get
		{
			// The getter returns the scaled level, while the setter clamps, compares and stores
			// the raw level.
			return soundsVolume * MasterVolume;
		}
		set
		{
			value = Mathf.Clamp01(value);
			if (!(Math.Abs(value - soundsVolume) < 0.01f))
			{
				soundsVolume = Mathf.Clamp01(value);
				RaiseSoundsVolumeChanged1(SoundsVolume);
				PlayerPrefs.SetFloat("_soundsVolume", soundsVolume);
				PlayerPrefs.Save();
			}
		}
	}

	public float MusicVolume
	{
		get
		{
			return musicVolume * MasterVolume;
		}
		set
		{
			value = Mathf.Clamp01(value);
			if (!(Math.Abs(value - musicVolume) < 0.01f))
			{
				musicVolume = Mathf.Clamp01(value);
				// Only the music event fires, since the master and sound levels are unchanged.
				RaiseMusicVolumeChanged3(MusicVolume);
				PlayerPrefs.SetFloat("_musicVolume", musicVolume);
				PlayerPrefs.Save();
			}
		}
	}
}
