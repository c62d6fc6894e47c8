/*
 * Orders Bdd values by their node count from Bdd.NodeCount, and ranks values whose Equals(null) is
 * true ahead of all others.
 */
using System;
using System.Collections.Generic;

using buddy_sharp;

namespace CLab.BDD
{

    public class BDDComparer : IComparer<Bdd>
    {
        public BDDComparer()
        {
        }

        int IComparer<Bdd>.Compare(Bdd x, Bdd y)
        {
            if (x.Equals(null) & y.Equals(null))
                return 0;
            else if (x.Equals(null) & !y.Equals(null))
                return -1;
            else if (!x.Equals(null) & y.Equals(null))
                return 1;
            else
            {
                // Node counts of 5 and 8 give a negative result. Equal counts give 0, even when
                // the two diagrams differ.
                return Bdd.NodeCount(x).CompareTo(Bdd.NodeCount(y));
            }
        }
    }
}
