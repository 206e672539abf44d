/*
 * Streams downloaded chunks into a temp file opened at construction, then on completion replaces
 * the final file with it, unless the final file exists and is write-locked.
 */
using System.IO;
using UnityEngine;

public class AtomicFileWriter : ChunkedDownloadHandler {
    private readonly string finalPath;
    private readonly string tempPath;

    private readonly FileStream stream;

    public AtomicFileWriter(FileUri uri, string finalPath, string tempPath) : base(uri) {
        this.finalPath = finalPath;
        this.tempPath = tempPath;
        stream = FileHelper.OpenOrCreateStream(this.tempPath);
    }

    public override void Cancel() {
        CloseStream();
        base.Cancel();
    }

    protected override void OnDataWritten(byte[] data, int offset, int count) {
        stream.Write(data, 0, count);
    }

    private void CloseStream() {
        stream.Close();
    }

    protected override void OnCompleted2() {
        // Releases this writer's handle on the temp file before the final path is checked and the
        // move happens.
        CloseStream();
        // On a lock, the temp file is kept and the existing final file is left untouched.
        if (FileHelper.FileExists(finalPath) && FileHelper.IsFileWriteLocked(finalPath)) {
            Debug.LogError($"This file is locked: {finalPath} User may have this file open (as a folder or 7z), or there is a bug in the code still holding an open file handler");
            return;
        }

        FileHelper.DeleteWritableFile(finalPath);
        FileHelper.MoveFileIfWritable(tempPath, finalPath);
    }
}
