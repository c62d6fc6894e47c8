/*
 * Pairs a list of Bdd values with a separate Bdd held as DefCon. Both are stored by reference and
 * can be replaced through their setters.
 */
using System.Collections.Generic;

using CLab;
using CLab.CSP;
using CLab.Parsers;
using CLab.BDD;
using CLab.Exceptions;

using buddy_sharp;

namespace CLab.BDD
{
    public class Bval
    {
        private List<Bdd> bList;
        private Bdd defConBDD;

        public Bval(List<Bdd> bddList, Bdd defcon)
        {
            bList = bddList;
            defConBDD = defcon;
        }

        public List<Bdd> BDDList
        {
            get { return bList; }
            set { bList = value; }
        }

        public Bdd DefCon
        {
            get { return defConBDD; }
            set { defConBDD = value; }
        }
    }
}
