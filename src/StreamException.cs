/*
 * Declares an exception type that adds nothing to Exception.
 */
using System;

public class StreamException : Exception {
}
