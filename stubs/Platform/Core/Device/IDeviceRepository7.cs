// Stand-in for the platform (declared from what its callers and its implementer use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceRepository7 : IDeviceRepository6
    {
        bool ReimportDevicesAdvised { get; }

        bool DevDescShouldReimport(IDeviceDescription devdesc);

        bool DevDescInvalid(IDeviceDescription devdesc);

        bool ExternalConverterShouldReimport(IDeviceDescription devdesc);

        bool ExternalConverterInvalid(IDeviceDescription devdesc);
    }
}
