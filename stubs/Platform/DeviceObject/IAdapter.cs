// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IAdapter
    {
        Guid[] Modules { get; }
        object Host { get; }
    }
}
