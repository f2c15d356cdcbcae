// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDriverInfo3 : IDriverInfo2
    {
        bool DeviceScanSupported { get; }
    }
}
