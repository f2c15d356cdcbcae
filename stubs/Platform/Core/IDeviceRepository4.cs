// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceRepository4 : IDeviceRepository3
    {

        void SaveDeviceCache();

        IVendorDescription LoadVendorDescription(string stFile);

        void RemoveVendorDescription(int nVendorId, object src);

        IVendorDescription ImportVendorDescription(string stFile, object src);

        IDeviceDescription LoadDevice(string stFile);

        void RemoveDevice(IDeviceIdentification device, object src, bool bSaveDeviceCache);

        void ImportDevice(object extractedLocalPath, object arg1, bool arg2);
    }
}
