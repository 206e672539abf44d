/*
 * Implements an authorization state on top of EventMachineBase<object>. Most of its methods either
 * return a fixed default for subclasses to override or call CallEvent with an event number and a
 * second argument. Two static fields hold one current state and one parent, and every instance
 * shares them. The Create methods replace the current state with a fresh AuthState, and each
 * Assign method overwrites one of the two fields without any check. The FromParent getters read
 * text from whichever parent was assigned last and return string.Empty while none is set. The
 * Proceed methods add one more layer of forwarding onto the virtual Raise methods, so overriding a
 * Raise method also changes its Proceed callers.
 */
using System.Collections.Generic;

public class AuthState : EventMachineBase<object>
{
	/// <summary>
	/// The members take the values 0 through 4, the same numbers used as first arguments to
	/// CallEvent for finish (0), cancel (1), achievement failure (2) and verification failure (4);
	/// no method here sends 3.
	/// </summary>
	public enum AuthEvent
	{
		EVENT_AUTHORIZE_FINISH,
		EVENT_AUTHORIZE_CANCEL,
		EVENT_POST_ACHIEVEMENT_FAILED,
		EVENT_REQUEST_VERIFICATION_DATA_SUCCSESS,
		EVENT_REQUEST_VERIFICATION_DATA_FAILED
	}

	public enum SocialProvider
	{
		SOCIAL_NONE,
		SOCIAL_SELRAVEX,
		SOCIAL_GOOGLE,
		SOCIAL_GAME_CENTER
	}

	/// <summary>
	/// Both constructors start IsHandled at false. The parameterless one gives an empty Message and
	/// Code 0.
	/// </summary>
	public class EventPayload
	{
		public string Message;

		public int Code;

		public bool IsHandled;

		public EventPayload()
		{
			Message = string.Empty;
			Code = 0;
			IsHandled = false;
		}

		/// <summary>
		/// The message is stored exactly as given, including null.
		/// </summary>
		public EventPayload(string message, int code)
		{
			Message = message;
			Code = code;
			IsHandled = false;
		}
	}

	/// <summary>
	/// Static, so the last Create or Assign call wins for every instance: CreateFirst() followed by
	/// AssignInstance(x) leaves current referring to x.
	/// </summary>
	private static AuthState current;

	/// <summary>
	/// Null until one of the Assign*Parent methods runs; while it is null, every FromParent getter
	/// returns string.Empty.
	/// </summary>
	private static AuthState parent;

	public virtual void OnEnter()
	{
	}

	public virtual bool AllowsRetry()
	{
		return false;
	}

	public virtual bool IsCancelable()
	{
		return false;
	}

	public virtual bool ShouldContinue()
	{
		return true;
	}

	public virtual void OnLeave()
	{
	}

	public virtual bool IsReady()
	{
		return true;
	}

	/// <summary>
	/// Sends event 1 with argument 1, while RaiseCancelled, RaiseDismissed and RaiseDismissAgain
	/// send event 1 with 0; the second argument is the only thing that separates these calls.
	/// </summary>
	public virtual void RaiseAuthorizeCancel()
	{
		CallEvent(1, 1);
	}

	public virtual void RaiseAuthorizeFinish()
	{
		CallEvent(0, 0);
	}

	/// <summary>
	/// Goes through the virtual RaiseFinish, so with no overrides this ends as CallEvent(0, 0).
	/// </summary>
	public virtual void ProceedToFinish()
	{
		RaiseFinish();
	}

	/// <summary>
	/// Event number 8 lies past the last AuthEvent value, which is 4.
	/// </summary>
	protected void RaiseCustomEvent(AuthState.EventPayload payload)
	{
		CallEvent(8, payload);
	}

	/// <summary>
	/// Asks the parent for GetDefaultName. A plain AuthState parent returns empty there too, so a
	/// non-empty result needs a parent subclass that overrides it. GetAliasFromParent,
	/// GetIdentifierFromParent, GetLabelFromParent and GetNameFromParentOnce read the same source.
	/// </summary>
	public virtual string GetNameFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultName();
		}
		return string.Empty;
	}

	protected void RaiseAchievementFailed(AuthState.EventPayload payload)
	{
		CallEvent(2, payload);
	}

	/// <summary>
	/// Each Create method builds a new object and stores it in current, replacing whatever was
	/// assigned before. Calling CreateFirst twice returns two different objects, and current refers
	/// to the second.
	/// </summary>
	public static AuthState CreateFirst()
	{
		current = new AuthState();
		return current;
	}

	/// <summary>
	/// Event number 5 is also outside the AuthEvent values.
	/// </summary>
	protected void RaiseExtended(AuthState.EventPayload payload)
	{
		CallEvent(5, payload);
	}

	public virtual void OnReset()
	{
	}

	public virtual bool IsInteractive()
	{
		return true;
	}

	public virtual void ContinueWithSignIn()
	{
		RaiseSignedIn();
	}

	public static void AssignParent(AuthState state)
	{
		parent = state;
	}

	public virtual void ProceedToCancel()
	{
		RaiseCancelled();
	}

	public virtual bool HasPendingState()
	{
		return false;
	}

	public virtual void RaiseSignedInAgain()
	{
		CallEvent(0, 0);
	}

	public static AuthState CreateSecond()
	{
		current = new AuthState();
		return current;
	}

	/// <summary>
	/// Reads the parent's GetDefaultTitle; GetHeaderFromParent and GetCaptionFromParent return the
	/// same value.
	/// </summary>
	public virtual string GetTitleFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultTitle();
		}
		return string.Empty;
	}

	public virtual void ProceedToDismiss()
	{
		RaiseDismissAgain();
	}

	/// <summary>
	/// Reads the parent's GetEmptySubtitle rather than GetDefaultSubtitle; GetExtraFromParent is
	/// the getter that reads GetDefaultSubtitle.
	/// </summary>
	public virtual string GetSubtitleFromParent()
	{
		if (parent != null)
		{
			return parent.GetEmptySubtitle();
		}
		return string.Empty;
	}

	public virtual void OnPause()
	{
	}

	public virtual void RaiseDismissed()
	{
		CallEvent(1, 0);
	}

	public virtual void OnResume()
	{
	}

	/// <summary>
	/// Replaces the shared current state for all instances. AssignActiveInstance,
	/// AssignPrimaryInstance and AssignSecondaryInstance write the same field.
	/// </summary>
	public static void AssignInstance(AuthState state)
	{
		current = state;
	}

	public virtual void RepeatCancel()
	{
		RaiseCancelled();
	}

	public virtual void RaiseDismissAgain()
	{
		CallEvent(1, 0);
	}

	/// <summary>
	/// Writes the same single parent field as every other Assign*Parent method, so only the most
	/// recent call among them takes effect.
	/// </summary>
	public static void AssignPreviousParent(AuthState state)
	{
		parent = state;
	}

	public static void AssignBackupParent(AuthState state)
	{
		parent = state;
	}

	public static void AssignActiveInstance(AuthState state)
	{
		current = state;
	}

	public virtual string GetEmptyLabel()
	{
		return string.Empty;
	}

	public virtual void OnDisposing()
	{
	}

	/// <summary>
	/// Sends event 0 with argument 1, unlike RaiseFinish, which sends 0 with 0.
	/// </summary>
	public virtual void RaiseFinishWithFlag()
	{
		CallEvent(0, 1);
	}

	public virtual void OnDestroy()
	{
	}

	public virtual string GetDefaultTitle()
	{
		return string.Empty;
	}

	/// <summary>
	/// Reads the parent's GetDefaultDetail, whereas GetDetailFromParent and GetNoteFromParent read
	/// GetDefaultFooter.
	/// </summary>
	public virtual string GetFooterFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultDetail();
		}
		return string.Empty;
	}

	public virtual void OnSuspend()
	{
	}

	public static void AssignFallbackParent(AuthState state)
	{
		parent = state;
	}

	public virtual void OnRefresh()
	{
	}

	public virtual void OnStarted()
	{
	}

	public virtual void OnStopped()
	{
	}

	public virtual bool CanAdvance()
	{
		return true;
	}

	public virtual void RaiseCancelFlagged()
	{
		CallEvent(1, 1);
	}

	public virtual void ProceedToFinishAgain()
	{
		RaiseFinish();
	}

	public virtual void OnInitialized()
	{
	}

	public virtual void OnActivated()
	{
	}

	public virtual void OnDeactivated()
	{
	}

	public virtual void OnValidate()
	{
	}

	public virtual void OnBecameVisible()
	{
	}

	public virtual void RaiseFinish()
	{
		CallEvent(0, 0);
	}

	public virtual bool IsBusy()
	{
		return false;
	}

	/// <summary>
	/// GetDescriptionFromParent and GetBriefFromParent also read the parent's GetDefaultSummary, so
	/// all three return the same text.
	/// </summary>
	public virtual string GetSummaryFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultSummary();
		}
		return string.Empty;
	}

	public virtual bool IsLocked()
	{
		return false;
	}

	public static AuthState CreateThird()
	{
		current = new AuthState();
		return current;
	}

	public virtual void OnCleared()
	{
	}

	public virtual string GetDescriptionFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultSummary();
		}
		return string.Empty;
	}

	public virtual bool CanSubmit()
	{
		return true;
	}

	public virtual void RaiseFinishRequested()
	{
		CallEvent(0, 0);
	}

	public virtual void OnLoaded()
	{
	}

	public virtual void OnUnloaded()
	{
	}

	public virtual void ProceedToSignIn()
	{
		RaiseSignedIn();
	}

	public virtual bool HasFailed()
	{
		return false;
	}

	/// <summary>
	/// Sends event 4 with the caller's payload object. RaiseVerifyFailedNow makes the identical
	/// call.
	/// </summary>
	protected void RaiseVerifyFailed(AuthState.EventPayload payload)
	{
		CallEvent(4, payload);
	}

	public static AuthState CreateFourth()
	{
		current = new AuthState();
		return current;
	}

	/// <summary>
	/// Does nothing by default. Subclasses receive the list as passed, which may be null or empty.
	/// </summary>
	public virtual void OnDataReceived(List<EventPayload> items)
	{
	}

	public virtual string GetEmptyMessage()
	{
		return string.Empty;
	}

	public virtual bool CanRetryNow()
	{
		return true;
	}

	public virtual void RaiseFinishWithFlagAlt()
	{
		CallEvent(0, 1);
	}

	public virtual void OnFinished()
	{
	}

	public virtual void OnCompleted()
	{
	}

	/// <summary>
	/// Chains through the virtual RaiseAuthorizeCancel to CallEvent(1, 1) unless a subclass
	/// overrides it.
	/// </summary>
	public virtual void ProceedToAuthorizeCancel()
	{
		RaiseAuthorizeCancel();
	}

	public virtual string GetHeaderFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultTitle();
		}
		return string.Empty;
	}

	public static AuthState CreateFifth()
	{
		current = new AuthState();
		return current;
	}

	public virtual void OnItemsChanged(List<EventPayload> items)
	{
	}

	public virtual string GetEmptyCaption()
	{
		return string.Empty;
	}

	public virtual string GetAliasFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultName();
		}
		return string.Empty;
	}

	public virtual bool CanProceed()
	{
		return true;
	}

	public virtual void OnHidden()
	{
	}

	public virtual void OnShown()
	{
	}

	public virtual string GetIdentifierFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultName();
		}
		return string.Empty;
	}

	/// <summary>
	/// Chains through RaiseFinishWithFlag, so by default it ends as CallEvent(0, 1);
	/// ProceedToFlaggedFinishAlt takes the same route.
	/// </summary>
	public virtual void ProceedToFlaggedFinish()
	{
		RaiseFinishWithFlag();
	}

	public virtual string GetEmptyTag()
	{
		return string.Empty;
	}

	/// <summary>
	/// Sends the same (0, 0) pair as RaiseFinish, RaiseAuthorizeFinish, RaiseSignedInAgain,
	/// RaiseFinishRequested and RaiseSignedInOnce, so these differ only through subclass overrides.
	/// </summary>
	public virtual void RaiseSignedIn()
	{
		CallEvent(0, 0);
	}

	protected void RaiseVerifyFailedNow(AuthState.EventPayload payload)
	{
		CallEvent(4, payload);
	}

	public virtual void OnBeforeClose()
	{
	}

	public virtual void OnAfterClose()
	{
	}

	public virtual string GetDefaultSummary()
	{
		return string.Empty;
	}

	public virtual string GetDefaultSubtitle()
	{
		return string.Empty;
	}

	public virtual string GetDefaultFooter()
	{
		return string.Empty;
	}

	public virtual bool CanCancel()
	{
		return true;
	}

	public virtual void OnTick()
	{
	}

	public virtual void RaiseCancelled()
	{
		CallEvent(1, 0);
	}

	public virtual bool IsAvailable()
	{
		return true;
	}

	public virtual string GetCaptionFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultTitle();
		}
		return string.Empty;
	}

	public virtual void OnEnabled()
	{
	}

	public virtual bool IsDisabled()
	{
		return false;
	}

	public virtual string GetDetailFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultFooter();
		}
		return string.Empty;
	}

	public static void AssignLinkedParent(AuthState state)
	{
		parent = state;
	}

	public virtual void ProceedToDismissed()
	{
		RaiseDismissed();
	}

	public virtual void OnDetached()
	{
	}

	public virtual string GetLabelFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultName();
		}
		return string.Empty;
	}

	public virtual void ProceedToRaiseFinish()
	{
		RaiseFinish();
	}

	public virtual void OnAttached()
	{
	}

	/// <summary>
	/// Sends event 1 with a payload object instead of the 0 or 1 that the other cancel-style
	/// methods send.
	/// </summary>
	protected void RaiseCancelArgs(AuthState.EventPayload payload)
	{
		CallEvent(1, payload);
	}

	public virtual bool HasError()
	{
		return false;
	}

	public static void AssignSecondaryParent(AuthState state)
	{
		parent = state;
	}

	public virtual void OnRestored()
	{
	}

	public virtual bool CanNavigate()
	{
		return true;
	}

	public virtual void OnBeforeNavigate()
	{
	}

	public virtual void OnAfterNavigate()
	{
	}

	public virtual string GetNoteFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultFooter();
		}
		return string.Empty;
	}

	public static AuthState CreateSixth()
	{
		current = new AuthState();
		return current;
	}

	public static AuthState CreateSeventh()
	{
		current = new AuthState();
		return current;
	}

	public static void AssignPrimaryInstance(AuthState state)
	{
		current = state;
	}

	public virtual void OnPrepared()
	{
	}

	public virtual void OnCommitted()
	{
	}

	public virtual string GetExtraFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultSubtitle();
		}
		return string.Empty;
	}

	public static void AssignSecondaryInstance(AuthState state)
	{
		current = state;
	}

	public virtual void OnRolledBack()
	{
	}

	public virtual string GetEmptyNote()
	{
		return string.Empty;
	}

	public static AuthState CreateEighth()
	{
		current = new AuthState();
		return current;
	}

	public static void AssignTertiaryParent(AuthState state)
	{
		parent = state;
	}

	public virtual void OnMerged()
	{
	}

	public virtual void RaiseSignedInOnce()
	{
		CallEvent(0, 0);
	}

	/// <summary>
	/// Reads the parent's GetEmptyTag, which the base class leaves empty; GetMarkerFromParent reads
	/// the same method.
	/// </summary>
	public virtual string GetTagFromParent()
	{
		if (parent != null)
		{
			return parent.GetEmptyTag();
		}
		return string.Empty;
	}

	public virtual string GetEmptySubtitle()
	{
		return string.Empty;
	}

	public static AuthState CreateNinth()
	{
		current = new AuthState();
		return current;
	}

	public virtual void OnItemsAdded(List<EventPayload> items)
	{
	}

	public virtual void ProceedToFlaggedFinishAlt()
	{
		RaiseFinishWithFlag();
	}

	/// <summary>
	/// Goes through RaiseFinishWithFlagAlt rather than RaiseSignedIn, so by default it sends
	/// CallEvent(0, 1), not (0, 0).
	/// </summary>
	public virtual void ProceedToFlaggedSignIn()
	{
		RaiseFinishWithFlagAlt();
	}

	/// <summary>
	/// Sends event 2 with the payload, the same call RaiseAchievementFailed makes.
	/// </summary>
	protected void RaiseAchievementFailedNow(AuthState.EventPayload payload)
	{
		CallEvent(2, payload);
	}

	public static void AssignRootParent(AuthState state)
	{
		parent = state;
	}

	public virtual void OnSaved()
	{
	}

	public virtual string GetEmptyHint()
	{
		return string.Empty;
	}

	public virtual void OnConfigured()
	{
	}

	public virtual void OnClosing()
	{
	}

	public virtual string GetBriefFromParent()
	{
		if (parent != null)
		{
			return parent.GetDefaultSummary();
		}
		return string.Empty;
	}

	public virtual string GetDefaultDetail()
	{
		return string.Empty;
	}

	/// <summary>
	/// Chains through RaiseSignedInAgain to CallEvent(0, 0) by default.
	/// </summary>
	public virtual void ProceedToSignInAgain()
	{
		RaiseSignedInAgain();
	}

	public virtual void OnItemsRemoved(List<EventPayload> items)
	{
	}

	public virtual void OnCleanup()
	{
	}

	public virtual void ProceedToAuthorizeFinish()
	{
		RaiseAuthorizeFinish();
	}

	public virtual void OnUpdated()
	{
	}

	/// <summary>
	/// Calls RaiseDismissAgain, which sends the same (1, 0) pair as RaiseDismissed.
	/// </summary>
	public virtual void ProceedToDismissOnce()
	{
		RaiseDismissAgain();
	}

	public virtual string GetNameFromParentOnce()
	{
		if (parent != null)
		{
			return parent.GetDefaultName();
		}
		return string.Empty;
	}

	public virtual void ProceedToSignInAlt()
	{
		RaiseSignedIn();
	}

	public virtual void OnFirstShow()
	{
	}

	public virtual void OnLastHide()
	{
	}

	public virtual string GetEmptyIdentifier()
	{
		return string.Empty;
	}

	public virtual string GetDefaultName()
	{
		return string.Empty;
	}

	public virtual string GetMarkerFromParent()
	{
		if (parent != null)
		{
			return parent.GetEmptyTag();
		}
		return string.Empty;
	}

	public virtual void OnEntriesChanged(List<EventPayload> items)
	{
	}

	/// <summary>
	/// Returns the parent's GetDefaultDetail, the same as GetFooterFromParent, and string.Empty
	/// when no parent is set.
	/// </summary>
	public virtual string GetFooterFromParentOnce()
	{
		if (parent != null)
		{
			return parent.GetDefaultDetail();
		}
		return string.Empty;
	}
}
