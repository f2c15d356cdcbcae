// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualizationExtensionsChangedEventArgs : System.EventArgs
    {
        public VisualizationExtensionsChangedEventArgs(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] oldExtensions, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] newExtensions)
        {
        }
    }
}
