// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleStatusEventArgs
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        int ConnectorId { get; }
    }
}
