using System;
using System.Collections.Generic;
using Iesi.Collections;

namespace Casper.Data
{
    /// <summary>
    /// AdjacencyList class to store the items which the key
    /// shares a constraint with.
    /// </summary>
    /// 
    public class AdjacencyList
    {
        /// <summary>
        /// Kept equal to the number of neighbours by the update methods; setting it directly can
        /// break that.
        /// </summary>
        private int variableWidth;
        private Set variables;

        public AdjacencyList()
        {
            variableWidth = 0;
            variables = new HashedSet();
        }

        /// <summary>
        /// Gets and sets the value of variableWidth.
        /// </summary>
        public int VariableWidth
        {
            get { return variableWidth; }
            set { variableWidth = value; }
        }

        /// <summary>
        /// Gets and sets the value of variables.
        /// </summary>
        public Set Variables
        {
            get { return variables; }
            set { variables = value; }
        }

        /// <summary>
        /// Adds all of the given variables to the variables list
        /// </summary>
        /// <param name="vars"></param>
        public void AddAllVars(ISet vars)
        {
            // Union returns a new set, so earlier references to Variables no longer see later
            // additions.
            variables = (Set)variables.Union(vars);

            // update the width
            UpdateVarWidth();
        }

        public void AddVar(int varID)
        {
            if (!variables.Contains(varID))
            {
                // Adds through the property, which is the same set as the field.
                Variables.Add(varID);
                UpdateVarWidth();
            }
        }

        /// <summary>
        /// makes sure the variable width is current with the variables list
        /// </summary>
        public void UpdateVarWidth()
        {
            variableWidth = variables.Count;
        }
    }
}
