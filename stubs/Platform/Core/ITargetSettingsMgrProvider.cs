// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSettingsMgrProvider
    {
        PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager Value { get; }
    }
}
