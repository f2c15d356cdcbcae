// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class VisualizationProfileChangingEventArgs : System.EventArgs
    {
        public VisualizationProfileChangingEventArgs(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile activeProfile, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile newProfile)
        {
        }
        public System.Exception CancelException { get; set; }
    }
}
