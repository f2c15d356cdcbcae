// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDeRefAccessExpression : PELTELOR.ElreVia.Core.LanguageModel.IExpression2, PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression Base { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type { get; }
    }
}
