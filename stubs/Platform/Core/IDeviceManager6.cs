// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager6 : IDeviceManager5
    {
        event DeviceAddressChangingEventHandler DeviceAddressChanging;
    }
}
