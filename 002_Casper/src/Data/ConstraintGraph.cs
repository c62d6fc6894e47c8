/*
 * Stores an undirected constraint graph as a hashtable from variable id to an AdjacencyList of the
 * ids it shares a constraint with. UpdateAdjacencyList takes the variables of one constraint and
 * links every member to every other, creating lists for new ids. Repeated calls union into the
 * existing lists, so duplicates collapse and each width stays equal to its neighbour count. Any
 * failure is rewrapped as a CasperException.
 */
using System;
using System.Collections.Generic;
using Casper.Data;
using Casper.Algorithm.VariableOrdering;
using Iesi.Collections;
using Casper.Exceptions;
using System.Collections;

namespace Casper.Data
{
    public class ConstraintGraph
    {
        private Hashtable cGraph; // Stores the constraint graph as an instance of the AdjacencyListClass.

        /// <summary>
        /// DIGraph constructor
        /// </summary>
        public ConstraintGraph()
        {
            cGraph = new Hashtable();
        }

        public Hashtable CGraph
        {
            get { return cGraph; }
        }

        /// <summary>
        /// creates the mutual interconnectedness matrix.
        /// </summary>
        public void UpdateAdjacencyList(Iesi.Collections.Set interconNodes)
        {
            System.Collections.IEnumerator keys = interconNodes.GetEnumerator();

            while (keys.MoveNext())
            {
                Set idAsSet = new HashedSet();
                idAsSet.Add(keys.Current);

                try
                {
                    AdjacencyList adjacentNodes = (AdjacencyList)cGraph[keys.Current];

                    if (adjacentNodes == null)
                    {
                        adjacentNodes = new AdjacencyList();
                        cGraph.Add(keys.Current, adjacentNodes);
                    }

                    // Subtracting the node itself keeps it out of its own list: for {1,2,3}, node
                    // 2 gains {1,3}.
                    adjacentNodes.AddAllVars(interconNodes.Minus(idAsSet));
                }
                catch (Exception e)
                {
                    throw new CasperException("Error building adjacency list", e);
                }
            }
        }
    }
}
