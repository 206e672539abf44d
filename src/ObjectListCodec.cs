/*
 * Converts between JSON text and a List<object>. Strings go through a JsonStringSource into
 * JsonCodec.Deserialize, and lists go through JsonCodec.Serialize into a fresh JsonStringWriter
 * whose text is returned. Decode and Encode are the ICodec entry points and forward to
 * Deserialize1 and Serialize1. Every other numbered Serialize method repeats Serialize1's steps,
 * and every other numbered Deserialize method repeats Deserialize1's steps. The class holds no
 * fields, so nothing carries over between calls and they may be made in any order.
 */
using System.Collections.Generic;


/// <summary>
/// Sealed and field-free. Each call builds its own reader or writer, so one instance can serve any
/// number of calls without resetting anything in between.
/// </summary>
public sealed class ObjectListCodec : ICodec
{
    /// <summary>
    /// ICodec decode path. It adds nothing to Deserialize1, so any change to how text is read
    /// belongs there. Exceptions raised while reading pass straight out, because no method here
    /// catches anything.
    /// </summary>
    public List<object> Decode(string json) { return Deserialize1(json); }

    /// <summary>
    /// ICodec encode path. It hands the list to Serialize1 unchanged, so a null or empty list
    /// reaches JsonCodec as given, and the returned text is whatever Serialize1 produces.
    /// </summary>
    public string Encode(List<object> list) { return Serialize1(list); }

    /// <summary>
    /// Reading needs two steps: the raw string is wrapped as a source, then JsonCodec parses it.
    /// The string is not checked here, so empty, null or malformed input is handled entirely by
    /// JsonStringSource and JsonCodec.
    /// </summary>
    public List<object> Deserialize1(string json)
    {
        // JsonCodec.Deserialize takes a source object rather than a plain string, so the text must
        // be wrapped first. The source is local to this call and is dropped after parsing.
        JsonStringSource source = new JsonStringSource(json);
        // The type argument fixes the declared result as List<object>. The runtime types of the
        // elements inside are decided by JsonCodec, not by this class.
        return JsonCodec.Deserialize<List<object>>(source);
    }

    /// <summary>
    /// Writing is done in three steps in a fixed order: create a writer, serialize into it, then
    /// read its text. Reading the text before Serialize returns would miss output that has not yet
    /// been written.
    /// </summary>
    public string Serialize1(List<object> list)
    {
        // A new writer per call keeps each result separate. A writer shared between calls would
        // make later output depend on whatever earlier calls left in it.
        JsonStringWriter writer = new JsonStringWriter();
        // The list is written into the writer and not returned directly. The JSON text exists only
        // inside the writer until ToString is called.
        JsonCodec.Serialize(list, writer);
        // Called only after Serialize has finished, so the returned string holds the complete
        // output for this list. Any exception from Serialize skips this line and propagates to the
        // caller.
        return writer.ToString();
    }

    /// <summary>
    /// Takes the same steps as Serialize1 with a writer of its own, so calling it gives the same
    /// path as Encode.
    /// </summary>
    public string Serialize2(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Same source-then-parse path as Deserialize1, which means it accepts and rejects exactly the
    /// inputs that Decode does.
    /// </summary>
    public List<object> Deserialize2(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize3(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize3(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize4(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Parses through a local JsonStringSource just as Deserialize1 does. Changing only this copy
    /// would make its results drift from Decode for the same text.
    /// </summary>
    public List<object> Deserialize4(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize5(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize6(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize7(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize8(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Repeats the two reading steps. A failure in JsonCodec.Deserialize surfaces to the caller
    /// unchanged, because nothing here catches it.
    /// </summary>
    public List<object> Deserialize5(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize9(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// The writer is created, filled and read within this one call. The string returned shares no
    /// buffer with output from other calls.
    /// </summary>
    public string Serialize10(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize11(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize12(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize6(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize13(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize14(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize7(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize15(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize16(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Like every Deserialize method here, it returns JsonCodec's result directly. The caller
    /// receives the list JsonCodec built, with no copying or filtering added.
    /// </summary>
    public List<object> Deserialize8(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize9(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize17(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize18(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize19(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize20(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize21(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Follows the same order as Deserialize1: the source must wrap the string before JsonCodec can
    /// read it, so the two lines cannot be swapped.
    /// </summary>
    public List<object> Deserialize10(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize11(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize12(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize22(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize23(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize13(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize14(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize15(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize16(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    /// <summary>
    /// Same writer, serialize, ToString order as Serialize1. Skipping the Serialize call would
    /// return the text of an untouched writer, not the list.
    /// </summary>
    public string Serialize24(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize25(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize26(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize27(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize28(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize29(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize30(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Parses exactly as Decode does. Its result can be fed to any Serialize method here, since all
    /// of them take List&lt;object&gt;.
    /// </summary>
    public List<object> Deserialize17(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize18(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize19(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize31(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize32(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize33(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize34(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize35(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize20(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize36(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize37(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize21(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize22(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize23(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize24(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize25(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    /// <summary>
    /// Writes the list with JsonCodec.Serialize into a writer it owns, then returns that writer's
    /// text. Nothing is stored on the instance afterwards.
    /// </summary>
    public string Serialize38(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize26(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize27(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize39(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize40(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize28(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize41(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize29(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize30(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize42(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize43(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize31(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize44(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize32(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize45(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize46(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize47(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public string Serialize48(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Same reading path as Deserialize1. Input validation, if any, comes only from
    /// JsonStringSource and JsonCodec, because this method adds none.
    /// </summary>
    public List<object> Deserialize33(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize34(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize35(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public List<object> Deserialize36(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    public string Serialize49(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    public List<object> Deserialize37(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }

    /// <summary>
    /// Its output can be read back with Decode or any Deserialize method here, since all of them
    /// parse into List&lt;object&gt; through JsonCodec.
    /// </summary>
    public string Serialize50(List<object> list)
    {
        JsonStringWriter writer = new JsonStringWriter();
        JsonCodec.Serialize(list, writer);
        return writer.ToString();
    }

    /// <summary>
    /// Last of the reading methods. It uses the same local source and the same JsonCodec call, so
    /// it matches Decode for any given text.
    /// </summary>
    public List<object> Deserialize38(string json)
    {
        JsonStringSource source = new JsonStringSource(json);
        return JsonCodec.Deserialize<List<object>>(source);
    }
}
