// Stand-in for the platform's compiler: an operator applied to operands in the stand-in language
// model; with literal operands it folds to a literal (arithmetic, MOD, logic, comparisons, negation).
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class OperatorExpression : Expression, IOperatorExpression
    {
        ICompiledType _type;

        public OperatorExpression(Operator code, ICompiledType type, params IExpression[] operands)
        {
            Code = code;
            _type = type;
            Operands = operands;
        }

        public Operator Code { get; private set; }

        public IExpression[] Operands { get; private set; }

        public override ICompiledType Type
        {
            get { return _type; }
        }

        /// <summary>Sets the type that the typifier found.</summary>
        internal void SetType(ICompiledType type)
        {
            _type = type;
        }

        /// <summary>
        /// The literal of the operator on the operands' literals: reals where one operand is real,
        /// unsigned where all are, else signed; logic on booleans, bitwise on integers; null where
        /// an operand is no literal, a division by zero or an operator it does not fold.
        /// </summary>
        public override ILiteralValue Literal(IScope scope)
        {
            ILiteralValue[] values = Operands.Select(o => o.Literal(scope)).ToArray();
            if (values.Any(v => v == null))
                return null;
            ILiteralValue a = values[0];
            if (values.Length == 1)
            {
                if (Code == Operator.Not)
                    return a.KindOf == KindOfLiteral.Bool ? new LiteralValue(!a.Bool) : a.KindOf == KindOfLiteral.Unsigned ? new LiteralValue(~a.UnsignedLong) : new LiteralValue(~a.SignedLong);
                if (Code == Operator.Negate)
                    return a.KindOf == KindOfLiteral.Float ? new LiteralValue(-a.Float) : new LiteralValue(-a.SignedLong);
                return null;
            }
            ILiteralValue b = values[1];
            if (a.KindOf == KindOfLiteral.String || b.KindOf == KindOfLiteral.String)
                return Code == Operator.Equal || Code == Operator.NE ? new LiteralValue((a.String == b.String) == (Code == Operator.Equal)) : null;
            if (a.KindOf == KindOfLiteral.Float || b.KindOf == KindOfLiteral.Float)
                return Fold(a.Float, b.Float, (x, y) => x + y, (x, y) => x - y, (x, y) => x * y, (x, y) => y == 0 ? (double?)null : x / y, null, null, v => new LiteralValue(v));
            if (a.KindOf == KindOfLiteral.Bool && b.KindOf == KindOfLiteral.Bool)
                return Fold(a.Bool ? 1L : 0L, b.Bool ? 1L : 0L, null, null, null, null, null, null, v => new LiteralValue(v != 0));
            if (a.KindOf == KindOfLiteral.Unsigned && b.KindOf == KindOfLiteral.Unsigned)
                return Fold(a.UnsignedLong, b.UnsignedLong, (x, y) => x + y, (x, y) => x - y, (x, y) => x * y, (x, y) => y == 0 ? (ulong?)null : x / y,
                    (x, y) => y == 0 ? (ulong?)null : x % y, (x, y, op) => op == Operator.And ? x & y : op == Operator.Or ? x | y : x ^ y, v => new LiteralValue(v));
            return Fold(a.SignedLong, b.SignedLong, (x, y) => x + y, (x, y) => x - y, (x, y) => x * y, (x, y) => y == 0 ? (long?)null : x / y,
                (x, y) => y == 0 ? (long?)null : x % y, (x, y, op) => op == Operator.And ? x & y : op == Operator.Or ? x | y : x ^ y, v => new LiteralValue(v));
        }

        ILiteralValue Fold<T>(T x, T y, Func<T, T, T> add, Func<T, T, T> sub, Func<T, T, T> mul, Func<T, T, T?> div, Func<T, T, T?> mod,
            Func<T, T, Operator, T> logic, Func<T, ILiteralValue> make) where T : struct, IComparable<T>
        {
            switch (Code)
            {
                case Operator.Equal: return new LiteralValue(x.CompareTo(y) == 0);
                case Operator.NE: return new LiteralValue(x.CompareTo(y) != 0);
                case Operator.LES: return new LiteralValue(x.CompareTo(y) < 0);
                case Operator.LE: return new LiteralValue(x.CompareTo(y) <= 0);
                case Operator.GR: return new LiteralValue(x.CompareTo(y) > 0);
                case Operator.GE: return new LiteralValue(x.CompareTo(y) >= 0);
            }
            T? result = null;
            switch (Code)
            {
                case Operator.Add: if (add != null) result = add(x, y); break;
                case Operator.Substraction: if (sub != null) result = sub(x, y); break;
                case Operator.Multiply: if (mul != null) result = mul(x, y); break;
                case Operator.Division: if (div != null) result = div(x, y); break;
                case Operator.Mod: if (mod != null) result = mod(x, y); break;
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                    if (logic != null)
                        result = logic(x, y, Code);
                    else if (typeof(T) == typeof(long))
                        result = (T)(object)(Code == Operator.And ? (long)(object)x & (long)(object)y : Code == Operator.Or ? (long)(object)x | (long)(object)y : (long)(object)x ^ (long)(object)y);
                    break;
            }
            return result == null ? null : make(result.Value);
        }

        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }

        public override string ToString()
        {
            if (Code == Operator.Negate && Operands.Length == 1)
                return "-" + Operands[0];
            string stOperator = CodeAdapter.OperatorText(Code);
            if (Operands.Length == 2)
                return "(" + Operands[0] + " " + stOperator + " " + Operands[1] + ")";
            return stOperator + "(" + string.Join(", ", Operands.Select(o => o.ToString())) + ")";
        }
    }
}
