// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceRepository
    {
        IRepositorySourceCollection Sources { get; }

        IDeviceDescription GetDevice(IDeviceIdentification devId);

        IDeviceCollection GetAllDevices();

        IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId);

        IDeviceIdentification CreateDeviceIdentification(int nType, string devdescID, string deviceVersion);

        IDeviceCollection GetAllDevices(object deviceIdentification);

        void RemoveDevice(IDeviceIdentification device, object src);

        IDeviceIdentification ImportDevice(Stream stream, object src, string stDirectory);

        IDeviceIdentification ImportDevice(string stFile, object src);

        IDeviceDescription GetDevice(IDeviceIdentification device, out object source);
        IRepositorySourceCollection2 SourceList { get; }

        IDeviceFamily GetDeviceFamily(string stDeviceFamily);

        IDeviceCategory GetDeviceCategory(object typeGuid);
    }
}
