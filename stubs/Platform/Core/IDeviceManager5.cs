// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager5 : PELTELOR.ElreVia.Core.IDeviceManager4
    {
        bool IsPLCOpenXMLImport { get; }

        event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler DeviceUpdated;

        event PELTELOR.ElreVia.Core.Components.DeviceCancelEventHandler DeviceUpdating;

        event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler DevicePlugged;

        PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo CreateInfo(object projectHandle, object objectGuid);

        PELTELOR.ElreVia.Core.Objects.IDeviceManagerBuffer CreateDeviceBuffer(System.Predicate<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> arg0);
    }
}
