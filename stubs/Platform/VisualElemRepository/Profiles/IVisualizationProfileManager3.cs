// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager3 : IVisualizationProfileManager2
    {
        IVisualizationProfile2 FindOldestProfileWithFeature(VisualizationProfileFeatures offlinePainting);
    }
}
