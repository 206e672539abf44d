/*
 * Converts identifiers between separator-delimited and camel or Pascal forms, all built on one
 * shared regex rewrite.
 */
using System;
using System.Text.RegularExpressions;

internal static class StringHelpers
{
  private static string ToCase(string str, Func<char, char> firstCharConverter)
  {
    // Drops each underscore or hyphen and uppercases the letter after it, which also matches
    // uppercase letters because of IgnoreCase, so "foo_bar" becomes "fooBar".
    string result = Regex.Replace(str, "([_\\-])(?<char>[a-z])", (Match x) => x.Groups["char"].Value.ToUpperInvariant(), RegexOptions.IgnoreCase);
    return firstCharConverter(result[0]) + result.Substring(1);
  }

  public static string ToCamelCase(this string str)
  {
    return ToCase(str, char.ToLowerInvariant);
  }

  public static string ToPascalCase(this string str)
  {
    return ToCase(str, char.ToUpperInvariant);
  }

  public static string PrefixCamelWords(this string value, string separator)
  {
    value = (char.ToLower(value[0]) + value.Substring(1));
    value = ToCamelCase(value);
    // Puts the separator before each uppercase letter and lowercases it, so "FooBar" with "_"
    // becomes "foo_bar".
    value = Regex.Replace(value, "(?<char>[A-Z])", (Match x) => separator + ((Capture)x.Groups["char"]).Value.ToLowerInvariant());
    return value;
  }
}
