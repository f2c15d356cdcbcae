// Stand-in for the platform's compiler: a literal of the stand-in language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class LiteralExpression : Expression, ILiteralExpression
    {
        readonly ICompiledType _type;

        public LiteralExpression(ILiteralValue value, ICompiledType type)
        {
            LiteralValue = value;
            _type = type;
        }

        public ILiteralValue LiteralValue { get; private set; }

        public override ICompiledType Type
        {
            get { return _type; }
        }

        public override bool IsLiteral
        {
            get { return true; }
        }

        public override ILiteralValue Literal(IScope scope)
        {
            return LiteralValue;
        }

        public long LongValue
        {
            get { return LiteralValue.SignedLong; }
        }

        public TypeClass ConstantType
        {
            get { return _type.Class; }
        }

        public string StringValue
        {
            get { return LiteralValue.String; }
        }

        public override string ToString()
        {
            return LiteralValue.ToString();
        }
    }
}
