using System;

using CLab.Exceptions;
using Casper.Data;
using CLab.CSP;

namespace CLab.Data
{
    ///<summary>
    ///Expression with a type to define a unary operation eg ! or -
    ///<param name="left">The sub-expression.</param>
    ///<param name="type">Either et_not or et_neg, for ! and - respectfully.</param></summary>
    public class ExpressionNotNeg : Expression
    {
        #region Fields
        private Expression left;
        #endregion Fields

        #region c'tor
        /// <summary>
        /// Type should be et_not or et_neg; ToString prints any type other than et_neg as "!".
        /// </summary>
        public ExpressionNotNeg(Common.ExprType type, Expression left)
            : base(type)
        {
            this.left = left;
        }
       #endregion c'tor

		#region Internal Properties
		/// <summary>
		/// The sub-expression
		/// </summary>
		internal Expression Left
		{
			get { return left; }
		}
		#endregion

        #region Inherited methods
        internal override CSPExpr RunCSPBuildExpr(CSPExpressionBuilder builder)
        {
            try
            {
                return builder.BuildCSPExpr(this);
            }
            catch (ClabInternalErrorException)
            {
                throw;
            }
        }
        #endregion

        #region Other public methods
        /// <summary>
        /// A negated x prints as "(-x)" and a logical not as "(!x)", taking x as the
        /// sub-expression's own text.
        /// </summary>
        public override string ToString()
        {
			if (Type.Equals(Common.ExprType.et_neg))
				return String.Format("(-{0})", left);
			else
				return String.Format("(!{0})", left);
        }
        #endregion
    }
}
