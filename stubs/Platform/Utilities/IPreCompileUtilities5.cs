// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities5 : PELTELOR.ElreVia.Utilities.IPreCompileUtilities4
    {
        PELTELOR.ElreVia.Core.IConstantEvaluator CreateConstantEvaluator(PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext ec);

        PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext CreateContext(System.Guid appGuid, System.Guid empty);
    }
}
