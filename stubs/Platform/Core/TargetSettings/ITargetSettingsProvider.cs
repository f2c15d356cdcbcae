// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsProvider
    {
        IRegisteredTargetSetting GetSetting(string path);

        IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue);
    }
}
