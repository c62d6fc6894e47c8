/*
 * Turns source text into XML by walking the reduction tree of a GOLD LALR parser and writing
 * elements to a caller-supplied XmlWriter. A constructor loads the compiled grammar from a file or
 * stream. Parse then runs the parser and passes the root token to CreateObject, which dispatches
 * on terminal symbol id or nonterminal rule id. Each rule handler either writes its own elements
 * and returns null, or returns a plain string or int for its parent to write, so the nesting of
 * the output depends on which handler opens and closes each element. The results list and the
 * holdForNegation flag are shared across this recursion, and unknown ids raise the SymbolException
 * and RuleException declared here.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace com.calitha.goldparser
{
    /// <summary>
    /// Raised by CreateObjectFromTerminal when a terminal's symbol id has no case.
    /// </summary>
    [Serializable]
    public class SymbolException : Exception
	{
		public SymbolException(string message): base(message) 
		{
		}

		public SymbolException(string message, Exception inner)
			: base(message, inner) 
		{
		}

		/// <summary>
		/// Standard deserialization constructor that lets the exception be rebuilt from serialized
		/// data.
		/// </summary>
		protected SymbolException(System.Runtime.Serialization.SerializationInfo info, 
		              System.Runtime.Serialization.StreamingContext context)
	        : base (info, context)
		{
	        }
	}

    /// <summary>
    /// Raised by CreateObjectFromNonterminal when a reduction's rule id has no case.
    /// </summary>
    [Serializable]
    public class RuleException : Exception
    {
        public RuleException(string message)
            : base(message)
        {
        }

        public RuleException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RuleException(System.Runtime.Serialization.SerializationInfo info,
                      System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    public class TokenParser
    {

        /// <summary>
        /// Created in Init from the grammar tables and reused by every call to Parse.
        /// </summary>
        LALRParser parser;
        /// <summary>
        /// The caller owns this writer. Handlers open and close elements on it but never flush or
        /// close it.
        /// </summary>
        private XmlWriter xWriter;
        /// <summary>
        /// Collects name values from rules 11 and 12 until the enclosing declaration (rule 5 or 8)
        /// writes them out and clears the list.
        /// </summary>
        private List<Object> results = new List<Object>();
        /// <summary>
        /// Set only by rule 37 while it evaluates its operand. Handlers for binary operators and
        /// for rules 37 and 38 then write nothing and return null.
        /// </summary>
        private bool holdForNegation = false;

        
        /// <summary>
        /// Opens the file read-only and lets other readers share it. The stream is closed once Init
        /// returns.
        /// </summary>
        public TokenParser(string filename, XmlWriter xw)
        {
            xWriter = xw;
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            Init(fs);
            fs.Close();

        }

        /// <summary>
        /// The stream is not closed here; it stays with the caller.
        /// </summary>
        public TokenParser(Stream stream, XmlWriter xw) 
        {
            xWriter = xw;
            Init(stream);
        }

        void Init(System.IO.Stream stream)
        {
            CGTReader reader = new CGTReader(stream);
            parser = reader.CreateNewParser();
            // Reductions with a single child are kept rather than trimmed away, so pass-through
            // rules still reach CreateObjectFromNonterminal under their own rule ids and need
            // cases there.
            parser.TrimReductions = false;
            parser.StoreTokens = LALRParser.StoreTokensMode.NoUserObject;
            // Both handlers throw TokenParserException, which ends the current parser.Parse call.
            parser.OnTokenError += new LALRParser.TokenErrorHandler(TokenErrorEvent);
            parser.OnParseError += new LALRParser.ParseErrorHandler(ParseErrorEvent);
        }


        public void Parse(string source)
        {
            // Any lexical or syntax error throws from the event handlers during this call, so
            // nothing after it runs for that input.
            NonterminalToken token =parser.Parse(source);
            // A minus whose operand threw in an earlier Parse may have left the flag set.
            holdForNegation = false;
            if (token != null)
            {
                // The root's return value is ignored, because all output has already gone to
                // xWriter.
                CreateObject(token);
            }
        }

        /// <summary>
        /// Dispatches on token kind. A token that is not a TerminalToken is cast to
        /// NonterminalToken.
        /// </summary>
        private Object CreateObject(com.calitha.goldparser.Token token)
        {
            if (token is com.calitha.goldparser.TerminalToken)
                return CreateObjectFromTerminal((com.calitha.goldparser.TerminalToken)token);
            else
                return CreateObjectFromNonterminal((com.calitha.goldparser.NonterminalToken)token);

        }

        /// <summary>
        /// Maps a terminal to a value its parent can use: its whole text, its first character, its
        /// parsed int, or null for symbols whose value is never needed.
        /// </summary>
        private Object CreateObjectFromTerminal(com.calitha.goldparser.TerminalToken token) 
		{
		    switch (token.Symbol.Id)
		    {
		        case 0 :
		        case 1 :
		        case 2 :
		        case 3 :
		        case 4 :
		        case 5 :
				    return null;
                case 6 :
		        case 7 :
		        case 8 :
		        case 11 :
		        case 14 :
		        case 20 :
		        case 21 :
		        case 22 :
		        case 24 :
		        case 25 :
		        case 26 :
		        case 27 :
		        case 28 :
		        case 29 :
		        case 30 :
		        case 34 :
                    return token.Text;
                case 23 :
                case 32 :
				    // Only the first character is kept, so a token text "ab" yields "a".
				    return token.Text.Substring(0,1);
                case 31 :
                case 49 :
                case 50 :
                    // Parsed with Int32.Parse, so "42" yields the boxed int 42. Text that
                    // overflows Int32 throws OverflowException out of the parse.
                    return Int32.Parse(token.Text);
                case 9 :
                case 10 :
                case 12 :
                case 13 :
                case 15 :
                case 16 :
                case 17 :
                case 18 :
                case 19 :
                case 33 :
                case 35 :
                case 36 :
                case 37 :
                case 38 :
                case 39 :
                case 40 :
                case 41 :
                case 42 :
                case 43 :
                case 44 :
                case 45 :
                case 46 :
                case 47 :
                case 48 :
                case 51 :
                case 52 :
                case 53 :
                case 54 :
                case 55 :
                case 56 :
                case 57 :
                    return null;
                default:
				throw new SymbolException("Unknown symbol");
			}
		}

        /// <summary>
        /// Handles one reduction by its rule id. Cases that write XML break and fall through to
        /// return null. Cases that return a value pass a name (string) or number (int) up to the
        /// caller, which decides how to write it.
        /// </summary>
        public Object CreateObjectFromNonterminal(com.calitha.goldparser.NonterminalToken token)
        {
            
            switch (token.Rule.Id)
            {
                // Root rule. Terminal children are evaluated and dropped. Each nonterminal child
                // is wrapped in a type, variable or rule element according to its rule id, and any
                // other rule id throws TokenParserException.
                case  0 :
                    
                    
                    foreach (com.calitha.goldparser.Token tmp in token.Tokens)
                    {
                        if (tmp is com.calitha.goldparser.TerminalToken)
                        {
                            CreateObjectFromTerminal((com.calitha.goldparser.TerminalToken)tmp);
                        }
                        else
                        {
                            com.calitha.goldparser.NonterminalToken ntt = (com.calitha.goldparser.NonterminalToken)tmp;
                            // Non-short-circuit | is used, but both operands are plain
                            // comparisons, so the result is the same as with ||.
                            if (ntt.Rule.Id == 2 | ntt.Rule.Id == 3)
                            {
                                xWriter.WriteStartElement("type");
                                CreateObjectFromNonterminal(ntt);
                                xWriter.WriteEndElement();
                            }
                            else if (ntt.Rule.Id == 6 | ntt.Rule.Id == 7)
                            {
                                xWriter.WriteStartElement("variable");
                                CreateObjectFromNonterminal(ntt);
                                xWriter.WriteEndElement();
                            }
                            else if (ntt.Rule.Id == 13 | ntt.Rule.Id == 14)
                            {
                                xWriter.WriteStartElement("rule");
                                CreateObjectFromNonterminal(ntt);
                                xWriter.WriteEndElement();
                            }
                            else
                                throw new CLab.Exceptions.TokenParserException("Error parsing text to XML. Wrong type: " + ntt.Rule.Id);
                        }
                    }
                                 
					break;
                // Pass-through rule: every child is evaluated for its writes, and all return
                // values are discarded.
                case  1 :
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }        
					break;
                // Same pass-through walk as rule 1.
                case  2 :
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }        
					break;
                // Same pass-through walk as rule 1.
                case  3 :
                foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                // Range type declaration. Only nonterminal children are counted: the first
                // supplies the name, the second the start and the third the end. For children
                // "Size", 1 and 9 the output is typeDecl name="Size" containing range start="1"
                // end="9".
                case  4 :
                // Counts nonterminal children only, so terminal tokens between them do not shift
                // the positions.
                int c = 0;
                int start;
                int end;
                for (int x = 0; x < token.Tokens.Length; x++)
                {
                    Token tmp = token.Tokens[x];
                    if (tmp is NonterminalToken)
                    {
                        switch (c)
                        {
                            case 0:
                                xWriter.WriteStartElement("typeDecl");
                                xWriter.WriteAttributeString("name", (string)CreateObjectFromNonterminal((NonterminalToken)tmp));
                                break;
                            case 1:
                                xWriter.WriteStartElement("range");
                                // The unboxing cast requires the child to return an int; any other
                                // value throws InvalidCastException.
                                start = (int)CreateObjectFromNonterminal((NonterminalToken)tmp);
                                xWriter.WriteAttributeString("start", start.ToString());
                                break;
                            case 2:
                                end = (int)CreateObjectFromNonterminal((NonterminalToken)tmp);
                                xWriter.WriteAttributeString("end", end.ToString());
                                // Closes range and then typeDecl. Both stay open until the third
                                // nonterminal child has been seen.
                                xWriter.WriteEndElement();
                                xWriter.WriteEndElement();
                                break;
                        }
                        c++;
                    }  
                }
					break;
                // Value-list type declaration. A rule 43 child opens typeDecl with its name. A
                // rule 11 or 12 child fills results, and each entry is written as a typeVar. A ";"
                // terminal closes typeDecl.
                case  5 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        TerminalToken ttmp = (TerminalToken)tmp;
                        if (ttmp.Text.Equals(";"))
                        {
                            // Closes the typeDecl opened by the rule 43 child, so that child must
                            // come before the ";".
                            xWriter.WriteEndElement();
                            // Empties results so the next declaration starts with no leftover
                            // names.
                            results.Clear();
                        }
                    }
                    else
                    {
                        NonterminalToken ntt = (NonterminalToken)tmp;
                        if (ntt.Rule.Id == 43)
                        {
                            xWriter.WriteStartElement("typeDecl");
                            xWriter.WriteAttributeString("name", (string)CreateObjectFromNonterminal(ntt));
                            // Clears any names left over before the value list fills results
                            // again.
                            results.Clear();
                        }
                        else if (ntt.Rule.Id == 11 | ntt.Rule.Id == 12)
                        {
                            CreateObjectFromNonterminal(ntt);
                            // Entries are written in the order rules 11 and 12 appended them. Each
                            // is cast to String, so a non-string entry would throw.
                            for (int i = 0; i < results.Count; i++)
                            {
                                String s = (String)results[i];
                                // Drops the first and last characters of a quoted value, so
                                // "\"red\"" becomes red.
                                if (s.StartsWith("\""))
                                    s = s.Substring(1, s.Length - 2);
                                xWriter.WriteStartElement("typeVar");
                                xWriter.WriteString(s);
                                xWriter.WriteEndElement();
                            }
                        }
                        else if (ntt.Rule.Id == 44)
                        {
                            throw new CLab.Exceptions.TokenParserException("Type name is not allowed to be a quoted string (" + ntt.ToString() + ")");
                        }
                        else
                            throw new CLab.Exceptions.TokenParserException("Error parsing text to XML. Wrong type: " + tmp.GetType());
                    }
                }
					break;
                // Rules 6 and 7 add no XML of their own; the rule 8 reduction beneath them writes
                // the varDecl.
                case  6 :
                case 7:
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        CreateObjectFromNonterminal((NonterminalToken)tmp);
                    }
                }
					break;
                // Variable declaration. A rule 9 or 10 child opens varDecl with the type name. A
                // rule 11 child writes one varName, and a rule 12 child writes one varName per
                // collected name. Every terminal child closes the innermost open element.
                case  8 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                        // Each terminal closes one element, so this balances the varDecl only when
                        // exactly one terminal follows the type child.
                        xWriter.WriteEndElement();
                    }
                    else
                    {
                        NonterminalToken ntt = (NonterminalToken)tmp;
                        if (ntt.Rule.Id == 10 | ntt.Rule.Id == 9)
                        {
                            xWriter.WriteStartElement("varDecl");
                            xWriter.WriteAttributeString("varType", (string)CreateObjectFromNonterminal(ntt));
                        }
                        else if (ntt.Rule.Id == 11)
                        {
                            xWriter.WriteStartElement("varName");
                            // Rule 11 returns the name. It also appends that name to results,
                            // which is cleared below so the name is not written twice.
                            String s = (String)CreateObjectFromNonterminal(ntt);
                            if(s.Contains("\""))
                                throw new CLab.Exceptions.TokenParserException("Variable name is not allowed to be a quoted string (" + s + ")");
                            else
                                xWriter.WriteString(s);
                            xWriter.WriteEndElement();
                            results.Clear();
                        }
                        else if (ntt.Rule.Id == 12)
                        {
                            // Rule 12 only fills results; the names are written here, and any
                            // containing a quote are rejected.
                            CreateObjectFromNonterminal(ntt);
                            if (results.Count > 0)
                            {
                                foreach (String s in results)
                                {
                                    if (s.Contains("\""))
                                        throw new CLab.Exceptions.TokenParserException("Variable name is not allowed to be a quoted string (" + s + ")");
                                    else
                                    {
                                        xWriter.WriteStartElement("varName");
                                        xWriter.WriteString(s);
                                        xWriter.WriteEndElement();
                                    }
                                }
                            }
                            results.Clear();
                        }
                        else
                            throw new CLab.Exceptions.TokenParserException("Error parsing text to XML. Wrong type: " + ntt.Rule.Id);
                    }
                }
					break;
                // Built-in type branch. If the first child is a terminal the type name is the
                // literal "bool"; otherwise it is whatever the first child returns. Only the first
                // child is examined.
                case  9 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                        return "bool";
                    }
                    else
                        return CreateObjectFromNonterminal((NonterminalToken)tmp);

                }
					break;
                // Named variable type. Terminals are skipped, and the first nonterminal child
                // supplies the name unless it is rule 44, which is rejected.
                case  10 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        NonterminalToken ntt = (NonterminalToken)tmp;
                        if (ntt.Rule.Id == 44)
                            throw new CLab.Exceptions.TokenParserException("Variable type is not allowed to be a quoted string (" + ntt.ToString() + ")");
                        else
                            return CreateObjectFromNonterminal(ntt);
                    }

                }
					break;
                // Single-name rule. It appends the first nonterminal child's value to results and
                // returns that same value, so callers can use either the list or the return value.
                case  11 :
                foreach (Token tmp in token.Tokens)
                {
                    
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        results.Add(CreateObjectFromNonterminal((NonterminalToken)tmp));
                        return CreateObjectFromNonterminal((NonterminalToken)tmp);
                    }

                }
					break;
                // Name list. Rule 43 and 44 values are appended to results, and nested rule 11 or
                // 12 lists append their own names. Results therefore hold every name in
                // left-to-right order, and the caller reads them after this returns.
                case  12 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        NonterminalToken ntt = (NonterminalToken)tmp;
                        if (ntt.Rule.Id == 43 | ntt.Rule.Id == 44)
                        {
                            results.Add(CreateObjectFromNonterminal(ntt));
                        }
                        else if (ntt.Rule.Id == 11 | ntt.Rule.Id == 12)
                        {
                            CreateObjectFromNonterminal(ntt);
                        }
                        else 
                            throw new CLab.Exceptions.TokenParserException("Error parsing text to XML. Wrong type: " + tmp.GetType());
                    }

                }
					break;
                // Pass-through rule: children are evaluated for their writes only.
                case  13 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        CreateObjectFromNonterminal((NonterminalToken)tmp);
                    }
                }
					break;
                // Same pass-through walk as rule 13.
                case  14 :
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        CreateObjectFromNonterminal((NonterminalToken)tmp);
                    }
                }
					break;
                // Constraint rule. It opens ruleDecl, and any operand that returns a bare value
                // instead of writing itself is written here. A string becomes an id element and an
                // int becomes an integer element.
                case  15 :
                xWriter.WriteStartElement("ruleDecl");
                foreach (Token tmp in token.Tokens)
                {
                    if (tmp is TerminalToken)
                    {
                        CreateObjectFromTerminal((TerminalToken)tmp);
                    }
                    else
                    {
                        // A rule that is a bare name or number returns it rather than writing it.
                        Object o = CreateObjectFromNonterminal((NonterminalToken)tmp);
                        if (o is string)
                            xWriter.WriteElementString("id", ((string)o).Trim('"'));
                        else if (o != null)
                            xWriter.WriteElementString("integer", o.ToString());
                    }
                }
                xWriter.WriteEndElement();
					break;
                // Single-child rules: the first child's value is returned unchanged, so a bare
                // name or number climbs the tree until a writing handler emits it.
                case 17:
                case 19:
                case 22:
                case 27:
                case 29:
                case 32:
                case 36:
                case 39:
                case 40:
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            return CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            return CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                // Binary operator rules. The terminal is written as an operator element. The
                // nonterminal at index 0 goes into left and every later nonterminal into right. An
                // operand that returns a value is written inside as id or integer, and one that
                // writes itself returns null and nests its own elements. For x, "==", 3 the output
                // is left/id x, operator ==, right/integer 3.
                case 16:
                case 18:
                case 20:
                case 21:
                case 23:
                case 24:
                case 25:
                case 26:
                case 28:
                case 30:
                case 31:
                case 33:
                case 34:
                case 35:
                    // While held, nothing is written and null is returned. Rule 37 then takes its
                    // else branch and evaluates this node again with the flag cleared.
                    if (!holdForNegation)
                    {
                        for (int i = 0; i < token.Tokens.Length; i++)
                        {
                            Token tmp = token.Tokens[i];
                            if (tmp is TerminalToken)
                            {
                                xWriter.WriteStartElement("operator");
                                xWriter.WriteString((String)CreateObjectFromTerminal((TerminalToken)tmp));
                                xWriter.WriteEndElement();
                            }
                            else
                            {
                                String s = "";
                                // Position is judged by token index, not by operand count: only a
                                // nonterminal at index 0 becomes left.
                                if (i == 0)
                                    s = "left";
                                else
                                    s = "right";
                                xWriter.WriteStartElement(s);
                                Object o = CreateObjectFromNonterminal((NonterminalToken)tmp);
                                if (o is string)
                                {
                                    xWriter.WriteStartElement("id");
                                    String str = (String)o;
                                    // Removes surrounding quotes, so "\"on\"" is written as on.
                                    if (str.StartsWith("\""))
                                        str = str.Substring(1, str.Length - 2);
                                    xWriter.WriteString(str);
                                    xWriter.WriteEndElement();

                                }
                                else if (o != null)
                                {
                                    xWriter.WriteStartElement("integer");
                                    xWriter.WriteString(o.ToString());
                                    xWriter.WriteEndElement();
                                }
                                xWriter.WriteEndElement();
                            }
                        }
                    }
					break;
                case  37 :
                    // Under a minus the operand is only evaluated; the minus writes it again.
                    if (holdForNegation) break;
                    // Unary minus. The operand is first evaluated with writes held, to learn its
                    // kind: an int is written already negated, a string is wrapped in neg/id, and
                    // anything else is evaluated again inside a neg element.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            holdForNegation = true;
                            Object obj = CreateObjectFromNonterminal((NonterminalToken)tmp);
                            holdForNegation = false;
                            if (obj is Int32)
                            {
                                // The negation is folded into the literal, so operand 5 produces
                                // integer -5 with no neg element.
                                int num = (int)obj * -1;
                                xWriter.WriteStartElement("integer");
                                xWriter.WriteString(num.ToString());
                                xWriter.WriteEndElement();
                            }
                            else if (obj is string)
                            {
                                xWriter.WriteStartElement("neg");
                                xWriter.WriteStartElement("id");
                                xWriter.WriteString(obj.ToString());
                                xWriter.WriteEndElement();
                                xWriter.WriteEndElement();
                            }
                            else
                            {
                                xWriter.WriteStartElement("neg");
                                // Second evaluation of the same operand, now with the flag
                                // cleared, so its elements are written inside neg.
                                CreateObjectFromNonterminal((NonterminalToken)tmp);
                                xWriter.WriteEndElement();
                            }
                        }
                    }
					break;
                case  38 :
                    // Under a minus the operand is only evaluated; the minus writes it again.
                    if (holdForNegation) break;
                    // Logical not. It opens a not element and evaluates the operand. A returned
                    // string is wrapped in id, and an operand that writes itself nests inside not.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            xWriter.WriteStartElement("not");
                            Object obj = CreateObjectFromNonterminal((NonterminalToken)tmp);
                            if (obj is string)
                            {
                                xWriter.WriteStartElement("id");
                                xWriter.WriteString((String)obj);
                                xWriter.WriteEndElement();
                            }
                            xWriter.WriteEndElement();
                        }
                    }
					break;
                case  41 :
                    // Terminals around the operand are evaluated and ignored, and the first
                    // nonterminal's value is returned unchanged.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            return CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                case  42 :
                    // Same as rule 41: the first nonterminal child's value is returned and
                    // surrounding terminals are ignored.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            return CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                case  43 :
                    // Returns the first terminal's value (text, first character or int, per
                    // CreateObjectFromTerminal).
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            return CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                case  44 :
                    // Returns the first terminal's value. Rules 5, 10 and 12 treat rule 44 values
                    // as quoted strings.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            return CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                case  45 :
                    // Returns the value of the first child, whether terminal or nonterminal.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            return CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            return CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                case  46 :
                    // Negative number. The first nonterminal child that yields an int is returned
                    // negated, so 3 becomes -3. If none yields an int, the method returns null.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is NonterminalToken)
                        {
                            Object obj = CreateObjectFromNonterminal((NonterminalToken)tmp);
                            if (obj is Int32)
                            {
                                return (int)obj * -1;
                            }
                        }
                    }
					break;
                case  47 :
                    // Returns the value of the first child, whether terminal or nonterminal.
                    foreach (Token tmp in token.Tokens)
                    {
                        if (tmp is TerminalToken)
                        {
                            return CreateObjectFromTerminal((TerminalToken)tmp);
                        }
                        else
                        {
                            return CreateObjectFromNonterminal((NonterminalToken)tmp);
                        }
                    }
					break;
                    
                default:
			        throw new RuleException("Unknown rule");
            }

            // Reached by every case that breaks. Null tells callers such as rule 15, the binary
            // rules and rule 37 that the child wrote its own output, or had nothing to write.
            return null;
        }

        /// <summary>
        /// Builds a message from the offending token's text and location and throws it, aborting
        /// the parse from inside parser.Parse.
        /// </summary>
        private void TokenErrorEvent(LALRParser parser, TokenErrorEventArgs args)
        {
            string message = string.Format("There was a problem saving the file\n\nToken error caused by token: {0}\n\nPosition: {1}, Line: {2}, Column: {3}",
                                                args.Token.Text,
                                                args.Token.Location.Position,
                                                args.Token.Location.LineNr,
                                                args.Token.Location.ColumnNr);
            throw new CLab.Exceptions.TokenParserException(message);
        }

        private void ParseErrorEvent(LALRParser parser, ParseErrorEventArgs args)
        {
            // The expected-token list is rewritten so grammar symbol names appear as operator
            // spellings. These are plain substring replacements applied in this order.
            string s = args.ExpectedTokens.ToString();
            s = s.Replace("OR", "||");
            s = s.Replace("NE", "!=");
            s = s.Replace("LTE", "<=");
            s = s.Replace("IMPL", ">>");
            s = s.Replace("GTE", ">=");
            s = s.Replace("EQ", "==");
            s = s.Replace("AND", "&&");
            string message = string.Format("There was a problem saving the file\n\nParse error caused by token: {0}\n\nExpected: {1}\n\nPosition: {2}, Line: {3}, Column: {4}",
                                                args.UnexpectedToken.Text,
                                                s,
                                                args.UnexpectedToken.Location.Position,
                                                args.UnexpectedToken.Location.LineNr,
                                                args.UnexpectedToken.Location.ColumnNr);
            throw new CLab.Exceptions.TokenParserException(message);
        }
    }
}
