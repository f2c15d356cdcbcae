// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICustomDeviceIdentificationFilterOrNull
    {
        bool IsFilterPassed(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdent, bool arg2, out string errorMessage);
    }
}
