/*
 * Wraps a System.Timers.Timer so that a callback runs after an interval in milliseconds, either
 * once or on every tick. The repeating flag is the shared state. The Start and Restart methods set
 * it before starting the timer. The Try methods only touch the timer while the flag is false, and
 * the Elapsed handler reads it to decide whether to stop the timer before calling back.
 */
using System.Timers;

 public class CountdownTimer
  {
    public delegate void TimeoutCallback();
    
    private CountdownTimer.TimeoutCallback onTimeout;
    private Timer timer;
    private bool repeating;

    /// <summary>
    /// Enables the timer only in one-shot mode and returns true when it did so; while repeating, it
    /// changes nothing and returns false.
    /// </summary>
    public bool TryResume()
    {
      if (!repeating)
        timer.Enabled = true;
      return !repeating;
    }

    public bool TryPause()
    {
      if (!repeating)
        timer.Enabled = false;
      return !repeating;
    }

    /// <summary>
    /// Sets repeating mode before starting, so OnElapsed leaves the timer running and the callback
    /// fires every interval; from then on the Try methods return false and do nothing.
    /// </summary>
    public void StartRepeating(float interval)
    {
      repeating = true;
      timer.Interval = (double) interval;
      timer.Start();
    }

    public void StartOnce(float interval)
    {
      repeating = false;
      timer.Interval = (double) interval;
      timer.Start();
    }

    public bool IsRepeating()
    {
      return repeating;
    }

    public void ResumeOnce()
    {
      repeating = false;
      timer.Start();
    }

    public void RestartOnce(float interval)
    {
      repeating = false;
      timer.Interval = (double) interval;
      timer.Start();
    }

    /// <summary>
    /// Starts in one-shot mode with whatever interval was set last, by the constructor or an
    /// earlier call.
    /// </summary>
    public void Restart()
    {
      repeating = false;
      timer.Start();
    }

    public bool TryResumeRepeating()
    {
      if (!repeating)
        timer.Enabled = true;
      return !repeating;
    }

    public bool IsRepeatingActive()
    {
      return repeating;
    }

    public bool TryEnable()
    {
      if (!repeating)
        timer.Enabled = true;
      return !repeating;
    }

    public bool IsRepeatingSet()
    {
      return repeating;
    }

    /// <summary>
    /// Returns the flag itself rather than its negation, so true here means the timer was left
    /// running.
    /// </summary>
    public bool PauseAndCheckRepeating()
    {
      if (!repeating)
        timer.Enabled = false;
      return repeating == true;
    }

    public bool TryDisable()
    {
      if (!repeating)
        timer.Enabled = false;
      return !repeating;
    }

    public void StartOnceNow()
    {
      repeating = false;
      timer.Start();
    }

    /// <summary>
    /// Runs on a thread-pool thread. AutoReset keeps its default of true, so this stop is what
    /// makes one-shot mode fire only once. Stopping before the callback lets the callback start the
    /// timer again without being undone.
    /// </summary>
    private void OnElapsed(object sender, ElapsedEventArgs e)
    {
      if (!repeating)
        timer.Stop();
      onTimeout();
    }

    /// <summary>
    /// Hooks OnElapsed before any start. With startNow the timer runs once through Restart;
    /// otherwise it stays disabled until a start call. For example, 1500f fires after 1.5 seconds,
    /// and a non-positive interval throws ArgumentException.
    /// </summary>
    public CountdownTimer(CountdownTimer.TimeoutCallback callback, float interval, bool startNow)
    {
      onTimeout += callback;
      timer = new Timer();
      timer.Elapsed += OnElapsed;
      timer.Interval = (double) interval;
      if (!startNow)
        return;
      Restart();
    }

    public bool TryDisableRepeating()
    {
      if (!repeating)
        timer.Enabled = false;
      return !repeating;
    }

    public bool IsRepeatingFlag()
    {
      return repeating;
    }

    public bool Repeating
    {
      get
      {
        return repeating;
      }
    }

    public bool IsRepeatingValue()
    {
      return repeating;
    }

    public bool IsRepeatingState()
    {
      return repeating;
    }

    public void ResumeOnceStart()
    {
      repeating = false;
      timer.Start();
    }

    public bool TryEnableRepeating()
    {
      if (!repeating)
        timer.Enabled = true;
      return !repeating;
    }

    public void StartRepeatingNow()
    {
      repeating = true;
      timer.Start();
    }

    public bool TryDisableAndCheck()
    {
      if (!repeating)
        timer.Enabled = false;
      return repeating == true;
    }

    public void RestartOnceWithInterval(float interval)
    {
      repeating = false;
      timer.Interval = (double) interval;
      timer.Start();
    }

    public void Restart(float interval)
    {
      repeating = false;
      timer.Interval = (double) interval;
      timer.Start();
    }

    /// <summary>
    /// Returns the flag, not its negation: true means repeating mode and no change.
    /// </summary>
    public bool TryEnableAndCheck()
    {
      if (!repeating)
        timer.Enabled = true;
      return repeating == true;
    }

    public bool TryEnableCheckRepeat()
    {
      if (!repeating)
        timer.Enabled = true;
      return repeating == true;
    }

    public void StartRepeatingWithInterval(float interval)
    {
      repeating = true;
      timer.Interval = (double) interval;
      timer.Start();
    }
  }
