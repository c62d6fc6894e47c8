/*
 * Sets up a small constraint problem with three variables, each with the domain {0, 1}, and two
 * rules that each compare a pair of variables. It also builds a constraint graph from the
 * variables each rule reads and selects vo_minwidth ordering. It then asks for the valid domains
 * and prints each variable ID with its remaining values.
 */
using System;
using System.Collections.Generic;

namespace CasperTest {
    class CasperTest {
        static void Main(string[] args) {
            Casper.Csp csp = new Casper.Csp();
            // The IDs 0, 1 and 2 are the same numbers used by the expression leaves and the
            // variable sets below.
            csp.AddCasperVarDom(new Casper.Data.CasperVarDom(0, new List<int>() { 0, 1 }));
            csp.AddCasperVarDom(new Casper.Data.CasperVarDom(1, new List<int>() { 0, 1 }));
            csp.AddCasperVarDom(new Casper.Data.CasperVarDom(2, new List<int>() { 0, 1 }));

            csp.Expressions = new Casper.Data.CSPExpressions();
            Casper.Data.CSPExpr expr1 = new Casper.Data.CSPExprBin(new Casper.Data.CSPExprVarInt(0), new Casper.Data.CSPExprVarInt(1), Casper.StaticData.Operators.ne);
            Casper.Data.CSPExpr expr2 = new Casper.Data.CSPExprBin(new Casper.Data.CSPExprVarInt(0), new Casper.Data.CSPExprVarInt(2), Casper.StaticData.Operators.gt);

            // Each set must name exactly the variable IDs its rule reads, because it feeds both
            // the graph and the wrapper.
            Iesi.Collections.Set expr1vars = new Iesi.Collections.HybridSet();
            Iesi.Collections.Set expr2vars = new Iesi.Collections.HybridSet();
            expr1vars.Add(0);            expr1vars.Add(1);
            expr2vars.Add(0);            expr2vars.Add(2);

            Casper.Data.ConstraintGraph graph = new Casper.Data.ConstraintGraph();
            // Each call adds edges between the variables of one rule, giving the graph used by the
            // vo_minwidth ordering.
            graph.UpdateAdjacencyList(expr1vars);
            graph.UpdateAdjacencyList(expr2vars);

            // The graph and ordering are in place before ValidDomains runs.
            csp.CGraph = graph;
            csp.SetVariableOrdering(Casper.CspVariableOrdering.vo_minwidth);

            csp.Expressions.AddWrappedExpr(new Casper.Data.CSPExprWrapper(expr1, expr1vars));
            csp.Expressions.AddWrappedExpr(new Casper.Data.CSPExprWrapper(expr2, expr2vars));

            try {
                // Any exception from solving is caught and printed, so the program still ends
                // normally.
                List<Casper.Data.CasperVarDom> answers = csp.ValidDomains();
                for (int i = 0; i < answers.Count; i++) {
                    Console.Write("VarID: " + answers[i].VarID + ": ");
                    for (int j = 0; j < answers[i].DomainValues.Count; j++) {
                        Console.Write(" " + answers[i].DomainValues[j] + " ");
                    }
                    Console.WriteLine("");
                }
            } catch (Exception e) {
                Console.WriteLine(e);
            }            
        }
    }
}
