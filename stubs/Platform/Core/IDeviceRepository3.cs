// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceRepository3 : PELTELOR.ElreVia.Core.Device.IDeviceRepository2
    {
        PELTELOR.ElreVia.Core.IRepositorySourceCollection Sources { get; }

        event PELTELOR.ElreVia.Core.DescriptionEventHandler DescriptionUpdated;

        event PELTELOR.ElreVia.Core.DescriptionEventHandler DescriptionInstalled;

        event PELTELOR.ElreVia.Core.DescriptionEventHandler DescriptionUninstalled;

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(System.IO.MemoryStream stream, object arg1, string stDevDesc);

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(string stFile, object src);

        PELTELOR.ElreVia.DeviceObject.IDeviceDescription GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDeviceDescription> GetAllDevices(object deviceIdentification);

        PELTELOR.ElreVia.DeviceObject.IDeviceCollection GetAllDevices();
    }
}
