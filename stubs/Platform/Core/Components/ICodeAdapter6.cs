// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICodeAdapter6 : PELTELOR.ElreVia.Core.ICodeAdapter5
    {
        bool GenerateExceptionInfo(PELTELOR.ElreVia.Core.LanguageModel.ISignature signToCall);

        object GetExpressionProperty(object isIntermediateResult, PELTELOR.ElreVia.Core.LanguageModel.IExpression expr);
    }
}
