/*
 * An integer variable expression hands its variable id to CSPExprVar and routes consistency checks
 * to Consistent.
 */
using Casper.Algorithm;

namespace Casper.Data
{
    public partial class CSPExprVarInt : CSPExprVar
    {
        public CSPExprVarInt(int varID)
            : base(varID)
        {
        }

        #region implmethods
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            // Passing this selects the CSPExprVarInt overload.
            return consistentImpl.ConsistentCheckExpression(this);
        }
        #endregion implmethods
    }
}
