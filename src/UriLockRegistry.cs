/// <summary>
/// Gives out one shared lock object per Uri, so callers that lock on the object returned for the
/// same Uri run one at a time. The static dictionary is read and changed only while SyncRoot is
/// held. The lookup methods create an entry on first request, the single-entry methods drop one
/// Uri, and the clearing methods drop all. After an entry is dropped, the next request gets a new
/// object, which does not exclude a thread still holding the old one.
/// </summary>
internal sealed class UriLockRegistry {
    /// <summary>
    /// A Uri with no entry leaves the dictionary unchanged, and a null Uri makes the dictionary
    /// throw ArgumentNullException.
    /// </summary>
    internal static void RemoveEntry(System.Uri uri) {
        lock (SyncRoot) {
            if (Locks.ContainsKey(uri)) {
                Locks.Remove(uri);
            }
        }
    }
    internal static void ClearAll() {
        lock (SyncRoot) {
            Locks.Clear();
        }
    }
    /// <summary>
    /// Dictionary is not thread-safe on its own, so every access in this class happens inside
    /// lock(SyncRoot).
    /// </summary>
    private static System.Collections.Generic.Dictionary<System.Uri, object> Locks = new System.Collections.Generic.Dictionary<System.Uri, object>();
    /// <summary>
    /// Being private, this monitor cannot be locked by outside code.
    /// </summary>
    private static object SyncRoot = new object();
    internal static void ResetAll() {
        lock (SyncRoot) {
            Locks.Clear();
        }
    }
    internal static void DiscardEntry(System.Uri uri) {
        lock (SyncRoot) {
            if (Locks.ContainsKey(uri)) {
                Locks.Remove(uri);
            }
        }
    }
    internal static void EvictEntry(System.Uri uri) {
        lock (SyncRoot) {
            if (Locks.ContainsKey(uri)) {
                Locks.Remove(uri);
            }
        }
    }
    internal static void ForgetEntry(System.Uri uri) {
        lock (SyncRoot) {
            if (Locks.ContainsKey(uri)) {
                Locks.Remove(uri);
            }
        }
    }
    /// <summary>
    /// The lookup and the add happen under one lock, so two threads asking for a new Uri at once
    /// both get the same object. The first call for a Uri stores and returns a new object, and
    /// later calls return that same instance.
    /// </summary>
    internal static object GetOrCreateLock(System.Uri uri) {
        lock (SyncRoot) {
            object lockObject;
            if (!Locks.TryGetValue(uri, out lockObject)) {
                Locks.Add(uri, lockObject = new object());
            }
            return lockObject;
        }
    }
    internal static void EmptyAll() {
        lock (SyncRoot) {
            Locks.Clear();
        }
    }
    internal static void PurgeAll() {
        lock (SyncRoot) {
            Locks.Clear();
        }
    }
    internal static object FetchOrCreateLock(System.Uri uri) {
        lock (SyncRoot) {
            object lockObject;
            if (!Locks.TryGetValue(uri, out lockObject)) {
                Locks.Add(uri, lockObject = new object());
            }
            return lockObject;
        }
    }
    /// <summary>
    /// Same get-or-create steps as GetOrCreateLock, and it shares the same dictionary.
    /// </summary>
    internal static object ObtainLock(System.Uri uri) {
        lock (SyncRoot) {
            object lockObject;
            if (!Locks.TryGetValue(uri, out lockObject)) {
                Locks.Add(uri, lockObject = new object());
            }
            return lockObject;
        }
    }
    internal static void UnregisterEntry(System.Uri uri) {
        lock (SyncRoot) {
            if (Locks.ContainsKey(uri)) {
                Locks.Remove(uri);
            }
        }
    }
    internal static void FlushAll() {
        lock (SyncRoot) {
            Locks.Clear();
        }
    }
    /// <summary>
    /// Dropping an entry leaves any object already handed out usable, but it is no longer shared
    /// with future callers.
    /// </summary>
    internal static void DeleteEntry(System.Uri uri) {
        lock (SyncRoot) {
            if (Locks.ContainsKey(uri)) {
                Locks.Remove(uri);
            }
        }
    }
}
