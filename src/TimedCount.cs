/// <summary>
/// Holds a fixed pair of values, an elapsed TimeSpan and an unsigned count, and hands them back
/// unchanged. The constructor sets both fields through the private property setters, and it is the
/// only code that writes them, so every later read returns what was passed in. The many ReadCount
/// and ReadElapsed methods and the Count and Elapsed properties return the same two fields and can
/// be used interchangeably.
/// </summary>
public sealed class TimedCount {
    /// <summary>
    /// Hides the raw backing fields from the debugger's variable windows, so an inspected instance
    /// shows the Count and Elapsed properties rather than duplicate field entries.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.TimeSpan elapsed;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ulong count;
    /// <summary>
    /// Each ReadCountN method returns the count field directly and gives the same result as the
    /// Count property.
    /// </summary>
    public ulong ReadCount1() {
        return count;
    }
    public ulong ReadCount2() {
        return count;
    }
    public ulong Count {
        get {
            return count;
        }
        // The setter is private, so only code inside the class, which here is just the
        // constructor, can change the count.
        private set {
            count = value;
        }
    }
    /// <summary>
    /// Each ReadElapsedN method returns the elapsed field directly and matches the Elapsed
    /// property.
    /// </summary>
    public System.TimeSpan ReadElapsed1() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed2() {
        return elapsed;
    }
    public ulong ReadCount3() {
        return count;
    }
    public System.TimeSpan Elapsed {
        get {
            return elapsed;
        }
        private set {
            elapsed = value;
        }
    }
    public ulong ReadCount4() {
        return count;
    }
    public System.TimeSpan ReadElapsed3() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed4() {
        return elapsed;
    }
    public ulong ReadCount5() {
        return count;
    }
    public ulong ReadCount6() {
        return count;
    }
    public System.TimeSpan ReadElapsed5() {
        return elapsed;
    }
    public ulong ReadCount7() {
        return count;
    }
    public ulong ReadCount8() {
        return count;
    }
    public System.TimeSpan ReadElapsed6() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed7() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed8() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed9() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed10() {
        return elapsed;
    }
    public ulong ReadCount9() {
        return count;
    }
    public ulong ReadCount10() {
        return count;
    }
    public System.TimeSpan ReadElapsed11() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed12() {
        return elapsed;
    }
    public ulong ReadCount11() {
        return count;
    }
    public System.TimeSpan ReadElapsed13() {
        return elapsed;
    }
    public ulong ReadCount12() {
        return count;
    }
    public ulong ReadCount13() {
        return count;
    }
    /// <summary>
    /// No value is checked, so a zero or negative TimeSpan and any count from 0 to ulong.MaxValue
    /// are stored exactly as given. For example, new TimedCount(TimeSpan.Zero, 0) makes Count and
    /// every ReadCount method return 0.
    /// </summary>
    public TimedCount(System.TimeSpan elapsedTime, ulong itemCount) {
        Elapsed = elapsedTime;
        Count = itemCount;
    }
    public ulong ReadCount14() {
        return count;
    }
    public ulong ReadCount15() {
        return count;
    }
    public System.TimeSpan ReadElapsed14() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed15() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed16() {
        return elapsed;
    }
    public ulong ReadCount16() {
        return count;
    }
    public ulong ReadCount17() {
        return count;
    }
    public ulong ReadCount18() {
        return count;
    }
    public System.TimeSpan ReadElapsed17() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed18() {
        return elapsed;
    }
    public ulong ReadCount19() {
        return count;
    }
    public ulong ReadCount20() {
        return count;
    }
    public ulong ReadCount21() {
        return count;
    }
    public ulong ReadCount22() {
        return count;
    }
    public ulong ReadCount23() {
        return count;
    }
    public ulong ReadCount24() {
        return count;
    }
    public System.TimeSpan ReadElapsed19() {
        return elapsed;
    }
    public ulong ReadCount25() {
        return count;
    }
    public System.TimeSpan ReadElapsed20() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed21() {
        return elapsed;
    }
    public System.TimeSpan ReadElapsed22() {
        return elapsed;
    }
    public ulong ReadCount26() {
        return count;
    }
    /// <summary>
    /// Like the other readers, this returns the value fixed at construction.
    /// </summary>
    public System.TimeSpan ReadElapsed23() {
        return elapsed;
    }
}
