// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject16 : IDeviceObject15
    {
        Guid GetBusTask(out long prio);
    }
}
