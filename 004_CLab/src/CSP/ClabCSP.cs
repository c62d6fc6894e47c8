using System;
using System.Collections;
using System.Collections.Generic;

using Casper;
using Casper.Data;
using Casper.Exceptions;

using CLab.Exceptions;
using CLab.Parsers;
using CLab.Data;

namespace CLab.CSP
{
    public class ClabCSP
    {
        #region Fields
        private CSPLayout layout;
        private CSPExpressionBuilder builder;
        private Csp csp;
        private Clab clab;
        private ValidDomains vDomains;
        private Hashtable cpVarToVDomainID;
        private CspVariableOrdering variableOrdering;
        private bool initialSearchIsRun = false;
        #endregion Fields

        #region c'tor
        /// <summary>
        /// Order matters: the layout feeds both the variable domains and the expression builder,
        /// the constraint graph comes from that builder, and the valid-domain table needs the
        /// layout's variable list. Every exception is rethrown as ClabException with the same
        /// message.
        /// </summary>
        public ClabCSP(Clab clab, CP cp, Symbols symbols)
        {
            this.clab = clab;
            // The status total is set to the number of CP variables before any search reports
            // progress.
            clab.SetStatusUpdateCount(cp.Variables.Count);
            cpVarToVDomainID = new Hashtable();

            try
            {
                layout = new CSPLayout(cp);
                List<CasperVarDom> csvdoms = layout.MakeCasperVarDoms();
                builder = new CSPExpressionBuilder(layout, cp, symbols);
                CSPExpressions exprs = builder.BuildCSPExpressions();
                csp = new Csp(exprs, csvdoms);
                csp.CGraph = builder.ConstraintGraph;

                CreateValidDomainsData();

                // variableOrdering has not been assigned yet at this point, so this passes its
                // default. A chosen ordering is applied through SetVariableOrdering.
                csp.SetVariableOrdering(variableOrdering);
            }
            catch (ClabInternalErrorException ex)
            {
                throw new ClabException(ex.Message, ex);
            }
            catch (ClabInvalidExpressionException ex)
            {
                throw new ClabException(ex.Message, ex);
            }
            catch (ClabSymbolException ex)
            {
                throw new ClabException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new ClabException(ex.Message, ex);
            }
        }
        #endregion c'tor

        #region Properties
        public CSPLayout Layout
        {
            get { return layout; }
        }

        public Csp Csp
        {
            get { return csp; }
        }
        #endregion Properties

        #region Public methods

        /// <summary>
        /// Can be called at any time; the ordering is forwarded at once when the Csp exists.
        /// </summary>
        public void SetVariableOrdering(CspVariableOrdering variableOrder)
        {
            this.variableOrdering = variableOrder;
            if (csp != null)
            {
                csp.SetVariableOrdering(this.variableOrdering);
            }
        }

        /// <summary>
        /// One ValidDomain per CP variable, in the layout's variable order. cpVarToVDomainID maps
        /// each variable name to its index in vDomains.
        /// </summary>
        private void CreateValidDomainsData()
        {
            vDomains = new ValidDomains();
            List<string> cpVars = layout.VarIDToCPVar;

            foreach (String cpVar in cpVars)
            {
                String typeName = layout.GetTypeName(cpVar);
                CPTypes typeFormat = layout.GetTypeFormat(typeName);

                ValidDomain vDom = new ValidDomain(cpVar, typeName, typeFormat);

                int id = vDomains.addValidDomain(vDom);

                cpVarToVDomainID[cpVar] = id;
            }

        }

        /// <summary>
        /// Extracts the varDom:s (variable domains) from csp and returns the valid (remaining)
        /// domains as ValidDomain[]
        /// </summary>
        /// <returns></returns>
        public ValidDomains GetValidDomains()
        {
            // Always returns the same ValidDomains object, refilled in place, so a reference kept
            // by a caller changes with each call.
            List<CasperVarDom> varDoms = csp.CasperVarDoms;

            //  if varDoms is null, because the search was aborted - just return the
            // valid domains and empty the ones with more than 1 element
            if (varDoms == null)
            {
                for (int i = 0; i < vDomains.ValidDoms.Count; i++)
                {
                    ValidDomain vDom = vDomains.ValidDoms[i];

                    vDom.EmptyValidDomain();
                }
                return vDomains;
            }

            //  Otherwise - run through the domainvalues of the coherent variable domains
            // and convert the domain:ints to domain:strings and add them to the respective
            // valid domains
            for (int i = 0; i < varDoms.Count; i++)
            {

                CasperVarDom varDom = varDoms[i];
                String cpVar = layout.GetCPVarFromVarID(varDom.VarID);   // exception -1 :Hashtable

                // A variable missing from the table gives null here, and the cast throws.
                int id = (int)cpVarToVDomainID[cpVar];

                ValidDomain vDom = vDomains.ValidDoms[id];

                // Each entry is cleared before refilling. Entries for variables absent from
                // varDoms keep what they held before.
                vDom.EmptyValidDomain();
                List<int> domainValues = varDom.DomainValues;

                for (int j = 0; j < domainValues.Count; j++)
                {
                    try
                    {
                        vDom.AddValidDomain(layout.GetDomainStringFromDomainInt(cpVar, domainValues[j]));
                    }
                    catch (ClabException)
                    {
                        throw;
                    }
                }
            }
            return vDomains;
        }

        /// <summary>
        /// Run the Initial search of the CSP.
        /// </summary>
        public void RunCSPSearch()
        {
            // Removing first keeps exactly one subscription across repeated searches. Delegates
            // compare by target and method, so the new instance removes the earlier one.
            csp.StatusChangedEvent -= new Csp.StatusChanged(ObserveStatusChanged);
            csp.StatusChangedEvent += new Csp.StatusChanged(ObserveStatusChanged);
            try
            {
                csp.ValidDomains();
                // Set only after the search returns without error, so a failed initial search
                // still blocks user-choice searches.
                initialSearchIsRun = true;
            }
            catch (CasperException ce)
            {
                throw new ClabException("CSP search could not be run", ce);
            }
        }
        /// <summary>
        /// Runs a new search based on a user choice and the known valid domains
        /// </summary>
        /// <param name="var">The variable chosen by the user</param>
        /// <param name="domVal">The user chose domainValue</param>
        public void RunCSPSearchUserChoice(string var, string domVal)
        {
            if (!initialSearchIsRun)
                throw new ClabException("Initial CSP search not run");

            csp.StatusChangedEvent -= new Csp.StatusChanged(ObserveStatusChanged);
            csp.StatusChangedEvent += new Csp.StatusChanged(ObserveStatusChanged);

            int i = layout.GetCasperVarDomIndex(var);
            CasperVarDom varDom = csp.CasperVarDoms[i];
            int domNr = layout.GetDomainIntFromDomainString(var, domVal);       //exception

            //found this to be the most robust solution
            csp.OmitTestOnSingleValuedDomains = true;

            try
            {
                csp.ValidDomainsUserChoice(varDom, domNr);
            }
            catch (CasperException ce)
            {
                throw new ClabException("CSP search with user choice could not be run", ce);
            }
        }

        /// <summary>
        /// Include a decision taken in the clab-model.
        /// </summary>
        ///<param name="newExpr">New and updated rules resulting from user input</param>
        public void AddExtraRule(Expression newExpr)
        {
            // Only ClabInternalErrorException is rewrapped; other exceptions from the builder pass
            // out unchanged.
            try
            {
                CSPExprWrapper wrapper = builder.BuildCSPExpression(newExpr);

                csp.Expressions.AddWrappedExpr(wrapper);
            }
            catch (ClabInternalErrorException cie)
            {
                throw new ClabException("Extra rule could not be added", cie);
            }
        }
        #endregion Public methods

        #region Callback methods
        /// <summary>
        /// Updates the statusbar with the CasperVarMerge percentage
        /// </summary>
        /// <param name="currentlyRunVar">The varID for the currently run search</param>
        public void ObserveStatusChanged(int currentlyRunVar)
        {
            // Raised by the Csp during searches; the variable id is forwarded unchanged.
            clab.UpdateStatus(currentlyRunVar);
        }
        #endregion Callback methods
    }
}
