// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface IRegisteredTargetSetting : ITargetSetting
    {
        string Path { get; }

        int GetIntValue(ITargetSettings targetSettings);

        string GetStringValue(ITargetSettings targetSettings);
        string GetCDATAValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings settings);
    }
}
