// Stand-in for SciChart.Charting.Visuals.ISciChartController (the SciChart chart library).
using System;

namespace SciChart.Charting.Visuals
{
    public interface ISciChartController
    {
        void AnimateZoomExtentsX(TimeSpan duration);
    }
}
