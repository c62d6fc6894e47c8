using System;
using buddy_sharp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BuDDy is one global package a process: a second Init without Done ends the process.
    /// </summary>
    [CollectionDefinition("Bdd", DisableParallelization = true)]
    public class BddCollection
    {
    }

    /// <summary>
    /// Runs after each test, when its Bdds are unreachable: their finalizers have run before Done
    /// closes the package.
    /// </summary>
    public abstract class BddTest : IDisposable
    {
        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Bdd.IsRunning() != 0)
                Bdd.Done();
        }
    }

    [Collection("Bdd")]
    public class BddTests : BddTest
    {
        [Fact]
        public void OperatorsCountAndEqualFunctionsShareOneNode()
        {
            Assert.Equal(0, Bdd.Init(1000, 100));
            Assert.Equal(0, Bdd.SetVarNum(3));
            Assert.Equal("BuDDy -  release 2.4", Bdd.VersionStr());
            Assert.Equal("Out of memory", Bdd.ErrString(-1));
            Assert.Equal("Unknown variable", Bdd.ErrString(-2));
            Bdd a = Bdd.IthVar(0), b = Bdd.IthVar(1);

            Assert.Equal(4.0, Bdd.SatCount(Bdd.NithVar(2)));
            Assert.Equal(2.0, Bdd.SatCount(Bdd.And(a, b)));
            Assert.Equal(6.0, Bdd.SatCount(Bdd.Or(a, b)));
            // De Morgan: the same function built two ways is the same node.
            Assert.True(Bdd.Not(Bdd.And(a, b)) == Bdd.Or(Bdd.NithVar(0), Bdd.NithVar(1)));
            Assert.True(Bdd.Not(a) != a);
        }

        [Fact]
        public void BddPairsReplaceVariablesWithFunctions()
        {
            Bdd.Init(1000, 100);
            Bdd.SetVarNum(3);
            IntPtr pair = Bdd.newPair();

            Assert.Equal(0, Bdd.setBddPair(pair, 0, Bdd.And(Bdd.IthVar(1), Bdd.IthVar(2))));
            Assert.True(Bdd.VecCompose(Bdd.IthVar(0), pair) == Bdd.And(Bdd.IthVar(1), Bdd.IthVar(2)));
            // x0 | x1 with x0 := x2 and x1 := !x2 always holds.
            Assert.Equal(0, Bdd.setBddPairs(pair, new[] { 0, 1 }, new[] { Bdd.IthVar(2), Bdd.NithVar(2) }, 2));
            Assert.True(Bdd.VecCompose(Bdd.Or(Bdd.IthVar(0), Bdd.IthVar(1)), pair) == Bdd.True());
            Bdd.freePair(pair);
        }

        [Fact]
        public void ExtractValuesMarksEachVariablesValidValues()
        {
            Bdd.Init(1000, 100);
            // Variable 0 has 3 values on BDD variables 0 (bit 0) and 1 (bit 1); variable 1 is a
            // bool on BDD variable 2.
            Bdd.SetVarNum(3);
            int[] dom = { 3, 2 };
            // Variable 0 limited to 0 or 2 (bit 0 clear), variable 1 true.
            Bdd b = Bdd.And(Bdd.NithVar(0), Bdd.IthVar(2));

            Bdd.ClabBegin(dom, 2);
            Bdd.ExtractValues(b, dom, new[] { 0, 2 }, 2, new[] { 0, 0, 1 });

            Assert.Equal(new[] { 1, 0, 1 }, new[] { Bdd.ValExist(0, 0), Bdd.ValExist(0, 1), Bdd.ValExist(0, 2) });
            Assert.Equal(new[] { 0, 1 }, new[] { Bdd.ValExist(1, 0), Bdd.ValExist(1, 1) });
            Bdd.ClabEnd(2);
        }
    }
}
