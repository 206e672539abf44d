using UnityEngine;
using UnityEngine.Networking;

public class ChunkedDownloadHandler : DownloadHandlerScript
{
	private const int BufferSize = 8192;

	private readonly FileUri uri;

	private bool isDone;

	private int bytesReceived;

	private int expectedLength;

	private bool isPaused;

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
		isPaused = true;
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
		if (isPaused || data == null || data.Length < 1)
		{
			return false;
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
		return ExpectedLength > 0 ? BytesReceived / (float)ExpectedLength : 0f;
	}

	protected override void CompleteContent()
	{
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
