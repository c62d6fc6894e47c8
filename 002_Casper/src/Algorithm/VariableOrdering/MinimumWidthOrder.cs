using System;
using System.Collections.Generic;
using Casper.Data;
using Casper.Exceptions;
using System.Collections;
using Iesi.Collections;


namespace Casper.Algorithm.VariableOrdering
{
    /// <summary>
    /// Repeatedly removes the node with the fewest remaining neighbours and places it at the end of
    /// the order, so lower-width nodes go last.
    /// </summary>
    public class MinimumWidthOrder : IVariableOrdering
    {
        private ConstraintGraph cGraph;
        private ConstraintGraph cGraphLocal;
        /// <summary>
        /// Static, so every instance shares this cursor; building two orders at the same time would
        /// interfere.
        /// </summary>
        static int index;
        List<int> varOrder;
        bool firstCallToCount = true;

        public MinimumWidthOrder(ConstraintGraph cGraph)
        {
            // Works on a copy of the graph, because nodes are removed while the order is built.
            cGraphLocal = new ConstraintGraph();
            this.cGraph = cGraph;

            ICollection keys = cGraph.CGraph.Keys;
            IEnumerator enCG = keys.GetEnumerator();
            while (enCG.MoveNext())
            {
                // The neighbour sets are copied so removals do not change the caller's graph.
                Set nodeVars = new Iesi.Collections.HashedSet();

                AdjacencyList tempAdjList = (AdjacencyList)cGraph.CGraph[enCG.Current];
                nodeVars.AddAll(tempAdjList.Variables);

                AdjacencyList al = new AdjacencyList();
                al.Variables = nodeVars;

                cGraphLocal.CGraph[enCG.Current] = al;
            }
            varOrder = new List<int>();

            try
            {
                GenerateMinWidthOrder();
            }
            catch (CasperException)
            {
                throw;
            }
        }

        /// <summary>
        /// Each pass buckets the nodes that remain by their current width, places the next nodes at
        /// the back of the order, and recurses after each removal until every position is filled.
        /// </summary>
        private void GenerateMinWidthOrder()
        {
            Hashtable sortBin = new Hashtable();

            try
            {
                // Sort the variables based on their constraint width.
                ICollection keys = cGraph.CGraph.Keys;
                IEnumerator e = keys.GetEnumerator();
                while (e.MoveNext())
                {
                    // Nodes already removed in earlier passes are skipped.
                    if (!cGraphLocal.CGraph.Contains(e.Current))
                        continue;


                    AdjacencyList tempAdjList =
                        (AdjacencyList)cGraphLocal.CGraph[e.Current];

                    List<int> bin =
                      (List<int>)sortBin[tempAdjList.VariableWidth];

                    if (bin == null)
                    {
                        bin = new List<int>();
                        sortBin[tempAdjList.VariableWidth] = bin;
                    }

                    bin.Add((int)e.Current);
                    bin.Sort();
                }

                /* Step 3:	Sort the Adjacency Matrix with the highest throughput one first out. 
                 *          The highest width constraint variable (highest entry into the constraint 
                 *          network) is sorted last into the Variable Ordering list. 
                 */
                SortedList sortedAdjacencyList = new SortedList(sortBin);


                ICollection sortedIDs = sortedAdjacencyList.Keys;

                IEnumerator eKeyList = sortedIDs.GetEnumerator();
                eKeyList.Reset();

                // Reset on every pass to the last free slot: with 5 nodes left, slot 4 is filled
                // next.
                index = this.cGraphLocal.CGraph.Count - 1;

                // The order list is filled with zeros only once, so later passes can write into
                // any slot.
                if (firstCallToCount)
                {
                    for (int countIndex = 0; countIndex < cGraph.CGraph.Count; countIndex++)
                    {
                        // Variables absent from the graph never get a slot of their own, so a
                        // graph with fewer nodes than variables leaves 0 entries.
                        varOrder.Add(0);
                    }

                    firstCallToCount = false;
                }

                while (eKeyList.MoveNext())
                {
                    List<int> matrixBin =
                        (List<int>)sortedAdjacencyList[eKeyList.Current];

                    matrixBin.Sort();

                    for (int i = 0; i < matrixBin.Count; i++)
                    {
                        // Removing the node lowers its neighbours' widths before the recursive
                        // pass re-buckets them.
                        removeNodeFromConstraintGraph(matrixBin[i]);

                        // On first pass, place the lowest throughput item into the last place.
                        if (index >= 0)
                        {
                            varOrder[index] = matrixBin[i];
                            index--;
                        }

                        // Recursively add to the list until the number of entries is the same
                        if (index >= 0)
                            GenerateMinWidthOrder();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including casts, is wrapped with the inner exception kept.
                throw new CasperException("Error in minimum width ordering: ", e);
            }
        }

        public int GetNextVar(int numberInQueue)
        {
            // Throws when the position is beyond the number of graph nodes.
            return varOrder[numberInQueue];
        }

        /// <summary>
        /// Removes the given node from the constraint graph, by removing
        /// the node from the hashtable and updating the adjacency list of
        /// every node that shared a constraint with the removed node.
        /// </summary>
        private void removeNodeFromConstraintGraph(int node)
        {
            // remove the element from the hashtable
            cGraphLocal.CGraph.Remove(node);

            // get the keys and use them to iterate through the hashtable
            ICollection keys = cGraphLocal.CGraph.Keys;
            IEnumerator e = keys.GetEnumerator();

            while (e.MoveNext())
            {
                AdjacencyList adjList = (AdjacencyList)cGraphLocal.CGraph[e.Current];
                adjList.Variables.Remove(node);
                // Width is kept equal to the neighbour count after each removal.
                adjList.VariableWidth = adjList.Variables.Count;
            }
        }
    }
}
