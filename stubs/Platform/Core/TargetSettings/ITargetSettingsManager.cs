// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsManager
    {
        ITargetSettingsList Settings { get; }

        void Reload();
    }
}
