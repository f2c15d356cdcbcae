// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core
{
    public interface ICustomDeviceIdentificationFilter
    {
        bool IsFilterPassed(IDeviceIdentification deviceIdentification, IDeviceIdentification deviceIdent, bool bIsSettingActivePath, out string errorMessage);
    }
}
