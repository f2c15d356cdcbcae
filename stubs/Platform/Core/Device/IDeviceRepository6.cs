// Stand-in for the platform (declared from what its callers and its implementer use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceRepository6 : IDeviceRepository5
    {
        IDeviceIdentification ImportDevice(string stFileName, IRepositorySource src, Guid converterFactoryGuid, bool bSaveDeviceCache);

        IDeviceIdentification ImportDeviceNoSaveDeviceCache(string stFile, IRepositorySource src);

        string GetPath(IRepositorySource location, IDeviceIdentification deviceIdentification);
    }
}
