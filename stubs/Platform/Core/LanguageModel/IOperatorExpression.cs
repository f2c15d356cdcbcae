// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperatorExpression : PELTELOR.ElreVia.Core.LanguageModel.IExprement, PELTELOR.ElreVia.Core.LanguageModel.IExpression2, PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.Operator Code { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression[] Operands { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type { get; }
    }
}
