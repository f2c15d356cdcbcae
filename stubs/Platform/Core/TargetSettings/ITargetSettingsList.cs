// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsList
    {
        ITargetSettings GetTargetSettingsById(IDeviceIdentification pBiggest);
    }
}
