namespace Casper
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Casper.Data;
    using Casper.Algorithm;
    using Casper.Exceptions;
    public enum CspVariableOrdering
    {
        vo_static,
        vo_minwidth
    }
    public static class StaticData
    {
        public enum Operators
        {
            impl,
            or,
            and,
            lte,
            gte,
            lt,
            gt,
            ne,
            eq,
            minus,
            plus,
            mod,
            div,
            times
        }
        public enum NotNeg
        {
            neg,
            not
        }
    }

    public class Csp
    {
        private List<CasperVarDom> casperVarDoms;

        private CSPExpressions expressions;
        //var id to var-list index
        private Hashtable varIDToVarListIndex;

        private ConstraintGraph cGraph;
        private GeneralizedLookahead lookahead;
        private bool omitTestOnSingleValuedDomains = false;
        private CspVariableOrdering variableOrdering = CspVariableOrdering.vo_static;

        #region constructors


        /// <summary>
        /// Indexes every variable by VarID. If two variables share an ID, the later list position
        /// overwrites the earlier one.
        /// </summary>
        public Csp(CSPExpressions expressions, List<CasperVarDom> casperVarDoms)
        {
            this.expressions = expressions;
            this.casperVarDoms = casperVarDoms;
            varIDToVarListIndex = new Hashtable();
            for (int i = 0; i < casperVarDoms.Count; i++)
            {
                varIDToVarListIndex[casperVarDoms[i].VarID] = i;
            }
        }

        /// <summary>
        /// Starts with no variables. Add them with AddCasperVarDom so the VarID index stays in step
        /// with the list.
        /// </summary>
        public Csp(CSPExpressions expressions)
        {
            this.expressions = expressions;
            casperVarDoms = new List<CasperVarDom>();
            varIDToVarListIndex = new Hashtable();
        }

        /// <summary>
        /// Expressions stays null until the Expressions property is set, and ValidDomains needs it.
        /// </summary>
        public Csp()
        {
            casperVarDoms = new List<CasperVarDom>();
            varIDToVarListIndex = new Hashtable();
        }

        #endregion constructors

        #region properties
        public ConstraintGraph CGraph
        {
            get { return cGraph; }
            set { cGraph = value; }
        }

        public CspVariableOrdering VariableOrdering
        {
            get { return variableOrdering;}
        }

        /// <summary>
        /// Also updates a lookahead that already exists. Otherwise the new ordering would only
        /// apply from the next ValidDomains call, which builds a new lookahead.
        /// </summary>
        public void SetVariableOrdering(CspVariableOrdering varorder)
        {
            variableOrdering = varorder;
            if (lookahead != null) lookahead.VariableOrdering = varorder;
        }
        public CSPExpressions Expressions
        {
            get { return expressions; }
            set { expressions = value; }
        }

        public List<CasperVarDom> CasperVarDoms
        {
            get { return casperVarDoms; }
        }

        public bool OmitTestOnSingleValuedDomains
        {
            get { return omitTestOnSingleValuedDomains; }
            set { omitTestOnSingleValuedDomains = value; }
        }
        #endregion properties

        #region Events
        public delegate void StatusChanged(int currentlyRunVar);
        public event StatusChanged StatusChangedEvent;
        #endregion

        /// <summary>
        /// Returns the new list position, which is also what the VarID index now maps to.
        /// </summary>
        public int AddCasperVarDom(CasperVarDom vardom)
        {
            casperVarDoms.Add(vardom);
            varIDToVarListIndex[vardom.VarID] = casperVarDoms.Count - 1;
            return casperVarDoms.Count - 1;
        }

        /// <summary>
        /// Replaces the variable's domain in place with the single chosen value before the
        /// reduction runs. The caller's object keeps that one-value domain afterwards.
        /// </summary>
        public List<CasperVarDom> ValidDomainsUserChoice(CasperVarDom var, int domainVal)
        {
            //in this case there is only 1 domain value
            List<int> domVals = new List<int>();
            domVals.Add(domainVal);
            var.DomainValues = domVals;
            try
            {
                return ValidDomains();
            }
            catch (CasperException e)
            {
                throw new CasperException("Valid Domains with user choice could not be run", e);
            }
        }

        public List<CasperVarDom> ValidDomains()
        {
            // A fresh lookahead per call picks up the current ordering and constraint graph.
            lookahead = new GeneralizedLookahead(expressions, variableOrdering, CGraph);

            #region lookahead steps
            //step 1
            foreach (CasperVarDom var in casperVarDoms)
            {
                //status updation event
                StatusChangedEvent?.Invoke(var.VarID);
                List<int> domValNotValid = new List<int>();

                // The original list is captured here because DomainValues is reassigned to
                // one-value lists inside the loop. The loop keeps walking the full original
                // domain.
                List<int> domainVals = var.DomainValues;

                // The only value is kept untested, even if it is infeasible.
                if (omitTestOnSingleValuedDomains && var.DomainValues.Count == 1)
                {
                    continue;
                }

                foreach (int i in domainVals)
                {
                    /**
                   * the domain value has already been found valid by an earlier lookahead, do not
                   * check this domain value again
                   */
                    if (var.ValidValues.Contains(i))
                    {
                        // Values that an earlier lookahead selected for this variable are kept
                        // without running another search.
                        domValNotValid.Add(i);
                        continue;
                    }

                    //create a list of size 1
                    List<int> domVals = new List<int>();
                    domVals.Add(i);
                    var.DomainValues = domVals;
                    //step 3
                    List<LookAheadVarDom> lookAheadVarDoms;
                    try
                    {
                        // Every variable's current domain is passed in, including this variable
                        // narrowed to the single value i.
                        lookAheadVarDoms = lookahead.LookAhead(casperVarDoms);
                    }
                    catch (CasperException e)
                    {
                        var.DomainValues = domainVals;
                        throw new CasperException("Valid domains could not be run.", e);
                    }
                    // A null result adds nothing, so value i is dropped from this variable's
                    // domain.
                    if (lookAheadVarDoms != null)
                    {
                        for (int j = 0; j < lookAheadVarDoms.Count; j++)
                        {
                            // An entry for this variable keeps value i. Entries for other
                            // variables record their selected values as known-feasible, so later
                            // passes skip those values.
                            LookAheadVarDom lookAheadVarDom = lookAheadVarDoms[j];
                            //do not count the variable itself
                            if (lookAheadVarDom.VarID == var.VarID) domValNotValid.Add(i);
                            else
                            {
                                // Precondition: every VarID the lookahead returns must have been
                                // registered. Otherwise the unboxing cast fails on the missing
                                // entry.
                                int varDomIndex = (int)varIDToVarListIndex[lookAheadVarDom.VarID];
                                CasperVarDom varDom = casperVarDoms[varDomIndex];
                                //step 6
                                varDom.ValidValues.Add(lookAheadVarDom.SelectedValue);
                            }
                        }
                    }
                }
                //update the domain variable removing all invalid values for this domain
                var.DomainValues = domValNotValid;
                // No value survived, so the whole problem is infeasible. The result is null, and
                // the Csp afterwards holds no variable list.
                if (domValNotValid.Count == 0)
                {
                    casperVarDoms = null;
                    return null;
                }
            }
            #endregion lookahead steps

            // The ValidValues scratch sets must be emptied. Otherwise a later call would treat
            // stale values as already proven.
            CleanUp();
            return casperVarDoms;
        }

        /**
         * Deletes the valid values set which was used for internal computations.
         */
        private void CleanUp()
        {
            foreach (CasperVarDom var in casperVarDoms)
            {
                var.ValidValues.Clear();
                /* do not remove variables with just one value left as there may still be constraints
                 * that use this variable and the cogen requires all variables in constraints to be 
                 * in the satisfaction domain.
                 * 
                 * If the variable does not have any more compatible domains we will get an error
                 * when the csolver tries to pick a value for it. In this case the cologn shall throw the appropriate
                 * exception.
                 * 
                 * Also now there is no single variable left at all even if we wished to remove it 
                 * (and add it to the outputConstraints)
                 */
            }
        }
    }
}
