/*
 * Builds a form as a lazily created list of parts, each holding a field name, a file name, a
 * content type and either raw bytes or text with its encoding. Adding a part updates three flags:
 * HasBody on any add, IsSealed only for file parts, and IsLarge when a text value is long. The
 * request-facing methods are empty virtual hooks here. LogContentTypeHeader and ReadBytes forward
 * to VisitMultipartContentType and SerializeMultipartFormData, so a subclass overrides those two
 * to produce real headers and bytes.
 */
using System.Collections.Generic;
using System.Text;

public class FormContent
{
    /// <summary>
    /// A text value longer than this many characters sets IsLarge: 257 characters sets it, 256 does
    /// not.
    /// </summary>
    private const int LongValueLength = 256;

    public bool IsEmpty
    {
        get
        {
            // True both before the first add, while the list is still null, and when Parts has
            // been assigned an empty list.
            return Parts == null || Parts.Count == 0;
        }
    }

    public void AddFilePart(string fieldName, byte[] content, string fileName, string mimeType)
    {
        if (Parts == null)
        {
            Parts = new List<EncodedMessage>();
        }

        EncodedMessage item = new EncodedMessage();
        item.Title = fieldName;
        if (fileName == null)
        {
            // With no file name, the field name plus ".dat" is used, so field "avatar" becomes
            // "avatar.dat".
            item.Summary = fieldName + ".dat";
        }
        else
        {
            item.Summary = fileName;
        }

        if (mimeType == null)
        {
            item.Category = "application/octet-stream";
        }
        else
        {
            item.Category = mimeType;
        }

        item.Payload = content;
        Parts.Add(item);
        // File parts set both flags, while text parts set only HasBody.
        IsSealed = (HasBody = true);
    }

    public void AddFilePart(string fieldName, byte[] content)
    {
        AddFilePart(fieldName, content, null, null);
    }

    public void AddFilePart(string fieldName, byte[] content, string fileName)
    {
        AddFilePart(fieldName, content, fileName, null);
    }

    public bool IsLarge { get; protected set; }

    public virtual void CloneFrom(FormContent other)
    {
        // Copies the list, so later adds to either form stay separate, though the part objects are
        // shared. HasBody becomes true even if the source form had none.
        Parts = new List<EncodedMessage>(other.Parts);
        HasBody = true;
        IsSealed = other.IsSealed;
        IsLarge = other.IsLarge;
    }

    public void AddPlainTextPart(string fieldName, string value, Encoding encoding)
    {
        if (Parts == null)
        {
            Parts = new List<EncodedMessage>();
        }

        EncodedMessage item = new EncodedMessage();
        item.Title = fieldName;
        item.Summary = null;
        // The charset comes from WebName, so UTF-8 yields text/plain; charset="utf-8".
        item.Category = "text/plain; charset=\"" + encoding.WebName + "\"";
        item.Text = value;
        item.Charset = encoding;
        Parts.Add(item);
        HasBody = true;
        // The |= keeps IsLarge set once any long value has been added. The value must not be null
        // here.
        IsLarge |= value.Length > LongValueLength;
    }

    public bool IsSealed { get; protected set; }

    public FormContent()
    {
    }

    public bool HasBody { get; protected set; }

    public List<EncodedMessage> Parts { get; set; }

    public void AddPlainTextPart(string fieldName, string value)
    {
        AddPlainTextPart(fieldName, value, Encoding.UTF8);
    }

    /// <summary>Sets the request's headers for this form (its Content-Type).</summary>
    public virtual void LogContentTypeHeader(HTTPRequest request)
    {
        VisitMultipartContentType(request);
    }

    /// <summary>The encoded body of the form.</summary>
    public virtual byte[] ReadBytes()
    {
        return SerializeMultipartFormData();
    }

    public virtual void VisitMultipartContentType(HTTPRequest request)
    {
    }

    public virtual byte[] SerializeMultipartFormData()
    {
        // The base class yields no body, so ReadBytes returns null unless this method is
        // overridden.
        return null;
    }

    public virtual void VisitBackObscuredTypes(HTTPRequest request)
    {
    }

    public virtual void WritePart(HTTPRequest request)
    {
    }

    public virtual void SerializeFooter(HTTPRequest request)
    {
    }

    public virtual void ResolveBoundary(HTTPRequest request)
    {
    }
}
