using CLab.CSP;

namespace CLab.Data
{
    /// <summary>
    /// Represents an integer in an expression e.g. 1, 2, etc.
    /// </summary>
    public class ExpressionInt : Expression
    {
        #region Constructor

        /// <summary>
        /// Base constructor
        /// </summary>
        public ExpressionInt(int integer)
            : base(Common.ExprType.et_val)
        {
            this.integer = integer;
        }

        #endregion


        /// <summary>
        /// Always set by the constructor, so IntegerValue never reads an empty value here.
        /// </summary>
        private System.Nullable<int> integer;

        #region Properties

        /// <summary>
        /// Returns the int represented by the expression
        /// </summary>
        public int IntegerValue
        {
            get { return integer.Value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Double dispatch: passing this selects the builder overload for integer expressions.
        /// </summary>
        internal override Casper.Data.CSPExpr RunCSPBuildExpr(CSPExpressionBuilder builder)
        {
            return builder.BuildCSPExpr(this);
        }

        /// <summary>
        /// Returns the clab representation of this expression
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", IntegerValue);
        }

        #endregion
    }
}
