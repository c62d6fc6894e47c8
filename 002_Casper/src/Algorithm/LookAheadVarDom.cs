/*
 * Holds one variable's remaining domain and a separate set of values marked as removed. An
 * enumerator walks the domain to pick the selected value and skips marked values. Marked values
 * leave the domain only when UpdateDomainWithRemoved subtracts them, and ResetDomain adds values
 * back. Each time the domain set is replaced a fresh enumerator is made, since the old one walks
 * the old set.
 */
using System;
using System.Collections.Generic;
using Iesi.Collections;
using Casper.Data;
using System.Collections;
using Casper.Exceptions;

namespace Casper.Algorithm
{
    public class LookAheadVarDom
    {
        private int varID;
        private Set domainValues;
        private Set removedValues;
        private IEnumerator domainEnumerator;
        private int? selectedValue;


        public LookAheadVarDom(int varID, Set domainValues)
        {
            removedValues = new HybridSet();
            this.varID = varID;
            this.domainValues = domainValues;
            this.domainEnumerator = domainValues.GetEnumerator();
        }

        public int VarID
        {
            get { return varID; }
            set { varID = value; }
        }

        public Set DomainValues
        {
            get { return domainValues; }
            set 
            {
                domainValues = value;
                this.domainEnumerator = domainValues.GetEnumerator();
            }
        }

        public int? SelectedValue
        {
            get { return selectedValue; }
        }

        /// <summary>
        /// With startFromBeginning the walk restarts; otherwise it continues after the last value
        /// returned. Example: domain {1,2,3} enumerated in that order with 2 marked gives 1, then
        /// 3, then null; returning null also clears SelectedValue.
        /// </summary>
        public int? GetNextValue(bool startFromBeginning)
        {
            int val;
            if (startFromBeginning)
            {
                domainEnumerator.Reset();
            }

            while (domainEnumerator.MoveNext())
            {
                val = (int)domainEnumerator.Current;
                selectedValue = val;

                if (removedValues.Contains(selectedValue))
                {
                    continue;
                }
                else
                    return val;
            }

            selectedValue = null;
            return null;
        }

        public void AddToRemoved(int val)
        {
            removedValues.Add(val);
        }

        public void UpdateDomainWithRemoved()
        {
            domainValues = (Set)domainValues.Minus(removedValues);
            domainEnumerator = domainValues.GetEnumerator();

            removedValues.Clear();
        }

        public void ResetDomain(Set removedVals)
        {
            domainValues = (Set)domainValues.Union(removedVals);
            domainEnumerator = domainValues.GetEnumerator();
            // The set passed in is emptied after merging, so the caller's own record of those
            // values is cleared as well.
            removedVals.Clear();
        }

        public int DomainSize()
        {
            return domainValues.Count;
        }
    }
}
