/*
 * Enumerated variant of BDDType that keeps two caller-supplied lookups: a list from domain index
 * to value and a hashtable from value to index. Both are stored by reference, so the caller must
 * keep them consistent with domainSize.
 */
using System;
using System.Collections;
using CLab;
using CLab.Exceptions;

namespace CLab.BDD
{
	public class BDDTypeEnum : BDDType
	{
        private ArrayList indexToValue;
        private Hashtable valueToIndex;

        #region c'tor.

        public BDDTypeEnum(string typeName, int domainSize, ArrayList indexToValue, Hashtable valueToIndex)
            : base(typeName, BDDType.BooleanVarNumber(domainSize), domainSize)
	    {
            this.indexToValue = indexToValue;
            this.valueToIndex = valueToIndex;
        }
        #endregion

        #region Properties
        public Hashtable ValueToIndex
        {
            get { return valueToIndex; }
        }
        public ArrayList IndexToValue
        {
            get { return indexToValue; }
        }
        #endregion

        #region Inherited Methods
        public override CPTypes TypeFormat()
        {
            return CPTypes.enum_type;
        }

        /// <summary>
        /// The bound is DomainSize, not indexToValue.Count, so the two must agree. An entry that is
        /// not a string makes the cast throw.
        /// </summary>
        public override string GetDomainValue(int index)
        {
            // paranoia check
            if (index >= 0 && index < DomainSize)
                return (string)indexToValue[index];
            else
                throw new ClabException("Index is out of the BDDTypeEnum's range");		
        }
        #endregion

        #region Other public methods

        public override string ToString()
        {
            string s = "";
            s += "'indexToValue:' ";
            // For values red and green this produces "red = 0, green = 1, " with a trailing
            // separator. The valueToIndex table is not printed.
            for (int i = 0; i < indexToValue.Count; i++)
            {
                s += "" + indexToValue[i] + " = " + i + ", ";
            }
            return string.Format("<LayoutTypeEnumeration> {0} \n{1}",
                base.ToString(), s);
        }
        #endregion

    }
}
