// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression2 : PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        bool IsLiteral { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Literal(PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope scope);
    }
}
