// Stand-in for SciChart.Charting.Visuals.Axes.TimeSpanAxis (the SciChart chart library).
namespace SciChart.Charting.Visuals.Axes
{
    public class TimeSpanAxis : AxisBase
    {
    }
}
