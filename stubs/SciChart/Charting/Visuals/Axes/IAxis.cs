// Stand-in for SciChart.Charting.Visuals.Axes.IAxis (the SciChart chart library): an axis of a chart.
using System;
using SciChart.Charting.Visuals.Events;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes
{
    public interface IAxis
    {
        event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;
        string Id { get; set; }
        IRange VisibleRange { get; set; }
        IRange DataRange { get; }
        AutoRange AutoRange { get; set; }
    }
}
