using System.Collections;
using Iesi.Collections;
using Casper.Data;



namespace Casper.Algorithm
{
    /** 
 * This class is used for incremental lookahead. It stores the domain values removed by an earlier step.
 * 
 * The datastructure of this class is a hastable with the keys being lookahead var doms, 
 * and the values being iesi sets of int. 
 * The set contains the removed values. Individual sets
 * are removed after use.
 **/
    public class RemovedValues
    {
       /// <summary>
       /// Holds one set of removed ints per lookahead variable key.
       /// </summary>
       private Hashtable remValStructure;

        public RemovedValues()
        {
            //initialize hashtable
            remValStructure = new Hashtable();
        }
       

        public Hashtable RemValStructure
        {
	        get
	        { 
                return remValStructure;
	        }
	        set
	        { 
                remValStructure = value;
	        }
        }

       
        /// <summary>
        /// Creates the set on first use. A key whose set was nulled by Remove is treated the same
        /// as a missing key.
        /// </summary>
        public void Insert(int removedValue, Casper.Algorithm.LookAheadVarDom var)
        {
            if (remValStructure[var] == null)
            {
                //no element with that var key exists
                //insert empty iesi set
                remValStructure[var] = new HybridSet();
            }
            HybridSet set = (HybridSet)RemValStructure[var];
            set.Add(removedValue);
        }

        /**
                 * Removes the removed values for a particular lav
                 * after the last search call is done
                 */
        public void Remove(Casper.Algorithm.LookAheadVarDom var)
        {
           
            // Stores null rather than deleting the key. Insert recreates the set later.
            remValStructure[var] = null;
        }

        /**
         * Clear all datastructure for next variable
         */
        public void Clear()
        {
            // Swaps in a new table. A reference taken earlier through RemValStructure still points
            // at the old contents.
            remValStructure = new Hashtable();
        }
    }
}
