/// <summary>
/// Keeps one three-valued logging state, with many setters and predicates over it. Each setter
/// takes a notify flag. When the flag is true, the setter writes the state first and then calls one
/// parameterless hook method, so a hook that reads a predicate sees the new value. When it is
/// false, the setter writes a state and calls nothing. Which state each branch writes varies by
/// method, so setters with similar names can leave opposite states. The predicates form two
/// families that give different answers only for Undecided.
/// </summary>
public class LogController : EventMachineBase<object>
{
	/// <summary>
	/// NotLogging is the first member, so its value is 0. The predicates that compare loggingState
	/// with 0 are therefore testing against NotLogging, and an unassigned field also starts there.
	/// </summary>
	public enum LoggingState
	{
		NotLogging,
		Logging,
		Undecided
	}

	/// <summary>
	/// Private, and written only by the setters in this class. None of them writes Undecided, so
	/// with this code the field holds only NotLogging or Logging.
	/// </summary>
	private LoggingState loggingState;

	/// <summary>
	/// False only for NotLogging, and true for both Logging and Undecided. HasLogActivity,
	/// IsLogEnabledNow and IsLogStateNotOff use the same comparison with 0.
	/// </summary>
	public bool IsLoggingActive()
	{
		return loggingState != 0;
	}

	/// <summary>
	/// Has an empty body, so EnableLogClear and EnableLogRelease, which call it on their notify
	/// path, in effect only set the state.
	/// </summary>
	public void ClearPendingEntries()
	{
	}

	/// <summary>
	/// Both branches write NotLogging, so notify only decides whether OnLogEnabled runs afterwards.
	/// </summary>
	public void DisableLogging(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogEnabled();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void EnableLogging(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogTraced();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public bool HasLogActivity()
	{
		return loggingState != 0;
	}

	public void ResetBuffers()
	{
	}

	public void DisableLoggingHalt(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogHalted();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	/// <summary>
	/// The two branches write opposite states: notify true gives NotLogging and then OnLogTimed,
	/// while notify false gives Logging. For example, starting from NotLogging, a call with false
	/// makes IsLogging return true.
	/// </summary>
	public void ToggleLogDisabledDeferred(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogTimed();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	/// <summary>
	/// Notify true writes Logging and then calls OnLogFlushedAlt. Notify false writes NotLogging,
	/// so the flag picks the resulting state as well as whether the hook runs.
	/// </summary>
	public void SetLogModeOn(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogFlushedAlt();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	/// <summary>
	/// Notify true gives NotLogging and then OnLogDisabled, while notify false gives Logging, the
	/// reverse of SetLogModeOn.
	/// </summary>
	public void SetLogModeOff(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogDisabled();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	/// <summary>
	/// True for NotLogging and Undecided. It is the exact negation of the == Logging predicates,
	/// such as IsLogModeActive.
	/// </summary>
	public bool IsNotLogMode()
	{
		return loggingState != LoggingState.Logging;
	}

	public void ClearLogQueue()
	{
	}

	public void ApplyLogOnNotify(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogEnabled();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void FlushOutput()
	{
	}

	public void OnLogStarted()
	{
	}

	public void OnLogStopped()
	{
	}

	public void OnLogPaused()
	{
	}

	/// <summary>
	/// Always leaves Logging. On the notify path OnLogStopped runs after the write, so it sees
	/// Logging.
	/// </summary>
	public void StartLogThenStop(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogStopped();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void StartLogAndNotify(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogCaptured();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void OnLogResumed()
	{
	}

	public void OnLogReset()
	{
	}

	public void EnableLogResume(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogUnlocked();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void EnableLogBegin(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogCaptured();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void DisableLogPause(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogPausedAlt();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	/// <summary>
	/// Both paths write Logging. The notify path also calls ClearPendingEntries, which has an empty
	/// body.
	/// </summary>
	public void EnableLogClear(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			ClearPendingEntries();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void OnLogCleared()
	{
	}

	public void OnLogFlushed()
	{
	}

	/// <summary>
	/// True only for Logging, so Undecided reads as off here but as on in the != NotLogging checks.
	/// IsLogStateOn, IsLogOnFlag, IsLogOnCheck and IsLogOnStatus use the same test.
	/// </summary>
	public bool IsLogModeActive()
	{
		return (loggingState == LoggingState.Logging) ? true : false;
	}

	/// <summary>
	/// Notify true gives NotLogging and then OnLogSynced, while notify false gives Logging.
	/// </summary>
	public void DisableLogNotify(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogSynced();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void OnLogArchived()
	{
	}

	public void OnLogRecorded()
	{
	}

	public void EnableLogSync(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogMarked();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void OnLogMarked()
	{
	}

	public void OnLogSynced()
	{
	}

	public void EnableLogFinish(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogLocked();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void OnLogHeld()
	{
	}

	public void EnableLogFinishAlt(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogLocked();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void EnableLogFlush(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogTraced();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public bool IsLogEnabledNow()
	{
		return loggingState != 0;
	}

	/// <summary>
	/// The getter uses the != NotLogging test. The setter writes Logging and calls OnLogBuffered
	/// for true, and writes NotLogging with no call for false. Assigning true twice therefore calls
	/// OnLogBuffered twice.
	/// </summary>
	public bool IsLogging
	{
		get
		{
			return loggingState != LoggingState.NotLogging;
		}
		set
		{
			if (value)
			{
				loggingState = LoggingState.Logging;
				OnLogBuffered();
			}
			else
			{
				loggingState = LoggingState.NotLogging;
			}
		}
	}

	public bool IsLogStateOn()
	{
		return (loggingState == LoggingState.Logging) ? true : false;
	}

	public void OnLogDrained()
	{
	}

	public void OnLogKept()
	{
	}

	public void OnLogTraced()
	{
	}

	public bool IsLogStateNotOff()
	{
		return loggingState != 0;
	}

	public void EnableLogTrace(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogConfigured();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void DisableLogTrace(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogHalted();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void OnLogCaptured()
	{
	}

	public void OnLogRelease()
	{
	}

	public void OnLogSnapshot()
	{
	}

	public bool IsNotLoggingState()
	{
		return loggingState != LoggingState.Logging;
	}

	/// <summary>
	/// Both branches write Logging. The flag only controls the OnLogBuffered call, the same hook
	/// the IsLogging setter uses.
	/// </summary>
	public void EnableLogConfig(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogBuffered();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public bool IsNotLogModeSet()
	{
		return loggingState != LoggingState.Logging;
	}

	public void OnLogPausedAlt()
	{
	}

	public bool IsLogOnFlag()
	{
		return (loggingState == LoggingState.Logging) ? true : false;
	}

	public bool IsLogOnCheck()
	{
		return (loggingState == LoggingState.Logging) ? true : false;
	}

	public void OnLogStartedAlt()
	{
	}

	public void EnableLogCapture(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogEnabled();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void EnableLogReset(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogStartedAlt();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void OnLogStoppedAlt()
	{
	}

	public void DisableLogReset(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogHeld();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void OnLogResetAlt()
	{
	}

	public void DisableLogSnapshot(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogReset();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public bool IsLogOnStatus()
	{
		return (loggingState == LoggingState.Logging) ? true : false;
	}

	public void OnLogEnabled()
	{
	}

	/// <summary>
	/// Leaves loggingState at its default, NotLogging, so every == Logging predicate starts false
	/// and every != Logging predicate starts true.
	/// </summary>
	public LogController()
	{
	}

	public bool IsLogOffFlag()
	{
		return loggingState != LoggingState.Logging;
	}

	public void OnLogDisabled()
	{
	}

	public bool IsLogRunning()
	{
		return loggingState != LoggingState.NotLogging;
	}

	public void EnableLogSnapshot(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogHeld();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	/// <summary>
	/// True only for NotLogging, and IsLogSessionClosed uses the same test. IsLogOffFlag and the
	/// other != Logging checks also return true for Undecided.
	/// </summary>
	public bool IsLogOffState()
	{
		return (loggingState == LoggingState.NotLogging) ? true : false;
	}

	public bool IsLogActiveFlag()
	{
		return loggingState != LoggingState.NotLogging;
	}

	public void OnLogBegun()
	{
	}

	public void OnLogHalted()
	{
	}

	/// <summary>
	/// Notify true writes Logging and then calls OnLogDisabled, while notify false writes
	/// NotLogging.
	/// </summary>
	public void EnableLogBuffer(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogDisabled();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public bool IsLogInactive()
	{
		return loggingState != LoggingState.Logging;
	}

	public void OnLogDiscarded()
	{
	}

	public void DisableLogBuffer(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogPausedAlt();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void OnLogFlushedAlt()
	{
	}

	public void EnableLogFlushAlt(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogReset();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public bool IsLogNotOnFlag()
	{
		return loggingState != LoggingState.Logging;
	}

	public void OnLogBuffered()
	{
	}

	public void EnableLogPauseAlt(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogPausedAlt();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void EnableLogStartAlt(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogStarted();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public bool IsLogTracking()
	{
		return loggingState != LoggingState.NotLogging;
	}

	public void EnableLogKeep(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogTraced();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void EnableLogRelease(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			ClearPendingEntries();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void OnLogRolled()
	{
	}

	public void OnLogConfigured()
	{
	}

	public bool IsLogTrackingNow()
	{
		return loggingState != LoggingState.NotLogging;
	}

	public void EnableLogHold(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogTraced();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void EnableLogDrain(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogTimed();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public bool IsLogSessionOpen()
	{
		return loggingState != LoggingState.NotLogging;
	}

	public void OnLogTimed()
	{
	}

	public void EnableLogArchive(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogSealed();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void EnableLogRecord(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogStarted();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	/// <summary>
	/// Notify true gives NotLogging and then OnLogUnlocked, while notify false gives Logging.
	/// </summary>
	public void DisableLogRecord(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogUnlocked();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	public void DisableLogArchive(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			OnLogStopped();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public bool IsLogSessionClosed()
	{
		return (loggingState == LoggingState.NotLogging) ? true : false;
	}

	/// <summary>
	/// Notify true writes Logging and then calls OnLogPaused, while notify false writes NotLogging.
	/// </summary>
	public void EnableLogMark(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.Logging;
			OnLogPaused();
		}
		else
		{
			loggingState = LoggingState.NotLogging;
		}
	}

	public void OnLogUnlocked()
	{
	}

	public void OnLogSealed()
	{
	}

	public void OnLogLocked()
	{
	}

	/// <summary>
	/// Notify true writes NotLogging and then calls ClearLogQueue, whose body is empty. Notify
	/// false writes Logging.
	/// </summary>
	public void DisableLogMark(bool notify)
	{
		if (notify)
		{
			loggingState = LoggingState.NotLogging;
			ClearLogQueue();
		}
		else
		{
			loggingState = LoggingState.Logging;
		}
	}

	/// <summary>
	/// Same test as IsNotLogMode, IsLogInactive and IsLogNotOnFlag: true for NotLogging and for
	/// Undecided.
	/// </summary>
	public bool IsLogNotOn()
	{
		return loggingState != LoggingState.Logging;
	}
}
