// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualizationExtensionsChangingEventArgs : System.EventArgs
    {
        public VisualizationExtensionsChangingEventArgs(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] oldExtensions, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] newExtensions)
        {
        }
        public System.Exception CancelException { get; set; }
    }
}
