/*
 * Boolean variant of BDDType. It passes the domain size and BDDType.BooleanVarNumber(domSize) to
 * the base, reports bool_type, and maps domain indices to their decimal strings.
 */
using System;

using CLab.Data;
using CLab.Exceptions;

namespace CLab.BDD
{
	public class BDDTypeBool : BDDType
	{
        #region c'tor

        public BDDTypeBool(string typeName, int domSize)
            : base(typeName, BDDType.BooleanVarNumber(domSize), domSize)
        {
        }
        #endregion
        #region Inherited Methods
        public override CPTypes TypeFormat()
        {
            return CPTypes.bool_type;
        }

        /// <summary>
        /// Only 0 and 1 are accepted, whatever domSize is. Index 1 returns "1", while 2 or -1 throw
        /// ClabException.
        /// </summary>
        public override String GetDomainValue(int index)
        {
            // paranoia check
            if (index >= 0 && index < 2)
                    return "" + index;
            else
                throw new ClabException("Index is out of the BDDTypeEnum's range");		
        }
        #endregion

        #region Other public methods
        public override string ToString()
        {
            return string.Format("<LayoutTypeBool> {0}", 
                base.ToString());
        }
        #endregion
    }
}
