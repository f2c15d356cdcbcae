// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceRepository4 : PELTELOR.ElreVia.Core.IDeviceRepository3
    {
        PELTELOR.ElreVia.Core.IRepositorySourceCollection Sources { get; }

        void RemoveDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device, object src);

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(string stFile, object src);

        void SaveDeviceCache();

        PELTELOR.ElreVia.Core.IVendorDescription LoadVendorDescription(string stFile);

        void RemoveVendorDescription(int nVendorId, object src);

        PELTELOR.ElreVia.Core.IVendorDescription ImportVendorDescription(string stFile, object src);

        PELTELOR.ElreVia.DeviceObject.IDeviceDescription LoadDevice(string stFile);

        void RemoveDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device, object src, bool bSaveDeviceCache);

        void ImportDevice(object extractedLocalPath, object arg1, bool arg2);
    }
}
