using System;

namespace Unity.IO.Compression
{
	/// <summary>Thrown by the deflate and gzip decoding for data that breaks the format.</summary>
	public class InvalidDataException : Exception
	{
		public InvalidDataException(string message) : base(message)
		{
		}
	}
}
