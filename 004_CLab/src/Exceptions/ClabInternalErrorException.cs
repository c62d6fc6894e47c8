using System;

namespace CLab.Exceptions
{
	/// <summary>
	/// Summary description for ClabInternalErrorException.
	/// </summary>
	internal class ClabInternalErrorException: Exception
	{
		/// <summary>
		/// Internal, so only this assembly can throw or catch it by type.
		/// </summary>
		public ClabInternalErrorException(string message):base(message){}
	}
}
