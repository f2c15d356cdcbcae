// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class VisualizationProfileEventArgs : System.EventArgs
    {
        public VisualizationProfileEventArgs(object profile)
        {
        }
        public PELTELOR.ElreVia.VisualElemRepository.Profiles.IProfile Profile { get; set; }
    }
}
