/*
 * Holds a parsed configuration problem: description, author and date strings plus lists of types,
 * variables and rule expressions. Both CP constructors create a ClabXmlParser bound to this object
 * and run it at once, so the lists are filled through AddType, AddVariable and AddRule before
 * construction finishes. Only ClabXMLParserException is rewrapped as ClabException, and other
 * exceptions pass through unchanged. TypeRange is the integer-interval type, stored as a start and
 * end bound pair.
 */
using System;
using System.Collections.Generic;
using System.IO;

using CLab.Parsers;
using CLab.Exceptions;

namespace CLab.Data
{
	public class TypeRange : Type
	{
		#region Fields
		private int startOfRange;
		private int endOfRange;
		#endregion Fields

		#region c'tor
		public TypeRange(string typeName, int startOfRange, int endOfRange)
            : base(typeName)
        {
			this.startOfRange = startOfRange;
			this.endOfRange = endOfRange;
		}
		#endregion c'tor

		#region Properties
		public int StartOfRange
		{
            get { return startOfRange; }
            set { startOfRange = value; }
		}

		public int EndOfRange
		{
            get { return endOfRange; }
            set { endOfRange = value; }
		}
		#endregion Properties

        #region Other public methods
        public override string ToString()
        {
            // For name "size" with bounds 1 and 10, this gives "size [1 .. 10];".
            String range = "[" + startOfRange + " .. " + endOfRange + "]";
            return String.Format("{0} {1};", TypeName, range);
        }
        #endregion
	}

	public class CP
	{
		#region Fields
		private ClabXmlParser parser;
		private List<Type> types = new List<Type>();
		private List<Variable> variables = new List<Variable>();
		private List<Expression> rules = new List<Expression>();
		private string description = "";
		private string author = "";
		private string date = "";
		#endregion Fields

		#region c'tor
		/// <summary>
		/// Parses the file or URL named by xmlFilename; the parser fills this object while the
		/// constructor runs.
		/// </summary>
		public CP(string xmlFilename)
		{
			parser = new ClabXmlParser(this);
			try
			{
				parser.Parse(xmlFilename);
			}
			catch (ClabXMLParserException ex)
			{
				throw new ClabException(ex.Message, ex);
			}
		}

		/// <summary>
		/// The stream is handed to ClabXmlParser.Parse, which closes it in a finally block whether
		/// parsing succeeds or not.
		/// </summary>
		public CP(Stream stream)
		{
			parser = new ClabXmlParser(this);
			try
			{
				parser.Parse(stream);
			}
			catch (ClabXMLParserException ex)
			{
				throw new ClabException(ex.Message, ex);
			}
		}
		#endregion c'tor

		#region Properties
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string Author
		{
			get { return author; }
			set { author = value; }
		}

		public string Date
		{
			get { return date; }
			set { date = value; }
		}

		/// <summary>
		/// These lists are returned directly, so callers can change them. The Add methods append
		/// entries in the order the parser reaches them.
		/// </summary>
		public List<Type> Types
		{
			get { return types; }
		}

		public List<Variable> Variables
		{
			get { return variables; }
		}

		public List<Expression> Rules
		{
			get { return rules; }
		}
		#endregion Properties

		#region Public methods
		public void AddType(Type newType)
		{
			types.Add(newType);
		}

		public void AddVariable(Variable newVariable)
		{
			variables.Add(newVariable);
		}

		public void AddRule(Expression newRule)
		{
			rules.Add(newRule);
		}
		#endregion Public methods
	}
}
