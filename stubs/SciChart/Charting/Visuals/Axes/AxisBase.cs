// Stand-in for SciChart.Charting.Visuals.Axes.AxisBase (the SciChart chart library): an axis control;
// setting its visible range raises VisibleRangeChanged. No chart draws it here, so the range of its
// data is the range it shows.
using System;
using System.Windows.Controls;
using SciChart.Charting.Visuals.Events;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes
{
    public abstract class AxisBase : Control, IAxis
    {
        private IRange visibleRange;

        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        public string Id { get; set; }
        public string AxisTitle { get; set; }
        public string TextFormatting { get; set; }
        public string CursorTextFormatting { get; set; }
        public double StrokeThickness { get; set; }
        public AxisAlignment AxisAlignment { get; set; }
        public AutoRange AutoRange { get; set; }

        public IRange VisibleRange
        {
            get { return visibleRange; }
            set
            {
                IRange old = visibleRange;
                visibleRange = value;
                VisibleRangeChanged?.Invoke(this, new VisibleRangeChangedEventArgs(old, value));
            }
        }

        public IRange DataRange => visibleRange;
    }
}
