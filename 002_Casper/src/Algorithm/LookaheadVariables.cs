/*
 * Keeps the look-ahead variables in a hashtable keyed by variable id and maps a search position to
 * a variable through an IVariableOrdering. Without a constraint graph the order is static, so
 * position n is looked up as id n; ids outside 0..n-1 then return null from the table. With a
 * graph, the requested ordering is built from it. GetVar returns null once the position reaches
 * the number of variables, which ends the search loop.
 */
using System;
using Casper.Data;
using Casper.Exceptions;
using Casper.Algorithm.VariableOrdering;

namespace Casper.Algorithm
{
    public class LookaheadVariables
    {
        /// <summary>
        /// map of varDoms, generated for this digraph
        /// </summary>
        private System.Collections.Hashtable varDoms;

        /// <summary>
        /// Ordering in which the variables are assigned values.
        /// </summary>
        private IVariableOrdering varOrder;

        /// <summary>
        /// new Vars constructor
        /// </summary>
        public LookaheadVariables(CspVariableOrdering varOrderType, ConstraintGraph cGraph)
        {
            varDoms = new System.Collections.Hashtable();
            if (cGraph == null)
                varOrder = new StaticVarOrder();
            else
            {
                try
                {
                    varOrder = GenerateVarOrder(varOrderType, cGraph);
                }
                catch (CasperException)
                {
                    throw;
                }
            }
        }

        public System.Collections.Hashtable VarDoms
        {
            get { return varDoms; }
            set { varDoms = value; }
        }

        public IVariableOrdering VarOrder
        {
            get { return varOrder; }
            set { varOrder = value; }
        }

        /// <summary>
        /// Return the next var when the lookahead algorithm needs it
        /// </summary>
        public LookAheadVarDom GetVar(int numberInQueue)
        {
            // The ordering is asked only for positions below the variable count.
            if (numberInQueue < this.varDoms.Count)
            {
                return (LookAheadVarDom)varDoms[varOrder.GetNextVar(numberInQueue)];
            }
            else
                return null;
        }

        /// <summary>
        /// Any ordering other than min-width, including vo_static, yields the static order.
        /// </summary>
        private IVariableOrdering GenerateVarOrder(CspVariableOrdering varOrderType, ConstraintGraph cGraph)
        {
            if (varOrderType == CspVariableOrdering.vo_static)
                return new StaticVarOrder();
            else if (varOrderType == CspVariableOrdering.vo_minwidth)
            {
                try
                {
                    return new MinimumWidthOrder(cGraph);
                }
                catch (CasperException)
                {
                    throw;
                }
            }
            else
                return new StaticVarOrder();
        }
    }
}
