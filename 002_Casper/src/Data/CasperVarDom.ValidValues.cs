using System;
using System.Collections.Generic;
using Iesi.Collections;


namespace Casper.Data
{
    /** This class is a representation of a neutral csper variable and its domain.
     * PLEASE NOTE that Iesi.Collections has to be added as a reference to the project
     * for compilation.
     */

    public partial class CasperVarDom
    {
        //This is a Iesi set of Integers
        private Iesi.Collections.Set validValues;


        /**
         * This is a container Class holding the casper var and the valid (compatible) values in the domain.
         * It is used by the propogator and the consolidator.
         */

        public CasperVarDom(int varID, List<int> domainValues)
        {
            this.varID = varID;
            this.domainValues = domainValues;
            validValues = new HybridSet();
        }

        /// <summary>
        /// Leaves DomainValues null. Set it before ToString or the lookahead read it.
        /// </summary>
        public CasperVarDom(int varID)
        {
            this.varID = varID;
            validValues = new HybridSet();
        }

         /**
         * This is a Iesi set which is used internally (temporarily) by the lookahead methods. 
         * here initially there are no valid values. As the algorithm proceeds
         * the valid values are added to the this Set. At the end of the algorithm
         * the set is discarded as the phase of next reduction begins.
         */
        public Iesi.Collections.Set ValidValues
        {
            // Returns the live set, not a copy. Csp adds to it and clears it through this
            // reference.
            get { return validValues; }
            set { validValues = value; }
        }


        /// <summary>
        /// Values are joined with no separator. For example, domain 1,23 prints as "123".
        /// </summary>
        public override String ToString()
        {
            String op = varID + "\nDomain values:\n ";
            for (int i = 0; i < domainValues.Count; i++)
                op += domainValues[i];

            return op;
        }

    }//End class CasperVarDom
}
