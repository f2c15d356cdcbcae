// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    public interface IScanDialogService
    {
        IScanViewModel ViewModel { get; }

        void Scan();

        void NominateDevice(ScannerDeviceItem pItem);
    }
}
