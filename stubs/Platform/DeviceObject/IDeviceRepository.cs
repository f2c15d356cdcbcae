// Stand-in for the platform's device repository interface (the system instance
// "_3S.ElreVia.DeviceObject.IDeviceRepository", part 028's DeviceRepository): device descriptions
// installed into, listed from and removed from the repository sources.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceRepository
    {
        IRepositorySourceCollection Sources { get; }

        IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId);

        IDeviceDescription LoadDevice(string stFile);

        IDeviceDescription LoadDevice(Stream stream, string stSourcePath);

        IDeviceIdentification ImportDevice(string stFile, IRepositorySource src);

        IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath);

        void RemoveDevice(IDeviceIdentification device, IRepositorySource src);

        void AddReference(IDeviceIdentification device, Guid guidObject);

        void RemoveReference(IDeviceIdentification device, Guid guidObject);

        IDeviceCollection GetAllDevices();

        IDeviceCollection GetAllDevices(IRepositorySource source);

        IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId);

        IDeviceCollection GetDevicesConnectableTo(string stConnectorType);

        IDeviceDescription GetDevice(IDeviceIdentification device);

        IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source);
    }
}
