// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities3 : PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities2
    {
        PELTELOR.ElreVia.Core.InitialValueResult DetermineInitialValue(PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext arg0, string stAccessPath, out PELTELOR.ElreVia.Core.LanguageModel.IExpression ei, out PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext ctxEval);
    }
}
