// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualizationProfileChangedEventArgs : System.EventArgs
    {
        public VisualizationProfileChangedEventArgs(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile oldProfile, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile activeProfile)
        {
        }
    }
}
