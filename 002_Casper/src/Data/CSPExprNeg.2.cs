using Casper.Algorithm;

namespace Casper.Data
{
    public class CSPExprNeg : CSPExpr
    {
         CSPExpr left;

        public CSPExprNeg(CSPExpr left)
        {
            this.left = left;
        }

        public CSPExpr Left
        {
            get { return left; }
        }

        #region implmethods
        /// <summary>
        /// Double dispatch picks the Consistent overload for CSPExprNeg.
        /// </summary>
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            return consistentImpl.ConsistentCheckExpression(this);
        }
        #endregion implmethods


        public override string ToString()
        {
            // Prints only the operand, with no negation marker.
            return left.ToString();
        }
    }
}
