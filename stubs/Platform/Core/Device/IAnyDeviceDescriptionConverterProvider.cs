// Stand-in for the platform (declared from what its callers use): creates a device description
// converter by its type guid.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IAnyDeviceDescriptionConverterProvider
    {
        IDeviceDescriptionConverter Create(Guid typeGuid);
    }
}
