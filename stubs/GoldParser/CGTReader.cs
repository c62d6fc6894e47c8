// Small stand-in for the GOLD parser engine, written from TokenParser's calls: reads a grammar
// table in this stand-in's own text format (not GOLD's binary .cgt) and builds LALR(1) tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.calitha.goldparser
{
    /// <summary>
    /// Reads a grammar file, one entry a line; blank lines and lines starting with # are skipped.
    /// Symbols: "KIND ID [MATCH] NAME", where KIND is eof, error, nonterm (no MATCH) or term,
    /// space, open, close, line (MATCH is 'literal' or /regex/ without spaces; NAME may hold
    /// spaces). Rules: "rule ID &lt;Lhs&gt; ::= symbols", nonterminals in angle brackets,
    /// terminals by name. Ids run from 0 in order; rule 0's left side is the start symbol.
    /// </summary>
    public class CGTReader
    {
        // In SymbolKind's order.
        private static readonly string[] kinds = { "nonterm", "term", "space", "eof", "error", "open", "close", "line" };
        private readonly Symbol[] symbols;
        private readonly ParseTable table;

        /// <summary>
        /// Reads the whole grammar, leaving the stream open, and builds the tables. A malformed line
        /// (FormatException for a bad number) or a grammar that is not LALR(1) throws.
        /// </summary>
        public CGTReader(Stream stream)
        {
            var syms = new List<Symbol>();
            var rules = new List<string[]>();
            var reader = new StreamReader(stream, null, true, -1, true);
            for (string line; (line = reader.ReadLine()) != null;)
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#"))
                    continue;
                var kind = (SymbolKind)Array.IndexOf(kinds, f[0]);
                if (f.Length < 3 || (f[0] == "rule" ? f.Length < 4 || f[3] != "::=" : kind < 0))
                    throw new InvalidDataException("Bad grammar line: " + line);
                if (int.Parse(f[1]) != (f[0] == "rule" ? rules.Count : syms.Count))
                    throw new InvalidDataException("Ids must run from 0 in order: " + line);
                if (f[0] == "rule")
                    rules.Add(f);
                else if (kind == SymbolKind.Nonterminal || kind == SymbolKind.End || kind == SymbolKind.Error)
                    syms.Add(new Symbol(syms.Count, kind, string.Join(" ", f.Skip(2)), null, null));
                else
                {
                    string m = f[2], body = m.Length > 2 && m[0] == m[^1] ? m[1..^1] : null;
                    if (body == null || f.Length < 4 || m[0] != '\'' && m[0] != '/')
                        throw new InvalidDataException("Bad match: " + line);
                    syms.Add(new Symbol(syms.Count, kind, string.Join(" ", f.Skip(3)), m[0] == '\'' ? body : null,
                        m[0] == '/' ? new Regex(@"\G(?:" + body + ")", RegexOptions.CultureInvariant) : null));
                }
            }
            symbols = syms.ToArray();
            var byName = symbols.ToDictionary(s => s.Kind == SymbolKind.Nonterminal ? "<" + s.Name + ">" : s.Name);
            Symbol Find(string name) => byName.TryGetValue(name, out Symbol s) ? s : throw new InvalidDataException("Unknown symbol: " + name);
            table = new ParseTable(symbols, rules.Select((f, i) => Find(f[2]).Kind == SymbolKind.Nonterminal
                ? new Rule(i, Find(f[2]), f.Skip(4).Select(Find).ToArray())
                : throw new InvalidDataException("Bad rule: " + string.Join(" ", f))).ToArray());
        }

        /// <summary>
        /// A new parser over this grammar's tables; parsers share the tables but not their state.
        /// </summary>
        public LALRParser CreateNewParser() => new LALRParser(symbols, table);
    }
}
