// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSetting
    {
        object DefaultValue { get; }

        SettingType Type { get; }

        string TypeName { get; }

        bool GetBoolValue(ITargetSettings targetSettings);
        string Name { get; }

        PELTELOR.ElreVia.TargetSettings.TargetSettingAccess Access { get; }
    }
}
