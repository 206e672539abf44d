/*
 * Plays one non-spatial clip through a lazily created AudioSource, with its volume set to the
 * product of an AudioGroup volume and an AudioCue volume. StartPlaybackNoSpatial sets up the
 * source, group and cue. Update then reapplies the volume each frame, or steps a fade-out that
 * Stop(true) requested. Pause and UnPause use the IsHeld flag and _wasPlaying so that resuming
 * only restarts a source that was actually playing. The remaining wrappers forward to these
 * members or to the group's unit bookkeeping.
 */
namespace Selravex.Audio
{
	using UnityEngine;

	public class AudioUnit : MonoBehaviour
	{
		internal void Update()
		{
			// A held or inactive unit is left alone, so a fade makes no progress while the unit is
			// paused.
			if (this.IsHeld || this.IsInactive)
			{
				return;
			}
			if (this._isFading)
			{
				// The fade is per frame, not per second, so its length depends on frame rate.
				// Starting at 1.0, the volume goes 0.9, 0.81 and so on, passes 0.0523 after 28
				// frames and drops to 0.0471 on the 29th, which stops the source.
				float num = this._audioSource.volume * 0.9f;
				if (num < 0.05f)
				{
					this.Stop(false);
					this._isFading = false;
				}
				else
				{
					this._audioSource.volume = num;
				}
			}
			else
			{
				// Reapplying the volume every frame makes changes to the group or cue volume
				// audible immediately. For example, a group volume of 0.5 and a cue volume of 0.8
				// give 0.4.
				this._audioSource.volume = this._group.Volume * this._props.Volume;
			}
		}

		public void Stop(bool fade = false)
		{
			if (!this._audioSource)
			{
				return;
			}
			// A hard stop also clears the hold, so a paused unit becomes inactive at once. With
			// fade set to true, the source keeps playing until Update reaches the threshold.
			if (!fade)
			{
				this._audioSource.Stop();
				this.IsHeld = false;
				this._wasPlaying = false;
			}
			else
			{
				this._isFading = true;
			}
		}

		internal bool IsHeld { get; private set; }

		public void Pause()
		{
			if (this._audioSource == null || this.IsHeld)
			{
				return;
			}
			this.IsHeld = true;
			// The playing state is recorded before pausing, so UnPause does not restart a clip
			// that had already ended.
			this._wasPlaying = this._audioSource.isPlaying;
			this._audioSource.Pause();
		}

		public bool Muted
		{
			get
			{
				// This assumes StartPlaybackNoSpatial has already created the source.
				return this._audioSource.mute;
			}
			set
			{
				this._audioSource.mute = value;
			}
		}

		internal bool IsInactive
		{
			get
			{
				// A paused unit still counts as active.
				return !this._audioSource || (this._audioSource && !this._audioSource.isPlaying && !this.IsHeld);
			}
		}

		internal void StartPlaybackNoSpatial(AudioGroup group, AudioCue props, AudioClip clip)
		{
			this._props = props;
			// The source is created once and then reused. The spatial blend of zero is set only
			// when the source is created.
			if (!this._audioSource)
			{
				this._audioSource = base.gameObject.AddComponent<AudioSource>();
				this._audioSource.spatialBlend = 0f;
			}
			this._audioSource.clip = clip;
			this._audioSource.loop = props.Loop;
			this._audioSource.volume = group.Volume * props.Volume;
			this._group = group;
			this.IsHeld = false;
			this._wasPlaying = false;
			this._audioSource.Play();
		}

		public void UnPause()
		{
			if (this._audioSource == null || !this.IsHeld)
			{
				return;
			}
			if (this._wasPlaying)
			{
				this._audioSource.Play();
			}
			// Resuming reapplies the group and cue volume, which replaces any partly faded volume.
			this._audioSource.volume = this._group.Volume * this._props.Volume;
			this.IsHeld = false;
			this._wasPlaying = false;
		}

		/// <summary>
		/// Each bus method returns early until a playback has assigned a group.
		/// </summary>
		internal void ReleaseFromBus()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.RemoveUnit(this);
		}

		internal void ReleaseFromBusOnEnd()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.RemoveUnit(this);
		}

		internal void ReattachToBus()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.ForgetUnit(this);
		}

		internal void DetachFromBus()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.RemoveUnit(this);
		}

		internal void DetachFromBusOnDestroy()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.RemoveUnit(this);
		}

		internal void ReleaseToBusPool()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.DetachUnit(this);
		}

		internal void RegisterWithBus()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.ForgetUnit(this);
		}

		internal void RegisterWithBusNow()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.ForgetUnit(this);
		}

		internal void RegisterWithBusLate()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.ForgetUnit(this);
		}

		internal void DetachFromBusNow()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.RemoveUnit(this);
		}

		internal void DetachFromBusLater()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.RemoveUnit(this);
		}

		internal void RegisterBusAgain()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.ForgetUnit(this);
		}

		internal void ReleaseBusRegistration()
		{
			if (this._group == null)
			{
				return;
			}
			this._group.ForgetUnit(this);
		}

		/// <summary>
		/// These wrappers forward their arguments unchanged.
		/// </summary>
		internal void SetMuteCheck(bool value) => this.Muted = value;
		internal void SetMuted(bool value) => this.Muted = value;
		internal void SetMuteFlag(bool value) => this.Muted = value;
		internal void StopWithFade(bool fade) => this.Stop(fade);
		internal void StopAndResetBus(bool fade) => this.Stop(fade);
		internal void StopAndClear(bool fade) => this.Stop(fade);
		internal void StopWithFadeOut(bool fade) => this.Stop(fade);
		internal void PauseAndHold() => this.Pause();
		internal void PauseAfterHold() => this.Pause();
		internal void PauseHeld() => this.Pause();
		internal void ResumeOnHold() => this.UnPause();
		internal void ResumeFromHold() => this.UnPause();
		internal void ResumeIfHeld() => this.UnPause();
		internal void ResumeIfLooping() => this.UnPause();
		internal void StartLoopingPlayback(AudioGroup group, AudioCue props, AudioClip clip) => this.StartPlaybackNoSpatial(group, props, clip);
		internal void StartSpatialPlayback(AudioGroup group, AudioCue props, AudioClip clip) => this.StartPlaybackNoSpatial(group, props, clip);
		internal bool IsSilentAndStopped() => this.IsInactive;
		internal bool IsNotActive() => this.IsInactive;
		internal bool IsSilentNotPlaying() => this.IsInactive;
		internal bool IsNotPlayingOrHeld() => this.IsInactive;
		internal bool IsStoppedNotHeld() => this.IsInactive;
		internal bool IsReadyToStop() => this.IsInactive;
		internal bool IsStillPlaying() => this.IsInactive;
		internal bool IsPlayingOrNotHeld() => this.IsInactive;

		private AudioSource _audioSource;

		private AudioGroup _group;

		private bool _isFading;

		private AudioCue _props;

		/// <summary>
		/// True only between Pause and the next UnPause or Stop, when the source was playing at the
		/// moment it was paused.
		/// </summary>
		private bool _wasPlaying;
	}
}
