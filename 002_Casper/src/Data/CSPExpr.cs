/*
 * Defines a tree of constraint expressions: variable and constant leaves, and inner nodes for a
 * binary operator or a negation. Nothing is evaluated here. Each concrete node's
 * ConsistentCheckExpression passes itself to Consistent, and the compile-time type of `this` picks
 * the matching Consistent overload. Nodes only hold their operands or ids and print themselves.
 * Variable leaves keep a writable VarID, so the same tree can be pointed at other variables.
 */
using Casper.Data;
using Casper.Algorithm;

namespace Casper.Data
{
    /// <summary>
    /// base constraint expression class
    /// </summary>
    public abstract class CSPExpr
    {
        /// <summary>
        /// Evaluates the node to an int; comparisons and logic give 0 or 1, and 0 means the rule
        /// fails.
        /// </summary>
        internal abstract int ConsistentCheckExpression(Consistent consistentImpl);
    }


    /// <summary>
    /// contains a variable reffence so can be substituted
    /// </summary>
    public abstract class CSPExprVar : CSPExpr
    {
        private int varID;

        public CSPExprVar(int varID)
        {
            this.varID = varID;
        }

        /// <summary>
        /// This property is writable, so a node can be retargeted after construction. ToString
        /// always prints the current id.
        /// </summary>
        public int VarID
        {
            get { return varID; }
            set { varID = value; }
        }

        public override string ToString()
        {
            return "VarID: " + this.varID;
        }

    }

    public class CSPExprVarEnum : CSPExprVar
    {
        public CSPExprVarEnum(int varID)
            : base(varID)
        { }

        /// <summary>
        /// Dispatches to the overload for this node type.
        /// </summary>
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            // The call passes `this` typed as CSPExprVarEnum, so Consistent's enumeration-variable
            // overload is the one chosen.
            return consistentImpl.ConsistentCheckExpression(this);
        }

        public override string ToString()
        {
            return "ExprVarEnum " + base.ToString();
        }

    }


    public abstract class CSPExprValue : CSPExpr
    {
        private int value;

        public CSPExprValue(int value)
        {
            this.value = value;
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Constants evaluate to their stored int.
        /// </summary>
        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            // Here `this` is typed CSPExprValue. CSPExprValueInt and CSPExprValueConst do not
            // override this, so both reach this single Consistent overload.
            return consistentImpl.ConsistentCheckExpression(this);
        }

        public override string ToString()
        {
            // Concatenating with "" converts the int to its decimal text; for example, 7 becomes
            // "7".
            return "" + value;
        }
    }

    public class CSPExprValueConst : CSPExprValue
    {
        /// <summary>
        /// The constant id is stored as the value and used directly in arithmetic.
        /// </summary>
        public CSPExprValueConst(int constantID)
            : base(constantID)
        { }


        public override string ToString()
        {
            return "ExprValueConst - Constant ID: " + base.ToString();
        }
    }

    public class CSPExprBin : CSPExpr
    {
        private CSPExpr left;
        private CSPExpr right;
        /// <summary>
        /// This class only stores the operator and prints it by its enum name. Applying it is left
        /// to Consistent.
        /// </summary>
        private StaticData.Operators oper;

        public CSPExprBin(CSPExpr left,
            CSPExpr right,
            StaticData.Operators oper)
        {
            this.left = left;
            this.right = right;
            // Neither operand is checked for null. A null operand only fails later, when the node
            // is evaluated through Consistent.
            this.oper = oper;
        }

        public CSPExpr Right
        {
            get { return right; }
        }

        public CSPExpr Left
        {
            get { return left; }
        }

        public StaticData.Operators Oper
        {
            get { return oper; }
        }

        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            return consistentImpl.ConsistentCheckExpression(this);
        }

        public override string ToString()
        {
            // Each operand prints through its own ToString, so nested nodes expand recursively
            // without parentheses. For example, enumeration variable 2 against integer 3 prints
            // "ExprVarEnum VarID: 2 <oper> ExprValueInt - Integer Value: 3".
            return "" + left + " " + oper + " " + right;
        }
    }


    public partial class CSPExprVarInt
    {
        public override string ToString()
        {
            // Prefixes the base text so integer variables can be told apart in output.
            return "ExprVarInt - Identifier: " + base.ToString();
        }
    }

    public class CSPExprVarBool : CSPExprVar
    {
        public CSPExprVarBool(int varID)
            : base(varID)
        { }

        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            // The call passes `this` typed as CSPExprVarBool, so bool variables get their own
            // Consistent overload, separate from enumeration variables.
            return consistentImpl.ConsistentCheckExpression(this);
        }

        public override string ToString()
        {
            return "ExprVarBool: " + base.ToString();
        }
    }

    public class CSPExprValueInt : CSPExprValue
    {
        public CSPExprValueInt(int value)
            : base(value)
        { }

        public override string ToString()
        {
            return "ExprValueInt - Integer Value: " + base.ToString();
        }
    }

    public class CSPExprNot : CSPExpr
    {
        private CSPExpr left;

        public CSPExprNot(CSPExpr left)
        {
            this.left = left;
        }

        public CSPExpr Left
        {
            get { return left; }
        }

        internal override int ConsistentCheckExpression(Consistent consistentImpl)
        {
            // The child is not evaluated here. Consistent's CSPExprNot overload receives the whole
            // node and reads Left itself.
            return consistentImpl.ConsistentCheckExpression(this);
        }

        /// <summary>
        /// The printed text leaves out the negation.
        /// </summary>
        public override string ToString()
        {
            return "" + left;
        }
    }
}
