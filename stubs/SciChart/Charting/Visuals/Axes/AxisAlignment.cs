// Stand-in for SciChart.Charting.Visuals.Axes.AxisAlignment (the SciChart chart library).
namespace SciChart.Charting.Visuals.Axes
{
    public enum AxisAlignment
    {
        Default,
        Left,
        Right,
        Top,
        Bottom
    }
}
