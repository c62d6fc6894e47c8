/*
 * Enumerated type defined by a name and a list of enumerator strings. It renders either as a
 * brace-enclosed domain or as a declaration line.
 */
using System;
using System.Collections.Generic;

namespace CLab.Data
{
	public class TypeEnum : Type
	{
		#region Fields
		private List<string> enumeratorList;
		#endregion

		#region c'tor
        /// <summary>
        /// The list is kept by reference, so later changes made by the caller show through
        /// EnumeratorsList.
        /// </summary>
        public TypeEnum(string typeName, List<string> enumeratorsList)
            : base(typeName)
        {
            enumeratorList = enumeratorsList;
		}
		#endregion

		#region Properties
        public List<string> EnumeratorsList
        {
            get { return enumeratorList; }
        }

        /// <summary>
        /// For enumerators a, b and c this returns "{a, b, c}"; an empty list gives "{}".
        /// </summary>
        public string GetDomain
        {
            get
            {
                string domain = "{";
                for (int i = 0; i < enumeratorList.Count; i++)
                {
                    domain += enumeratorList[i];
                    if (i < enumeratorList.Count - 1)
                        domain += ", ";
                }
                domain += "}";
                return domain;
            }
        }
		#endregion

        #region Other public methods
        /// <summary>
        /// Unlike GetDomain, the separator has no space: type T with a and b gives "T {a,b};".
        /// </summary>
        public override string ToString()
        {
            string s = "{";
            for (int j = 0; j < enumeratorList.Count; j++)
            {
                s += enumeratorList[j];
                if (j < enumeratorList.Count - 1)
                    s += ",";
            }
            s += "}";
            return String.Format("{0} {1};", TypeName, s);
        }
        #endregion

    }
}
