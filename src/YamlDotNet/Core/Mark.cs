namespace YamlDotNet.Core
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// A position in the YAML text.
	/// </summary>
	[Serializable]
	public class Mark
	{
		public static readonly Mark Empty = new Mark(0, 1, 1);

		public Mark(int index, int line, int column)
		{
			Index = index;
			Line = line;
			Column = column;
		}

		public int Index { get; private set; }

		public int Line { get; private set; }

		public int Column { get; private set; }

		public override string ToString()
		{
			return string.Format("Line: {0}, Col: {1}, Idx: {2}", Line, Column, Index);
		}
	}

	/// <summary>
	/// An error in the YAML text or its events, with the positions where it starts and ends.
	/// </summary>
	[Serializable]
	public class YamlException : Exception
	{
		public YamlException(Mark start, Mark end, string message) : base(message)
		{
			Start = start;
			End = end;
		}

		public YamlException() : this(Mark.Empty, Mark.Empty, null)
		{
		}

		public YamlException(string message) : this(Mark.Empty, Mark.Empty, message)
		{
		}

		public YamlException(string message, Exception innerException) : base(message, innerException)
		{
			Start = End = Mark.Empty;
		}

		protected YamlException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public Mark Start { get; private set; }

		public Mark End { get; private set; }
	}

	/// <summary>
	/// Events that are well formed but mean nothing, such as a merge key followed by neither an alias nor a list.
	/// </summary>
	[Serializable]
	public class SemanticErrorException : YamlException
	{
		public SemanticErrorException(Mark start, Mark end, string message) : base(start, end, message)
		{
		}
	}

	/// <summary>
	/// A source of characters for the scanner (LookAheadBuffer).
	/// </summary>
	public interface CharSourceBase
	{
	}
}

namespace YamlDotNet.Core.Tokens
{
	/// <summary>The %YAML directive of a document; the parser does not hand it on.</summary>
	public class VersionDirective
	{
	}

	/// <summary>The %TAG directives of a document; the parser does not hand them on.</summary>
	public class TagDirectiveCollection
	{
	}
}
