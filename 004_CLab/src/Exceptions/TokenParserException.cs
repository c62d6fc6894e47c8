/*
 * Exception carrying a message and, optionally, the inner exception that caused it.
 */
using System;
namespace CLab.Exceptions
{
    public class TokenParserException : Exception
    {
        public TokenParserException(string message, Exception inner)
            : base(message, inner) { }
        public TokenParserException(string message)
            : base(message) {}

    }
}
