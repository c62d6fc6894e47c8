using System;
using System.Collections;
using System.Collections.Generic;

using CLab.Common;
using CLab.Data;
using CLab.Exceptions;

namespace CLab
{
    /// <summary>
    /// The variables of a CP by kind, held as lower-case names, and the type check of rules.
    /// </summary>
    public class Symbols
    {
        private List<string> enumerationVariables = new List<string>();
        private List<string> rangeVariables = new List<string>();
        private List<string> boolVariables = new List<string>();
        /// <summary>
        /// Lower-case enumeration variable name to the lower-case values of its type.
        /// </summary>
        private Hashtable enumVariableValues = new Hashtable();

        public Symbols(CP cp)
        {
            foreach (Variable variable in cp.Variables)
            {
                string name = variable.VariableName.ToLower();
                Data.Type type = cp.Types.Find(t => string.Compare(t.TypeName, variable.TypeName, true) == 0);
                if (type is TypeEnum)
                {
                    enumerationVariables.Add(name);
                    enumVariableValues[name] = ((TypeEnum)type).EnumeratorsList.ConvertAll(v => v.ToLower());
                }
                else if (type is TypeRange)
                    rangeVariables.Add(name);
                else if (string.Compare(variable.TypeName, "bool", true) == 0)
                    boolVariables.Add(name);
                else
                    throw new ClabSymbolException("Type '" + variable.TypeName + "' of variable '" + variable.VariableName + "' is not declared.");
            }
        }

        public List<string> EnumerationVariables
        {
            get { return enumerationVariables; }
        }

        public List<string> RangeVariables
        {
            get { return rangeVariables; }
        }

        public List<string> BoolVariables
        {
            get { return boolVariables; }
        }

        /// <summary>
        /// The lower-case enumeration variable of an == or != between two identifiers, with the
        /// other identifier, its value, in value; or null.
        /// </summary>
        public string EnumerationComparison(ExpressionBinary bin, out string value)
        {
            value = null;
            if ((bin.Type != ExprType.et_eq && bin.Type != ExprType.et_ne) ||
                !(bin.Left is ExpressionId) || !(bin.Right is ExpressionId))
                return null;
            string l = ((ExpressionId)bin.Left).Id.ToLower();
            string r = ((ExpressionId)bin.Right).Id.ToLower();
            string enumVar = enumerationVariables.Contains(l) ? l : enumerationVariables.Contains(r) ? r : null;
            if (enumVar != null)
                value = enumVar == l ? r : l;
            return enumVar;
        }

        /// <summary>
        /// Throws ClabSymbolException for an identifier that is neither a range or bool variable
        /// nor, in == or != against an enumeration variable, a value of that variable's type.
        /// </summary>
        public void CheckExpressionType(Expression expr)
        {
            if (expr is ExpressionBinary)
            {
                ExpressionBinary bin = (ExpressionBinary)expr;
                string value;
                string enumVar = EnumerationComparison(bin, out value);
                if (enumVar != null)
                {
                    if (!((List<string>)enumVariableValues[enumVar]).Contains(value))
                        throw new ClabSymbolException("'" + value + "' is not a value of the type of '" + enumVar + "' in rule " + expr);
                    return;
                }
                CheckExpressionType(bin.Left);
                CheckExpressionType(bin.Right);
            }
            else if (expr is ExpressionNotNeg)
                CheckExpressionType(((ExpressionNotNeg)expr).Left);
            else if (expr is ExpressionId)
            {
                string id = ((ExpressionId)expr).Id.ToLower();
                if (enumerationVariables.Contains(id))
                    throw new ClabSymbolException("Enumeration variable '" + id + "' can only be compared with == or != to a value of its type.");
                if (!rangeVariables.Contains(id) && !boolVariables.Contains(id))
                    throw new ClabSymbolException("Unknown identifier '" + id + "'.");
            }
        }
    }
}
