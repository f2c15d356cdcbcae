// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperatorExpression : IExprement, IExpression2, IExpression
    {
        Operator Code { get; }

        IExpression[] Operands { get; }

        ICompiledType Type { get; }
    }
}
