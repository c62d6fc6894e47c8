/*
 * Decides whether the values currently selected for the look-ahead variables satisfy the stored
 * rules. IsConsistent saves the table of assigned variables, then walks the rule list in order and
 * evaluates each rule whose variables are all assigned and which involves the variable being
 * tested. Each ConsistentCheckExpression overload evaluates one kind of expression node, reads
 * variable values from the saved table and combines child results with the small integer helpers.
 * A result of 0 means false and any other value means true. Variable nodes can be evaluated only
 * after IsConsistent has saved the table.
 */
using System;
using System.Collections.Generic;
using Casper.Data;
using Casper.Exceptions;
using System.Collections;
using Iesi.Collections;

namespace Casper.Algorithm
{
    /// <summary>
    /// If the rule's variables are all assigned values, check rules begin.
    /// The tree is traversed and consistency checked bottom up. Once the parent is
    /// consistent the next rule is retrieved and checked until no more rules exist.
    /// </summary>
    public class Consistent
    {
        /// <summary>
        /// Holds the same list object as the CSPExpressions given to the constructor, not a copy.
        /// </summary>
        private List<CSPExprWrapper> rules;
        private LookAheadVarDom currAss;
        private LookAheadVarDom nextAss;
        /// <summary>
        /// Maps variable id to LookAheadVarDom; it is replaced on every IsConsistent call and read
        /// by the variable-node overloads.
        /// </summary>
        private Hashtable assignedVars;

        public Consistent(CSPExpressions expressions)
        {
            rules = expressions.WrappedExprList;
        }

        /// <summary>
        /// Returns true if ALL variables in the given set are present in 
        /// the list of assigned variables.
        /// </summary>
        /// <param name="vars"></param>
        /// <returns></returns>
        public bool AssignedVarsContainsAll(Set vars)
        {
            // Each element is unboxed to int, so the set must hold variable ids as ints; an empty
            // set yields true.
            foreach (int v in vars)
            {
                if (!assignedVars.Contains(v))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Iterate through all the rules to determine if the most recently assigned
        /// value still satisfies all of the rules
        /// </summary>
        /// <returns></returns>
        public bool IsConsistent(Hashtable allAssignedVars,
            LookAheadVarDom currAss,
            LookAheadVarDom nextAss)
        {
            this.currAss = currAss;
            this.nextAss = nextAss;

            // Saved before any rule is evaluated because the variable-node overloads read values
            // from this field, not from a parameter.
            this.assignedVars = allAssignedVars;

            // go through all the list of rules
            for (int i = 0; i < rules.Count; i++)
            {
                // no point sending rules which details vars which haven't been assigned
                // make sure that at least ONE of the rules mentions the variable
                // which has just been selected.
                if (AssignedVarsContainsAll(rules[i].VariablesInExpr) &&
                    (rules[i].VariablesInExpr.Contains(nextAss.VarID) ||
                    (rules[i].VariablesInExpr.Count == 1 && 
                    rules[i].VariablesInExpr.Contains(currAss.VarID))))
                {
                    // A rule gets here when all its variables are assigned and it mentions
                    // nextAss, or when it is a one-variable rule on currAss. Example: with x and y
                    // assigned and nextAss being y, the rule x < y is checked, but x > 0 is
                    // checked only when currAss or nextAss is x.
                    try
                    {
                        // the bottom-top traversal of the tree
                        if (rules[i].RuleExpression.ConsistentCheckExpression(this)
                            == 0)
                        {
                            // The first rule that evaluates to 0 ends the loop; rules after it are
                            // not evaluated.
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Every failure during evaluation is rewrapped here, including a
                        // CasperException from an unassigned variable or a DivideByZeroException
                        // from Div or Mod. The new exception's Message appends the inner message.
                        throw new CasperException(
                            "Unknown exception while running consistency check", e);
                    }

                }
            }

            // Also reached when no rule qualifies, including when the rule list is empty.
            return true;
        }

        /// <summary>
        /// Returns the value currently selected for the node's variable. A variable missing from
        /// the saved table throws, and an entry with no selected value fails the int cast.
        /// </summary>
        public int ConsistentCheckExpression(CSPExprVarInt rule)
        {
            LookAheadVarDom varDom = (LookAheadVarDom)assignedVars[rule.VarID];

            if (varDom == null)
                throw new CasperException("Encountered an unassigned variable during consistency check");

            return (int)varDom.SelectedValue;
        }

        /// <summary>
        /// Same lookup as for integer variables; the selected value is returned unchanged, with no
        /// conversion to 0 or 1.
        /// </summary>
        public int ConsistentCheckExpression(CSPExprVarBool rule)
        {
            LookAheadVarDom varDom = (LookAheadVarDom)assignedVars[rule.VarID];

            if (varDom == null)
                throw new CasperException("Encountered an unassigned variable during consistency check");

            return (int)varDom.SelectedValue;
        }

        /// <summary>
        /// Same lookup again; the raw selected integer is returned, so comparisons work on these
        /// integers.
        /// </summary>
        public int ConsistentCheckExpression(CSPExprVarEnum rule)
        {
            LookAheadVarDom varDom = (LookAheadVarDom)assignedVars[rule.VarID];

            if (varDom == null)
                throw new CasperException("Encountered an unassigned variable during consistency check");

            return (int)varDom.SelectedValue;
        }

        public int ConsistentCheckExpression(CSPExprValue rule)
        {
            return rule.Value;
        }

        public int ConsistentCheckExpression(CSPExprNeg rule)
        {
            // Arithmetic negation: Neg multiplies by -1, so 4 becomes -4.
            return Neg(rule.Left.ConsistentCheckExpression(this));
        }

        public int ConsistentCheckExpression(CSPExprNot rule)
        {
            // Logical not: 0 becomes 1 and any nonzero value becomes 0, so Not(5) = 0.
            return Not(rule.Left.ConsistentCheckExpression(this));
        }

        public int ConsistentCheckExpression(CSPExprBin rule)
        {
            // Both operands are evaluated before the helper runs, so and/or do not short-circuit:
            // with a left value of 0 the right subtree is still evaluated and can still throw.
            switch (rule.Oper)
            {
                case StaticData.Operators.and:
                    return And(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.div:
                    return Div(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.eq:
                    return Equal(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.gt:
                    return GreaterThan(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.gte:
                    return GreaterThanEqual(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.impl:
                    return Impl(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.lt:
                    return LessThan(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.lte:
                    return LessThanEqual(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.minus:
                    return Minus(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.mod:
                    return Mod(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.ne:
                    return NotEqual(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.or:
                    return Or(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.plus:
                    return Add(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                case StaticData.Operators.times:
                    return Times(
                        rule.Left.ConsistentCheckExpression(this),
                        rule.Right.ConsistentCheckExpression(this));

                default:
                    // An operator with no case here ends the check with an exception, which
                    // IsConsistent rewraps.
                    throw new CasperException(
                        "Encountered an unhandled operator type during consistency check: " + rule.Oper);
            }
        }

        /// <summary>
        /// Implication is false only when in1 is nonzero and in2 is 0: Impl(3, 0) = 0, Impl(0, 0) =
        /// 1, Impl(3, 7) = 1.
        /// </summary>
        private int Impl(int in1, int in2)
        {
            if (in1 == 0 || in2 != 0)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Comparisons return 1 or 0 so their results can feed And, Or, Not or arithmetic.
        /// </summary>
        private int GreaterThan(int in1, int in2)
        {
            if (in1 > in2)
                return 1;
            else
                return 0;
        }

        private int GreaterThanEqual(int in1, int in2)
        {
            if (in1 >= in2)
                return 1;
            else
                return 0;
        }

        private int LessThan(int in1, int in2)
        {
            if (in1 < in2)
                return 1;
            else
                return 0;
        }

        private int LessThanEqual(int in1, int in2)
        {
            if (in1 <= in2)
                return 1;
            else
                return 0;
        }

        private int Equal(int in1, int in2)
        {
            if (in1 == in2)
                return 1;
            else
                return 0;
        }

        private int NotEqual(int in1, int in2)
        {
            if (in1 != in2)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Arithmetic helpers return raw integers; used as a whole rule, any nonzero result counts
        /// as satisfied.
        /// </summary>
        private int Add(int in1, int in2)
        {
            return in1 + in2;
        }

        private int Minus(int in1, int in2)
        {
            return in1 - in2;
        }

        private int Times(int in1, int in2)
        {
            return in1 * in2;
        }

        private int Neg(int in1)
        {
            return in1 * -1;
        }

        private int Not(int in1)
        {
            if (in1 == 0)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Integer division truncates toward zero, so Div(-7, 2) = -3; a zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        private int Div(int in1, int in2)
        {
            return in1 / in2;
        }

        /// <summary>
        /// The remainder takes the sign of the dividend: Mod(-7, 2) = -1.
        /// </summary>
        private int Mod(int in1, int in2)
        {
            return in1 % in2;
        }

        /// <summary>
        /// Only two zeros give 0, so Or(0, 4) = 1.
        /// </summary>
        private int Or(int in1, int in2)
        {
            if (in1 == 0 & in2 == 0)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Any two nonzero inputs give 1, so And(2, -3) = 1.
        /// </summary>
        private int And(int in1, int in2)
        {
            if (in1 != 0 & in2 != 0)
                return 1;
            else
                return 0;
        }

        private int Int2Bool(int i)
        {
            if (i == 0)
                return 0;
            else
                return 1;
        }

    }
}
