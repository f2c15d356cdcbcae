// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSettingsManager2 : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager
    {
        PELTELOR.ElreVia.Core.TargetSettings.ISettings Settings { get; }

        PELTELOR.ElreVia.Core.IRegisterSetting RegisterSetting(string path, object defaultValue);

        PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting RegisterSetting(string tRG_GENERATE_DIV, object empty, string empty2, string empty3, System.Version arg4, System.Version arg5);

        PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting RegisterSetting(string arg0, object arg1, object arg2, string arg3, string empty, System.Version arg5, System.Version arg6);

        PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting RegisterDynamicSection(string arg0, string arg1, string empty, object arg3, object arg4);
    }
}
