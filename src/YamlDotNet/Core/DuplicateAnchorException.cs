/*
 * Specialized YamlException that adds no state: each constructor forwards to the matching base
 * constructor, the Mark overload carries start and end positions, and the protected
 * SerializationInfo constructor supports runtime deserialization.
 */
namespace YamlDotNet.Core
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class DuplicateAnchorException : YamlException
    {
        public DuplicateAnchorException(Mark start, Mark end, string message) : base(start, end, message)
        {
        }

        protected DuplicateAnchorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DuplicateAnchorException(string message) : base(message)
        {
        }

        public DuplicateAnchorException()
        {
        }

        public DuplicateAnchorException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
