// Stand-in for the platform's compiler: an operator applied to operands in the stand-in language model.
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class OperatorExpression : Expression, IOperatorExpression
    {
        readonly ICompiledType _type;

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

        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }

        public override string ToString()
        {
            string stOperator = CodeAdapter.OperatorText(Code);
            if (Operands.Length == 2)
                return "(" + Operands[0] + " " + stOperator + " " + Operands[1] + ")";
            return stOperator + "(" + string.Join(", ", Operands.Select(o => o.ToString())) + ")";
        }
    }
}
