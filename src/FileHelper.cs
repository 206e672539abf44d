using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using UnityEngine;
public class FileHelper
{
    /// <summary>
    /// Returns an open stream that the caller must dispose. The parent folder is created first so
    /// the FileStream constructor does not fail on a missing directory. The default OpenOrCreate
    /// mode does not truncate an existing file: writing 4 bytes into a 10-byte file leaves it at 10
    /// bytes, with only the first 4 replaced.
    /// </summary>
    public static FileStream OpenStreamEnsured(string path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        CreateDirectoryIfMissing(Path.GetDirectoryName(path));
        return new FileStream(path, mode, access);
    }

    public static FileStream OpenForWrite(string path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        // Behaves like OpenStreamEnsured. The two differ only in which directory helper they call,
        // and both helpers check Directory.Exists before creating the folder.
        EnsureDirectoryExists(Path.GetDirectoryName(path));
        return new FileStream(path, mode, access);
    }

    public static FileStream OpenOrCreateStream(string path)
    {
        // Determine correct file mode.
        FileMode fileMode = FileExists(path) ? FileMode.Append : FileMode.OpenOrCreate;

        // An existing file is opened in Append mode, which sets the position at its end so writes
        // extend it. A missing file is created instead. Append mode accepts only write access, so
        // access is fixed to Write here.
        return OpenForWrite(path, fileMode, FileAccess.Write);
    }

    public static FileStream OpenStream(string path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        CreateDirectoryIfMissing(Path.GetDirectoryName(path));
        return new FileStream(path, mode, access);
    }

    public static void UseFileStreamEnsured(string path, Action<FileStream> action, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        // The using block disposes the stream when the callback returns, and also when it throws.
        // The callback must not keep the stream for later use.
        using (FileStream fileStream = OpenForWrite(path, mode, access))
            DelegateInvoker.InvokeIfSet(action, fileStream);
    }

    public static void UseFileStreamAlt(string path, Action<FileStream> action, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        // Same open-use-dispose pattern as UseFileStreamEnsured and WriteFileStream. Only the
        // helper that opens the stream differs.
        using (FileStream fileStream = OpenStreamEnsured(path, mode, access))
            DelegateInvoker.InvokeIfSet(action, fileStream);
    }

    public static void WriteFileStream(string path, Action<FileStream> action, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        using (FileStream fileStream = OpenForWrite(path, mode, access))
            DelegateInvoker.InvokeIfSet(action, fileStream);
    }

    public static void UseFileStream(string path, Action<FileStream> action, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.Write)
    {
        using (FileStream fileStream = OpenStreamEnsured(path, mode, access))
            DelegateInvoker.InvokeIfSet(action, fileStream);
    }

    public static byte[] ReadBytes(string path)
    {
        // Returns null rather than an empty array when the file is missing, so callers can tell a
        // missing file from an empty one. Read errors on an existing file still reach the caller.
        if (HasFile(path))
            return File.ReadAllBytes(path);
        else
            return null;
    }

    public static byte[] ReadBytesIfExists(string path)
    {
        // HasFile and FileExists both wrap File.Exists, so the four byte readers return the same
        // results.
        if (FileExists(path))
            return File.ReadAllBytes(path);
        else
            return null;
    }

    public static byte[] ReadBytesIfFound(string path)
    {
        if (HasFile(path))
            return File.ReadAllBytes(path);
        else
            return null;
    }

    public static byte[] ReadBytesChecked(string path)
    {
        if (FileExists(path))
            return File.ReadAllBytes(path);
        else
            return null;
    }

    public static T ReadJson<T>(string path) where T : class
    {
        // ReadText yields null for a missing file. Errors raised while reading happen outside the
        // try below and reach the caller.
        string content = ReadText(path);
        if (!PathValidator.IsNullOrEmpty(content))
        {
            // Only deserialization failures are caught. They are logged together with the path,
            // and the method returns null, the same result as for a missing file.
            try { return JsonConvert.DeserializeObject<T>(content); }
            catch (Exception ex) { UnityEngine.Debug.LogError("Error ReadFileJson [" + path + " " + ex.Message + "]"); }
        }
        return null;
    }

    public static void SaveJsonConfig(string path, object value, Formatting formatting = Formatting.None)
    {
        try
        {
            string c = JsonConvert.SerializeObject(value, formatting);
            // AppendTextSafe calls WriteFileText with true for overwrite, so an existing file is
            // replaced by the JSON rather than extended.
            AppendTextSafe(path, c);
        }
        catch (Exception ex)
        {
            // Serialization and write errors are logged and swallowed, so the caller gets no
            // signal that the save failed.
            UnityEngine.Debug.LogError("Error SaveJSON config [" + ex.Message + "]");
        }
    }
    //----------------------------------------------------------------------------------------

    public static void EnsureDirectory(string path)
    {
        // Directory.CreateDirectory also creates any missing parent folders, so a nested path is
        // built in one call.
        if (!DirectoryExists(path))
            Directory.CreateDirectory(path);
    }

    public static void EnsureDirectoryExists(string path)
    {
        if (!DirectoryExists(path))
            Directory.CreateDirectory(path);
    }

    public static bool DeleteDirectoryIfExists(string path)
    {
        if (DirectoryExists(path))
        {
            // A recursive delete removes every file and subfolder. The method returns false only
            // when the directory was absent.
            Directory.Delete(path, true);
            return true;
        }
        return false;
    }

    public static bool DeleteDirectoryIfPresent(string path)
    {
        if (DirectoryExists(path))
        {
            Directory.Delete(path, true);
            return true;
        }
        return false;
    }

    public static bool DeleteEmptyDirectory(string path)
    {
        if (DirectoryExists(path))
        {
            // A non-recursive delete throws IOException when the directory still holds entries, so
            // true means the directory was empty and was removed.
            Directory.Delete(path, false);
            return true;
        }
        return false;
    }

    public static bool DeleteDirectoryQuiet(string path)
    {
        if (DirectoryExists(path))
        {
            Directory.Delete(path, true);
            return true;
        }
        return false;
    }

    public static void CreateDirectoryIfMissing(string path)
    {
        if (!DirectoryExists(path))
            Directory.CreateDirectory(path);
    }

    public static bool DirectoryExists(string path)
    {
        // Returns false for a path that names a file rather than a directory, and for null or
        // invalid paths, instead of throwing.
        return Directory.Exists(path);
    }
    //----------------------------------------------------------------------------------------

    public static void WriteTextUsing(string path, Action<TextWriter> action, bool append = false)
    {
        // Disposing the writer at the end of the block flushes any buffered text to the file.
        using (TextWriter textWriter = OpenTextWriter(path, append))
            DelegateInvoker.InvokeIfSet(action, textWriter);
    }

    public static void WriteTextWith(string path, Action<TextWriter> action, bool append = false)
    {
        using (TextWriter textWriter = OpenTextWriter(path, append))
            DelegateInvoker.InvokeIfSet(action, textWriter);
    }

    public static TextWriter OpenTextWriter(string path, bool append = false)
    {
        EnsureDirectoryExists(Path.GetDirectoryName(path));
        // With append false, an existing file is truncated; with true, text goes to its end. With
        // Encoding.UTF8, StreamWriter writes a byte order mark when it starts at the beginning of
        // the file.
        return new StreamWriter(path, append, Encoding.UTF8);
    }

    public static TextWriter CreateTextWriter(string path, bool append = false)
    {
        EnsureDirectory(Path.GetDirectoryName(path));
        return new StreamWriter(path, append, Encoding.UTF8);
    }
    //----------------------------------------------------------------------------------------

    public static void WriteBytesEnsured(string path, byte[] data)
    {
        EnsureDirectory(Path.GetDirectoryName(path));
        // File.WriteAllBytes creates the file or replaces its whole content, so only the parent
        // folder has to be prepared first.
        File.WriteAllBytes(path, data);
    }

    public static void WriteBytesSafe(string path, byte[] data)
    {
        EnsureDirectoryExists(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    public static void WriteBytes(string path, byte[] data)
    {
        EnsureDirectoryExists(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    //----------------------------------------------------------------------------------------------
    public static bool HasFile(string path)
    {
        // File.Exists returns false rather than throwing for null, invalid or inaccessible paths,
        // and also for directories.
        return File.Exists(path);
    }

    public static bool IsFileLocked(string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        FileStream fileStream = null;

        try
        {
            // Opening with read-write access and FileShare.None fails with IOException while any
            // other handle, in this or another process, has the file open.
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }
        catch (FileNotFoundException)
        {
            // FileNotFoundException derives from IOException, so it must be caught first, and a
            // missing file counts as not locked. A missing folder raises
            // DirectoryNotFoundException, which is also an IOException, and so yields true.
            return false;
        }
        catch (IOException)
        {
            return true;
        }
        finally
        {
            // The probe stream is closed at once so the check does not itself hold the file. On
            // the catch paths it is still null.
            if (fileStream != null)
                fileStream.Close();
        }
        return false;
    }

    public static bool IsFileWriteLocked(string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        FileStream fileStream = null;

        try
        {
            // Requests only read access but still uses FileShare.None, so any other open handle,
            // even one that only reads, makes this return true.
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None);
        }
        catch (FileNotFoundException)
        {
            return false;
        }
        catch (IOException)
        {
            return true;
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }
        return false;
    }

    public static bool CanOpenFile(string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        FileStream fileStream = null;

        try
        {
            // FileShare.Read lets others read while this probe is open. The open fails if another
            // handle has write access or does not allow others to write.
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (FileNotFoundException)
        {
            // Unlike IsFileLocked, a missing file yields false here, so true means the file exists
            // and could be opened.
            return false;
        }
        catch (IOException)
        {
            return false;
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }
        return true;
    }

    public static bool IsFileAvailable(string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        FileStream fileStream = null;

        try
        {
            fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (FileNotFoundException)
        {
            // A missing file counts as available. MoveFileIfAvailable therefore checks existence
            // before calling this.
            return true;
        }
        catch (IOException)
        {
            return false;
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }
        return true;
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static bool CopyFileIfExists(string source, string destination)
    {
        if (FileExists(source))
        {
            EnsureDirectoryExists(Path.GetDirectoryName(destination));

            // File.Copy runs without overwrite, so an existing destination makes it throw
            // IOException after the folder has been prepared.
            File.Copy(source, destination);
            return true;
        }
        return false;
    }
    public static bool DeleteWritableFile(string path)
    {
        // The lock probe runs only when the file exists. A file held open elsewhere is left in
        // place, and false is returned.
        if (FileExists(path) && !IsFileWriteLocked(path))
        {
            File.Delete(path);
            return true;
        }
        return false;
    }

    public static bool MoveFileIfWritable(string source, string destination)
    {
        if (FileExists(source) && !IsFileWriteLocked(source))
        {
            // The destination is deleted first because File.Move throws when the target exists. If
            // that delete is skipped because the target is open, the move throws. File.Move also
            // does not create the destination folder.
            DeleteWritableFile(destination);
            File.Move(source, destination);
            return true;
        }
        return false;
    }

    public static bool MoveFileIfCanOpen(string source, string destination)
    {
        if (HasFile(source) && CanOpenFile(source))
        {
            // Same flow as MoveFileIfWritable, with CanOpenFile as the test on the source.
            DeleteWritableFile(destination);
            File.Move(source, destination);
            return true;
        }
        return false;
    }


    public static bool MoveFileIfAvailable(string source, string destination)
    {
        if (FileExists(source) && IsFileAvailable(source))
        {
            // The destination is cleared with the read-write IsFileLocked probe rather than the
            // read-only one.
            DeleteFreeFile(destination);
            File.Move(source, destination);
            return true;
        }
        return false;
    }

    public static bool ReplaceAndMove(string source, string destination)
    {
        if (HasFile(source) && CanOpenFile(source))
        {
            DeleteFreeFile(destination);
            File.Move(source, destination);
            return true;
        }
        return false;
    }

    public static bool MoveFileChecked(string source, string destination)
    {
        // The source must pass the read-write FileShare.None probe, while the destination is
        // cleared using the read-only probe.
        if (FileExists(source) && !IsFileLocked(source))
        {
            DeleteWritableFile(destination);
            File.Move(source, destination);
            return true;
        }
        return false;
    }

    public static bool DeleteFreeFile(string path)
    {
        // Deletes only when the read-write, no-sharing open succeeds. A missing or busy file
        // returns false.
        if (FileExists(path) && !IsFileLocked(path))
        {
            File.Delete(path);
            return true;
        }
        return false;
    }

    public static bool DeleteUnlockedFile(string path)
    {
        // Uses the FileShare.Read probe, so the file is deleted only if it exists and could be
        // opened for read and write.
        if (HasFile(path) && CanOpenFile(path))
        {
            File.Delete(path);
            return true;
        }
        return false;
    }



    public static void AppendTextSafe(string path, string content = "")
    {
        // Passes true for overwrite, so WriteFileText replaces the file rather than appending to
        // it.
        WriteFileText(path, content, true);
    }

    public static void AppendTextDirect(string path, string content = "")
    {
        WriteFileText(path, content, true);
    }

    public static void OverwriteText(string path, string content = "")
    {
        // Passes false, so the content is added to the end of an existing file, and a missing file
        // is created.
        WriteFileText(path, content, false);
    }

    public static void AppendText(string path, string content = "")
    {
        // Passes true, so WriteFileTextOrAppend replaces any existing content.
        WriteFileTextOrAppend(path, content, true);
    }

    public static void OverwriteTextFile(string path, string content = "")
    {
        WriteFileTextOrAppend(path, content, false);
    }

    public static void WriteFileText(string path, string content = "", bool overwrite = false)
    {
        EnsureDirectoryExists(Path.GetDirectoryName(path));
        // Example: with overwrite false and a file holding "ab", writing "c" leaves "abc"; with
        // overwrite true it leaves "c". A missing file is written in full either way. Both File
        // calls write UTF-8 without a byte order mark.
        if (!overwrite && FileExists(path))
            File.AppendAllText(path, content);
        else
            File.WriteAllText(path, content);
    }

    public static void WriteFileTextOrAppend(string path, string content = "", bool overwrite = false)
    {
        EnsureDirectoryExists(Path.GetDirectoryName(path));
        // Same logic as WriteFileText, except that HasFile performs the existence check.
        if (!overwrite && HasFile(path))
            File.AppendAllText(path, content);
        else
            File.WriteAllText(path, content);
    }

    public static void SaveJsonWithLog(string path, object value, Formatting formatting = Formatting.None)
    {
        try
        {
            string c = JsonConvert.SerializeObject(value, formatting);
            // Replaces the file in the same way as SaveJsonConfig. Errors are only logged and are
            // not rethrown.
            AppendTextSafe(path, c);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError("Injection Detector" + ex.Message + "TypeCode.{0} is not supported.");
        }
    }
    public static string ReadText(string path)
    {
        // Null signals a missing file, while an existing empty file gives an empty string.
        if (FileExists(path))
            return File.ReadAllText(path);
        else
            return null;
    }

    public static string[] ReadLinesExisting(string path)
    {
        // A missing file gives null and an empty file gives an empty array. A final line break
        // does not add an empty last element.
        if (FileExists(path))
            return File.ReadAllLines(path);
        else
            return null;
    }

    public static string[] ReadLinesChecked(string path)
    {
        // Behaves the same as ReadLinesExisting, since HasFile and FileExists both wrap
        // File.Exists.
        if (HasFile(path))
            return File.ReadAllLines(path);
        else
            return null;

    }

    public static string[] ReadLinesSafe(string path)
    {
        if (HasFile(path))
            return File.ReadAllLines(path);
        else
            return null;

    }

    public static string[] ReadLinesIfExists(string path)
    {
        if (FileExists(path))
            return File.ReadAllLines(path);
        else
            return null;
    }

    public static string[] ReadLinesAlt(string path)
    {
        if (HasFile(path))
            return File.ReadAllLines(path);
        else
            return null;
    }
    //----------------------------------------------------------------------------------------------

    public static bool MoveFileIfFree(string source, string destination)
    {
        // Same behaviour as MoveFileChecked. The source must exist and pass the FileShare.None
        // probe, and the destination is cleared with the read-only probe before the move.
        if (FileExists(source) && !IsFileLocked(source))
        {
            DeleteWritableFile(destination);
            File.Move(source, destination);
            return true;
        }
        return false;
    }
}
