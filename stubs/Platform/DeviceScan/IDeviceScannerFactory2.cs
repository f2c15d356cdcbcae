// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory2 : PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory
    {
        string GetImportName(PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem item);
    }
}
