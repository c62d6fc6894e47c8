using Casper.Data;
using Iesi.Collections;


namespace Casper.Data
{
    /// <summary>
    /// This class stores the variable ids of the variables which exist in the 
    /// expression. This is done to avoid traversing the tree to figure out
    /// which variables need to be substituted with values.
    /// </summary>
    public class CSPExprWrapper
    {
        // variables in use by the rule expression
        private CSPExpr ruleExpression;
        /// <summary>
        /// Variable ids in the expression; Consistent checks that all of them are assigned before
        /// it evaluates the rule.
        /// </summary>
        private Set variablesInExpr;

        /// <summary>
        /// Constructor for the CSPExprWrapper class.
        /// This class wraps around the ruleExpression and makes a note of the variables
        /// in the ruleExpression.
        /// </summary>
        /// <param name="anExpr"></param>
        /// <param name="variablesInExpr"></param>
        public CSPExprWrapper(CSPExpr anExpr, Set variablesInExpr)
        {
            ruleExpression = anExpr;
            this.variablesInExpr = variablesInExpr;
        }

        public CSPExpr RuleExpression
        {
            get { return ruleExpression; }
            set { ruleExpression = value; }
        }

        public Set VariablesInExpr
        {
            get { return variablesInExpr; }
            set { variablesInExpr = value; }
        }
    }
}
