// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILoggerPosTree : ILoggerPos
    {
        int SlotIndex { get; }

        Guid ModuleInstanceGuid { get; }
    }
}
