// Stand-in for the platform's compiler: the conversion of a value from one type to another
// (FROM_TO_TO(exp)) in the stand-in language model; a literal value converts to a literal.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class ConversionExpression : Expression, IConversionExpression
    {
        readonly CompiledType _type;

        public ConversionExpression(TypeClass from, TypeClass to, IExpression exp)
        {
            From = from;
            To = to;
            Exp = exp;
            _type = new CompiledType(to);
        }

        public TypeClass From { get; private set; }

        public TypeClass To { get; private set; }

        public IExprement Exp { get; private set; }

        public bool Implicit
        {
            get { return false; }
        }

        public override ICompiledType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// The operand's literal in the target type: integers wrap to its size (signed or not),
        /// reals and booleans convert, strings are written; null when the operand is no literal.
        /// </summary>
        public override ILiteralValue Literal(IScope scope)
        {
            ILiteralValue value = Exp.Literal(scope);
            if (value == null)
                return null;
            switch (To)
            {
                case TypeClass.Real:
                case TypeClass.LReal:
                    return new LiteralValue(value.KindOf == KindOfLiteral.Unsigned ? value.UnsignedLong : value.Float);
                case TypeClass.Bool:
                    return new LiteralValue(value.KindOf == KindOfLiteral.Bool ? value.Bool : value.Float != 0);
                case TypeClass.String:
                case TypeClass.WString:
                    return new LiteralValue(value.KindOf == KindOfLiteral.String ? value.String : value.ToString());
            }
            if (!CodeAdapter.IsIntegerClass(To))
                return null;
            long lValue = value.KindOf == KindOfLiteral.Float ? (long)Math.Truncate(value.Float)
                : value.KindOf == KindOfLiteral.Bool ? (value.Bool ? 1 : 0) : value.SignedLong;
            int nBits = CodeAdapter.TypeSize(To) * 8;
            bool bSigned = To == TypeClass.SInt || To == TypeClass.Int || To == TypeClass.DInt || To == TypeClass.LInt;
            if (nBits < 64)
            {
                lValue &= (1L << nBits) - 1;
                if (bSigned && (lValue & (1L << (nBits - 1))) != 0)
                    lValue -= 1L << nBits;
            }
            return bSigned ? new LiteralValue(lValue) : new LiteralValue((ulong)lValue);
        }

        public override string ToString()
        {
            return TypeName(From) + "_TO_" + TypeName(To) + "(" + Exp + ")";
        }

        /// <summary>The name of the type in structured text (DINT), among the spellings the stand-in's enum holds.</summary>
        static string TypeName(TypeClass tc)
        {
            foreach (string stName in Enum.GetNames(typeof(TypeClass)))
                if (stName.All(char.IsUpper) && (TypeClass)Enum.Parse(typeof(TypeClass), stName) == tc)
                    return stName;
            return tc.ToString().ToUpperInvariant();
        }
    }
}
