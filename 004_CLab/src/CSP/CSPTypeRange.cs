/*
 * Describes a CSP type whose domain is the integers from start to End inclusive, where End is the
 * end value passed to the CSPType base constructor. Each domain value is its own representation,
 * so both conversions only check that the value lies inside the interval. For example, with start
 * 1 and end 5, "3" maps to 3, while 0, "7" or "x" raise ClabException.
 */
using System;

namespace CLab.CSP
{
    public class CSPTypeRange : CSPType
    {
        #region Constructor
        /// <summary>
        /// The end value is handed to the base class, which exposes it as End; only start is stored
        /// here.
        /// </summary>
        public CSPTypeRange(string typeName, int start, int end)
            : base(typeName, end)
        {
            this.start = start;
        }
        #endregion

        private int start;

        #region Properties
        public int Start
        {
            get { return start; }
        }
        #endregion

        #region Methods
        public override CPTypes TypeFormat()
        {
            return CPTypes.range_type;
        }
        public override string GetStringRepOfDomainInt(int domainInt)
        {
            // Bounds are inclusive at both ends. Any int outside them is rejected rather than
            // clamped.
            if (domainInt >= start && domainInt <= End)
            {
                return "" + domainInt;
            }
            else throw new Exceptions.ClabException("Invalid domain int");
        }
        public override int GetIntRepOfDomainString(string domainString)
        {
            // Parse failures and out-of-range values both end up in the catch below, so callers
            // only ever see a ClabException that wraps the underlying cause.
            try
            {
                int val = int.Parse(domainString);
                if (val >= start && val <= End)
                {
                    return val;
                }
                else
                    throw new Exception(val + " is not valid");
            }
            catch (Exception e)
            {
                throw new Exceptions.ClabException(domainString + " is not a valid string representation of a domain value for a csp range type", e);
            }
        }
        public override String ToString()
        {
            return "CSPTypeRange - name: " + base.ToString() + " start: " + start + " end: " + End;
        }
        #endregion
    }
}
