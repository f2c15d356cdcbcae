// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSettingsManager2 : ITargetSettingsManager
    {

        IRegisteredTargetSetting RegisterSetting(string path, object defaultValue);

        IRegisteredTargetSetting RegisterSetting(string path, object defaultValue, string description, string component, Version minVersion, Version maxVersion);

        IRegisteredTargetSetting RegisterSetting(string path, object defaultValue, object recommendedValue, string description, string component, Version minVersion, Version maxVersion);

        IRegisteredTargetSetting RegisterDynamicSection(string path, string description, string component, Version minVersion, Version maxVersion);
    }
}
