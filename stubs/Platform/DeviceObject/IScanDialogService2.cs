// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanDialogService2 : PELTELOR.ElreVia.ProfinetIO.Online.IScanDialogService
    {
        void IdentifyDevice(bool arg0, PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem item);
    }
}
