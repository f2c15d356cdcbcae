// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceRepository
    {
        PELTELOR.ElreVia.Core.IRepositorySourceCollection Sources { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceDescription GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId);

        PELTELOR.ElreVia.DeviceObject.IDeviceCollection GetAllDevices();

        PELTELOR.ElreVia.Core.Device.IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId);

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification CreateDeviceIdentification(int nType, string devdescID, string deviceVersion);

        PELTELOR.ElreVia.DeviceObject.IDeviceCollection GetAllDevices(object deviceIdentification);

        void RemoveDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device, object src);

        void ImportDevice(System.IO.MemoryStream ms, object arg1, string stDirectory);

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(string stFile, object src);

        PELTELOR.ElreVia.DeviceObject.IDeviceDescription GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device, out object source);
        PELTELOR.ElreVia.DeviceObject.IRepositorySourceCollection2 SourceList { get; }

        PELTELOR.ElreVia.DeviceObject.IDeviceFamily GetDeviceFamily(string stDeviceFamily);

        PELTELOR.ElreVia.DeviceObject.IDeviceCategory GetDeviceCategory(object typeGuid);
    }
}
