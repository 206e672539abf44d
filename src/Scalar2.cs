/*
 * Holds a scalar's text and a plain-implicit flag as a parsing event; the two-argument constructor
 * passes empty start and end marks to the other one.
 */
using YamlDotNet.Core;

public class Scalar2 : ParsingEvent
{
    public string Value { get; private set; }

    public bool IsPlainImplicit { get; private set; }

    internal override ParsingEventType NodeKind
    {
        get
        {
            return ParsingEventType.Comment;
        }
    }

    public Scalar2(string value, bool isPlainImplicit)
        : this(value, isPlainImplicit, Mark.Empty, Mark.Empty)
    {
    }

    public Scalar2(string value, bool isPlainImplicit, Mark start, Mark end)
        : base(start, end)
    {
        Value = value;
        IsPlainImplicit = isPlainImplicit;
    }

    public override void AcceptVisitor(IParsingEventVisitor visitor)
    {
        // Double dispatch: the call picks the visitor overload that matches this type.
        visitor.Visit(this);
    }
}
