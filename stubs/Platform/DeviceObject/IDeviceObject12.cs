// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject12 : IDeviceObject11
    {
        void UpdateScanInformation(IScanInformation scaninfo);
    }
}
