// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager6 : PELTELOR.ElreVia.Core.IDeviceManager5
    {
        event PELTELOR.ElreVia.Core.Device.DeviceAddressChangingEventHandler DeviceAddressChanging;

        event System.EventHandler<PELTELOR.ElreVia.DeviceObject.DeviceEventArgs> DeviceUpdated;
    }
}
