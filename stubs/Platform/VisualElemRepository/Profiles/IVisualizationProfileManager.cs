// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile ActiveProfile { get; }

        event PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfileChangedEventHandler AfterActiveProfileChanged;

        PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile LoadedProfile { get; }
    }
}
