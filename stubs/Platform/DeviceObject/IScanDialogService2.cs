// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanDialogService2 : IScanDialogService
    {
        void IdentifyDevice(bool arg0, ScannerDeviceItem item);
    }
}
