// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFeatureSettingsMgrProvider
    {
        PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager Value { get; }
    }
}
