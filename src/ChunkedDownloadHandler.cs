/*
 * A Unity download handler that counts incoming bytes and passes each chunk, with its running
 * offset, to the overridable OnDataWritten hook. While paused, ReceiveData keeps copies of chunks
 * in pendingData, and Resume replays them in arrival order. CompleteContent flushes any held
 * chunks, fixes the expected length to the bytes actually received, then calls OnCompleted2.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class ChunkedDownloadHandler : DownloadHandlerScript
{
	private const int BufferSize = 8192;

	private readonly FileUri uri;

	private bool isDone;

	private int bytesReceived;

	private int expectedLength;

	private bool isPaused;

	private bool isCancelled;

	private readonly List<byte[]> pendingData = new List<byte[]>();

	public string Url
	{
		get
		{
			return uri.OriginalString;
		}
	}

	public virtual void Resume()
	{
		isPaused = false;
		foreach (byte[] chunk in pendingData)
		{
			// The offset is the count before this chunk, so held chunks of 100 and then 50 bytes
			// reach the hook at offsets 0 and 100.
			OnDataWritten(chunk, bytesReceived, chunk.Length);
			bytesReceived += chunk.Length;
		}
		pendingData.Clear();
	}

	public virtual void CompleteDownload()
	{
		CompleteContent();
	}

	public virtual void Pause()
	{
		isPaused = true;
	}

	/// <summary>Stops taking data: ReceiveData refuses what still comes.</summary>
	public virtual void Cancel()
	{
		isCancelled = true;
	}

	public void CompleteDownload4() => CompleteDownload();

	public bool IsDone
	{
		get
		{
			return isDone;
		}
	}

	public int BytesReceived
	{
		get
		{
			return bytesReceived;
		}
	}

	protected override bool ReceiveData(byte[] data, int dataLength)
	{
		if (isCancelled || data == null || data.Length < 1)
		{
			return false;
		}
		if (isPaused)
		{
			// A copy is kept because only the first dataLength bytes of data belong to this call.
			byte[] copy = new byte[dataLength];
			System.Array.Copy(data, copy, dataLength);
			pendingData.Add(copy);
			return true;
		}
		OnDataWritten(data, bytesReceived, dataLength);
		bytesReceived += dataLength;
		return true;
	}

	protected virtual void OnDataWritten(byte[] data, int offset, int dataLength)
	{
	}

	protected override void ReceiveContentLength(int contentLength)
	{
		expectedLength = contentLength;
		OnLengthReceived2(expectedLength);
	}

	public ChunkedDownloadHandler(FileUri fileUri) : base(new byte[8192])
	{
		uri = fileUri;
		isDone = false;
		bytesReceived = 0;
		expectedLength = 0;
		isPaused = false;
	}

	protected override float GetProgress()
	{
		// Example: 4096 of 8192 bytes gives 0.5, and with no content length it stays 0.
		return ExpectedLength > 0 ? BytesReceived / (float)ExpectedLength : 0f;
	}

	protected override void CompleteContent()
	{
		Resume();
		// Expected length becomes the real count, so progress reads 1 once any bytes have arrived.
		expectedLength = bytesReceived;
		isDone = true;
		OnCompleted2();
	}

	public int ExpectedLength
	{
		get
		{
			return expectedLength;
		}
	}

	protected virtual void OnLengthReceived2(int contentLength)
	{
	}

	protected virtual void OnCompleted2()
	{
	}
}
