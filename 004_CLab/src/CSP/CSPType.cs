/*
 * Abstract base for constraint-problem variable types. It holds a type name and an End value, and
 * subclasses supply the type format and the two-way mapping between domain integers and their
 * string forms.
 */
namespace CLab.CSP
{
	public abstract class CSPType 
	{
        private string typeName;
        /// <summary>
        /// Upper domain bound set by the subclasses: 1 for booleans, and for enumerations the last
        /// assigned constant ID, which is -1 while empty.
        /// </summary>
        private int end;

        #region Inherited methods
        public abstract CPTypes TypeFormat();
        public abstract string GetStringRepOfDomainInt(int domainInt);
        public abstract int GetIntRepOfDomainString(string domainString);
        #endregion

        #region c'tor
        public CSPType(string typeName, int end)
		{
            this.typeName = typeName;
            this.end = end;
		} 
        #endregion

        #region Properties
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
                
        public int End
        {
            get { return end; }
            set { end = value; }
        }
        #endregion

        #region Other public methods
        public override string ToString()
        {
            return typeName;
        } 
        #endregion
	}
}
