// Stand-in for the platform (declared from what its callers and implementers use): gives the
// device identification a device is updated to.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IUpdateDeviceIDProvider
    {
        IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultID);
    }
}
