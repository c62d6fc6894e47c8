/*
 * Boolean constraint type with domain 0..1, where End is 1. It converts between those integers and
 * their decimal strings.
 */
using System;
using CLab;
using CLab.Exceptions;

namespace CLab.CSP
{
	public class CSPTypeBool : CSPType
	{
	
		///<summary>
		///public class to hold the possible boolean values of a variable
		///( 0 false, 1 true)
		///<param name="typeName">name of the variable</param>
		public CSPTypeBool(string typeName)
            : base(typeName, 1)
		{
        }

        #region Inherited methods
        public override CPTypes TypeFormat()
        {
            return CPTypes.bool_type;
        }

        /// <summary>
        /// Accepts only 0 and 1. For example, 1 gives "1" and 2 throws ClabException.
        /// </summary>
        public override string GetStringRepOfDomainInt(int domainInt)
        {
            if (domainInt < 2 && domainInt > -1)
                return "" + domainInt;
            else throw new ClabException("Invalid domain int");
        }
       
        /// <summary>
        /// Any string that parses as an integer is accepted. "0" and "1" map to themselves, while
        /// any other number, such as "5" or "-3", maps to 1.
        /// </summary>
        public override int GetIntRepOfDomainString(string domainString)
        {
            int domInt;
		    try
            {
                domInt = int.Parse(domainString);
                if (domInt == 0 || domInt == 1)
                    return domInt;
                else
                    return 1;
            }
            catch (Exception ex)
            {
                // Parse failures, such as "yes", null or a number too large for int, are rethrown
                // as ClabException with the original exception kept as the inner one.
                throw new ClabException(domainString +
                    " is not a valid string representation of a domain value for a csp boolean type", ex);
            }       
        }
        #endregion

        #region Other public methods
        public override string ToString()
        {
            return "CSPTypeBool - name: " + base.ToString();
        } 
        #endregion
	}

}
