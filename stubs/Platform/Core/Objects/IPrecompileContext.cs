// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPrecompileContext
    {
        IPrecompileScope CreatePrecompileScope(Guid objectGuid);
    }
}
