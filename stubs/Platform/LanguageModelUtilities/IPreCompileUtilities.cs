// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities
    {
        IEvaluationContext CreateContext(Guid applicationGuid, Guid objectGuid);

        IConstantEvaluator CreateConstantEvaluator(IEvaluationContext context);

        Guid GetDeclaringSignature(IEvaluationContext context, string stVariableName);
    }
}
