/*
 * Builds small constraint problems in code and checks which values each variable keeps after
 * solving. NewCsp gives variable i the i-th domain, and AddRule registers each rule twice: as
 * constraint graph edges and as a wrapped expression over the same ids. The tests then read the
 * narrowed domains from ValidDomains or ValidDomainsUserChoice, expecting null when no assignment
 * fits.
 */
using System.Collections.Generic;
using Casper;
using Casper.Data;
using Iesi.Collections;
using Xunit;

// MinimumWidthOrder keeps a static cursor, and BuDDy is one global package a process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CasperTests
    {
        /// <summary>
        /// Builds a fresh HybridSet on each call, so AddRule gives the graph and the wrapper
        /// separate sets rather than one shared set.
        /// </summary>
        private static Set Vars(params int[] ids)
        {
            Set set = new HybridSet();
            foreach (int id in ids) set.Add(id);
            return set;
        }

        /// <summary>Adds a rule over the given variables, with its constraint graph edges.</summary>
        private static void AddRule(Csp csp, CSPExpr expr, params int[] ids)
        {
            csp.CGraph.UpdateAdjacencyList(Vars(ids));
            csp.Expressions.AddWrappedExpr(new CSPExprWrapper(expr, Vars(ids)));
        }

        /// <summary>
        /// A variable's id is its index in the arguments, so CSPExprVarInt(i) in a rule refers to
        /// the i-th domain passed here.
        /// </summary>
        private static Csp NewCsp(params List<int>[] domains)
        {
            Csp csp = new Csp(new CSPExpressions());
            csp.CGraph = new ConstraintGraph();
            for (int i = 0; i < domains.Length; i++)
                csp.AddCasperVarDom(new CasperVarDom(i, domains[i]));
            return csp;
        }

        /// <summary>
        /// Both ends are included: Range(0, 2) gives 0, 1, 2, and from greater than to gives an
        /// empty list.
        /// </summary>
        private static List<int> Range(int from, int to)
        {
            List<int> list = new List<int>();
            for (int i = from; i <= to; i++) list.Add(i);
            return list;
        }

        [Theory]
        [InlineData(CspVariableOrdering.vo_static)]
        [InlineData(CspVariableOrdering.vo_minwidth)]
        public void DemoRulesNarrowEachDomainToOneValue(CspVariableOrdering ordering)
        {
            // Trace: x0 > x2 over 0..1 forces x0 = 1 and x2 = 0, and x0 != x1 then leaves x1 = 0,
            // whichever ordering is used.
            Csp csp = NewCsp(Range(0, 1), Range(0, 1), Range(0, 1));
            AddRule(csp, new CSPExprBin(new CSPExprVarInt(0), new CSPExprVarInt(1), StaticData.Operators.ne), 0, 1);
            AddRule(csp, new CSPExprBin(new CSPExprVarInt(0), new CSPExprVarInt(2), StaticData.Operators.gt), 0, 2);
            csp.SetVariableOrdering(ordering);

            List<CasperVarDom> result = csp.ValidDomains();

            Assert.Equal(new[] { 1 }, result[0].DomainValues);
            Assert.Equal(new[] { 0 }, result[1].DomainValues);
            Assert.Equal(new[] { 0 }, result[2].DomainValues);
        }

        [Fact]
        public void UserChoiceNarrowsTheOtherDomains()
        {
            Csp csp = NewCsp(Range(0, 2), Range(0, 2));
            AddRule(csp, new CSPExprBin(new CSPExprVarInt(0), new CSPExprVarInt(1), StaticData.Operators.lt), 0, 1);

            // Fixing x0 to 1 under x0 < x1 over 0..2 leaves x1 only 2.
            List<CasperVarDom> result = csp.ValidDomainsUserChoice(csp.CasperVarDoms[0], 1);

            Assert.Equal(new[] { 1 }, result[0].DomainValues);
            Assert.Equal(new[] { 2 }, result[1].DomainValues);
        }

        [Fact]
        public void InfeasibleProblemGivesNull()
        {
            // x0 > x1 and x1 > x0 cannot both hold, so no assignment exists.
            Csp csp = NewCsp(Range(0, 1), Range(0, 1));
            AddRule(csp, new CSPExprBin(new CSPExprVarInt(0), new CSPExprVarInt(1), StaticData.Operators.gt), 0, 1);
            AddRule(csp, new CSPExprBin(new CSPExprVarInt(1), new CSPExprVarInt(0), StaticData.Operators.gt), 0, 1);

            Assert.Null(csp.ValidDomains());
        }

        public static IEnumerable<object[]> OperatorRules()
        {
            CSPExpr x = new CSPExprVarInt(0), y = new CSPExprVarInt(1);
            CSPExpr Bin(CSPExpr l, StaticData.Operators op, CSPExpr r) => new CSPExprBin(l, r, op);
            CSPExpr Int(int v) => new CSPExprValueInt(v);
            // x / y == -3 with y = 2: division truncates toward zero.
            yield return new object[] { Bin(Bin(x, StaticData.Operators.div, y), StaticData.Operators.eq, Int(-3)), new[] { -7, -6 } };
            // x % 3 == -1: the remainder takes the dividend's sign.
            yield return new object[] { Bin(Bin(x, StaticData.Operators.mod, Int(3)), StaticData.Operators.eq, Int(-1)), new[] { -7, -4, -1 } };
            // An implication holds when its premise is false: every x <= 0 is kept, and of the
            // positive values only 3.
            yield return new object[] { Bin(Bin(x, StaticData.Operators.gt, Int(0)), StaticData.Operators.impl, Bin(x, StaticData.Operators.eq, Int(3))), new[] { -7, -6, -5, -4, -3, -2, -1, 0, 3 } };
            yield return new object[] { new CSPExprNot(Bin(x, StaticData.Operators.lt, Int(6))), new[] { 6, 7 } };
            yield return new object[] { Bin(Bin(x, StaticData.Operators.gte, y), StaticData.Operators.and, Bin(x, StaticData.Operators.lte, Int(3))), new[] { 2, 3 } };
            // With y = 2 the right side needs -x == 4, giving x = -4, and the left side adds -7.
            yield return new object[] { Bin(Bin(x, StaticData.Operators.eq, Int(-7)), StaticData.Operators.or, Bin(new CSPExprNeg(x), StaticData.Operators.eq, Bin(y, StaticData.Operators.times, Int(2)))), new[] { -7, -4 } };
            // x + 2 == 0 - x gives 2x == -2, so only x = -1 is kept.
            yield return new object[] { Bin(Bin(x, StaticData.Operators.plus, y), StaticData.Operators.eq, Bin(Int(0), StaticData.Operators.minus, x)), new[] { -1 } };
        }

        /// <summary>x ranges over -7..7 and y is fixed to 2; each rule keeps the x values C# gives.</summary>
        [Theory]
        [MemberData(nameof(OperatorRules))]
        public void ConsistentEvaluatesOperatorsAsCSharp(CSPExpr rule, int[] expected)
        {
            Csp csp = NewCsp(Range(-7, 7), new List<int> { 2 });
            AddRule(csp, rule, 0, 1);

            // Only x's domain is checked; y stays fixed at 2 as the one value of its domain.
            Assert.Equal(expected, csp.ValidDomains()[0].DomainValues);
        }
    }
}
