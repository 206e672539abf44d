/// <summary>
/// Helpers that convert text to and from bytes, write ASCII or UTF-8 lines to streams, parse
/// numbers and dates leniently, hash with MD5, and tokenize attribute lists. The tokenizer methods
/// share a ref int position, and each call moves it past the character that stopped it.
/// ReadCsvField, ParseAttributeList and ParseSemicolonList chain these calls in order and look at
/// str[pos - 1] to see which delimiter ended a token. FileStream line writers encode as ASCII,
/// MemoryStream ones as UTF-8, and both end lines with HTTPRequest.CrLf.
/// </summary>
public static class TextExtensions
{
    public static string BytesToAsciiString(this byte[] bytes)
    {
        var sb = new System.Text.StringBuilder(bytes.Length);
        foreach (var c in bytes)
            sb.Append((char)(c > 127 ? (byte)'?' : c));
        return sb.ToString();
    }
    public static byte[] StringToAsciiBytes(this string str)
    {
        byte[] result = new byte[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            char ch = str[i];
              // Each UTF-16 char maps to one byte, and anything from 128 up becomes '?', including
              // each half of a surrogate pair, so the array length equals str.Length.
              result[i] = (byte)(ch < 128 ? ch : '?');
        }
        return result;
    }
    public static void WriteAsciiString(this System.IO.BinaryWriter writer, string str)
    {
        for (int i = 0; i < str.Length; i++)
        {
            char ch = str[i];
            writer.Write((byte)(ch < 128 ? ch : '?'));
        }
    }


    public static void WriteNewLine(this System.IO.FileStream fs)
    {
        // Writes only the first two bytes of HTTPRequest.CrLf.
        fs.Write(HTTPRequest.CrLf, 0, 2);
    }

    public static void WriteLine(this System.IO.FileStream fs, string line)
    {
        byte[] buffer = StringToAsciiBytes(line);
        fs.Write(buffer, 0, buffer.Length);
        fs.WriteNewLine();
    }

    public static void WriteFormattedLine(this System.IO.FileStream fs, string format, params object[] args)
    {
        // string.Format runs before the ASCII conversion, so non-ASCII text coming from args also
        // becomes '?'.
        byte[] buffer = StringToAsciiBytes(string.Format(format, args));
        fs.Write(buffer, 0, buffer.Length);
        fs.WriteNewLine();
    }




    public static string[] FindParameterPair(this string str, string param)
    {
        // The whole input is lowercased before splitting, so the returned value comes back
        // lowercased too.
        string[] parts = str.ToLower().Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        param = param.ToLower();
        for (int i = 0; i < parts.Length; i++)
        {
            // Only the text before the first '=' is trimmed for the comparison, so for "a=1, b=2"
            // and "B" the untrimmed part " b=2" matches.
            if (parts[i].Split('=')[0].Trim() == param)
            {
                // Pieces stay untrimmed, here [" b", "2"]; "b=" yields one element and "b=x=y"
                // three.
                return parts[i].Split(new char[] { '=' }, System.StringSplitOptions.RemoveEmptyEntries);
            }
        }
        return null;
    }

    public static int ParseIntOrDefault(this string str, int defaultValue = 0)
    {
        if (str == null)
        {
            return defaultValue;
        }
        try
        {
            // Overflow and format errors both fall back to the default; parsing follows the
            // current culture.
            return int.Parse(str);
        }
        catch
        {
            return defaultValue;
        }
    }

    public static long ParseLongOrDefault(this string str, long defaultValue = 0)
    {
        if (str == null)
        {
            return defaultValue;
        }
        try
        {
            return long.Parse(str);
        }
        catch
        {
            return defaultValue;
        }
    }

    public static System.DateTime ParseDateOrDefault(this string str, System.DateTime defaultValue = new System.DateTime())
    {
        if (str == null)
        {
            return defaultValue;
        }
        try
        {
                System.DateTime parsed;
                if (System.DateTime.TryParse(str, out parsed))
                    return parsed.ToUniversalTime();
                return defaultValue;
        }
        catch
        {
            return defaultValue;
        }
    }


    /// <summary> Sprawdzenie czy mamy do czynienia w pustym stringiem, zwraca pusty string </summary>
    public static string NullToEmpty(this string str)
    {
        if (str == null)
        {
            return string.Empty;
        }
        return str;
    }

    public static string ComputeMd5Hash(this string input)
    {
        // Goes through StringToAsciiBytes, so non-ASCII characters all hash as '?'.
        return input.StringToAsciiBytes().ComputeMd5Hash();
    }

    public static string ComputeMd5Hash(this byte[] input)
    {
        byte[] data = System.Security.Cryptography.MD5.Create().ComputeHash(input);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (var c in data)
                sb.Append(c.ToString("x2"));
        return sb.ToString();
    }



    //------------------------



    /// <summary> Parsowanie textu CSV   </summary>
    internal static string ReadToken(this string str, ref int pos, char delimiter, bool needResult = true)
    {
        return str.ReadTokenWhile(ref pos, x => x != delimiter, needResult);
    }
    internal static string ReadTokenWhile(this string str, ref int pos, System.Func<char, bool> block, bool needResult = true)
    {
        // At or past the end this returns an empty string even when needResult is false, and pos
        // does not move.
        if (pos >= str.Length)
        {
            return string.Empty;
        }

        // Leading whitespace is skipped, but whitespace just before the stopping character stays
        // in the token.
        str.SkipWhitespace(ref pos);

        int startPos = pos;
        while (pos < str.Length && block(str[pos]))
        {
            pos++;
        }

        string result = needResult ? str.Substring(startPos, pos - startPos) : null;
        // Steps past the stopping character; on reaching the end, pos becomes str.Length + 1.
        pos++;

        return result;
    }

    internal static string ReadCsvField(this string str, ref int pos)
    {
        var value = string.Empty;
        if (str == null)
        {
            return value;
        }

        //  parsowanie wartości
        if (pos < str.Length && str[pos] == '"')
        {
            // The quote test is made before any whitespace skip. For "\"a b\", c" at 0: this call
            // stops on the opening quote and moves to 1, the next reads "a b" and moves to 5, and
            // the third moves past the comma to 6.
            str.ReadToken(ref pos, '"', false);
            value = str.ReadToken(ref pos, '"');
            str.ReadToken(ref pos, ',', false);
        }
        else value = str.ReadToken(ref pos, ',');

        return value;
    }

    internal static void SkipWhitespace(this string str, ref int pos)
    {
        if (pos >= str.Length)
        {
            return;
        }
        while (pos < str.Length && char.IsWhiteSpace(str[pos])) pos++;
    }

    internal static string NormalizeKey(this string str)
    {

        if (str == null)
        {
            return null;
        }

        var chars = new char[str.Length];
        int A = 0;
        for (int X = 0; X < str.Length; X++)
        {
            char T = str[X];
            // Whitespace and control characters go everywhere, not just at the ends: " Content
            // Type " becomes "contenttype".
            if (!char.IsWhiteSpace(T) && !char.IsControl(T))
            {
                chars[A++] = char.ToLowerInvariant(T);
            }
        }

        return new string(chars, 0, A);

    }



    //------------------------



    internal static System.Collections.Generic.List<NameValuePair> ParseAttributeList(this string str)
    {

        var result = new System.Collections.Generic.List<NameValuePair>();

        if (str == null) return result;

        int pos = 0;
        // Each pass moves pos forward at least one, so the loop ends.
        while (pos < str.Length)
        {

            string key = str.ReadTokenWhile(ref pos, x => (x != '=' && x != ',')).NormalizeKey();
            var pair = new NameValuePair(key);

            // pos - 1 < str.Length rules out having run off the end. For "a=1, b=\"x,y\", c" this
            // gives a=1, b=x,y, and c with no value assigned here.
            if (pos - 1 < str.Length && str[pos - 1] == '=') pair.Value = str.ReadCsvField(ref pos);

            result.Add(pair);

        }
        return result;
    }

    internal static System.Collections.Generic.List<NameValuePair> ParseSemicolonList(this string str)
    {
        var result = new System.Collections.Generic.List<NameValuePair>();

        if (str == null) return result;

        int pos = 0;
        while (pos < str.Length)
        {

            string key = str.ReadTokenWhile(ref pos, x => (x != ',' && x != ';')).NormalizeKey();
            var pair = new NameValuePair(key);

            if (pos - 1 < str.Length && str[pos - 1] == ';')
            {
                str.ReadToken(ref pos, '=', false);
                pair.Value = str.ReadToken(ref pos, ',');
            }

            result.Add(pair);

        }
        return result;
    }


    public static void FillBuffer(this System.IO.Stream stream, byte[] buffer)
    {
        int count = 0;
        do
        {
            // Read can return fewer bytes than requested, so the loop continues until the buffer
            // is full.
            int read = stream.Read(buffer, count, buffer.Length - count);
            // A zero-length buffer still makes one zero-byte Read, which returns 0 and throws.
            if (read <= 0)
                throw new System.IO.EndOfStreamException();
            count += read;
        }
        while (count < buffer.Length);
    }

    public static void WriteBytes(this System.IO.MemoryStream ms, byte[] buffer)
    {
        ms.Write(buffer, 0, buffer.Length);
    }

    public static void WriteUtf8String(this System.IO.MemoryStream ms, string str)
    {
        // Unlike the FileStream writers, non-ASCII text is kept as UTF-8 multibyte sequences.
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
        ms.WriteBytes(buffer);
    }

    public static void WriteNewLine(this System.IO.MemoryStream ms)
    {
        // Writes the whole HTTPRequest.CrLf array, while the FileStream overload writes two bytes.
        ms.WriteBytes(HTTPRequest.CrLf);
    }

    public static void WriteLine(this System.IO.MemoryStream ms, string str)
    {
        ms.WriteUtf8String(str);
        ms.WriteNewLine();
    }


}
