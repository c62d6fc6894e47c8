// Small stand-in for the GOLD parser engine, written from TokenParser's calls: the symbols,
// rules and tokens of a parse tree, holding only the members TokenParser uses.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.calitha.goldparser
{
    /// <summary>
    /// What a symbol is to the tokenizer and the parser, as named in the grammar file.
    /// </summary>
    internal enum SymbolKind { Nonterminal, Terminal, Whitespace, End, Error, CommentStart, CommentEnd, CommentLine }

    /// <summary>
    /// A grammar symbol. Ids are the grammar file's, which TokenParser's switches rely on.
    /// </summary>
    public class Symbol
    {
        internal Symbol(int id, SymbolKind kind, string name, string literal, Regex pattern)
        {
            Id = id; Kind = kind; Name = name; Literal = literal; Pattern = pattern;
        }

        public int Id { get; }
        public string Name { get; }
        internal SymbolKind Kind { get; }
        /// <summary>Exact text the symbol matches, or null.</summary>
        internal string Literal { get; }
        /// <summary>Pattern anchored with \G, or null.</summary>
        internal Regex Pattern { get; }

        /// <summary>Length of the text matched at pos; 0 for none, and always for nonterminals.</summary>
        internal int MatchAt(string text, int pos)
        {
            if (Literal != null)
                return string.CompareOrdinal(text, pos, Literal, 0, Literal.Length) == 0 ? Literal.Length : 0;
            return Pattern == null ? 0 : Pattern.Match(text, pos).Length;
        }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Symbols by id; ToString gives their names separated by spaces, e.g. "Number (".
    /// </summary>
    public class SymbolList : List<Symbol>
    {
        public override string ToString() => string.Join(" ", this);
    }

    /// <summary>
    /// A grammar rule: Lhs ::= Rhs, with the grammar file's id.
    /// </summary>
    public class Rule
    {
        internal Rule(int id, Symbol lhs, Symbol[] rhs) { Id = id; Lhs = lhs; Rhs = rhs; }

        public int Id { get; }
        internal Symbol Lhs { get; }
        internal Symbol[] Rhs { get; }

        public override string ToString() => Lhs + " ::= " + string.Join(" ", Rhs.AsEnumerable());
    }

    /// <summary>
    /// Where a token starts: Position counts characters from 0, LineNr and ColumnNr from 1.
    /// </summary>
    public class Location
    {
        internal Location(int position, int lineNr, int columnNr) { Position = position; LineNr = lineNr; ColumnNr = columnNr; }

        public int Position { get; }
        public int LineNr { get; }
        public int ColumnNr { get; }
    }

    /// <summary>
    /// A node of the parse tree: a TerminalToken leaf or a NonterminalToken.
    /// </summary>
    public abstract class Token
    {
    }

    /// <summary>
    /// A token read from the text. At the end of input it is EOF, with the name as text.
    /// </summary>
    public class TerminalToken : Token
    {
        internal TerminalToken(Symbol symbol, string text, Location location) { Symbol = symbol; Text = text; Location = location; }

        public Symbol Symbol { get; }
        public string Text { get; }
        public Location Location { get; }

        public override string ToString() => Text;
    }

    /// <summary>
    /// A reduction: the rule applied and its children, one per symbol of the rule's right side.
    /// ToString gives the texts of the terminals below, separated by spaces.
    /// </summary>
    public class NonterminalToken : Token
    {
        internal NonterminalToken(Rule rule, Token[] tokens) { Rule = rule; Tokens = tokens; }

        public Rule Rule { get; }
        public Token[] Tokens { get; }

        public override string ToString() => string.Join(" ", Tokens.AsEnumerable());
    }
}
