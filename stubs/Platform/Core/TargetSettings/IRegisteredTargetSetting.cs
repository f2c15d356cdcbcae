// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface IRegisteredTargetSetting
    {
        string Path { get; }

        object DefaultValue { get; }

        bool GetBoolValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings);

        int GetIntValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings);

        string GetStringValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings);
    }
}
