// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core
{
    public interface IFeatureSettingsMgrProvider
    {
        IFeatureSettingsManager Value { get; }
    }
}
