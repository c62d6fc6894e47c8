using System;
using System.Collections.Generic;

using buddy_sharp;

using CLab.Common;
using CLab.Data;
using CLab.Exceptions;

namespace CLab.BDD
{
    /// <summary>
    /// Compiles rules to BDDs over BDDLayout's encoding: BDD variable start+k carries bit k of a
    /// variable's domain index. An integer sub-expression becomes a Bval whose BDDList holds its
    /// value in two's complement, least significant bit first, and whose DefCon holds where it is
    /// defined (no division by zero). Arithmetic follows Casper's Consistent, that is C# int
    /// semantics: / truncates toward zero and % takes the dividend's sign.
    /// </summary>
    public class BDDSpace
    {
        /// <summary>
        /// Widest bit vector; results are kept modulo 2^32, as C# ints are.
        /// </summary>
        private const int MaxWidth = 32;

        private CP cp;
        private BDDLayout layout;
        private Symbols symbols;
        private ClabBDD clabBDD;
        private string unsatisfiableRule = "";

        public BDDSpace(CP cp, BDDLayout layout, Symbols symbols, ClabBDD clabBDD)
        {
            this.cp = cp;
            this.layout = layout;
            this.symbols = symbols;
            this.clabBDD = clabBDD;
        }

        /// <summary>
        /// Text of the first rule that made the compiled result false, or "" when none did.
        /// </summary>
        public string UnsatisfiableRule
        {
            get { return unsatisfiableRule; }
        }

        #region Public methods
        /// <summary>
        /// Conjoins the domain limits of every variable and every rule: in rule order for
        /// cm_static, smallest BDD first for cm_dynamic. Reports two status updates a rule, one as
        /// it is compiled and one as it is conjoined.
        /// </summary>
        public Bdd CompileRules(BddCompileMethod method)
        {
            unsatisfiableRule = "";
            Bdd result = DomainLimits();
            int n = cp.Rules.Count;
            Bdd[] rules = new Bdd[n];
            string[] texts = new string[n];
            for (int i = 0; i < n; i++)
            {
                rules[i] = Compile(cp.Rules[i]);
                texts[i] = cp.Rules[i].ToString();
                clabBDD.UpdateStatus(i);
            }
            if (method == BddCompileMethod.cm_dynamic)
                Array.Sort(rules, texts, new BDDComparer());
            for (int i = 0; i < n; i++)
            {
                result = Bdd.And(result, rules[i]);
                if (unsatisfiableRule == "" && result == Bdd.False())
                    unsatisfiableRule = texts[i];
                clabBDD.UpdateStatus(n + i);
            }
            return result;
        }

        /// <summary>
        /// Compiles one rule; unknown identifiers and values throw ClabInternalErrorException.
        /// </summary>
        public Bdd Compile(Expression expr)
        {
            switch (expr.Type)
            {
                case ExprType.et_not:
                    return Bdd.Not(Compile(((ExpressionNotNeg)expr).Left));
                case ExprType.et_and:
                    return Bdd.And(Compile(((ExpressionBinary)expr).Left), Compile(((ExpressionBinary)expr).Right));
                case ExprType.et_or:
                    return Bdd.Or(Compile(((ExpressionBinary)expr).Left), Compile(((ExpressionBinary)expr).Right));
                case ExprType.et_impl:
                    return Bdd.Imp(Compile(((ExpressionBinary)expr).Left), Compile(((ExpressionBinary)expr).Right));
                case ExprType.et_eq:
                case ExprType.et_ne:
                case ExprType.et_lt:
                case ExprType.et_lte:
                case ExprType.et_gt:
                case ExprType.et_gte:
                    return Compare((ExpressionBinary)expr);
                default:
                    // An integer used as a condition holds where it is defined and not 0.
                    Bval value = CompileInt(expr);
                    return Bdd.And(value.DefCon, Bdd.Not(Equal(value.BDDList, Constant(0))));
            }
        }
        #endregion Public methods

        #region Expressions
        private Bdd Compare(ExpressionBinary expr)
        {
            Bval left, right;
            string value;
            string enumVar = symbols.EnumerationComparison(expr, out value);
            if (enumVar != null)
            {
                // An enumeration value name stands for its index in the variable's type.
                BDDVariable variable = GetVariable(enumVar);
                object index = ((BDDTypeEnum)layout.LayoutTypes[variable.TypeIndex]).ValueToIndex[value];
                if (index == null)
                    throw new ClabInternalErrorException("'" + value + "' is not a value of the type of variable '" + enumVar + "'");
                left = new Bval(IndexBits(variable), Bdd.True());
                right = new Bval(Constant((int)index), Bdd.True());
            }
            else
            {
                left = CompileInt(expr.Left);
                right = CompileInt(expr.Right);
            }
            Bdd result;
            switch (expr.Type)
            {
                case ExprType.et_eq:
                    result = Equal(left.BDDList, right.BDDList);
                    break;
                case ExprType.et_ne:
                    result = Bdd.Not(Equal(left.BDDList, right.BDDList));
                    break;
                case ExprType.et_lt:
                    result = Less(left.BDDList, right.BDDList, true);
                    break;
                case ExprType.et_gt:
                    result = Less(right.BDDList, left.BDDList, true);
                    break;
                case ExprType.et_lte:
                    result = Bdd.Not(Less(right.BDDList, left.BDDList, true));
                    break;
                default:
                    result = Bdd.Not(Less(left.BDDList, right.BDDList, true));
                    break;
            }
            return Bdd.And(result, Bdd.And(left.DefCon, right.DefCon));
        }

        private Bval CompileInt(Expression expr)
        {
            switch (expr.Type)
            {
                case ExprType.et_val:
                    return new Bval(Constant(((ExpressionInt)expr).IntegerValue), Bdd.True());
                case ExprType.et_id:
                    return Variable(((ExpressionId)expr).Id);
                case ExprType.et_neg:
                    Bval operand = CompileInt(((ExpressionNotNeg)expr).Left);
                    return new Bval(Subtract(Constant(0), operand.BDDList), operand.DefCon);
                case ExprType.et_plus:
                case ExprType.et_minus:
                case ExprType.et_times:
                case ExprType.et_div:
                case ExprType.et_mod:
                    Bval left = CompileInt(((ExpressionBinary)expr).Left);
                    Bval right = CompileInt(((ExpressionBinary)expr).Right);
                    Bdd defCon = Bdd.And(left.DefCon, right.DefCon);
                    if (expr.Type == ExprType.et_plus)
                        return new Bval(Add(left.BDDList, right.BDDList), defCon);
                    if (expr.Type == ExprType.et_minus)
                        return new Bval(Subtract(left.BDDList, right.BDDList), defCon);
                    if (expr.Type == ExprType.et_times)
                        return new Bval(Multiply(left.BDDList, right.BDDList), defCon);
                    defCon = Bdd.And(defCon, Bdd.Not(Equal(right.BDDList, Constant(0))));
                    return new Bval(Divide(left.BDDList, right.BDDList, expr.Type == ExprType.et_mod), defCon);
                default:
                    // A condition used as an integer is 1 where it holds and 0 elsewhere.
                    return new Bval(new List<Bdd> { Compile(expr), Bdd.False() }, Bdd.True());
            }
        }

        /// <summary>
        /// The value of a range or bool variable: start + index for a range, the index for bool.
        /// </summary>
        private Bval Variable(string id)
        {
            if (!symbols.RangeVariables.Contains(id.ToLower()) && !symbols.BoolVariables.Contains(id.ToLower()))
                throw new ClabInternalErrorException("'" + id + "' is not a range or bool variable");
            BDDVariable variable = GetVariable(id);
            List<Bdd> bits = IndexBits(variable);
            BDDTypeRange range = layout.LayoutTypes[variable.TypeIndex] as BDDTypeRange;
            if (range != null && range.Start != 0)
                bits = Add(bits, Constant(range.Start));
            return new Bval(bits, Bdd.True());
        }

        private BDDVariable GetVariable(string id)
        {
            object index = layout.VariableNameToIndex[id];
            if (index == null)
                throw new ClabInternalErrorException("Unknown variable '" + id + "'");
            return layout.LayoutVariables[(int)index];
        }

        /// <summary>
        /// The domain index of a variable, least significant bit first, with a 0 sign bit.
        /// </summary>
        private List<Bdd> IndexBits(BDDVariable variable)
        {
            List<Bdd> bits = new List<Bdd>();
            for (int k = variable.BddVar.Count - 1; k >= 0; k--)
                bits.Add(Bdd.IthVar(variable.BddVar[k]));
            bits.Add(Bdd.False());
            return bits;
        }

        /// <summary>
        /// Every variable's domain index stays below its domain size.
        /// </summary>
        private Bdd DomainLimits()
        {
            Bdd limits = Bdd.True();
            foreach (BDDVariable variable in layout.LayoutVariables)
            {
                int size = layout.LayoutTypes[variable.TypeIndex].DomainSize;
                limits = Bdd.And(limits, Less(IndexBits(variable), Constant(size), true));
            }
            return limits;
        }
        #endregion Expressions

        #region Bit vectors
        /// <summary>
        /// The fewest two's complement bits that hold value.
        /// </summary>
        private List<Bdd> Constant(int value)
        {
            int width = 1;
            while (width < MaxWidth && (value < -(1L << (width - 1)) || value >= (1L << (width - 1))))
                width++;
            List<Bdd> bits = new List<Bdd>();
            for (int k = 0; k < width; k++)
                bits.Add(((value >> k) & 1) == 1 ? Bdd.True() : Bdd.False());
            return bits;
        }

        /// <summary>
        /// Sign-extends a vector to the given width.
        /// </summary>
        private List<Bdd> Extend(List<Bdd> bits, int width)
        {
            List<Bdd> extended = new List<Bdd>(bits);
            while (extended.Count < width)
                extended.Add(bits[bits.Count - 1]);
            return extended;
        }

        private int Width(List<Bdd> a, List<Bdd> b, int extra)
        {
            return Math.Min(Math.Max(a.Count, b.Count) + extra, MaxWidth);
        }

        /// <summary>
        /// Ripple-carry sum of two vectors of equal width, modulo 2^width.
        /// </summary>
        private List<Bdd> AddBits(List<Bdd> a, List<Bdd> b, Bdd carry)
        {
            List<Bdd> sum = new List<Bdd>();
            for (int k = 0; k < a.Count; k++)
            {
                Bdd half = Bdd.Xor(a[k], b[k]);
                sum.Add(Bdd.Xor(half, carry));
                carry = Bdd.Or(Bdd.And(a[k], b[k]), Bdd.And(carry, half));
            }
            return sum;
        }

        private List<Bdd> NotBits(List<Bdd> a)
        {
            return a.ConvertAll(bit => Bdd.Not(bit));
        }

        private List<Bdd> Mux(Bdd condition, List<Bdd> then, List<Bdd> otherwise)
        {
            List<Bdd> bits = new List<Bdd>();
            for (int k = 0; k < then.Count; k++)
                bits.Add(Bdd.Ite(condition, then[k], otherwise[k]));
            return bits;
        }

        private List<Bdd> Add(List<Bdd> a, List<Bdd> b)
        {
            int width = Width(a, b, 1);
            return AddBits(Extend(a, width), Extend(b, width), Bdd.False());
        }

        private List<Bdd> Subtract(List<Bdd> a, List<Bdd> b)
        {
            int width = Width(a, b, 1);
            return AddBits(Extend(a, width), NotBits(Extend(b, width)), Bdd.True());
        }

        /// <summary>
        /// Two's complement negation at the vector's own width.
        /// </summary>
        private List<Bdd> Negate(List<Bdd> a)
        {
            return AddBits(NotBits(a), Extend(Constant(0), a.Count), Bdd.True());
        }

        /// <summary>
        /// Shift-and-add product, modulo 2^width.
        /// </summary>
        private List<Bdd> Multiply(List<Bdd> a, List<Bdd> b)
        {
            int width = Math.Min(a.Count + b.Count, MaxWidth);
            List<Bdd> x = Extend(a, width), y = Extend(b, width);
            List<Bdd> product = Extend(Constant(0), width);
            for (int i = 0; i < width; i++)
            {
                List<Bdd> partial = new List<Bdd>();
                for (int k = 0; k < width; k++)
                    partial.Add(k < i ? Bdd.False() : Bdd.And(x[k - i], y[i]));
                product = AddBits(product, partial, Bdd.False());
            }
            return product;
        }

        /// <summary>
        /// Signed quotient (truncated toward zero) or remainder (with the dividend's sign), by
        /// restoring division of the magnitudes.
        /// </summary>
        private List<Bdd> Divide(List<Bdd> a, List<Bdd> b, bool remainder)
        {
            int width = Width(a, b, 1);
            List<Bdd> x = Extend(a, width), y = Extend(b, width);
            Bdd signX = x[width - 1], signY = y[width - 1];
            List<Bdd> absX = Mux(signX, Negate(x), x);
            // One more bit, so the partial remainder never overflows.
            List<Bdd> absY = Mux(signY, Negate(y), y);
            absY.Add(Bdd.False());
            List<Bdd> rest = Extend(Constant(0), width + 1);
            List<Bdd> quotient = Extend(Constant(0), width);
            for (int i = width - 1; i >= 0; i--)
            {
                rest.Insert(0, absX[i]);
                rest.RemoveAt(width + 1);
                Bdd fits = Bdd.Not(Less(rest, absY, false));
                rest = Mux(fits, AddBits(rest, NotBits(absY), Bdd.True()), rest);
                quotient[i] = fits;
            }
            if (remainder)
            {
                List<Bdd> r = rest.GetRange(0, width);
                return Mux(signX, Negate(r), r);
            }
            return Mux(Bdd.Xor(signX, signY), Negate(quotient), quotient);
        }

        private Bdd Equal(List<Bdd> a, List<Bdd> b)
        {
            int width = Width(a, b, 0);
            List<Bdd> x = Extend(a, width), y = Extend(b, width);
            Bdd equal = Bdd.True();
            for (int k = 0; k < width; k++)
                equal = Bdd.And(equal, Bdd.BiImp(x[k], y[k]));
            return equal;
        }

        /// <summary>
        /// a &lt; b, comparing from the most significant bit; a signed comparison reads the top
        /// bits as signs.
        /// </summary>
        private Bdd Less(List<Bdd> a, List<Bdd> b, bool signed)
        {
            int width = Width(a, b, 0);
            List<Bdd> x = Extend(a, width), y = Extend(b, width);
            Bdd less = Bdd.False(), equal = Bdd.True();
            for (int k = width - 1; k >= 0; k--)
            {
                Bdd xk = x[k], yk = y[k];
                if (signed && k == width - 1)
                {
                    xk = Bdd.Not(x[k]);
                    yk = Bdd.Not(y[k]);
                }
                less = Bdd.Or(less, Bdd.And(equal, Bdd.And(Bdd.Not(xk), yk)));
                equal = Bdd.And(equal, Bdd.BiImp(xk, yk));
            }
            return less;
        }
        #endregion Bit vectors
    }
}
