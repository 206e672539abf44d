/*
 * Derives from HttpResponse and exposes many entry points that each hand off to the base
 * status-line reader. Every method passes its limit through unchanged and ignores its own force
 * argument, sending a fixed flag instead: twelve methods send true and the rest send false,
 * including the ReadStatusLine override. The class adds no state, so parsing and stream position
 * are handled entirely by the base.
 */
using System.IO;

public class CompressedStream : HttpResponse {
	/// <summary>
	/// Forwards the request, stream and both flags to the base constructor with no extra setup.
	/// </summary>
	internal CompressedStream(HTTPRequest request, Stream stream, bool isStreamed, bool isFromCache) : base(request, stream, isStreamed, isFromCache) {
	}

	internal virtual bool TryFlush(int limit = -1, bool force = false) {
		// The flag is hard-coded to false, so passing force as true produces the same call as
		// passing false.
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryRelease(int limit = -1, bool force = false) {
		// Unlike TryFlush, this sends true as the second argument, whatever force holds.
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryFinish(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal override bool ReadStatusLine(int limit = -1, bool force = false) {
		// Always sends false, so a caller that reaches ReadStatusLine through an HttpResponse
		// reference never gets the true variant. That variant is reachable only through methods
		// such as TryRelease or TryDecompress.
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryStart(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryEnd(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryDecompress(int limit = -1, bool force = false) {
		// Also in the true-sending group are TryInflate, TryUnlock, TryAbort, TrySkip, TryDeflate,
		// TryRewind, TryCommit, TrySeekBase, TryFlushAll and TryWriteBlock.
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryPoll(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryReset(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryInflate(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryRead(int limit = -1, bool force = false) {
		// The limit is not checked here: its default of -1 reaches the base unchanged.
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryBegin(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryUnlock(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryWrite(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryAbort(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryCompress(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TrySkip(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryDeflate(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryLock(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryReadBlock(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryRewind(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryCommit(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryAdvance(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryPeek(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TrySeekBase(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryGetBytes(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryFlushAll(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, true);
	}

	internal virtual bool TryClose(int limit = -1, bool force = false) {
		return base.ReadStatusLine(limit, false);
	}

	internal virtual bool TryWriteBlock(int limit = -1, bool force = false) {
		// Moving a method between the two groups changes only the flag the base receives, never
		// the limit.
		return base.ReadStatusLine(limit, true);
	}
}
