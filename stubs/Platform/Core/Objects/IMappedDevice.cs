// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMappedDevice
    {
        Guid GetMappedDevice { get; }

        bool IsMapped { get; }
    }
}
