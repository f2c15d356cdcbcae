// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ISettings
    {
        PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings GetTargetSettingsById(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification);
    }
}
