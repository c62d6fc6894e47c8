/*
 * Ordered list of ValidDomain entries, where each entry's index serves as its ID.
 */
using System.Collections.Generic;

using CLab.CSP;
using CLab.Data;
using CLab.Exceptions;
using Casper;
using Casper.Data;
using CLab.Parsers;

namespace CLab
{
    public class ValidDomains
    {
        private List<ValidDomain> validDoms;

        /// <summary>
        /// The given list is kept by reference, not copied.
        /// </summary>
        public ValidDomains(List<ValidDomain> validDoms)
        {
            this.validDoms = validDoms;
        }

        public ValidDomains()
        {
            this.validDoms = new List<ValidDomain>();
        }

        /// <summary>
        /// Returns the new entry's index, for example 0 for the first entry. ClabCSP stores these
        /// IDs per variable to find the entries in ValidDoms later.
        /// </summary>
        public int addValidDomain(ValidDomain validDomain)
        {
            validDoms.Add(validDomain);
            return validDoms.Count - 1;
        }

        public List<ValidDomain> ValidDoms
        {
            get { return validDoms; }
        }
    }

}
