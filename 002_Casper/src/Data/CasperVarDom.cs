using System.Collections.Generic;

namespace Casper.Data
{
    /// <summary>
    /// Holds the information for a CSP var domain
    /// </summary>
    /// 
    public partial class CasperVarDom
    {
        private int varID;
        /// <summary>
        /// Kept as a list, so duplicates are allowed here; they are merged when turned into a set.
        /// </summary>
        private List<int> domainValues;

        /// <summary>
        /// Ids of the related CSP variable
        /// </summary>
        public int VarID
        {
            get { return varID; }
            set { varID = value; }
        }

        /// <summary>
        /// Legal values for the domain
        /// </summary>
        public List<int> DomainValues
        {
            get { return domainValues; }
            set { domainValues = value; }
        }
    }
}
