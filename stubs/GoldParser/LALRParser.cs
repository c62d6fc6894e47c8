// Small stand-in for the GOLD parser engine, written from TokenParser's calls: tokenizes the text
// and parses it with the tables CGTReader built, reporting errors through events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.calitha.goldparser
{
    /// <summary>
    /// Parses text into a tree of NonterminalToken over TerminalToken. Tokens are read one at a
    /// time by longest match, a literal winning a tie with a pattern (so keywords beat
    /// Identifier); whitespace and comments are skipped, an unclosed block comment running to the
    /// end. The first error raises OnTokenError or OnParseError, and Parse then returns null
    /// unless the handler throws.
    /// </summary>
    public class LALRParser
    {
        /// <summary>How tokens are kept; this stand-in always keeps them in the tree.</summary>
        public enum StoreTokensMode { Always, NoUserObject }

        public delegate void TokenErrorHandler(LALRParser parser, TokenErrorEventArgs args);
        public delegate void ParseErrorHandler(LALRParser parser, ParseErrorEventArgs args);

        /// <summary>Raised for a character that no terminal matches.</summary>
        public event TokenErrorHandler OnTokenError;
        /// <summary>Raised for a token that no rule can take at that point.</summary>
        public event ParseErrorHandler OnParseError;

        /// <summary>
        /// When true, a reduction with one nonterminal child is replaced by that child; false
        /// (the default) keeps every rule in the tree.
        /// </summary>
        public bool TrimReductions { get; set; }
        public StoreTokensMode StoreTokens { get; set; }

        private readonly Symbol[] symbols;
        private readonly ParseTable table;
        private string text;
        private int pos, scanned, line, lineStart;

        internal LALRParser(Symbol[] symbols, ParseTable table) { this.symbols = symbols; this.table = table; }

        /// <summary>
        /// Parses the whole text; returns the tree for the start symbol, or null after an error.
        /// </summary>
        public NonterminalToken Parse(string input)
        {
            text = input ?? "";
            pos = scanned = lineStart = 0;
            line = 1;
            var states = new Stack<int>(new[] { 0 });
            var tokens = new Stack<Token>();
            for (TerminalToken token = NextToken(); token != null;)
            {
                if (!table.Action.TryGetValue((states.Peek(), token.Symbol.Id), out int action))
                {
                    OnParseError?.Invoke(this, new ParseErrorEventArgs(token, table.Expected(states.Peek())));
                    return null;
                }
                if (action == ParseTable.Accept)
                    return (NonterminalToken)tokens.Peek();
                if (action >= 0)
                {
                    states.Push(action);
                    tokens.Push(token);
                    token = NextToken();
                    continue;
                }
                Rule rule = table.Rules[-action - 1];
                var children = new Token[rule.Rhs.Length];
                for (int i = children.Length - 1; i >= 0; i--, states.Pop())
                    children[i] = tokens.Pop();
                bool trim = TrimReductions && children.Length == 1 && children[0] is NonterminalToken;
                tokens.Push(trim ? children[0] : new NonterminalToken(rule, children));
                states.Push(table.Goto[(states.Peek(), rule.Lhs.Id)]);
            }
            return null;
        }

        /// <summary>The next token to parse, EOF at the end, or null after OnTokenError.</summary>
        private TerminalToken NextToken()
        {
            while (true)
            {
                Location at = LocationOf(pos);
                if (pos >= text.Length)
                    return new TerminalToken(Find(SymbolKind.End), Find(SymbolKind.End).Name, at);
                Symbol best = null;
                int length = 0;
                foreach (Symbol s in symbols)
                {
                    int n = s.MatchAt(text, pos);
                    if (n > length || n > 0 && n == length && s.Literal != null && best.Literal == null)
                        (best, length) = (s, n);
                }
                if (best == null)
                {
                    OnTokenError?.Invoke(this, new TokenErrorEventArgs(new TerminalToken(Find(SymbolKind.Error), text.Substring(pos, 1), at)));
                    return null;
                }
                pos += length;
                string end = best.Kind == SymbolKind.CommentLine ? "\n" : best.Kind == SymbolKind.CommentStart ? Find(SymbolKind.CommentEnd)?.Literal : null;
                if (end != null)
                {
                    int i = text.IndexOf(end, pos, StringComparison.Ordinal);
                    pos = i < 0 ? text.Length : i + end.Length;
                }
                else if (best.Kind != SymbolKind.Whitespace && best.Kind != SymbolKind.CommentStart)
                    return new TerminalToken(best, text.Substring(pos - length, length), at);
            }
        }

        private Symbol Find(SymbolKind kind) => symbols.FirstOrDefault(s => s.Kind == kind);

        /// <summary>Location of p, counting lines on from the last call's p.</summary>
        private Location LocationOf(int p)
        {
            for (; scanned < p; scanned++)
                if (text[scanned] == '\n')
                {
                    line++;
                    lineStart = scanned + 1;
                }
            return new Location(p, line, p - lineStart + 1);
        }
    }

    /// <summary>The token made of the character that no terminal matches.</summary>
    public class TokenErrorEventArgs : EventArgs
    {
        internal TokenErrorEventArgs(TerminalToken token) { Token = token; }

        public TerminalToken Token { get; }
    }

    /// <summary>The token no rule could take, and the terminals that would have been taken.</summary>
    public class ParseErrorEventArgs : EventArgs
    {
        internal ParseErrorEventArgs(TerminalToken unexpected, SymbolList expected) { UnexpectedToken = unexpected; ExpectedTokens = expected; }

        public TerminalToken UnexpectedToken { get; }
        public SymbolList ExpectedTokens { get; }
    }
}
