// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory2 : IDeviceScannerFactory
    {
        string GetImportName(ScannerDeviceItem item);
    }
}
