// Small stand-in for the GOLD parser engine, written from TokenParser's calls: builds the LALR(1)
// action and goto tables from the grammar's rules when the grammar is loaded.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace com.calitha.goldparser
{
    /// <summary>
    /// LALR(1) tables, built as LR(1) item sets (rule, dot, lookahead) whose states are merged
    /// when their cores match. An action is a shift to a state (0 or more), a reduction of rule
    /// -action-1, or Accept.
    /// </summary>
    internal class ParseTable
    {
        internal const int Accept = int.MaxValue;
        internal readonly Rule[] Rules;
        internal readonly Dictionary<(int, int), int> Action = new Dictionary<(int, int), int>();
        internal readonly Dictionary<(int, int), int> Goto = new Dictionary<(int, int), int>();
        private readonly Symbol[] symbols;
        private readonly int[][] rhs;
        private readonly int[] lhs;
        private readonly HashSet<int>[] first;
        private readonly bool[] nullable;

        internal ParseTable(Symbol[] symbols, Rule[] rules)
        {
            this.symbols = symbols;
            Rules = rules;
            int n = rules.Length, eof = symbols.First(s => s.Kind == SymbolKind.End).Id;
            // Rule n is the added start rule S' ::= <start>, accepted on EOF.
            rhs = rules.Select(r => r.Rhs.Select(s => s.Id).ToArray()).Append(new[] { rules[0].Lhs.Id }).ToArray();
            lhs = rules.Select(r => r.Lhs.Id).Append(-1).ToArray();
            first = symbols.Select(s => new HashSet<int>()).ToArray();
            nullable = new bool[symbols.Length];
            for (bool changed = true; changed;)
            {
                changed = false;
                for (int r = 0; r < n; r++)
                {
                    int a = lhs[r], count = first[a].Count;
                    first[a].UnionWith(FirstOf(rhs[r], 0, -1));
                    bool empty = rhs[r].All(s => nullable[s]);
                    changed |= first[a].Count != count || empty && !nullable[a];
                    nullable[a] |= empty;
                }
            }

            var states = new List<HashSet<(int r, int d, int la)>>();
            var byCore = new Dictionary<string, int>();
            var work = new Queue<int>();
            int Add(HashSet<(int r, int d, int la)> items)
            {
                string core = string.Join(" ", items.Select(i => i.r + "." + i.d).Distinct().OrderBy(c => c));
                if (byCore.TryGetValue(core, out int k))
                {
                    int count = states[k].Count;
                    states[k].UnionWith(items);
                    if (states[k].Count != count)
                        work.Enqueue(k);    // new lookaheads must flow on to the successors
                    return k;
                }
                work.Enqueue(byCore[core] = states.Count);
                states.Add(items);
                return states.Count - 1;
            }
            Add(Closure(new[] { (n, 0, eof) }));
            while (work.Count > 0)
            {
                int k = work.Dequeue();
                foreach (var next in states[k].Where(i => i.d < rhs[i.r].Length).ToList().GroupBy(i => rhs[i.r][i.d]))
                    Goto[(k, next.Key)] = Add(Closure(next.Select(i => (i.r, i.d + 1, i.la))));
            }
            foreach (var g in Goto.Where(g => IsTerminal(g.Key.Item2)).ToList())
                Set(g.Key, g.Value);
            for (int k = 0; k < states.Count; k++)
                foreach (var i in states[k].Where(i => i.d == rhs[i.r].Length))
                    Set((k, i.la), i.r == n ? Accept : -i.r - 1);
        }

        /// <summary>The terminals the given state has an action for, by id.</summary>
        internal SymbolList Expected(int state)
        {
            var list = new SymbolList();
            list.AddRange(symbols.Where(s => Action.ContainsKey((state, s.Id))));
            return list;
        }

        private bool IsTerminal(int s) => symbols[s].Kind != SymbolKind.Nonterminal;

        private void Set((int, int) key, int action)
        {
            if (Action.TryGetValue(key, out int old) && old != action)
                throw new InvalidDataException("Grammar is not LALR(1): conflict on " + symbols[key.Item2] + " in state " + key.Item1);
            Action[key] = action;
        }

        /// <summary>Terminals that can begin seq[from..], and la if all of it can be empty.</summary>
        private HashSet<int> FirstOf(int[] seq, int from, int la)
        {
            var set = new HashSet<int>();
            for (int i = from; i < seq.Length; i++)
            {
                if (IsTerminal(seq[i]))
                    return new HashSet<int>(set) { seq[i] };
                set.UnionWith(first[seq[i]]);
                if (!nullable[seq[i]])
                    return set;
            }
            if (la >= 0)
                set.Add(la);
            return set;
        }

        private HashSet<(int r, int d, int la)> Closure(IEnumerable<(int r, int d, int la)> kernel)
        {
            var set = new HashSet<(int r, int d, int la)>(kernel);
            var work = new Stack<(int r, int d, int la)>(set);
            while (work.Count > 0)
            {
                var (r, d, la) = work.Pop();
                if (d == rhs[r].Length || IsTerminal(rhs[r][d]))
                    continue;
                foreach (int b in FirstOf(rhs[r], d + 1, la))
                    for (int p = 0; p < lhs.Length; p++)
                        if (lhs[p] == rhs[r][d] && set.Add((p, 0, b)))
                            work.Push((p, 0, b));
            }
            return set;
        }
    }
}
