// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IScannerGateway
    {
        void NominateDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem scandevice);

        void IdentifyDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem scandevice, bool bChecked);

        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem> ScanForDevices(PELTELOR.ElreVia.DeviceObject.IDeviceObject rootDevice);
    }
}
