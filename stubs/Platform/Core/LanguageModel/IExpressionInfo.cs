// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpressionInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression { get; }
    }
}
