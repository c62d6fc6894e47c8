using System.Collections.Generic;
using System.Collections;
using CLab.CSP;
using CLab.Data;
using System;
using CLab.Exceptions;
using System.Globalization;

namespace CLab.BDD
{
    /// <summary>
    /// Assigns each declared variable a contiguous block of BDD variable indices sized by its type,
    /// and keeps case-insensitive name lookups for types and variables. The built-in bool type is
    /// always at index 0 of the type list.
    /// </summary>
    public class BDDLayout
    {
        //Total number of BDD variables in the encoding
        private int bddVarNum;

        //Maps the name of a variable or type to an index into it's respective list
        private Hashtable typeNameToIndex;

        //A list of types
        private List<BDDType> layoutTypes;

        //Maps the name of a variable or type to an index into it's respective list
        private Hashtable variableNameToIndex;

        //A list of variables
        private List<BDDVariable> layoutVariables;

        //Program representation of the source code, i.e. an object representation of a clab source code file
        private CP cp;

        /// <summary>
        /// Shared by both name maps and each enum's name map, so "Mode" and "mode" resolve to the
        /// same entry under the current culture's casing rules.
        /// </summary>
        private StringComparer stringComparer;

        /// <summary>
        /// generates the binary encodings for each Type and Variable in the given program
        /// </summary>
        /// <param name="cp">the program representation</param>
        public BDDLayout(CP cp)
        {
            //string comparer will ignore case
            stringComparer = System.StringComparer.Create(CultureInfo.CurrentCulture, true);

            this.cp = cp;
            this.typeNameToIndex = new Hashtable(stringComparer);
            this.variableNameToIndex = new Hashtable(stringComparer);
            this.layoutTypes = new List<BDDType>();
            this.layoutVariables = new List<BDDVariable>();

            // Must run before makeTypeObjects so a user type named "bool" (in any case) overwrites
            // the map entry rather than being overwritten, and so variables can reference bool
            // without a declaration.
            makeBoolType(); //make the bool type
            try
            {
                // Types must be built before variables, because makeVariableObjects looks each
                // variable's type up in typeNameToIndex.
                makeTypeObjects();
                makeVariableObjects();
            }
            catch (ClabInternalErrorException)
            {
                throw;
            }
        }

        public int BddVarNum
        {
            get { return bddVarNum; }
        }
        public Hashtable TypeNameToIndex
        {
            get { return typeNameToIndex; }
        }
        public List<BDDType> LayoutTypes
        {
            get { return layoutTypes; }
        }
        public Hashtable VariableNameToIndex
        {
            get { return variableNameToIndex; }
        }
        public List<BDDVariable> LayoutVariables
        {
            get { return layoutVariables; }
        }

        private void makeBoolType()
        {
            //bool type is always present in the layout
            layoutTypes.Add(new BDDTypeBool("bool", 2));
            // Stores the list position, not the object, so lookups index into layoutTypes; every
            // add to layoutTypes is followed by recording Count - 1 for this reason.
            typeNameToIndex["bool"] = (layoutTypes.Count - 1);
        }

        /// <summary>
        /// creates the BDD binary encoding for each TYPEDEF that exists in the program
        /// </summary>
        /// <exception Name="ClabInternalErrorException"></exception>
        private void makeTypeObjects()
        {
            for (int i = 0; i < cp.Types.Count; i++)
            {
                Data.Type type = cp.Types[i];

                if (type.GetType() == typeof(TypeEnum))
                {

                    // Per-enum lookup in both directions: position in indexToName is the value's
                    // domain int, nameToIndex gives it back from the name. Duplicate names keep
                    // the later index in nameToIndex but both entries in indexToName.
                    Hashtable nameToIndex = new Hashtable(stringComparer);
                    ArrayList indexToName = new ArrayList();
                    //enumerate the enum
                    TypeEnum enumerable = (TypeEnum)cp.Types[i];
                    foreach (string name in enumerable.EnumeratorsList)
                    {
                        indexToName.Add(name);         //index-to-name
                        nameToIndex[name] = indexToName.Count - 1;      //name-to-index
                    }
                    // An empty enumerator list gives zero possible values here.
                    int numPossibleValues = indexToName.Count;

                    layoutTypes.Add(new BDDTypeEnum(enumerable.TypeName, numPossibleValues, indexToName, nameToIndex));
                    //name to object
                    typeNameToIndex[enumerable.TypeName] = (layoutTypes.Count - 1);

                }
                else if (type.GetType() == typeof(TypeRange))
                {
                    TypeRange rangeType = (TypeRange)cp.Types[i];
                    // Inclusive range, e.g. [3 .. 7] gives 7 - 3 + 1 = 5 values. An end below the
                    // start gives zero or a negative count.
                    int numPossibleValues = rangeType.EndOfRange - rangeType.StartOfRange + 1;
                    layoutTypes.Add(new BDDTypeRange(rangeType.TypeName, rangeType.StartOfRange, numPossibleValues));
                    typeNameToIndex[rangeType.TypeName] = (layoutTypes.Count - 1);

                }
                else
                {
                    // Only the exact classes TypeEnum and TypeRange are accepted; the GetType
                    // comparisons above do not match subclasses.
                    throw new ClabInternalErrorException("Type '" + cp.Types[i].TypeName + "' is not a valid type. Valid types should consist of a type name, and either a range '[x1 .. xn]' or a value list '{v1, v2, v3}'");
                }
            }
        }

        private void makeVariableObjects()
        {
            // Running offset of the next free BDD variable; each variable's block starts where the
            // previous one ended, so declaration order fixes the bit positions.
            int totalBddVarsUsed = 0;
            for (int i = 0; i < cp.Variables.Count; i++)
            {
                Data.Variable vardecl = cp.Variables[i];
                int? typeObjectIndex;
                // bool is looked up explicitly by the lowercase key; with the case-insensitive map
                // both branches reach the same entry.
                if (string.Compare(vardecl.TypeName, "bool", true) == 0)
                    typeObjectIndex = (int?)typeNameToIndex["bool"];
                else
                    typeObjectIndex = (int?)typeNameToIndex[vardecl.TypeName];
                // Hashtable returns null for a missing key, which the int? cast preserves, so an
                // undeclared type name ends here.
                if (typeObjectIndex == null)
                    throw new ClabInternalErrorException("Type '" + vardecl.TypeName + "' used by variable '" + vardecl.VariableName + "' is not a valid variable type. Valid variable types should be defined in the element 'type'. In addition, ClabSharp has a built-in boolean type 'bool' which can be used.");

                BDDType type = layoutTypes[(int)typeObjectIndex];
                //create the variable record
                layoutVariables.Add(new BDDVariable(BooleanVector(totalBddVarsUsed, type.BDDvarNum), (int)typeObjectIndex));
                totalBddVarsUsed += type.BDDvarNum;
                Console.WriteLine(vardecl.VariableName);
                // A repeated variable name overwrites the earlier index, though both variables
                // stay in layoutVariables and both consume BDD variables.
                variableNameToIndex[vardecl.VariableName] = (layoutVariables.Count - 1);
            }
            // Total width of the encoding, equal to the sum of BDDvarNum over all variables.
            bddVarNum = totalBddVarsUsed;
        }
        //creates a list of ints representing a binary number stored in positive numbers (ie. index bits to start counting from)
        public List<int> BooleanVector(int nextBDDvar, int varNumber)
        {
            List<int> encoding = new List<int>();
            for (int i = varNumber - 1; i >= 0; i--)
            {
                encoding.Add(nextBDDvar + i); //counter for offseting the int encoding to the next available set of numbers
            }
            return encoding;
        }
        public override string ToString()
        {
            string str = "";
            str += "\n\n**** BINARY ENCODING OF TYPES ***** \n";
            for (int i = 0; i < layoutTypes.Count; i++)
            {
                str += layoutTypes[i] + "\n";
            }

            str += ("\n\n**** BINARY ENCODING OF VARIABLES *****\n");
            for (int i = 0; i < layoutVariables.Count; i++)
            {
                str += layoutVariables[i];
            }

            str += ("\n\ntypeNameToIndex \n");
            ICollection key = typeNameToIndex.Keys;
            IEnumerator keyIter = key.GetEnumerator();
            while (keyIter.MoveNext())
            {
                str += keyIter.Current + " = ";
                str += (typeNameToIndex[keyIter.Current] + ", ");
            }

            str += ("\n\nvarNameToIndex \n");
            key = variableNameToIndex.Keys;
            keyIter = key.GetEnumerator();
            while (keyIter.MoveNext())
            {
                str += keyIter.Current + " = ";
                str += (variableNameToIndex[keyIter.Current] + ", ");
            }
            str += "\n\nTotal number of BDD variables in encoding: " + bddVarNum + "\n";

            return str;
        }  
    }
}
