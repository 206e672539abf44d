/*
 * Turns a text into a list of name/value pairs: a leading header token becomes a value-less first
 * entry, then repeated key and CSV-field reads add pairs until the text is used up.
 */
using System.Collections.Generic;

public sealed class EntryListParser : PairCollection {
  public EntryListParser(string source) {
  Pairs = ParseEntries(source);
  }
  private List<NameValuePair> ParseEntries(string text) {
  List<NameValuePair> entries = new List<NameValuePair>();
  // Null text gives an empty list, without even the header entry.
  if (text != null) {
  int position = 0;
  // The header is taken from the run of characters the predicate accepts, which excludes
  // whitespace and control characters.
  string header = TextExtensions.NormalizeKey(TextExtensions.ReadTokenWhile(text, ref position, (ch) => !char.IsWhiteSpace(ch) && !char.IsControl(ch), true));
  entries.Add(new NameValuePair(header));
  while (position < text.Length) {
  string key = TextExtensions.NormalizeKey(TextExtensions.ReadToken(text, ref position, '=', true));
  NameValuePair pair = new NameValuePair(key);
  TextExtensions.SkipWhitespace(text, ref position);
  pair.Value = TextExtensions.ReadCsvField(text, ref position);
  entries.Add(pair);
  }
  }
  return entries;
  }
}
