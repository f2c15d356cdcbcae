// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface IRegisteredTargetSetting
    {
        string Path { get; }

        object DefaultValue { get; }

        bool GetBoolValue(ITargetSettings targetSettings);

        int GetIntValue(ITargetSettings targetSettings);

        string GetStringValue(ITargetSettings targetSettings);
        string GetCDATAValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings settings);
    }
}
