// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities5 : IPreCompileUtilities4
    {

        IEvaluationContext CreateContext(Guid appGuid, Guid objectGuid);
    }
}
