// Stand-in for SciChart.Data.Numerics.ResamplingMode (the SciChart chart library).
namespace SciChart.Data.Numerics
{
    public enum ResamplingMode
    {
        None,
        MinMax,
        Mid,
        Max,
        Min,
        Auto
    }
}
