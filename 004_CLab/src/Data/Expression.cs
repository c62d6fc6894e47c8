using System;

using CLab.Exceptions;
using Casper;
using Casper.Data;
using CLab.CSP;

namespace CLab.Data
{
    ///<summary>
    ///Abstract parent class to all Expression types - ExpressionId,
    ///ExpressionInt and ExpressionBinary.
    ///<param name="type">Specifies the type of expression as one of the int values defined (et_notdefined,
    /// id, int, not, neg, or, and, impl, lt, lte, gt, gte, ne, eq, minus, plus, mod, times, div) in
    /// Common.cs.</param></summary>
	public abstract class Expression
	{
		#region Fields
		private Common.ExprType type;
		#endregion Fields

        /// <summary>
        /// Each subclass passes itself to the builder, so the overload for its concrete type is
        /// chosen at compile time.
        /// </summary>
        internal abstract CSPExpr RunCSPBuildExpr(CSPExpressionBuilder builder);

		#region c'tor
		public Expression(Common.ExprType type)
		{
			this.type = type;
		}
		#endregion c'tor

        #region Properties
        public Common.ExprType Type
        {
            get { return type; }
        }
        #endregion Properties

        #region Private methods
        /// <summary>
        /// Covers binary operators only; et_not, et_neg and any other type throw. It must stay the
        /// inverse of Oper2type in ClabXmlParser, for example et_impl to "&gt;&gt;" and "&gt;&gt;"
        /// back to et_impl.
        /// </summary>
        public string Type2oper(Common.ExprType type)
        {
		    string oper;
		    switch (type)
		    {
			    case Common.ExprType.et_impl:
                    oper = ">>";
				    break;
			    case Common.ExprType.et_or:
				    oper = "|";
				    break;
			    case Common.ExprType.et_and:
				    oper = "&";
				    break;
			    case Common.ExprType.et_lte:
				    oper = "<=";
				    break;
			    case Common.ExprType.et_gte:
				    oper = ">=";
				    break;
			    case Common.ExprType.et_lt:
				    oper = "<";
				    break;
			    case Common.ExprType.et_gt:
				    oper = ">";
				    break;
			    case Common.ExprType.et_ne:
				    oper = "!=";
				    break;
			    case Common.ExprType.et_eq:
				    oper = "==";
				    break;
			    case Common.ExprType.et_minus:
				    oper = "-";
				    break;
			    case Common.ExprType.et_plus:
				    oper = "+";
				    break;
			    case Common.ExprType.et_mod:
				    oper = "%";
				    break;
			    case Common.ExprType.et_div:
				    oper = "/";
				    break;
			    case Common.ExprType.et_times:
				    oper = "*";
				    break;
			    default:
				    throw new ClabInternalErrorException("Invalid ExpressionGammel type");
		    }
		    return oper;

	    }
        #endregion
	}
}
