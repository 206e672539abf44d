/*
 * Downloads to a file path through the base web request, handing the stream to an AtomicFileWriter
 * along with the target and a sibling temp path. Both files are cleared at construction and on
 * error.
 */
using System.IO;

public class ResumableDownloadHandler : AsyncWebRequest
{
	private readonly string filePath;

	private readonly string tempFilePath;

	public ResumableDownloadHandler(string path, float timeout = 5f)
		: base(timeout)
	{
		filePath = path;
		// The temp file sits beside the target, so "a/b.dat" gives "a/b_download.selravex".
		tempFilePath = Path.GetDirectoryName(path) + "/" + Path.GetFileNameWithoutExtension(path) + "_download.selravex";
		FileHelper.DeleteWritableFile(filePath);
		FileHelper.DeleteWritableFile(tempFilePath);
	}

	protected override void ReportRequestError(bool retry = false)
	{
		FileHelper.DeleteWritableFile(filePath);
		FileHelper.DeleteWritableFile(tempFilePath);
		// Whatever retry value arrives, false is passed on.
		base.ReportRequestError(false);
	}

	protected override void ReportSuccess()
	{
		// When the editor is not playing, the response bytes are written to the target here and
		// the temp file is removed.
		if (DeviceTypeDetector.IsEditorNotPlaying())
		{
			FileHelper.WriteBytes(filePath, ResponseData);
			FileHelper.DeleteWritableFile(tempFilePath);
		}
		base.ReportSuccess();
	}

	protected override ChunkedDownloadHandler CreateDownloadHandler(FileUri uri)
	{
		return new AtomicFileWriter(uri, filePath, tempFilePath);
	}
}
