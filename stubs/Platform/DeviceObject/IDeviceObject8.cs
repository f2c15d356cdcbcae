// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject8 : IDeviceObject7
    {
        void UnplugDeviceFromSlot(Guid objectGuid);
    }
}
