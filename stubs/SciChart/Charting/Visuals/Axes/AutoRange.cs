// Stand-in for SciChart.Charting.Visuals.Axes.AutoRange (the SciChart chart library).
namespace SciChart.Charting.Visuals.Axes
{
    public enum AutoRange
    {
        Once,
        Always,
        Never
    }
}
