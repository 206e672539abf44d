/*
 * Keeps a list of EngineBase instances and, on each publish call, measures the wall-clock time
 * since the previous call and passes that TimeSpan to each registered engine's LBCOOGPJBAN. Many
 * public methods add an engine if it is not already present, and many others remove it. All of
 * them lock on the list itself. PublishElapsed and SendElapsed run the same steps: the first call
 * only records a start time. Later calls copy the list into a reused array under the lock, then
 * call the engines outside it.
 */
using System;
using System.Collections.Generic;

public sealed class ElapsedNotifier
{
	/// <summary>
	/// Adds the engine only if the list does not already hold it, so adding the same engine twice
	/// leaves one entry, which gets one call per publish. Contains uses the default equality, which
	/// is reference equality unless EngineBase overrides Equals.
	/// </summary>
	public void Subscribe(EngineBase engine)
	{
		// The list object itself is the lock for every add, remove and snapshot, so those steps
		// never interleave with one another.
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			// The check and the add sit inside one lock, so two threads adding the same engine
			// cannot both pass the check and insert it twice.
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	/// <summary>
	/// Same add-if-absent step as Subscribe on the same list, so an engine added here can be
	/// removed by any of the remove methods.
	/// </summary>
	public void Register(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Attach(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Hook(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Enlist(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	/// <summary>
	/// Removes the first matching entry, and the add methods never insert duplicates, so this takes
	/// the engine out entirely. An engine that is not in the list is ignored, because List.Remove
	/// just returns false. An engine removed while a publish is running can still get that round's
	/// call from the copy already taken.
	/// </summary>
	public void Unsubscribe(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	/// <summary>
	/// Time is measured between calls, not by a timer, so the caller decides the tick rate by how
	/// often it calls this.
	/// </summary>
	public void PublishElapsed()
	{
		// DateTime.MinValue marks that no tick has been recorded yet. The first call only stores
		// the current time and notifies no one, so engines first hear from the second call.
		if (this.lastTick == DateTime.MinValue)
		{
			this.lastTick = DateTime.UtcNow;
			return;
		}
		// Example: if the previous call ran at 10.000 s and this one at 10.016 s, dt is 16 ms.
		// lastTick then moves to now, so the next interval is measured from this call.
		TimeSpan dt = DateTime.UtcNow - this.lastTick;
		this.lastTick = DateTime.UtcNow;
		int num = 0;
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			// The array only grows. It is created or enlarged when missing or shorter than the
			// list, and reused otherwise. After shrinking from 5 engines to 3, it keeps length 5
			// and only the first 3 slots are refreshed.
			if (this.snapshot == null || this.snapshot.Length < this.engines.Count)
			{
				Array.Resize<EngineBase>(ref this.snapshot, this.engines.Count);
			}
			this.engines.CopyTo(0, this.snapshot, 0, this.engines.Count);
			// num is the count of valid slots for this round. Slots past it can still hold engines
			// from an earlier, larger list, and the loop must not reach them.
			num = this.engines.Count;
		}
		// The calls run after the lock is released, so other threads can add or remove engines
		// while they run. Those changes take effect at the next publish.
		for (int i = 0; i < num; i++)
		{
			// An exception from one engine is caught and dropped, so the engines after it in the
			// snapshot still get their call.
			try
			{
				this.snapshot[i].LBCOOGPJBAN(dt);
			}
			catch
			{
			}
		}
	}

	public void Unregister(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Detach(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Join(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Unhook(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Connect(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Delist(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Bind(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Enqueue(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Leave(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Adopt(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Drop(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Release(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Track(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Watch(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Listen(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Include(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Append(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Accept(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Unbind(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Discard(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	/// <summary>
	/// Runs the same steps as PublishElapsed and shares lastTick and the snapshot with it. If the
	/// two alternate, each measures its interval from whichever of them ran last.
	/// </summary>
	public void SendElapsed()
	{
		if (this.lastTick == DateTime.MinValue)
		{
			this.lastTick = DateTime.UtcNow;
			return;
		}
		// The same elapsed-time step as in PublishElapsed: 16 ms between calls gives dt of 16 ms.
		TimeSpan dt = DateTime.UtcNow - this.lastTick;
		this.lastTick = DateTime.UtcNow;
		int num = 0;
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (this.snapshot == null || this.snapshot.Length < this.engines.Count)
			{
				Array.Resize<EngineBase>(ref this.snapshot, this.engines.Count);
			}
			this.engines.CopyTo(0, this.snapshot, 0, this.engines.Count);
			num = this.engines.Count;
		}
		// As in PublishElapsed, only the first num slots are called, even if the array is longer.
		for (int i = 0; i < num; i++)
		{
			try
			{
				this.snapshot[i].LBCOOGPJBAN(dt);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Same removal as Unsubscribe: the call does nothing if the engine is absent.
	/// </summary>
	public void Dismiss(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Disconnect(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Unlink(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Unwire(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Unplug(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	/// <summary>
	/// Same add-if-absent step as Subscribe.
	/// </summary>
	public void Admit(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Install(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Unattach(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Forget(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Wire(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Withdraw(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Retire(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Revoke(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Link(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Expel(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Insert(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Extend(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Chain(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Place(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Seat(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Evict(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Eject(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Strip(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Anchor(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Erase(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Purge(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	/// <summary>
	/// Removes the engine under the same lock as the adds. A publish already past its copy step
	/// still calls it this round.
	/// </summary>
	public void Remove(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	/// <summary>
	/// Registered engines in insertion order, which is also the order of the calls. The list also
	/// serves as the lock object for every member that touches it.
	/// </summary>
	private List<EngineBase> engines = new List<EngineBase>();

	/// <summary>
	/// Buffer reused across publishes, so a publish with an unchanged or smaller list allocates
	/// nothing. Its length can exceed the engine count.
	/// </summary>
	private EngineBase[] snapshot;

	/// <summary>
	/// Holds MinValue until the first publish, then the UTC time of the most recent publish from
	/// either method.
	/// </summary>
	private DateTime lastTick = DateTime.MinValue;

	/// <summary>
	/// Same add-if-absent step as Subscribe. A duplicate call leaves the list unchanged.
	/// </summary>
	public void Mount(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Plug(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Excise(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Fit(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	public void Reserve(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}

	/// <summary>
	/// Same removal as Unsubscribe on the shared list.
	/// </summary>
	public void Dequeue(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Unseat(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	public void Unmount(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			this.engines.Remove(engine);
		}
	}

	/// <summary>
	/// Same add-if-absent step as Subscribe. The engine is first called at the next publish after
	/// this returns, unless that publish is the first one, which only records the time.
	/// </summary>
	public void Enroll(EngineBase engine)
	{
		List<EngineBase> syncRoot = this.engines;
		lock (syncRoot)
		{
			if (!this.engines.Contains(engine))
			{
				this.engines.Add(engine);
			}
		}
	}
}
