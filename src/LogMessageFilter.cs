/*
 * Tests log message text against fixed regular expressions, each check asking whether a phrase,
 * tag or character appears exactly once or not at all. Public methods are thin wrappers around
 * private checks, and several public names forward to the same private check, so they always
 * agree. Each private check builds a new Regex on every call and compares Matches(...).Count with
 * 1 for presence or 0 for absence. No state is kept between calls, so call order does not matter,
 * and a null message makes Regex.Matches throw ArgumentNullException.
 */
using System.Text.RegularExpressions;

public class LogMessageFilter
{
    /// <summary>
    /// Anchored with ^ and $ and used without the Multiline option, so a match must span the whole
    /// message: it requires the https scheme, allows an optional subdomain prefix ending in a dot
    /// before the fixed host, then optional colon-and-digits groups and an optional path built from
    /// the listed characters.
    /// </summary>
    private const string AllowedUrlPattern = "^https://([^\\/\\?#]+\\.|)gamestudio\\.example(:[0-9]*)*(\\/([a-zA-Z0-9\\-\\.\\?\\,\\'\\/\\\\\\+&amp;%\\$#_]*)?|)$";

    public static bool LacksInternalAlias(string message)
    {
        return ContainsNoInternalAlias(message);
    }

    public static bool HasClosingColorTag(string message)
    {
        return HasSingleClosingColorTag(message);
    }

    private static bool HasSingleClosingColorTag(string message)
    {
        // Count == 1 makes this false both when the tag is missing and when it repeats, e.g.
        // "a</color>b</color>" gives 2 matches and fails.
        return new Regex("</color>").Matches(message).Count == 1;
    }

    private static bool HasNoCarriageReturn(string message)
    {
        // The C# string holds a backslash and r, which the regex reads as a carriage return, so
        // any CR, including one in a CRLF pair, makes this false.
        return new Regex("\\r").Matches(message).Count == 0;
    }

    private static bool HasClearCookies(string message)
    {
        return new Regex("Clear Cookies").Matches(message).Count == 1;
    }

    private static bool HasPatchObbPath(string message)
    {
        // Regex.Escape turns the braces and dots into literals, so this matches the unformatted
        // template text with its {0}, {1} and {2} placeholders, not a path with values filled in.
        return new Regex(Regex.Escape("{0}/patch.{1}.{2}.obb")).Matches(message).Count == 1;
    }

    public static bool HasEmptyTagPrefixErrorC(string message)
    {
        return HasEmptyTagPrefixError(message);
    }

    private static bool HasNoETag(string message)
    {
        return new Regex("ETag").Matches(message).Count == 0;
    }

    public static bool MatchesUrlPattern(string message)
    {
        return IsAllowedUrl(message);
    }

    public static bool ReportsObjectDisposed(string message)
    {
        return HasObjectDisposed(message);
    }

    private static bool HasObjectDisposed(string message)
    {
        return new Regex("Object disposed").Matches(message).Count == 1;
    }

    private static bool HasNoCacheMaintenance(string message)
    {
        return new Regex("Cache Maintenance").Matches(message).Count == 0;
    }

    public static bool LacksColon(string message)
    {
        return HasNoColon(message);
    }

    public static bool LacksColonB(string message)
    {
        return HasNoColon(message);
    }

    public static bool LacksETagB(string message)
    {
        return HasNoETag(message);
    }

    public static bool LacksETagC(string message)
    {
        return HasNoETag(message);
    }

    public static bool LacksCarriageReturnB(string message)
    {
        return HasNoCarriageReturn(message);
    }

    private static bool HasAndroidGuid(string message)
    {
        return new Regex("AndroidGUID").Matches(message).Count == 1;
    }

    public static bool LacksCacheMaintenanceB(string message)
    {
        return HasNoCacheMaintenance(message);
    }

    public static bool HasLifeBar(string message)
    {
        return ContainsLifeBar(message);
    }

    private static bool HasNoColon(string message)
    {
        // Any colon anywhere, such as the one in "https:", fails this check.
        return new Regex(":").Matches(message).Count == 0;
    }

    private static bool HasEmptyTagPrefixError(string message)
    {
        return new Regex("Tag prefix must not be empty.").Matches(message).Count == 1;
    }

    private static bool HasNoColorOpenTag(string message)
    {
        return new Regex("<color=\"").Matches(message).Count == 0;
    }

    public static bool LacksCarriageReturnC(string message)
    {
        return HasNoCarriageReturn(message);
    }

    public static bool HasAndroidGuidB(string message)
    {
        return HasAndroidGuid(message);
    }

    public static bool LacksCacheMaintenanceC(string message)
    {
        return HasNoCacheMaintenance(message);
    }

    public static bool HasClearCookiesB(string message)
    {
        return HasClearCookies(message);
    }

    public static bool HasEmptyTagPrefixErrorB(string message)
    {
        return HasEmptyTagPrefixError(message);
    }

    public static bool LacksInternalAliasB(string message)
    {
        return ContainsNoInternalAlias(message);
    }

    private static bool ContainsLifeBar(string message)
    {
        return new Regex("lifeBar").Matches(message).Count == 1;
    }

    public static bool HasPatchObbPathB(string message)
    {
        return HasPatchObbPath(message);
    }

    private static bool ContainsNoInternalAlias(string message)
    {
        // Matches are plain substrings, so "__a" inside a longer token such as "__abc" also counts
        // and makes this false.
        return new Regex("__a").Matches(message).Count == 0;
    }

    private static bool IsAllowedUrl(string message)
    {
        // Since ^ can only match at the start of the input, Count can only be 0 or 1 here, so this
        // is a full-string match test.
        return new Regex(LogMessageFilter.AllowedUrlPattern).Matches(message).Count == 1;
    }

    private static bool HasMaskedFrameError(string message)
    {
        return new Regex("Protocol Error: masked frame received from server!").Matches(message).Count == 1;
    }

    public static bool HasMaskedFrameErrorB(string message)
    {
        return HasMaskedFrameError(message);
    }

    public static bool MatchesUrlPatternC(string message)
    {
        return IsAllowedUrl(message);
    }

    public static bool LacksCarriageReturnD(string message)
    {
        return HasNoCarriageReturn(message);
    }

    public static bool LacksColorOpenTagB(string message)
    {
        return HasNoColorOpenTag(message);
    }

    public static bool HasMaskedFrameErrorC(string message)
    {
        return HasMaskedFrameError(message);
    }
}
