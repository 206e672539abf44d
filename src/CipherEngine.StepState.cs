public partial class CipherEngine : CipherBase, ICipherMode, IKeySchedule
{
	private partial class StepState
	{
		/// <summary>
		/// Puts the state in the unset phase with a pending mark. Phase becomes uint.MaxValue,
		/// which is neither 0 nor 1, so every Phase == 0 and Phase == 1 check in this class returns
		/// false afterwards. Each setter here writes both fields, so whatever IsPending held before
		/// is always replaced.
		/// </summary>
		public void MarkUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		/// <summary>
		/// Phase 1 is the value every active check in this class compares against. IsPending ends
		/// false, so this leaves a settled active state.
		/// </summary>
		public void StartActive()
		{
			Phase = 1u;
			IsPending = false;
		}

		/// <summary>
		/// Gives the same Phase as MarkUnsetPending but clears IsPending instead of setting it, so
		/// the two results differ only in that flag.
		/// </summary>
		public void ClearUnset()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		/// <summary>
		/// Phase 0 is the value every idle check compares against. Phase and IsPending together
		/// hold three phases times two flag values, six combinations, and each setter here picks
		/// exactly one.
		/// </summary>
		public void ResetIdle()
		{
			Phase = 0u;
			IsPending = false;
		}

		/// <summary>
		/// Reads Phase only and ignores IsPending, so a pending active state (for example after
		/// MarkActivePending) also returns true.
		/// </summary>
		public bool IsActive()
		{
			return Phase == 1;
		}

		/// <summary>
		/// For example, after this call IsActive returns true and IsIdle returns false, with
		/// IsPending true.
		/// </summary>
		public void MarkActivePending()
		{
			Phase = 1u;
			IsPending = true;
		}

		public bool IsRunning()
		{
			return Phase == 1;
		}

		public void MarkIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		/// <summary>
		/// True only when Phase is exactly 0. The unset value uint.MaxValue and the active value 1
		/// both give false.
		/// </summary>
		public bool IsIdle()
		{
			return Phase == 0;
		}

		public bool HasActivePhase()
		{
			return Phase == 1;
		}

		public void SetActiveFlagged()
		{
			Phase = 1u;
			IsPending = true;
		}

		public bool IsIdleState()
		{
			return Phase == 0;
		}

		public void SetIdleClear()
		{
			Phase = 0u;
			IsPending = false;
		}

		public bool IsActivated()
		{
			return Phase == 1;
		}

		public bool IsEngaged()
		{
			return Phase == 1;
		}

		public void ArmActive()
		{
			Phase = 1u;
			IsPending = true;
		}

		public void ArmUnsetFlag()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		/// <summary>
		/// Despite its name, this leaves IsPending true, exactly as ArmUnsetFlag does.
		/// </summary>
		public void ReleaseUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public bool IsEngagedNow()
		{
			return Phase == 1;
		}

		public void ClearUnsetState()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		public bool IsEngagedFlag()
		{
			return Phase == 1;
		}

		public bool IsActiveMarked()
		{
			return Phase == 1;
		}

		public void FlagIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		public void DropUnsetState()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		public void RaiseIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		public void FlagUnsetOnExit()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void QueueIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		public void QueueUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void HoldUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void ClearUnsetMark()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		public bool HasActiveFlag()
		{
			return Phase == 1;
		}

		public void StartActivePending()
		{
			Phase = 1u;
			IsPending = true;
		}

		public void RaiseUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void HoldIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		public void PostIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		public bool IsActiveOnCheck()
		{
			return Phase == 1;
		}

		public bool IsActiveState()
		{
			return Phase == 1;
		}

		/// <summary>
		/// Keeps Phase at 1, so every active check still returns true after this call. Only
		/// IsPending changes, to false, giving the same result as StartActive.
		/// </summary>
		public void StopActive()
		{
			Phase = 1u;
			IsPending = false;
		}

		public void DeferIdlePending()
		{
			Phase = 0u;
			IsPending = true;
		}

		public bool IsIdleChecked()
		{
			return Phase == 0;
		}

		public void ClearIdle()
		{
			Phase = 0u;
			IsPending = false;
		}

		public bool IsActiveRaised()
		{
			return Phase == 1;
		}

		public void UnmarkUnset()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		public bool HasIdlePhase()
		{
			return Phase == 0;
		}

		public bool IsIdleReturned()
		{
			return Phase == 0;
		}

		public bool IsIdleCleared()
		{
			return Phase == 0;
		}

		public void PostUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void DeferUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void UnsetAll()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		public bool IsActiveEntry()
		{
			return Phase == 1;
		}

		public void KeepActivePending()
		{
			Phase = 1u;
			IsPending = true;
		}

		/// <summary>
		/// Phase stays 1 here. The only effect is on IsPending, which ends false.
		/// </summary>
		public void ClearActiveFlag()
		{
			Phase = 1u;
			IsPending = false;
		}

		public bool IsIdleLatched()
		{
			return Phase == 0;
		}

		public void ScheduleUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void RaiseActivePending()
		{
			Phase = 1u;
			IsPending = true;
		}

		/// <summary>
		/// Leaves the state active, with Phase 1 and IsPending false, the same pair StartActive
		/// writes.
		/// </summary>
		public void EndActive()
		{
			Phase = 1u;
			IsPending = false;
		}

		public void ChainUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public void PostActivePending()
		{
			Phase = 1u;
			IsPending = true;
		}

		public bool IsActiveDone()
		{
			return Phase == 1;
		}

		public bool IsIdleReady()
		{
			return Phase == 0;
		}

		public void ClearUnsetFlag()
		{
			Phase = uint.MaxValue;
			IsPending = false;
		}

		public bool IsActiveReady()
		{
			return Phase == 1;
		}

		public void SignalUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		/// <summary>
		/// Gives the same pair as ResetIdle: Phase 0 with IsPending false.
		/// </summary>
		public void ParkIdle()
		{
			Phase = 0u;
			IsPending = false;
		}

		public void TriggerUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public bool IsIdleWaiting()
		{
			return Phase == 0;
		}

		public bool IsIdleSettled()
		{
			return Phase == 0;
		}

		public void ReleaseIdle()
		{
			Phase = 0u;
			IsPending = false;
		}

		public bool IsIdleFinished()
		{
			return Phase == 0;
		}

		public bool IsActiveLatched()
		{
			return Phase == 1;
		}

		/// <summary>
		/// Phase becomes 0 rather than the unset value, so idle checks return true after this call.
		/// </summary>
		public void StopIdle()
		{
			Phase = 0u;
			IsPending = false;
		}

		public bool IsIdleRaised()
		{
			return Phase == 0;
		}

		public void NotifyUnsetPending()
		{
			Phase = uint.MaxValue;
			IsPending = true;
		}

		public bool IsIdleDone()
		{
			return Phase == 0;
		}

		public void ScheduleActivePending()
		{
			Phase = 1u;
			IsPending = true;
		}

		public bool IsActiveWaiting()
		{
			return Phase == 1;
		}

		public bool IsEngagedWaiting()
		{
			return Phase == 1;
		}

		/// <summary>
		/// Leaves the state idle, with Phase 0 and IsPending false, not unset.
		/// </summary>
		public void ShutdownIdle()
		{
			Phase = 0u;
			IsPending = false;
		}

		public bool IsActiveSettled()
		{
			// Like every Phase == 1 check here, this gives no way to tell a pending state from a
			// settled one.
			return Phase == 1;
		}
	}

	/// <summary>
	/// With no explicit values, C# numbers the members from zero: Initial is 0 and Second is 1.
	/// </summary>
	private enum StepKind
	{
		Initial,
		Second
	}
}
