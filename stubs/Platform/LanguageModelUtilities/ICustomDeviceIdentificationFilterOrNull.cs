// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICustomDeviceIdentificationFilterOrNull
    {
        bool IsFilterPassed(IDeviceIdentification deviceIdentification, IDeviceIdentification deviceIdent, bool arg2, out string errorMessage);
    }
}
