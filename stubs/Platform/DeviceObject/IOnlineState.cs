// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IOnlineState
    {
        Guid OnlineApplication { get; }

        string InstancePath { get; }
    }
}
