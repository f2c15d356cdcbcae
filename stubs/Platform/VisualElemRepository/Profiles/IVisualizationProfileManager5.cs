// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager5 : PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager4
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] ActiveExtensions { get; }

        event PELTELOR.ElreVia.Core.VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged;
    }
}
