/// <summary>
/// Wraps an IEventParser so callers can test, peek at or consume the current parsing event by its
/// type, with the parser's Current always being the next unread event. Consuming methods advance
/// the parser after reading, while peeks and checks leave it in place. A failed advance sets
/// endOfStream, after which any type check throws EndOfStreamException. LabelRecord is an alias
/// event whose anchor is checked when it is built.
/// </summary>
public class ValueReader
{
    private readonly IEventParser parser;

    private bool endOfStream;

    public ValueReader(IEventParser parser)
    {
        this.parser = parser;
        // Advance once so parser.Current already holds the first event before any peek or consume.
        MoveNext();
    }

    public void SkipUntilDepthZeroFromZero()
    {
        int depth = 0;
        do
        {
            // Sums NestingIncrease to track depth: for events +1, 0, -1 the depth goes 1, 1, 0, so
            // the loop stops after consuming the closing event. An event with increase 0 ends the
            // loop after one step.
            depth += this.PeekEvent<ParsingEvent>().NestingIncrease;
            MoveNext();
        } while (depth > 0);
    }

    public T TryGetEvent<T>() where T : ParsingEvent
    {
        if (!this.IsEvent<T>())
        {
            // On a type mismatch the event is not consumed and null is returned.
            return (T)(object)null;
        }

        T current = (T)(object)parser.Current;
        MoveNext();
        return current;
    }

    private void ThrowIfAtEnd()
    {
        if (endOfStream)
        {
            throw new System.IO.EndOfStreamException();
        }
    }

    private void MoveNext()
    {
        // Records a failed advance; the error is raised later, by ThrowIfAtEnd, only when an event
        // is next examined.
        endOfStream = !parser.MoveNext();
    }

    public T PeekEvent<T>() where T : ParsingEvent
    {
        if (!this.IsEvent<T>())
        {
            return (T)(object)null;
        }

        // Returns the event without advancing.
        return (T)(object)parser.Current;
    }

    public IEventParser Parser
    {
        get
        {
            return parser;
        }
    }

    public T ExpectEvent<T>() where T : ParsingEvent
    {
        T expected = this.TryGetEvent<T>();
        // The mismatched event stays unconsumed, and its start and end marks locate the exception.
        if ((object)expected == null)
        {
            ParsingEvent actual = parser.Current;
            throw new YamlDotNet.Core.YamlException(actual.Start, actual.End, string.Format(System.Globalization.CultureInfo.InvariantCulture, "Expected '{0}', got '{1}' (at {2}).", new object[] { ((System.Reflection.MemberInfo)typeof(T)).Name, ((System.Reflection.MemberInfo)actual.GetType()).Name, actual.Start }));
        }

        return expected;
    }

    public void SkipSequenceContents()
    {
        int depth = 0;
        do
        {
            depth += this.PeekEvent<ParsingEvent>().NestingIncrease;
            MoveNext();
        } while (depth > 0);
    }

    public bool IsEvent<T>() where T : ParsingEvent
    {
        // Checked first so Current is never inspected once the parser has run out.
        ThrowIfAtEnd();
        return parser.Current is T;
    }

    // The names the deserializers use for the members above.
    public T Read<T>() where T : ParsingEvent { return ExpectEvent<T>(); }
    public T Consume<T>() where T : ParsingEvent { return ExpectEvent<T>(); }
    public bool IsNext<T>() where T : ParsingEvent { return IsEvent<T>(); }
    public bool Peek<T>() where T : ParsingEvent { return IsEvent<T>(); }
    public IEventParser CurrentValue { get { return Parser; } }
}

public class LabelRecord : ParsingEvent
{
    private readonly string anchor;

    internal override ParsingEventType AliasType
    {
        get
        {
            return ParsingEventType.Alias;
        }
    }

    public override void Accept(IParsingEventVisitor visitor)
    {
        visitor.Visit(this);
    }

    public string Anchor
    {
        get
        {
            return anchor;
        }
    }

    /// <summary>
    /// Both positions use Mark.Empty, so validation errors from this overload carry empty marks.
    /// </summary>
    public LabelRecord(string anchor) : this(anchor, YamlDotNet.Core.Mark.Empty, YamlDotNet.Core.Mark.Empty)
    {
    }

    public override string ToString()
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Alias [value = {0}]", new object[] { anchor });
    }

    public LabelRecord(string anchor, YamlDotNet.Core.Mark start, YamlDotNet.Core.Mark end) : base(start, end)
    {
        // Null or empty is rejected before the pattern test held by Node2.
        if (string.IsNullOrEmpty(anchor))
        {
            throw new YamlDotNet.Core.YamlException(start, end, "Anchor value must not be empty.");
        }

        if (!Node2.AnchorPattern.IsMatch(anchor))
        {
            throw new YamlDotNet.Core.YamlException(start, end, "Anchor value must contain alphanumerical characters only.");
        }

        this.anchor = anchor;
    }
}
