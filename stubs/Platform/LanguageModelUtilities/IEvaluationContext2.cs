// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IEvaluationContext2 : IEvaluationContext
    {
        int AttractingProjectHandle { get; }

        int ProjectHandle { get; }
    }
}
