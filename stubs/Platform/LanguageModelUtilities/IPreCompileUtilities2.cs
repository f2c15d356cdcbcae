// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities2 : PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities
    {
        object CreateConstantEvaluator(PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext eva);

        PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext CreateContext2(int nProjPos, int arg1, System.Guid gdPos);
    }
}
