using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections; // for class Stack

using CLab.Data;
using CLab.Exceptions;

namespace CLab.Parsers
{ 
    /// <summary>
    /// Single-pass, schema-validated reader that fills a CP with types, variables and rules.
    /// Expressions are assembled from stacks as end tags arrive, so the nesting of left, operator
    /// and right elements decides the tree.
    /// </summary>
    public class ClabXmlParser
    {
        #region Fields
        private CP cpObject;
        private XmlReader schemaReader;
        private XmlReader reader;
        private XmlReaderSettings settings;
        #endregion Fields
        #region c'tor

        public ClabXmlParser(CP cpObject)
        {
            this.cpObject = cpObject;
        }
        #endregion c'tor
        #region Public methods

        /// <summary>
        /// Initializes the XmlReader that is used for parsing.
        /// </summary>
        public void InitializeParser()
        {
            // The schema is an embedded resource under this exact name. If it is missing, the
            // stream is null and XmlReader.Create throws ArgumentNullException.
            Assembly assem = Assembly.GetExecutingAssembly();
			Stream s = assem.GetManifestResourceStream("CLab.Auxiliary.clabschema.xsd");
            schemaReader = XmlReader.Create(s);
            XmlSchema schema = XmlSchema.Read(schemaReader, null);
            schemaReader.Close();
            s.Close();

            // only need to initialize settings once.
            settings = new XmlReaderSettings();
            settings.Schemas.Add(schema);
            // With no ValidationEventHandler set, a schema violation is thrown from Read as
            // XmlSchemaValidationException, which RunParse rewraps.
            settings.ValidationType = ValidationType.Schema;
		}

        /// <summary>
        /// Parses an xml file at the given stream.
        /// </summary>
        /// <param name="stream">a stream of some variety</param>
        public void Parse(Stream stream)
        {
            // Runs outside the try, so failures loading the schema are not rewrapped.
            InitializeParser();
            try
            {
                reader = XmlReader.Create(stream, settings);
                RunParse();
            }
            catch (ArgumentNullException ae)
            {
                throw new ClabXMLParserException(String.Format("Argument null {0}", ae.ParamName), ae);
            }
            finally
            {
                // The stream is closed even on failure; callers cannot reuse it.
                if (stream != null)
                    stream.Close();
            }
       }

        /// <summary>
        /// Parses an xml file at the given url.
        /// </summary>
        /// <param name="xmlUrl">a url toan xml file</param>
        public void Parse(string xmlUrl)
        {
            // initialize schema validation reader and reader settings
            InitializeParser();
            // load xml file and parse
            try
            {
                // A missing file surfaces as FileNotFoundException, rewrapped with the file name.
                reader = XmlReader.Create(xmlUrl, settings);
                RunParse();
            }
            catch (FileNotFoundException fnfe)
            {
                throw new ClabXMLParserException(String.Format("Could not load {0}", fnfe.FileName), fnfe);
            }
            catch (ClabXMLParserException cxe)
            {
                // make sure reader is closed before returning the reasons why parsing failed.
                throw cxe;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }


        private void RunParse()
        {
            // Names of open elements. Each end tag pops the name pushed by its start tag, so end
            // tags are matched by position. An empty element has no end tag and is not pushed.
            Stack xmltags = new Stack();  // stack for holding _all the encountered tags in the xml file_

            // stacks for holding bits and pieces until all are parsed and can be combined to new clab-objects
            Stack typeNamesStack = new Stack();
            // Type names from varDecl attributes, popped when the varDecl ends.
            Stack varDeclsStack = new Stack();
            // Completed expressions for a left side, or for a whole rule that has no right side.
            Stack exprStack = new Stack();
            Stack operationsStack = new Stack();

            // One entry per open left or right. A right start replaces the entry of its left, so
            // the height of this stack equals the expression nesting.
            Stack decisionSideStack = new Stack();
            // Completed expressions for a right side.
            Stack rightExprStack = new Stack();

            // -1 outside any expression. Each left raises it and each right end lowers it, so a
            // balanced rule ends back at -1.
            int indentDepth = -1;           // keep track of the depth in the parse tree

            List<string> nameList = new List<string>();
            List<string> variableNames = new List<string>();

            // Never reset, so an element without text of its own sees the text read last.
            string xmlText = "";  // store xml text

            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            string xmlTag = reader.Name;
                            if (!reader.IsEmptyElement)
                                xmltags.Push(xmlTag);
                            // Left and right are recognised only on elements without attributes;
                            // any attribute on them makes this branch win instead.
                            if (reader.HasAttributes)
                            {
                                // Decisions are done in the attributes of the tag
                                for (int i = 0; i < reader.AttributeCount; i++)
                                {
                                    reader.MoveToAttribute(i);
                                    if (xmlTag.Equals("typeDecl"))
                                        typeNamesStack.Push(reader.Value);
                                    else if (xmlTag.Equals("varDecl"))
                                        varDeclsStack.Push(reader.Value);
                                }
                                if (xmlTag.Equals("range"))
                                {
                                    // Bounds are read by name, so either attribute order works.
                                    // The type name comes off typeNamesStack here, which leaves
                                    // nameList empty when the enclosing typeDecl ends. Non-numeric
                                    // bounds throw from Convert.ToInt32.
                                    int max = Convert.ToInt32(reader.GetAttribute("end"));
                                    int min = Convert.ToInt32(reader.GetAttribute("start"));
                                    cpObject.AddType(new TypeRange((string)typeNamesStack.Pop(), min, max));
                                }
                            }
                            else if (xmlTag.Equals("left"))
                            {
                                // xmlTag is left, hence idToExpress will result in left subExpr and increment indentDepth
                                indentDepth++;
                                decisionSideStack.Push("left"); // used when right tags are encountered to choose which
                            }                                   //  id, intvalue or subExpression to parse.
                            else if (xmlTag.Equals("right"))
                            {
                                // xmlTag is right, so parse right side of expression
                                decisionSideStack.Pop();
                                // A right replaces the entry of its matching left, so one slot
                                // covers the whole left-operator-right group.
                                decisionSideStack.Push("right");
                            }
                            break;
                        case XmlNodeType.EndElement:
                            string endTag = (String)xmltags.Pop();  // pop last read element from stack of xml encountered tags
                            switch (endTag)
                            {
                                #region TypeExpressions

                                #region About
                                case "description":
                                    cpObject.Description = xmlText;
                                    break;
                                case "author":
                                    cpObject.Author = xmlText;
                                    break;
                                case "date":
                                    cpObject.Date = xmlText;
                                    break;
                                #endregion
                                // Range types were already added and their name popped, so only
                                // enumerations reach the add here.
                                case "typeDecl"://type decleration
                                    // if not enum the enumeartion stack will be empty, eg . so don't want it
                                    if (nameList.Count > 0)
                                        cpObject.AddType(new TypeEnum((string)typeNamesStack.Pop(), nameList));
                                    // A new list rather than Clear, because the TypeEnum just
                                    // built keeps this list by reference.
                                    nameList = new List<string>();
                                    break;
                                case "typeVar":
                                    // Values containing spaces are stored wrapped in double
                                    // quotes. Ids get the same treatment, so references match the
                                    // declared values.
                                    if (xmlText.Contains(" "))
                                        xmlText = "\"" + xmlText + "\"";
                                    nameList.Add(xmlText);
                                    break;
                                #endregion
                                #region Variables
                                case "varDecl":
                                    string varTypeName = (String)varDeclsStack.Pop();
                                    // Every varName collected since the last varDecl gets this
                                    // type. Clear is fine here because Variable keeps only
                                    // strings.
                                    foreach (string variableName in variableNames)
                                    {
                                        cpObject.AddVariable(new Variable(varTypeName, variableName));
                                    }
                                    variableNames.Clear();
                                    nameList = new List<string>();
                                    break;
                                case "varName":
                                    variableNames.Add(xmlText);
                                    break;
                                #endregion
                                #region Expression
                                case "integer":
                                case "id":
                                    Expression expr;
                                    if (endTag.Equals("id"))
                                    {
                                        if (xmlText.Contains(" "))
                                            xmlText = "\"" + xmlText + "\"";
                                        expr = new ExpressionId(xmlText);
                                    }
                                    else
                                        expr = new ExpressionInt(Convert.ToInt32(xmlText));

                                    // Inside a left, or outside any side, the value goes to
                                    // exprStack; inside a right it goes to the right-side stack.
                                    if (decisionSideStack.Count > 0)
                                    {
                                        // decisionSideStack will contain right or left decision
                                        if (((string)decisionSideStack.Peek()).Equals("left"))
                                            exprStack.Push(expr);  // next xml tag was left, so it must be the whole expression.
                                        else if (((string)decisionSideStack.Peek()).Equals("right"))
                                            rightExprStack.Push(expr); // idExpr is the right side of the expression.    
                                        else
                                            throw new ClabInvalidExpressionException(1, xmlText);
                                        #region comment about stuff
                                        // not left and not right, ANUFAAIIIIIK !.  Should never happen, but just to 
                                        // make sure everything stops if it does.
                                        #endregion
                                    }
                                    else
                                    {
                                        // decisionSideStack is empty, so it must be the whole expression
                                        exprStack.Push(expr);
                                    }
                                    break;
                                case "operator":
                                    // Operators wait on their own stack until a right end or the
                                    // rule end combines them. Inner operators are pushed after
                                    // outer ones and consumed first.
                                    operationsStack.Push(Oper2type(xmlText));
                                    break;
                                // For a rule whose left holds id x, operator ==, and right holds
                                // id y: x goes to exprStack, == to operationsStack, y to the
                                // right-side stack. This right end finds no enclosing side and
                                // leaves them, and ruleDecl builds (x == y). When a side does
                                // enclose the group, the pieces are combined now and pushed to
                                // that side's stack. Depth must then be above 0, otherwise code 3.
                                case "right":
                                    // expression is complete, decrement depth-variable
                                    decisionSideStack.Pop();
                                    // compose decision & variable stack to a legal expression.

                                    if (decisionSideStack.Count > 0)
                                    {
                                        // this call completes a sub-expression on the left or right side.
                                        if (((String)decisionSideStack.Peek()).Equals("left") & indentDepth > 0)
                                            exprStack.Push(new ExpressionBinary((Expression)exprStack.Pop(), (Common.ExprType)operationsStack.Pop(), (Expression)rightExprStack.Pop()));
                                        else if (((String)decisionSideStack.Peek()).Equals("right") & indentDepth > 0)
                                            rightExprStack.Push(new ExpressionBinary((Expression)exprStack.Pop(), (Common.ExprType)operationsStack.Pop(), (Expression)rightExprStack.Pop()));
                                        else
                                            throw new ClabInvalidExpressionException(3, "");
                                    }
                                    indentDepth--;
                                    break;

                                case "neg":
                                case "not":
                                    Common.ExprType notNegType = Common.ExprType.et_neg;
                                    if (!endTag.Equals("neg"))
                                        notNegType = Common.ExprType.et_not;
                                    // Inside a side, the operator wraps the top of that side's
                                    // stack. Outside any side, a pending right side means the
                                    // top-level binary is built first and then wrapped, so a not
                                    // around a whole comparison negates all of it.
                                    if (decisionSideStack.Count > 0)
                                    {
                                        // This must be the right or left side-expr of a sub-tree/expression.
                                        if (((String)decisionSideStack.Peek()).Equals("left"))
                                            exprStack.Push(new ExpressionNotNeg(notNegType, (Expression)exprStack.Pop()));
                                        else if (((String)decisionSideStack.Peek()).Equals("right"))
                                            rightExprStack.Push(new ExpressionNotNeg(notNegType, (Expression)rightExprStack.Pop()));
                                    }
                                    else
                                    {
                                        if (rightExprStack.Count > 0)
                                            exprStack.Push(new ExpressionNotNeg(notNegType, new ExpressionBinary((Expression)exprStack.Pop(), (Common.ExprType)operationsStack.Pop(), (Expression)rightExprStack.Pop())));
                                        else
                                            exprStack.Push(new ExpressionNotNeg(notNegType, (Expression)exprStack.Pop()));
                                    }
                                    break;
                                #endregion Expression


                                #region RuleDecl
                                case "ruleDecl":
                                    // Any left not closed by a right leaves depth above -1 and is
                                    // reported as code 4.
                                    if (indentDepth != -1)
                                        throw new ClabInvalidExpressionException(4, indentDepth);
                                    // A pending right side means the rule is a top-level binary;
                                    // otherwise the rule is the single expression on exprStack.
                                    if (rightExprStack.Count > 0)
                                        cpObject.AddRule(new ExpressionBinary((Expression)exprStack.Pop(), (Common.ExprType)operationsStack.Pop(), (Expression)rightExprStack.Pop()));
                                    else
                                        cpObject.AddRule((Expression)exprStack.Pop());
                                    break;
                                #endregion RuleDecl
                                default:
                                    // noop
                                    break;
                            }
                            break;
                        case XmlNodeType.Text:
                            xmlText = reader.Value;
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }

                }
            }
            catch (XmlException xmle)
            {
                throw new ClabXMLParserException(String.Format("Failed reading XML file. {0}", xmle.Message), xmle);
            }
            catch (XmlSchemaValidationException xmlsvalide)
            {
                // XmlSchemaValidationException does not derive from XmlException, so it needs its
                // own catch.
                throw new ClabXMLParserException(String.Format("XML file failed validation. {0}", xmlsvalide.Message), xmlsvalide);
            }
            catch (InvalidOperationException ioe)
            {
                // Stack.Pop or Peek on an empty stack throws InvalidOperationException, for
                // example when a right has no preceding left.
                throw new ClabXMLParserException(String.Format("Something bad happened during parsing of rules from the XML file.\n{0}", ioe.ToString()), ioe);
            }
            catch (ClabInvalidExpressionException cie)
            {
                throw new ClabXMLParserException(cie.Message, cie);
            }
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Inverse of Expression.Type2oper; keep both in step. An unknown symbol throws
        /// ClabXMLParserException, which leaves RunParse unchanged because no handler there catches
        /// it.
        /// </summary>
        private Common.ExprType Oper2type(string oper)
        {
            Common.ExprType type;
            switch (oper)
            {
                case ">>":
                    type = Common.ExprType.et_impl;
                    break;
                case "|":
                    type = Common.ExprType.et_or;
                    break;
                case "&":
                    type = Common.ExprType.et_and;
                    break;
                case "<=":
                    type = Common.ExprType.et_lte;
                    break;
                case ">=":
                    type = Common.ExprType.et_gte;
                    break;
                case "<":
                    type = Common.ExprType.et_lt;
                    break;
                case ">":
                    type = Common.ExprType.et_gt;
                    break;
                case "!=":
                    type = Common.ExprType.et_ne;
                    break;
                case "==":
                    type = Common.ExprType.et_eq;
                    break;
                case "-":
                    type = Common.ExprType.et_minus;
                    break;
                case "+":
                    type = Common.ExprType.et_plus;
                    break;
                case "%":
                    type = Common.ExprType.et_mod;
                    break;
                case "/":
                    type = Common.ExprType.et_div;
                    break;
                case "*":
                    type = Common.ExprType.et_times;
                    break;
                default:
                    throw new ClabXMLParserException("Invalid Expression type");
            }

            return type;
        }
        #endregion Private methods
    }
}
