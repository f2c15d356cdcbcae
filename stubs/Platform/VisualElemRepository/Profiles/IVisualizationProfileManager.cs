// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager
    {
        IVisualizationProfile ActiveProfile { get; set; }

        event VisualizationProfileChangedEventHandler AfterActiveProfileChanged;

        IVisualizationProfile LoadedProfile { get; }
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile FindNewestProfile();
    }
}
