using System;

/// <summary>
/// A subscriber of the heartbeat (ElapsedNotifier): it gets the time since the last tick. Implementers name their
/// handler LBCOOGPJBAN, Update or OnHeartbeatUpdate; the tick reaches whichever they define.
/// </summary>
public interface EngineBase
{
	void LBCOOGPJBAN(TimeSpan dt)
	{
		Update(dt);
		OnHeartbeatUpdate(dt);
	}

	void Update(TimeSpan dt)
	{
	}

	void OnHeartbeatUpdate(TimeSpan dt)
	{
	}
}
