// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICodeAdapter6 : ICodeAdapter5
    {
        bool GenerateExceptionInfo(ISignature signToCall);

        object GetExpressionProperty(object isIntermediateResult, IExpression expr);
    }
}
