// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData5 : IInputCodeGenerationData4
    {
        Guid OwningObject { get; }

        int ProjectHandle { get; }
    }
}
