/*
 * Internal exception for XML parsing failures, which the Clab stream constructor rewraps as
 * ClabException.
 */
using System;

namespace CLab.Exceptions
{
internal class ClabXMLParserException : Exception
{
	public ClabXMLParserException(string message, Exception inner) : base(message, inner)
	{
	}
	
	public ClabXMLParserException(string message) : base(message)
	{
	}

}
}
