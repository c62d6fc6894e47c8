using System.Collections;
using System.Collections.Generic;
using Casper.Exceptions;
using Casper.Data;
using Iesi.Collections;

namespace Casper.Algorithm
{
    /// <summary>
    /// Backtracking search with forward checking: after a value is chosen for the variable at queue
    /// position i, every later variable's domain is pruned, and an empty domain rejects the value.
    /// </summary>
    public class GeneralizedLookahead
    {
        /// <summary>
        /// Not read by any code in this class; orderings are chosen through CspVariableOrdering.
        /// </summary>
        public const int MINWIDTHORDER = 1;
        public const int ASCENDINGORDER = 0;

        private LookaheadVariables vars;
        private Consistent consistent;
        /// <summary>
        /// Keyed by the pruned variable, holds the values removed from it, grouped by the variable
        /// whose assignment removed them.
        /// </summary>
        private System.Collections.Hashtable allRemovedValues;
        /// <summary>
        /// Keyed by a variable, holds the set of variables whose domains it pruned, so
        /// BacktrackDomains can restore them.
        /// </summary>
        private System.Collections.Hashtable affectedVariables;
        /// <summary>
        /// Keyed by VarID; Consistent only checks a rule once all of its variables are in this
        /// table.
        /// </summary>
        private System.Collections.Hashtable assignedVars;
        private CspVariableOrdering variableOrdering;
        private ConstraintGraph cGraph;


        /// <summary>
        /// Constructor for look ahead algorithm
        /// </summary>
        /// <param name="expressions"></param>
        /// <param name="variableOrdering"></param>
        /// <param name="cGraph"></param>
        public GeneralizedLookahead(CSPExpressions expressions, CspVariableOrdering variableOrdering, ConstraintGraph cGraph)
        {
            this.consistent = new Consistent(expressions);
            this.variableOrdering = variableOrdering;
            this.cGraph = cGraph;
        }

        internal LookaheadVariables Vars
        {
            get { return vars; }
            set { vars = value; }
        }

        /// <summary>
        /// Adds the given variable to the list of assigned variables.
        /// variables that have values assigned to them. This is used 
        /// in the consistency checking of rules where the rule consistency
        /// can only be checked if all variables in the rule have values
        /// assigned to them.
        /// </summary>
        /// <param name="var"></param> 
        private void AddVarToAssignedVars(LookAheadVarDom var)
        {
            this.assignedVars.Add(var.VarID, var);
        }

        /// <summary>
        /// Removes the selected variable from the list of assigned variables,
        /// because the value for that variable has been re-assigned.
        /// </summary>
        /// <param name="var"></param>
        internal void RemoveVarFromAssignedVars(LookAheadVarDom var)
        {
            this.assignedVars.Remove(var.VarID);
        }

        public CspVariableOrdering VariableOrdering
        {
            get { return variableOrdering; }
            set { variableOrdering = value; }
        }

        /// <summary>
        /// This method is called when a constraint has been added and the generator can
        /// pick up from where it left off.
        /// choose the next unassigned variable
        /// choose the next value for the variable
        ///
        /// eventually all assigned variable dommains will be of size 1, go to next variable
        /// </summary>
        public List<LookAheadVarDom> LookAhead(List<CasperVarDom> varDoms)
        {
            List<LookAheadVarDom> currentAssign = new List<LookAheadVarDom>();
            // All bookkeeping is rebuilt on every call, so pruning from a previous search never
            // carries over.
            this.allRemovedValues = new System.Collections.Hashtable();
            this.affectedVariables = new System.Collections.Hashtable();
            this.assignedVars = new System.Collections.Hashtable();

            this.vars = MakeLookAheadVarDoms(varDoms, this.variableOrdering, this.cGraph);

            int i = 0;
            // i is a queue position, not a VarID; the ordering maps it to a variable.
            LookAheadVarDom currVar = this.vars.GetVar(0);

            int? val;
            while (currVar != null)
            {
                try
                {
                    val = this.SelectValue(currVar, i);
                }
                catch (CasperException)
                {
                    throw;
                }

                // No value of the current variable survived forward checking, so step back one
                // position.
                if (val == null)
                {
                    if (currentAssign.Count > 0)
                    {
                        // currentAssign and i move together: popping the last entry matches moving
                        // i back to that variable's position.
                        RemoveVarFromAssignedVars(currentAssign[currentAssign.Count - 1]);
                        currentAssign.RemoveAt(currentAssign.Count - 1);
                    }

                    i--;

                    if (i < 0)
                    {
                        // Backtracking past the first variable means the whole search space is
                        // exhausted; null signals that no assignment exists.
                        return null;
                    }

                    // Undo the pruning made by the variable that is about to be tried again,
                    // before its next value is chosen.
                    BacktrackDomains(vars.GetVar(i));
                }
                else
                {
                    // The same instance is stored, so its SelectedValue stays the value chosen
                    // here as long as it is not touched again.
                    currentAssign.Add(currVar);
                    AddVarToAssignedVars(currVar);
                    i++;
                }

                // GetVar returns null past the last position, which ends the loop with a full
                // assignment.
                currVar = vars.GetVar(i);
            }

            return currentAssign;
        }

        /// <summary>
        /// This method is called when an unassigned variable has been chosen to be 
        /// assigned next. It first picks an initial value then adds the variable
        /// to the list of assigned variables. If the chosen value did not lead to a 
        /// consistent state with respect to the added constraints, a new value in the
        /// unassigned domain is picked for this variable.
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        public int? SelectValue(LookAheadVarDom var, int i)
        {
            // Restart at the first value of the current, possibly pruned, domain.
            var.GetNextValue(true);
            // Registered temporarily so rules that mention this variable can be evaluated during
            // forward checking.
            AddVarToAssignedVars(var);


            while (var.SelectedValue != null)
            {
                if (i > 0)
                {
                    LookAheadVarDom prevVar = this.vars.GetVar(i - 1);

                    // Records that the previous variable caused this value to be dropped, so
                    // backtracking that variable gives it back.
                    Remove(var, prevVar);
                }

                // The tried value is marked removed before the check, so GetNextValue skips it on
                // later attempts.
                var.AddToRemoved((int)var.SelectedValue);

                bool forwardCheckResult;
                try
                {
                    forwardCheckResult = ForwardCheck(var, i);
                }
                catch (CasperException)
                {
                    throw;
                }

                // ForwardCheck returns true on failure (an emptied domain), so false here means
                // the value is accepted.
                if (!forwardCheckResult)
                {
                    // Tried values are taken out of the domain permanently until a
                    // BacktrackDomains call restores them.
                    var.UpdateDomainWithRemoved();
                    RemoveVarFromAssignedVars(var);

                    return var.SelectedValue;
                }

                var.GetNextValue(false);
            }

            var.UpdateDomainWithRemoved();
            RemoveVarFromAssignedVars(var);

            // Every value failed; the domain is now missing all tried values and the caller must
            // backtrack.
            return null;
        }

        /// <summary>
        /// Returns true when some later variable's domain becomes empty, and false when all of them
        /// keep at least one value.
        /// </summary>
        public bool ForwardCheck(LookAheadVarDom currentVar, int i)
        {
            int j = i + 1;

            LookAheadVarDom nextVar = vars.GetVar(j);

            while (nextVar != null)
            {
                // The future variable is registered only while its values are tested, so rules
                // joining it with assigned variables can be evaluated.
                AddVarToAssignedVars(nextVar);

                int domSize;
                try
                {
                    domSize = PruneNextDomain(currentVar, nextVar);
                }
                catch (CasperException)
                {
                    throw;
                }

                RemoveVarFromAssignedVars(nextVar);

                if (domSize == 0)
                {
                    // The pruning just done for this value is undone before the next value of
                    // currentVar is tried.
                    BacktrackDomains(currentVar);

                    return true;
                }

                j++;
                nextVar = vars.GetVar(j);
            }

            return false;
        }

        /// <summary>
        /// Removes from nextVar every value that breaks a rule given currentVar's selected value,
        /// and returns the size of the domain that is left.
        /// </summary>
        public int PruneNextDomain(LookAheadVarDom currentVar, LookAheadVarDom nextVar)
        {
            try
            {
                nextVar.GetNextValue(true);

                while (nextVar.SelectedValue != null)
                {
                    if (!consistent.IsConsistent(assignedVars, currentVar, nextVar))
                    {
                        // Logged against currentVar so this removal can be undone when currentVar
                        // changes value.
                        Remove(nextVar, currentVar);
                        nextVar.AddToRemoved(nextVar.SelectedValue.Value);
                    }

                    nextVar.GetNextValue(false);
                }

                // Removals are applied only after the scan, because the enumerator walks the
                // domain set being pruned.
                nextVar.UpdateDomainWithRemoved();

                return nextVar.DomainSize();
            }
            catch (CasperException)
            {
                throw;
            }
        }

        /// <summary>
        /// Records that villain's current assignment removed victim's SelectedValue; this must run
        /// while victim.SelectedValue is still the value being removed.
        /// </summary>
        public void Remove(LookAheadVarDom victim, LookAheadVarDom villain)
        {
            HybridSet victimAffectedVars = (HybridSet)affectedVariables[villain];

            if (victimAffectedVars == null)
            {
                victimAffectedVars = new HybridSet();
                affectedVariables[villain] = victimAffectedVars;
            }

            victimAffectedVars.Add(victim);

            RemovedValues remVals = (RemovedValues)allRemovedValues[victim];

            if (remVals == null)
            {
                remVals = new RemovedValues();
                allRemovedValues[victim] = remVals;
            }

            // The cast throws if victim has no selected value.
            remVals.Insert((int)victim.SelectedValue, villain);
        }

        /// <summary>
        /// Gives back to every affected variable the values that villain removed, then clears
        /// villain's record.
        /// </summary>
        public void BacktrackDomains(LookAheadVarDom villain)
        {
            Set afVar = (HybridSet)affectedVariables[villain];

            if (afVar == null)
                return;

            foreach (LookAheadVarDom var in afVar)
            {
                RemovedValues remVals = (RemovedValues)allRemovedValues[var];
                HybridSet removed = (HybridSet)remVals.RemValStructure[villain];

                if (removed != null)
                    var.ResetDomain(removed);

                remVals.Remove(villain);
            }

            // Setting null instead of removing the key still reads back as "no record" on the next
            // lookup.
            affectedVariables[villain] = null;
        }

        /// <summary>
        /// This makes use of the CasperVarDoms of the CSP Model to give us the
        /// lookahead variables.
        /// </summary>
        /// <returns></returns>
        public LookaheadVariables MakeLookAheadVarDoms(List<CasperVarDom> casperVarDoms, CspVariableOrdering varOrder, ConstraintGraph graph)
        {
            // Each call builds fresh variable domains and a new ordering from the given graph.
            try
            {
                LookaheadVariables lookAheadVars = new LookaheadVariables(varOrder, graph);

                // setup queue
                foreach (CasperVarDom casVarDom in casperVarDoms)
                {
                    List<int> domain = casVarDom.DomainValues;

                    // Copied into a set, so duplicate domain values collapse to one.
                    HybridSet domainValues = new HybridSet();

                    foreach (int i in domain)
                    {
                        domainValues.Add(i);
                    }

                    // Hashtable.Add throws if two CasperVarDoms share a VarID.
                    lookAheadVars.VarDoms.Add(casVarDom.VarID, new LookAheadVarDom(casVarDom.VarID, domainValues));
                }

                return lookAheadVars;
            }
            catch (CasperException)
            {
                throw;
            }
        }
    }
}
