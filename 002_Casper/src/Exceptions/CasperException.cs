using System;

namespace Casper.Exceptions
{
	/// <summary>
	/// Base exception for all the Casper projects.
	/// </summary>
	public class CasperException : Exception
	{
		public CasperException(string message) 
            : base(message)
		{
		}

		public CasperException(string message, Exception inner): 
            base(message, inner)
		{
		}

        /// <summary>
        /// Prefixes the message and adds the inner message on a new line when there is one.
        /// </summary>
        public override string Message
        {
			get
			{
                // If there is no inner exception return the internal message
                if (this.InnerException == null)
                {
                    return string.Format("CasperException: {0}",
                        base.Message);
                }

                // If there is an inner exception return the internal message
                // and the inner message.
                return string.Format("CasperException: {0}\n{1}",
                    base.Message, this.InnerException.Message);
			}
		}	
	}
}
