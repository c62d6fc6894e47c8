using System;

using CLab.Exceptions;
using CLab.CSP;

using Casper.Data;

namespace CLab.Data
{
    ///<summary>
    ///Represents a binary expression with left - type - right.
    ///<param name="left">Left sub-expression, must be runnable function.</param>
    ///<param name="type">Describes what to do, given in the parent class.</param>
    ///<param name="right">Right sub-expression, must be runnable function.</param></summary>
    public class ExpressionBinary : Expression
    {
        #region Fields
        private Expression right;
        private Expression left;
        #endregion Fields

        #region c'tor
        public ExpressionBinary(Expression left, Common.ExprType type, Expression right)
            : base(type)
        {
            this.left = left;
            this.right = right;
        }
        #endregion c'tor

        #region Internal Properties
        /// <summary>
        /// The first Expression
        /// </summary>
        internal Expression Left
        {
            get { return left; }
        }

        /// <summary>
        /// The second (right) Expression
        /// </summary>
        internal Expression Right
        {
            get { return right; }
        }
        #endregion

        #region Inherited methods
        /// <summary>
        /// Exceptions from the builder reach the caller unchanged.
        /// </summary>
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
        /// Each binary node wraps itself in parentheses, so nested rules print with their grouping
        /// intact, in the shape "((a == b) &amp; c)". A type that Type2oper does not cover throws
        /// here.
        /// </summary>
        public override string ToString()
        {
            return String.Format("({0} {1} {2})",
                    left, Type2oper(Type), right);
        }
        #endregion
    }
}
