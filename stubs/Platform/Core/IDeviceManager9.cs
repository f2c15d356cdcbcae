// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager9 : IDeviceManager8
    {
        IDeviceManagerBuffer CreateDeviceBuffer(Func<IDeviceManagerInfo, bool> isJ1939Manager);
    }
}
