/*
 * Arithmetic negation node holding one operand, Left; checking it yields minus that operand's
 * value.
 */
using Casper.Algorithm;

namespace Casper.Data
{
    public partial class CSPExprNeg : CSPExpr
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
    }
}
