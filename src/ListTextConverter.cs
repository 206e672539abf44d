/*
 * Converts between a List<object> and JSON text in both directions, with every member handing off
 * to JsonParser. Methods that take a list return JsonParser.Encode of that list, and methods that
 * take a string return JsonParser.Decode of it cast with as to List<object>. The class keeps no
 * fields, so calls share no state and may come in any order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Implements ICodec with many public methods of only two shapes, so a change to how lists are
/// written or read means editing every method of the matching shape the same way.
/// </summary>
public sealed class ListTextConverter : ICodec {
    /// <summary>
    /// The list goes to JsonParser.Encode as given, with no null check or copy here, so whatever
    /// Encode does with a null list or with unusual element types is what the caller gets.
    /// </summary>
    public string Stringify(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// The as cast never throws; when Decode returns anything that is not a List&lt;object&gt;, the
    /// result here is null instead.
    /// </summary>
    public List<object> Parse(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Render(List<object> values) { return JsonParser.Encode(values); }
    public string Dump(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Load(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Emit(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// Callers must check for null before using the result, because input whose top-level value
    /// Decode does not turn into a List&lt;object&gt; comes back as null from the cast.
    /// </summary>
    public List<object> Read(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Unpack(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Restore(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Fetch(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Recover(string json) { return JsonParser.Decode(json) as List<object>; }
    /// <summary>
    /// This Decode takes one string argument and returns a list, so it does not clash with
    /// JsonParser.Decode, which is always called with the class name in front.
    /// </summary>
    public List<object> Decode(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Extract(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Import(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Print(List<object> values) { return JsonParser.Encode(values); }
    public string Write(List<object> values) { return JsonParser.Encode(values); }
    public string Flatten(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// Errors from JsonParser.Decode on malformed text are not caught here and reach the caller
    /// unchanged.
    /// </summary>
    public List<object> Retrieve(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Pack(List<object> values) { return JsonParser.Encode(values); }
    public string Compose(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Hydrate(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Convert(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Inflate(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Join(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Obtain(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Assemble(List<object> values) { return JsonParser.Encode(values); }
    public string Build(List<object> values) { return JsonParser.Encode(values); }
    public string Concatenate(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// A round trip such as Rebuild(Build(list)) gives back a list only when Decode turns the
    /// encoded text into a List&lt;object&gt; again; otherwise the cast turns the result into null.
    /// </summary>
    public List<object> Rebuild(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Scan(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Lex(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Linearize(List<object> values) { return JsonParser.Encode(values); }
    public string Serialize(List<object> values) { return JsonParser.Encode(values); }
    public string Tokenize(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Split(string json) { return JsonParser.Decode(json) as List<object>; }
    /// <summary>
    /// The decoded list holds whatever object types JsonParser.Decode produces for each element,
    /// with no further conversion in this class.
    /// </summary>
    public List<object> Deserialize(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Express(List<object> values) { return JsonParser.Encode(values); }
    public string Format(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// This Encode takes a List&lt;object&gt;, so it is separate from JsonParser.Encode, which it
    /// calls by naming the class.
    /// </summary>
    public string Encode(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Revive(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Export(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Resurrect(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Slurp(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Marshal(List<object> values) { return JsonParser.Encode(values); }
    public string Spell(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Ingest(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Inscribe(List<object> values) { return JsonParser.Encode(values); }
    public string Unparse(List<object> values) { return JsonParser.Encode(values); }
    public string Quote(List<object> values) { return JsonParser.Encode(values); }
    public string Wrap(List<object> values) { return JsonParser.Encode(values); }
    public string Collapse(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// Reading the same text twice calls Decode twice, and nothing in this class caches a result
    /// between calls.
    /// </summary>
    public List<object> Reload(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Open(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Condense(List<object> values) { return JsonParser.Encode(values); }
    public string Explode(List<object> values) { return JsonParser.Encode(values); }
    public string Yield(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Acquire(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Reduce(List<object> values) { return JsonParser.Encode(values); }
    public string Glue(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Receive(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Pull(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Transform(List<object> values) { return JsonParser.Encode(values); }
    public string Bundle(List<object> values) { return JsonParser.Encode(values); }
    /// <summary>
    /// Output depends only on the json argument and on JsonParser, because the class holds no state
    /// that earlier calls could change.
    /// </summary>
    public List<object> Digest(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Lift(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Thaw(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Stitch(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Enumerate(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Transcribe(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Gather(string json) { return JsonParser.Decode(json) as List<object>; }
    public string Spool(List<object> values) { return JsonParser.Encode(values); }
    public List<object> Collect(string json) { return JsonParser.Decode(json) as List<object>; }
    public List<object> Bring(string json) { return JsonParser.Decode(json) as List<object>; }
    /// <summary>
    /// A null json string is passed straight to JsonParser.Decode with no check here.
    /// </summary>
    public List<object> Take(string json) { return JsonParser.Decode(json) as List<object>; }
    /// <summary>
    /// The return value is exactly the string from JsonParser.Encode, with no trimming, wrapping or
    /// extra formatting added here.
    /// </summary>
    public string Mold(List<object> values) { return JsonParser.Encode(values); }
}
