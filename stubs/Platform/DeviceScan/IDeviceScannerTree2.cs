// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerTree2 : IDeviceScannerTree
    {
    }
}
