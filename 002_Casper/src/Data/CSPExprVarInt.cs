using Casper.Algorithm;

namespace Casper.Data
{
    public class CSPExprVarInt : CSPExprVar
    {
        public CSPExprVarInt(int varID)
            : base(varID)
        {
        }

        #region implmethods
        /// <summary>
        /// Double dispatch picks the Consistent overload for CSPExprVarInt.
        /// </summary>
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            return consistentImpl.ConsistentCheckExpression(this);
        }
        #endregion implmethods

        public override string ToString()
        {
            // Prefixes the base text so integer variables can be told apart in output.
            return "ExprVarInt: " + base.ToString();
        }
    }
}
