// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IScannerGateway
    {
        void NominateDevice(IDeviceObject device, ScannerDeviceItem scandevice);

        void IdentifyDevice(IDeviceObject device, ScannerDeviceItem scandevice, bool bChecked);

        List<ScannerDeviceItem> ScanForDevices(IDeviceObject rootDevice);
    }
}
