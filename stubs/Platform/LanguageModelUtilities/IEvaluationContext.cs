// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IEvaluationContext
    {
        Guid ScopeIdentification { get; }
    }
}
