// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities2 : IPreCompileUtilities
    {
        IEvaluationContext CreateContext2(int nProjPos, int arg1, Guid gdPos);
    }
}
