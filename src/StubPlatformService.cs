/*
 * Stands in for a platform service: both constructors throw NotSupportedException, so no instance
 * can be created through them. The parameterless status checks return fixed values. Every action,
 * every static member and every check that takes an id throws NotSupportedException.
 */
using System;
using UnityEngine;

public class StubPlatformService {
	/// <summary>
	/// Throws before anything else runs, whatever options object is supplied, including null.
	/// </summary>
	public StubPlatformService(PlatformOptions options) {
		throw new NotSupportedException();
	}

	public StubPlatformService(PlatformSettings settings) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Fixed at true, and nothing in the class changes it.
	/// </summary>
	public bool IsBackgroundMode {
		get {
			return true;
		}
	}

	public void ResetState() {
		throw new NotSupportedException();
	}

	public void SendMessage(object message) {
		throw new NotSupportedException();
	}

	public static void ReleaseHandle(int id) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// IsSuspended and IsCancelled both report false, while checks such as IsReady report true, so
	/// a reader of these values sees a ready, running, uncancelled service.
	/// </summary>
	public bool IsSuspended() {
		return false;
	}

	public bool IsCancelled() {
		return false;
	}

	public void Log(object message) {
		throw new NotSupportedException();
	}

	public void Save(object message) {
		throw new NotSupportedException();
	}

	public void Flush() {
		throw new NotSupportedException();
	}

	public void Close() {
		throw new NotSupportedException();
	}

	/// <summary>
	/// The id is never examined, so this throws for every value, as do the other id-taking checks
	/// such as CanWrite, HasData and IsCompleted.
	/// </summary>
	public bool CanRead(int id) {
		throw new NotSupportedException();
	}

	public bool CanWrite(int id) {
		throw new NotSupportedException();
	}

	public void Start() {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Static members such as Stop, Release and Enable also throw, so they fail even for callers
	/// that never construct an instance.
	/// </summary>
	public static void Stop(int id) {
		throw new NotSupportedException();
	}

	public bool IsEnabled() {
		return true;
	}

	public void Pause() {
		throw new NotSupportedException();
	}

	public bool CanSeek(int id) {
		throw new NotSupportedException();
	}

	public bool IsReady() {
		return true;
	}

	public bool HasData(int id) {
		throw new NotSupportedException();
	}

	public void Resume() {
		throw new NotSupportedException();
	}

	public bool IsAvailable() {
		return true;
	}

	public void Initialize() {
		throw new NotSupportedException();
	}

	public void Update(object message) {
		throw new NotSupportedException();
	}

	public void Validate() {
		throw new NotSupportedException();
	}

	public bool IsValid(int id) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Returns false unconditionally, unlike most parameterless checks here, which return true.
	/// </summary>
	public bool IsPurchased() {
		return false;
	}

	public void Record(object message) {
		throw new NotSupportedException();
	}

	public bool IsOpen(int id) {
		throw new NotSupportedException();
	}

	public bool IsRunning() {
		return true;
	}

	public void Refresh() {
		throw new NotSupportedException();
	}

	public static void Release(int id) {
		throw new NotSupportedException();
	}

	public void Connect() {
		throw new NotSupportedException();
	}

	public bool IsBuffered(int id) {
		throw new NotSupportedException();
	}

	public void Disconnect() {
		throw new NotSupportedException();
	}

	public void Send(object message) {
		throw new NotSupportedException();
	}

	public void Open() {
		throw new NotSupportedException();
	}

	public bool IsLoaded() {
		return true;
	}

	public static void Attach(int id) {
		throw new NotSupportedException();
	}

	public static void Detach(int id) {
		throw new NotSupportedException();
	}

	public void Process() {
		throw new NotSupportedException();
	}

	public bool CanHandle(int id) {
		throw new NotSupportedException();
	}

	public bool IsReadable(int id) {
		throw new NotSupportedException();
	}

	public void Emit(object message) {
		throw new NotSupportedException();
	}

	public bool IsAllowed(int id) {
		throw new NotSupportedException();
	}

	public static void Unlock(int id) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Returns true unconditionally. The only parameterless checks returning false are IsSuspended,
	/// IsCancelled and IsPurchased.
	/// </summary>
	public bool IsDefault() {
		return true;
	}

	public void Clear() {
		throw new NotSupportedException();
	}

	public bool IsSet(int id) {
		throw new NotSupportedException();
	}

	public void Finish() {
		throw new NotSupportedException();
	}

	public static void Enable(int id) {
		throw new NotSupportedException();
	}

	public bool IsCompleted(int id) {
		// Throws for any id. No member of this class returns a value that depends on its
		// arguments.
		throw new NotSupportedException();
	}
}
