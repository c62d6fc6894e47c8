using Casper.Algorithm;

namespace Casper.Data
{
    public class CSPExprNeg : CSPExpr
    {
        private CSPExpr left;

        public CSPExprNeg(CSPExpr left)
        {
            this.left = left;
        }

        public CSPExpr Left
        {
            get { return left; }
        }

        /// <summary>
        /// Arithmetic negation of the child value.
        /// </summary>
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            return consistentImpl.ConsistentCheckExpression(this);
        }
    }
}
