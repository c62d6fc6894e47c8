/*
 * Lets a negation expression route consistency checks to its own Consistent overload and print
 * itself through its left operand.
 */
using Casper.Algorithm;

namespace Casper.Data
{
    public partial class CSPExprNeg
    {
        #region implmethods
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            return consistentImpl.ConsistentCheckExpression(this);
        }
        #endregion implmethods


        public override string ToString()
        {
            // No negation sign is added to the text.
            return left.ToString();
        }
    }
}
