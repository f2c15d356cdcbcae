// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory4 : PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory3
    {
        PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory4 GetInstance(int projectHandle, System.Guid rootGuid, PELTELOR.ElreVia.ProfinetIO.Online.IScanDialogService dialogService);
    }
}
