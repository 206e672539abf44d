/*
 * Stores a message's title, summary, category, text, character encoding and encoded bytes, and
 * turns the text into bytes on demand. Most members are plain getters and setters, and several of
 * them read or write each of the same six fields. The encoding paths (the GetEncoded* methods and
 * the EncodedPayload property) share one lazy cache. If the payload is already set, it is returned
 * as is. Otherwise the charset is filled in with UTF-8 when missing, the text is encoded, and the
 * result is stored in the payload. Set the text and charset before the first encoding call,
 * because later changes do not reach a payload that is already cached.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Every accessor for a field reads or writes the same backing field, so a value written through
/// one alias is seen by all the others.
/// </summary>
public class EncodedMessage
{
    /// <summary>
    /// Each backing field is marked hidden from debugger variable windows, so inspect values
    /// through the properties while debugging.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string title;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string summary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string category;

    /// <summary>
    /// Left null until the caller sets it or an encoding call runs. Encoding replaces null with
    /// UTF-8 for good, so GetCharset returns UTF-8 after the first encode even if the caller never
    /// chose a charset.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Encoding charset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string text;

    /// <summary>
    /// Acts as the cache for encoded text. Null means "not yet encoded". Any non-null array,
    /// including an empty one, is returned as is by every encoding path.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] payload;

    [SpecialName]
    public string GetText()
    {
        return text;
    }

    /// <summary>
    /// Returns the cached payload if there is one, otherwise encodes the text, caches the bytes and
    /// returns them. The array returned is the same instance stored in the payload field, so
    /// changing its contents changes the cache.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedBytes()
    {
        if (Payload != null)
        {
            return GetPayloadI();
        }

        // The default is stored in the field, not only used for this call, so it persists for
        // every later encode and for any caller reading the charset.
        if (Charset == null)
        {
            SetCharsetB(Encoding.UTF8);
        }

        // With a null text, Encoding.GetBytes throws ArgumentNullException, and nothing is cached.
        // An empty text gives a zero-length array, which is then cached like any other result.
        byte[] array = GetCharsetSixth().GetBytes(GetTextEighth());
        // Caching happens here. Without it, each call would re-encode and allocate a new array,
        // and callers holding an earlier array would no longer share the instance stored in the
        // payload field.
        SetPayloadD(array);
        return array;
    }

    [SpecialName]
    public string GetSummary()
    {
        return summary;
    }

    [SpecialName]
    public void SetText(string value)
    {
        text = value;
    }

    [SpecialName]
    public void SetSummary(string value)
    {
        summary = value;
    }

    [SpecialName]
    public void SetSummaryAlt(string value)
    {
        summary = value;
    }

    [SpecialName]
    public Encoding GetCharset()
    {
        return charset;
    }

    [SpecialName]
    public string GetTitle()
    {
        return title;
    }

    [SpecialName]
    public string GetTextAlt()
    {
        return text;
    }

    [SpecialName]
    public string GetTitleAlt()
    {
        return title;
    }

    [SpecialName]
    public Encoding GetCharsetAlt()
    {
        return charset;
    }

    [SpecialName]
    public void SetTitle(string value)
    {
        title = value;
    }

    [SpecialName]
    public void SetTextAlt(string value)
    {
        text = value;
    }

    [SpecialName]
    public string GetTitleSecond()
    {
        return title;
    }

    [SpecialName]
    public string GetTextSecond()
    {
        return text;
    }

    [SpecialName]
    public string GetSummaryAlt()
    {
        return summary;
    }

    [SpecialName]
    public Encoding GetCharsetSecond()
    {
        return charset;
    }

    [SpecialName]
    public void SetTextSecond(string value)
    {
        text = value;
    }

    /// <summary>
    /// Assigning null clears the cache so that the next encoding call re-reads the current text and
    /// charset. Assigning any other array makes that array the encoded result, whatever the text
    /// holds.
    /// </summary>
    [SpecialName]
    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    /// <summary>
    /// Works the same way as GetEncodedBytes, through different aliases of the same fields. For
    /// example, the text "héllo" with no charset set becomes UTF-8 bytes of length 6, because é
    /// takes two bytes, and those bytes are stored in the payload.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedPayloadAlt()
    {
        if (GetPayloadD() != null)
        {
            return GetPayloadH();
        }

        if (GetCharsetSixth() == null)
        {
            SetCharsetAlt(Encoding.UTF8);
        }

        byte[] array = GetCharsetSixth().GetBytes(GetTextSecond());
        SetPayload(array);
        return array;
    }

    [SpecialName]
    public string GetCategory()
    {
        return category;
    }

    [SpecialName]
    public void SetSummaryThird(string value)
    {
        summary = value;
    }

    [SpecialName]
    public void SetCategory(string value)
    {
        category = value;
    }

    [SpecialName]
    public void SetCategoryAlt(string value)
    {
        category = value;
    }

    [SpecialName]
    public Encoding GetCharsetThird()
    {
        return charset;
    }

    [SpecialName]
    public Encoding GetCharsetFourth()
    {
        return charset;
    }

    [SpecialName]
    public void SetTitleAlt(string value)
    {
        title = value;
    }

    [SpecialName]
    public string GetTextThird()
    {
        return text;
    }

    [SpecialName]
    public void SetPayloadAlt(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public void SetTitleSecond(string value)
    {
        title = value;
    }

    [SpecialName]
    public void SetCategorySecond(string value)
    {
        category = value;
    }

    [SpecialName]
    public string GetCategoryAlt()
    {
        return category;
    }

    [SpecialName]
    public string GetSummaryB()
    {
        return summary;
    }

    [SpecialName]
    public string GetTitleB()
    {
        return title;
    }

    [SpecialName]
    public string GetSummaryC()
    {
        return summary;
    }

    [SpecialName]
    public void SetTextThird(string value)
    {
        text = value;
    }

    [SpecialName]
    public byte[] GetPayload()
    {
        return payload;
    }

    [SpecialName]
    public void SetSummaryD(string value)
    {
        summary = value;
    }

    [SpecialName]
    public string GetSummaryE()
    {
        return summary;
    }

    /// <summary>
    /// Same lazy encode-and-cache path. Here the UTF-8 default is written through the Charset
    /// property setter, which writes the same field.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTextBytes()
    {
        if (GetPayload() != null)
        {
            return GetPayloadD();
        }

        if (GetCharsetTenth() == null)
        {
            Charset = Encoding.UTF8;
        }

        byte[] array = GetCharsetSeventh().GetBytes(GetTextThird());
        SetPayloadF(array);
        return array;
    }

    [SpecialName]
    public string GetSummaryF()
    {
        return summary;
    }

    /// <summary>
    /// Same path as the other encoders. The check reads the payload through GetPayloadH and the
    /// returned value through GetPayloadE, and both return the single payload field.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTextBytesAlt()
    {
        if (GetPayloadH() != null)
        {
            return GetPayloadE();
        }

        if (GetCharset() == null)
        {
            SetCharsetD(Encoding.UTF8);
        }

        byte[] array = GetCharset().GetBytes(Text);
        SetPayloadK(array);
        return array;
    }

    /// <summary>
    /// Same path again. The charset null check and the later encode read the one charset field
    /// through different getters, so the UTF-8 default set just before applies to the encode.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTextBytesB()
    {
        if (Payload != null)
        {
            return GetPayloadD();
        }

        if (GetCharsetSecond() == null)
        {
            SetCharsetF(Encoding.UTF8);
        }

        byte[] array = GetCharsetSixth().GetBytes(Text);
        SetPayloadAlt(array);
        return array;
    }

    [SpecialName]
    public void SetCategoryThird(string value)
    {
        category = value;
    }

    [SpecialName]
    public string GetTextFourth()
    {
        return text;
    }

    [SpecialName]
    public void SetTextFourth(string value)
    {
        text = value;
    }

    [SpecialName]
    public void SetSummaryG(string value)
    {
        summary = value;
    }

    [SpecialName]
    public void SetPayloadB(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public string GetCategoryB()
    {
        return category;
    }

    [SpecialName]
    public byte[] GetPayloadB()
    {
        return payload;
    }

    [SpecialName]
    public string GetCategoryC()
    {
        return category;
    }

    [SpecialName]
    public string GetCategoryD()
    {
        return category;
    }

    [SpecialName]
    public byte[] GetPayloadC()
    {
        return payload;
    }

    [SpecialName]
    public string GetSummaryH()
    {
        return summary;
    }

    /// <summary>
    /// Changing the charset after an encode does not re-encode. Set the payload to null as well if
    /// the bytes must follow the new charset.
    /// </summary>
    [SpecialName]
    public void SetCharset(Encoding value)
    {
        charset = value;
    }

    [SpecialName]
    public void SetPayloadC(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public byte[] GetPayloadD()
    {
        return payload;
    }

    [SpecialName]
    public string GetCategoryE()
    {
        return category;
    }

    [SpecialName]
    public string GetTitleC()
    {
        return title;
    }

    [SpecialName]
    public Encoding GetCharsetFifth()
    {
        return charset;
    }

    [SpecialName]
    public void SetCategoryFourth(string value)
    {
        category = value;
    }

    [SpecialName]
    public void SetPayloadD(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public void SetTitleThird(string value)
    {
        title = value;
    }

    [SpecialName]
    public byte[] GetPayloadE()
    {
        return payload;
    }

    [SpecialName]
    public byte[] GetPayloadF()
    {
        return payload;
    }

    [SpecialName]
    public void SetCharsetAlt(Encoding value)
    {
        charset = value;
    }

    [SpecialName]
    public void SetTitleFourth(string value)
    {
        title = value;
    }

    [SpecialName]
    public void SetSummaryH(string value)
    {
        summary = value;
    }

    /// <summary>
    /// Plain read and write of the summary field. No encoding path reads the summary.
    /// </summary>
    public string Summary
    {
        get
        {
            return summary;
        }
        set
        {
            summary = value;
        }
    }

    [SpecialName]
    public Encoding GetCharsetSixth()
    {
        return charset;
    }

    [SpecialName]
    public void SetSummaryI(string value)
    {
        summary = value;
    }

    [SpecialName]
    public Encoding GetCharsetSeventh()
    {
        return charset;
    }

    [SpecialName]
    public string GetCategoryF()
    {
        return category;
    }

    [SpecialName]
    public void SetTextFifth(string value)
    {
        text = value;
    }

    [SpecialName]
    public string GetSummaryI()
    {
        return summary;
    }

    [SpecialName]
    public string GetTextFifth()
    {
        return text;
    }

    [SpecialName]
    public string GetSummaryJ()
    {
        return summary;
    }

    [SpecialName]
    public Encoding GetCharsetEighth()
    {
        return charset;
    }

    [SpecialName]
    public string GetTitleD()
    {
        return title;
    }

    /// <summary>
    /// Writing new text does not clear the payload, so an encoding call made after this returns the
    /// bytes of the old text until the payload is reset to null.
    /// </summary>
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    [SpecialName]
    public void SetPayloadE(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public string GetSummaryK()
    {
        return summary;
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    [SpecialName]
    public void SetPayloadF(byte[] value)
    {
        payload = value;
    }

    public string Category
    {
        get
        {
            return category;
        }
        set
        {
            category = value;
        }
    }

    [SpecialName]
    public string GetTitleE()
    {
        return title;
    }

    [SpecialName]
    public string GetTextSixth()
    {
        return text;
    }

    [SpecialName]
    public string GetSummaryL()
    {
        return summary;
    }

    [SpecialName]
    public string GetTitleF()
    {
        return title;
    }

    [SpecialName]
    public string GetTitleG()
    {
        return title;
    }

    [SpecialName]
    public string GetSummaryM()
    {
        return summary;
    }

    [SpecialName]
    public string GetTitleH()
    {
        return title;
    }

    [SpecialName]
    public void SetPayloadG(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public void SetTitleFifth(string value)
    {
        title = value;
    }

    [SpecialName]
    public void SetCategoryFifth(string value)
    {
        category = value;
    }

    [SpecialName]
    public void SetCharsetB(Encoding value)
    {
        charset = value;
    }

    [SpecialName]
    public string GetSummaryN()
    {
        return summary;
    }

    [SpecialName]
    public void SetTextSixth(string value)
    {
        text = value;
    }

    [SpecialName]
    public void SetCategorySixth(string value)
    {
        category = value;
    }

    [SpecialName]
    public void SetTitleSixth(string value)
    {
        title = value;
    }

    [SpecialName]
    public void SetPayloadH(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public string GetSummaryO()
    {
        return summary;
    }

    [SpecialName]
    public Encoding GetCharsetNinth()
    {
        return charset;
    }

    [SpecialName]
    public void SetPayloadI(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public void SetCategorySeventh(string value)
    {
        category = value;
    }

    [SpecialName]
    public void SetCategoryEighth(string value)
    {
        category = value;
    }

    [SpecialName]
    public void SetCharsetC(Encoding value)
    {
        charset = value;
    }

    [SpecialName]
    public string GetCategoryG()
    {
        return category;
    }

    [SpecialName]
    public void SetTextSeventh(string value)
    {
        text = value;
    }

    [SpecialName]
    public void SetPayloadJ(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public byte[] GetPayloadG()
    {
        return payload;
    }

    [SpecialName]
    public void SetCharsetD(Encoding value)
    {
        charset = value;
    }

    /// <summary>
    /// Reads and writes the same field used as the encoding cache, so setting it here directly
    /// decides what every encoding method returns.
    /// </summary>
    public byte[] Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }

    [SpecialName]
    public void SetTextEighth(string value)
    {
        text = value;
    }

    [SpecialName]
    public void SetSummaryP(string value)
    {
        summary = value;
    }

    /// <summary>
    /// Same lazy encode-and-cache path, reached through yet other aliases of the payload, charset
    /// and text fields.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTextBytesC()
    {
        if (GetPayloadH() != null)
        {
            return GetPayloadE();
        }

        if (GetCharsetNinth() == null)
        {
            SetCharsetF(Encoding.UTF8);
        }

        byte[] array = GetCharsetFifth().GetBytes(GetTextFourth());
        SetPayloadD(array);
        return array;
    }

    /// <summary>
    /// Same path. The UTF-8 default is written through the Charset property, and the bytes are
    /// cached through SetPayloadG.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTextBytesD()
    {
        if (GetPayloadD() != null)
        {
            return GetPayloadH();
        }

        if (GetCharsetAlt() == null)
        {
            Charset = Encoding.UTF8;
        }

        byte[] array = GetCharsetFourth().GetBytes(GetTextEighth());
        SetPayloadG(array);
        return array;
    }

    [SpecialName]
    public byte[] GetPayloadH()
    {
        return payload;
    }

    /// <summary>
    /// Despite the name, this encodes the text field (GetTextSeventh returns text), not the title.
    /// It also returns the shared payload cache, so its result equals what the other encoders
    /// return.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTitleBytes()
    {
        if (GetPayloadC() != null)
        {
            return GetPayload();
        }

        if (GetCharsetSeventh() == null)
        {
            SetCharsetC(Encoding.UTF8);
        }

        byte[] array = GetCharsetFifth().GetBytes(GetTextSeventh());
        SetPayloadC(array);
        return array;
    }

    /// <summary>
    /// Same encode-and-cache path. It checks the payload through GetPayloadC and returns it through
    /// GetPayloadE, and both read the one field.
    /// </summary>
    [SpecialName]
    public byte[] GetEncodedTextBytesE()
    {
        if (GetPayloadC() != null)
        {
            return GetPayloadE();
        }

        if (GetCharset() == null)
        {
            SetCharsetD(Encoding.UTF8);
        }

        byte[] array = GetCharsetAlt().GetBytes(GetTextFourth());
        SetPayloadC(array);
        return array;
    }

    [SpecialName]
    public string GetSummaryQ()
    {
        return summary;
    }

    [SpecialName]
    public void SetCharsetE(Encoding value)
    {
        charset = value;
    }

    [SpecialName]
    public string GetTitleI()
    {
        return title;
    }

    [SpecialName]
    public string GetTitleJ()
    {
        return title;
    }

    [SpecialName]
    public string GetTextSeventh()
    {
        return text;
    }

    [SpecialName]
    public void SetPayloadK(byte[] value)
    {
        payload = value;
    }

    [SpecialName]
    public void SetTextNinth(string value)
    {
        text = value;
    }

    [SpecialName]
    public Encoding GetCharsetTenth()
    {
        return charset;
    }

    [SpecialName]
    public void SetSummaryR(string value)
    {
        summary = value;
    }

    [SpecialName]
    public void SetSummaryS(string value)
    {
        summary = value;
    }

    [SpecialName]
    public string GetTextEighth()
    {
        return text;
    }

    [SpecialName]
    public string GetCategoryH()
    {
        return category;
    }

    [SpecialName]
    public byte[] GetPayloadI()
    {
        return payload;
    }

    [SpecialName]
    public void SetTitleSeventh(string value)
    {
        title = value;
    }

    [SpecialName]
    public void SetSummaryT(string value)
    {
        summary = value;
    }

    [SpecialName]
    public void SetPayloadL(byte[] value)
    {
        payload = value;
    }

    /// <summary>
    /// Null here is allowed and means "use UTF-8 on the next encode"; that encode then stores UTF-8
    /// in this field.
    /// </summary>
    public Encoding Charset
    {
        get
        {
            return charset;
        }
        set
        {
            charset = value;
        }
    }

    /// <summary>
    /// Property form of the lazy encoder, read-only. Reading it can change the object, because it
    /// may set the charset to UTF-8 and fill in the payload.
    /// </summary>
    public byte[] EncodedPayload
    {
        get
        {
            if (Payload != null)
            {
                return Payload;
            }

            if (Charset == null)
            {
                Charset = Encoding.UTF8;
            }

            // The assignment expression stores the new bytes in the payload and also yields them
            // as the return value, so the caller gets the cached instance.
            return Payload = Charset.GetBytes(Text);
        }
    }

    [SpecialName]
    public void SetCharsetF(Encoding value)
    {
        charset = value;
    }
}
