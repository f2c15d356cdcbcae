// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceDescription6 : IDeviceDescription5
    {
    }
}
