// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject13 : IDeviceObject12
    {
        InteractiveLoginMode LoginMode { get; }
    }
}
