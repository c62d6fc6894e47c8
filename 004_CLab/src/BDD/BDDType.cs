using System;

namespace CLab.BDD
{
    /// <summary>
    /// Base of the BDD types: a domain of DomainSize values, each encoded by its index on
    /// BDDvarNum BDD variables.
    /// </summary>
    public abstract class BDDType
    {
        private string typeName;
        private int bddVarNum;
        private int domainSize;

        public BDDType(string typeName, int bddVarNum, int domainSize)
        {
            this.typeName = typeName;
            this.bddVarNum = bddVarNum;
            this.domainSize = domainSize;
        }

        /// <summary>
        /// Number of bits that hold the indexes 0..domainSize-1, and at least one.
        /// </summary>
        public static int BooleanVarNumber(int domainSize)
        {
            int bits = 1;
            while ((1L << bits) < domainSize)
                bits++;
            return bits;
        }

        public string TypeName
        {
            get { return typeName; }
        }

        public int BDDvarNum
        {
            get { return bddVarNum; }
        }

        public int DomainSize
        {
            get { return domainSize; }
        }

        public abstract CPTypes TypeFormat();

        /// <summary>
        /// The value at the given index, as it is printed.
        /// </summary>
        public abstract string GetDomainValue(int index);

        public override string ToString()
        {
            return String.Format("{0}: {1} values on {2} BDD variables", typeName, domainSize, bddVarNum);
        }
    }
}
