// Stand-in for SciChart.Charting.Visuals.Axes.NumericAxis (the SciChart chart library).
namespace SciChart.Charting.Visuals.Axes
{
    public class NumericAxis : AxisBase
    {
    }
}
