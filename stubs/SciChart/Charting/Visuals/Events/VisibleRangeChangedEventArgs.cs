// Stand-in for SciChart.Charting.Visuals.Events.VisibleRangeChangedEventArgs (the SciChart chart library).
using System;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Events
{
    public class VisibleRangeChangedEventArgs : EventArgs
    {
        public VisibleRangeChangedEventArgs(IRange oldVisibleRange, IRange newVisibleRange)
        {
            OldVisibleRange = oldVisibleRange;
            NewVisibleRange = newVisibleRange;
        }

        public IRange OldVisibleRange { get; }
        public IRange NewVisibleRange { get; }
    }
}
