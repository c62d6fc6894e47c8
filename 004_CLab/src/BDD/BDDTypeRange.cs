/*
 * Maps a range type's domain indexes back to integers, index i standing for start + i; the bit
 * count comes from the domain size alone, never from start.
 */
using System;

using CLab.Exceptions;

namespace CLab.BDD
{
    /// <summary>
    /// Integer range type for the BDD side; the value at index i is start + i.
    /// </summary>
    public class BDDTypeRange : BDDType
    {
        private int start;

        /// <summary>
        /// For example, start -3 with domainSize 5 covers -3..1 on BooleanVarNumber(5) = 3 bits.
        /// </summary>
        public BDDTypeRange(string typeName, int start, int domainSize)
            : base(typeName, BDDType.BooleanVarNumber(domainSize), domainSize)
        {
            this.start = start;
        }

        public int Start
        {
            get { return start; }
        }

        public override CPTypes TypeFormat()
        {
            return CPTypes.range_type;
        }

        public override string GetDomainValue(int index)
        {
            // Indexes the 3 bits can encode but the domain lacks, such as 5..7 for size 5, throw
            // ClabException.
            if (index >= 0 && index < DomainSize)
                return "" + (start + index);
            else
                throw new ClabException("Index is out of the BDDTypeRange's range");
        }

        public override string ToString()
        {
            return string.Format("<LayoutTypeRange> {0}, start {1}", base.ToString(), start);
        }
    }
}
