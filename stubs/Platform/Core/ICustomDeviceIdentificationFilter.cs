// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICustomDeviceIdentificationFilter
    {
        bool IsFilterPassed(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdent, bool bIsSettingActivePath, out string errorMessage);
    }
}
