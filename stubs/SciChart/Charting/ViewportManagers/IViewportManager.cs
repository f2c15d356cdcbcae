// Stand-in for SciChart.Charting.ViewportManagers.IViewportManager (the SciChart chart library).
namespace SciChart.Charting.ViewportManagers
{
    public interface IViewportManager
    {
    }
}
