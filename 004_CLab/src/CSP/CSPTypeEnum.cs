/*
 * Enumeration constraint type that gives each added constant the next integer ID, starting at 0.
 * It keeps both directions of the mapping: a case-insensitive, current-culture hashtable from
 * constant to ID and a list from ID to constant. AddConstant moves End to the newest ID, so End
 * stays -1 until the first constant is added.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using CLab.Exceptions;

namespace CLab.CSP
{

	public class CSPTypeEnum : CSPType
	{
        private int lastID = -1;
        private Hashtable constantToID;
        private List<string> idToConstant;
        private StringComparer stringComparer;

		///<summary>
		///public class to hold the possible enumerator values of a variable
		///<param name="typeName">name of the variable</param>
		public CSPTypeEnum(string typeName)
            : base(typeName, -1)
		{
            // Because case is ignored, "Red" and "RED" look up the same ID in
            // GetIntRepOfDomainString.
            stringComparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
            constantToID = new Hashtable(stringComparer);
            idToConstant = new List<string>();
		}
		
		public int AddConstant(string constant)
		{
			lastID++;

			// Duplicates are not rejected. Adding "a" twice gives IDs 0 and 1: the hashtable keeps
			// 1 for "a", while the list holds "a" at both positions.
			constantToID[constant] = lastID;			
			idToConstant.Add(constant);

            End = lastID;

			return lastID;
        }

        #region Inherited methods
        public override CPTypes TypeFormat()
        {
            return CPTypes.enum_type;
        }

        public override string GetStringRepOfDomainInt(int domainInt)
        {
            if (domainInt > -1 && domainInt < idToConstant.Count)
            {
                return idToConstant[domainInt];
            }
            else
                throw new ClabException("Invalid domain int");
        }

        public override int GetIntRepOfDomainString(string domainString)
        {
            try
            {
                // An unknown constant makes the indexer return null, and unboxing null throws.
                // That exception, like one for a null key, is reported as ClabException.
                return (int)constantToID[domainString];
            }
            catch (Exception ex)
            {
                throw new ClabException("Invalid domain string", ex);
            }
        }
        #endregion

        #region Other public methods
        public override string ToString()
        {
            string s = "CSPTypeEnumerator - name: " + base.ToString() + "\n";
            IDictionaryEnumerator IDE = constantToID.GetEnumerator();
            while (IDE.MoveNext())
            {
                s += "" + IDE.Key + ": " + IDE.Value + " - ";
            }
            return s;
        }
        #endregion
	}
}
