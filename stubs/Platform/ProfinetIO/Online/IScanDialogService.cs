// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    public interface IScanDialogService
    {
        PELTELOR.ElreVia.DeviceObject.IScanViewModel ViewModel { get; }

        void Scan();

        void NominateDevice(PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem pItem);
    }
}
