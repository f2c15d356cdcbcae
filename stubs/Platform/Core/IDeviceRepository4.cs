// Stand-in for the platform (declared from what its callers and its implementer use).
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceRepository4 : IDeviceRepository3
    {
        void SaveDeviceCache();

        IDeviceIdentification ImportDevice(string stFile, IRepositorySource src, bool bSaveDeviceCache);

        IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bSaveDeviceCache);

        void RemoveDevice(IDeviceIdentification device, IRepositorySource src, bool bSaveDeviceCache);
    }
}
