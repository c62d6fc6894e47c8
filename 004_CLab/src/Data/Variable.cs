using System;

namespace CLab.Data
{

	///<summary>
	///Representing a Celcius Lab global variable.
	///<param name="typeName">The name of the type of the variable.</param>
	///<param name="variableName">The name of variable.</param></summary>
	public class Variable
	{
		#region Fields
        /// <summary>
        /// The type is held by name only, as read from the varDecl attribute.
        /// </summary>
        private string typeName;
        private string variableName;
		#endregion Fields

		#region c'tor
        public Variable(string typeName, string variableName)
		{
            this.typeName = typeName;
            this.variableName = variableName;
        }
		#endregion c'tor

		#region Properties
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public string VariableName
        {
            get { return variableName; }
            set { variableName = value; }
        }
		#endregion Properties

        #region Other public methods
        /// <summary>
        /// Prints in declaration form, e.g. "color c;" for type color and variable c.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {1};", typeName, variableName);
        }
        #endregion
    }
}
