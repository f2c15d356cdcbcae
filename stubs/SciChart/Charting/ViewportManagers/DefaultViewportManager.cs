// Stand-in for SciChart.Charting.ViewportManagers.DefaultViewportManager (the SciChart chart
// library): the viewport of a chart surface; no surface draws here, so zooming changes nothing.
using System;
using SciChart.Charting.Visuals;

namespace SciChart.Charting.ViewportManagers
{
    public class DefaultViewportManager : IViewportManager, ISciChartController
    {
        public virtual void AnimateZoomExtentsX(TimeSpan duration)
        {
        }
    }
}
