// Stand-in for SciChart.Charting.Visuals.PointMarkers.CrossPointMarker (the SciChart chart library).
namespace SciChart.Charting.Visuals.PointMarkers
{
    public class CrossPointMarker : BasePointMarker
    {
    }
}
