using System.Collections.Generic;

namespace CLab
{
    /// <summary>
    /// The values one variable can still take, as the strings its type prints them with.
    /// </summary>
    public class ValidDomain
    {
        private string varName;
        private string typeName;
        private CPTypes typeFormat;
        private List<string> domains = new List<string>();

        public ValidDomain(string varName, string typeName, CPTypes typeFormat)
        {
            this.varName = varName;
            this.typeName = typeName;
            this.typeFormat = typeFormat;
        }

        public string VarName
        {
            get { return varName; }
        }

        public string TypeName
        {
            get { return typeName; }
        }

        public CPTypes TypeFormat
        {
            get { return typeFormat; }
        }

        /// <summary>
        /// The valid values in domain order.
        /// </summary>
        public List<string> Domains
        {
            get { return domains; }
        }

        public void AddValidDomain(string domainValue)
        {
            domains.Add(domainValue);
        }

        public void EmptyValidDomain()
        {
            domains.Clear();
        }
    }
}
