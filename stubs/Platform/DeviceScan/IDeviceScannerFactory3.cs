// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory3 : PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory2
    {
        PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory3 GetInstance(int projectHandle, System.Guid rootGuid);
    }
}
