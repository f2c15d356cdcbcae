// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public delegate void VisualizationProfileChangingEventHandler(object sender, VisualizationProfileChangingEventArgs e);
}
