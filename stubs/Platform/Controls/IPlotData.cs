// Stand-in for the platform's plot library: the points a plot draws, limited to a range of x.
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls
{
    public interface IPlotData
    {
        int Count { get; }

        Vector2 Get(int idx);

        void SetXRange(Interval ivXRange);

        Interval ComputeMinMaxY();
    }
}
