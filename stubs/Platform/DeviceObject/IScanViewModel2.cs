// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanViewModel2 : PELTELOR.ElreVia.DeviceObject.IScanViewModel
    {
        System.Guid SelectedConfiguredDevice { get; }

        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem> SelectedScannedDevices { get; }

        event PELTELOR.ElreVia.DeviceObject.ScanViewEventHandler SelectedConfiguredDeviceChanged;
    }
}
