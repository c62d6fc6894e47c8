/*
 * Maps each search position to the variable id with the same number.
 */
using Casper.Data;

namespace Casper.Algorithm.VariableOrdering
{
    public class StaticVarOrder : IVariableOrdering
    {
        public int GetNextVar(int numberInQueue)
        {
            return numberInQueue;
        }
    }
}
