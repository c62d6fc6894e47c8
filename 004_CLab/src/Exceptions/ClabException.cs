using System;

namespace CLab.Exceptions
{
    /// <summary>
    /// The exception Clab reports every failure with; the cause, if any, is kept as InnerException.
    /// </summary>
    public class ClabException : Exception
    {
        public ClabException(string message)
            : base(message) { }

        public ClabException(string message, Exception inner)
            : base(message, inner) { }
    }
}
