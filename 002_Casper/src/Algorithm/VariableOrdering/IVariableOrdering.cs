using System;
using Casper.Data;

namespace Casper.Algorithm.VariableOrdering
{
    public interface IVariableOrdering
    {
        //given the count of the items in the queue
        //decide which to picj nexct
        int GetNextVar(Int32 numberInQueue);
    }
}
