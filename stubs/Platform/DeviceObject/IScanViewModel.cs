// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanViewModel
    {
        event PELTELOR.ElreVia.DeviceObject.ScanViewEventHandler SelectedScannedDevicesChanged;

        event PELTELOR.ElreVia.DeviceObject.ScanViewEventHandler ScannedDevicesChanged;

        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem> SelectedScannedDevices { get; }

        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem> ScannedDevices { get; }
    }
}
