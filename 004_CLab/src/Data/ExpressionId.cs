using CLab.CSP;
using CLab.Exceptions;
using System;

namespace CLab.Data
{
    /// <summary>
    /// Represents an id in an expression e.g. x, Mode
    /// </summary>
    public class ExpressionId : Expression
    {
        #region Constructor

        /// <summary>
        /// Base constructor
        /// </summary>
        public ExpressionId(string id)
            : base(Common.ExprType.et_id)
        {
            // The id is kept as given; resolving it against declared names is left to the builder.
            this.id = id;
        }
        #endregion

        private string id;

        #region Properties

        /// <summary>
        /// Returns the id represented by this expression
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        #endregion

        #region methods

        internal override Casper.Data.CSPExpr RunCSPBuildExpr(CSP.CSPExpressionBuilder builder)
        {
            // Only ClabInternalErrorException is caught and rethrown unchanged; other exceptions
            // propagate as they would without the try.
            try
            {
                return builder.BuildCSPExpr(this);
            }
            catch (ClabInternalErrorException)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the id of this expression
        /// </summary>
        public override String ToString()
        {
            return string.Format("{0}", id);
        }
        #endregion
    }
}
