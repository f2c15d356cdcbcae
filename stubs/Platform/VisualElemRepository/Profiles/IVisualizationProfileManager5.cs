// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager5 : IVisualizationProfileManager4
    {
        IVisualizationProfile[] ActiveExtensions { get; }

        event VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged;
    }
}
