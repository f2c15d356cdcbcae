// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanViewModel
    {
        event ScanViewEventHandler SelectedScannedDevicesChanged;

        event ScanViewEventHandler ScannedDevicesChanged;

        List<ScannerDeviceItem> SelectedScannedDevices { get; }

        List<ScannerDeviceItem> ScannedDevices { get; }
    }
}
