// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities3 : IPreCompileUtilities2
    {
        InitialValueResult DetermineInitialValue(IEvaluationContext arg0, string stAccessPath, out IExpression ei, out IEvaluationContext ctxEval);
    }
}
