// Stand-in for SciChart.Charting.Visuals.RenderableSeries.LineDrawMode (the SciChart chart library).
namespace SciChart.Charting.Visuals.RenderableSeries
{
    public enum LineDrawMode
    {
        Gaps,
        ClosedLines
    }
}
