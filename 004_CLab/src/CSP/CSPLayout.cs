using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Casper.Data;
using CLab.Data;
using CLab.Exceptions;

namespace CLab.CSP
{
    /// <summary>
    /// The CSP view of a CP: variable ids 0..n-1 in declaration order, and one CSPType per type,
    /// the built-in bool first. Names match ignoring case, as in BDDLayout.
    /// </summary>
    public class CSPLayout
    {
        private Hashtable cpVarToVarID;
        private Hashtable typeNameToIndex;
        private List<string> varIDToCPVar = new List<string>();
        private List<string> varIDToTypeName = new List<string>();
        private List<CSPType> types = new List<CSPType>();

        public CSPLayout(CP cp)
        {
            StringComparer stringComparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
            cpVarToVarID = new Hashtable(stringComparer);
            typeNameToIndex = new Hashtable(stringComparer);

            AddType(new CSPTypeBool("bool"));
            foreach (Data.Type type in cp.Types)
            {
                if (type is TypeEnum)
                {
                    CSPTypeEnum enumType = new CSPTypeEnum(type.TypeName);
                    foreach (string constant in ((TypeEnum)type).EnumeratorsList)
                        enumType.AddConstant(constant);
                    AddType(enumType);
                }
                else
                {
                    TypeRange range = (TypeRange)type;
                    AddType(new CSPTypeRange(range.TypeName, range.StartOfRange, range.EndOfRange));
                }
            }

            foreach (Variable variable in cp.Variables)
            {
                if (typeNameToIndex[variable.TypeName] == null)
                    throw new ClabInternalErrorException("Type '" + variable.TypeName + "' used by variable '" + variable.VariableName + "' is not declared.");
                cpVarToVarID[variable.VariableName] = varIDToCPVar.Count;
                varIDToCPVar.Add(variable.VariableName);
                varIDToTypeName.Add(variable.TypeName);
            }
        }

        private void AddType(CSPType type)
        {
            types.Add(type);
            typeNameToIndex[type.TypeName] = types.Count - 1;
        }

        #region Properties
        /// <summary>
        /// Variable name to variable id.
        /// </summary>
        public Hashtable CpVarToVarID
        {
            get { return cpVarToVarID; }
        }

        /// <summary>
        /// Type name to its index in Types.
        /// </summary>
        public Hashtable TypeNameToIndex
        {
            get { return typeNameToIndex; }
        }

        public List<string> VarIDToTypeName
        {
            get { return varIDToTypeName; }
        }

        public List<string> VarIDToCPVar
        {
            get { return varIDToCPVar; }
        }

        public List<CSPType> Types
        {
            get { return types; }
        }
        #endregion Properties

        #region Public methods
        public string GetTypeName(string cpVar)
        {
            return varIDToTypeName[GetVarID(cpVar)];
        }

        public CPTypes GetTypeFormat(string typeName)
        {
            return GetType(typeName).TypeFormat();
        }

        public string GetCPVarFromVarID(int varID)
        {
            return varIDToCPVar[varID];
        }

        /// <summary>
        /// One CasperVarDom per variable, in id order, holding every domain int of its type: the
        /// values start..end of a range, the indexes of an enumeration, 0 and 1 of a bool.
        /// </summary>
        public List<CasperVarDom> MakeCasperVarDoms()
        {
            List<CasperVarDom> varDoms = new List<CasperVarDom>();
            for (int varID = 0; varID < varIDToCPVar.Count; varID++)
            {
                CSPType type = GetType(varIDToTypeName[varID]);
                List<int> domain = new List<int>();
                int start = type is CSPTypeRange ? ((CSPTypeRange)type).Start : 0;
                for (int value = start; value <= type.End; value++)
                    domain.Add(value);
                varDoms.Add(new CasperVarDom(varID, domain));
            }
            return varDoms;
        }

        /// <summary>
        /// Position of the variable in the Csp's CasperVarDoms, which MakeCasperVarDoms lists in
        /// id order.
        /// </summary>
        public int GetCasperVarDomIndex(string cpVar)
        {
            return GetVarID(cpVar);
        }

        public string GetDomainStringFromDomainInt(string cpVar, int domainInt)
        {
            return GetType(GetTypeName(cpVar)).GetStringRepOfDomainInt(domainInt);
        }

        /// <summary>
        /// Throws ClabException for a value the variable's type does not hold.
        /// </summary>
        public int GetDomainIntFromDomainString(string cpVar, string domainString)
        {
            return GetType(GetTypeName(cpVar)).GetIntRepOfDomainString(domainString);
        }
        #endregion Public methods

        private int GetVarID(string cpVar)
        {
            object varID = cpVarToVarID[cpVar];
            if (varID == null)
                throw new ClabException("Variable " + cpVar + " is not a valid variable.");
            return (int)varID;
        }

        private CSPType GetType(string typeName)
        {
            return types[(int)typeNameToIndex[typeName]];
        }
    }
}
