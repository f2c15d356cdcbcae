// Stand-in for SciChart.Charting.Visuals.PointMarkers.BasePointMarker (the SciChart chart library).
using System.Windows.Controls;
using System.Windows.Media;

namespace SciChart.Charting.Visuals.PointMarkers
{
    public abstract class BasePointMarker : Control
    {
        public Color Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }
}
