// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager3 : PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager2
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile2 FindOldestProfileWithFeature(PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfileFeatures offlinePainting);
    }
}
