// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSettingsManager2 : ITargetSettingsManager
    {

        IRegisterSetting RegisterSetting(string path, object defaultValue);

        IRegisteredTargetSetting RegisterSetting(string tRG_GENERATE_DIV, object empty, string empty2, string empty3, Version arg4, Version arg5);

        IRegisteredTargetSetting RegisterSetting(string arg0, object arg1, object arg2, string arg3, string empty, Version arg5, Version arg6);

        IRegisteredTargetSetting RegisterDynamicSection(string arg0, string arg1, string empty, object arg3, object arg4);
    }
}
