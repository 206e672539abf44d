/// <summary>
/// Holds the state of one buffered asynchronous operation for the IAsyncResult pattern. It carries
/// the caller's buffer window, stores the result and signals waiters. Complete records the result,
/// sets the wait event if one has been created and invokes the callback on the first completion.
/// The wait event is created lazily on first request, and CloseWaitHandle releases it.
/// </summary>
internal class BufferedAsyncResult : System.IAsyncResult {
	public byte[] Buffer;
	public int Offset;
	public int Count;
	public bool IsCancelled;

	private object owner;

	private object state;

	private System.AsyncCallback callback;

	private object result;

	internal bool completedSynchronously;

	private int callbackCount;

	private int completed;

	private object waitHandle;

	public BufferedAsyncResult(object owner, object state, System.AsyncCallback callback, byte[] buffer, int offset, int count)
	{
		this.Buffer = buffer;
		this.Offset = offset;
		this.Count = count;
		// Stays true unless the two-argument Complete overrides it.
		completedSynchronously = true;
		this.owner = owner;
		this.state = state;
		this.callback = callback;
	}

	public object AsyncStateValue
	{
		get
		{
			return state;
		}
	}

	object System.IAsyncResult.AsyncState
	{
		get
		{
			return AsyncStateValue;
		}
	}

	public System.Threading.WaitHandle AsyncWaitHandle
	{
		get
		{
			// Completion is read before the event is created, so a completion that lands in
			// between is caught by the recheck below and the waiter does not block forever.
			int num = completed;
			if (waitHandle == null)
			{
				// If two threads race, only the first event is stored and the other is discarded.
				System.Threading.Interlocked.CompareExchange(ref waitHandle, new System.Threading.ManualResetEvent(num != 0), null);
			}
			System.Threading.ManualResetEvent manualResetEvent = (System.Threading.ManualResetEvent)waitHandle;
			if (num == 0 && completed != 0)
			{
				manualResetEvent.Set();
			}
			return manualResetEvent;
		}
	}

	public bool CompletedSynchronously
	{
		get
		{
			return completedSynchronously;
		}
	}

	public bool HasCompleted
	{
		get { return (completed != 0) ? true : false; }
	}

	bool System.IAsyncResult.IsCompleted
	{
		get
		{
			return HasCompleted;
		}
	}

	internal object ResultValue { get { return result; } }

	internal void Complete(object result)
	{
		SetComplete(result);
	}

	internal void Complete(bool completedSynchronously, object result)
	{
		SetComplete(completedSynchronously, result);
	}

	internal void CloseWaitHandle()
	{
		if (waitHandle != null)
		{
			((System.Threading.ManualResetEvent)waitHandle).Close();
		}
	}

	private void SetComplete(object result)
	{
		this.result = result;
		// Completion is marked before the event is set, so the AsyncWaitHandle getter sees the new
		// state.
		System.Threading.Interlocked.Increment(ref completed);
		if (waitHandle != null)
		{
			((System.Threading.ManualResetEvent)waitHandle).Set();
		}
		// The callback runs only when the counter reaches 1, so a second completion does not
		// invoke it again.
		if (System.Threading.Interlocked.Increment(ref callbackCount) == 1 && callback != null)
		{
			callback(this);
		}
	}

	private void SetComplete(bool completedSynchronously, object result)
	{
		this.completedSynchronously = completedSynchronously;
		SetComplete(result);
	}
}
