// Stand-in for SciChart.Data.Model.TimeSpanRange (the SciChart chart library): a range of times.
using System;

namespace SciChart.Data.Model
{
    public class TimeSpanRange : IRange
    {
        public TimeSpanRange(TimeSpan min, TimeSpan max)
        {
            Min = min;
            Max = max;
        }

        public IComparable Min { get; set; }
        public IComparable Max { get; set; }
        public IComparable Diff => (TimeSpan)Max - (TimeSpan)Min;

        public IRange SetMinMax(double min, double max)
        {
            Min = TimeSpan.FromTicks((long)min);
            Max = TimeSpan.FromTicks((long)max);
            return this;
        }
    }
}
