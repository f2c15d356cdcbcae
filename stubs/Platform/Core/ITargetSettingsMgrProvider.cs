// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSettingsMgrProvider
    {
        ITargetSettingsManager Value { get; }
    }
}
