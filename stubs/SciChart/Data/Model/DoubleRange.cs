// Stand-in for SciChart.Data.Model.DoubleRange (the SciChart chart library): a range of numbers.
using System;

namespace SciChart.Data.Model
{
    public class DoubleRange : IRange
    {
        public DoubleRange()
        {
        }

        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public IComparable Min { get; set; } = 0.0;
        public IComparable Max { get; set; } = 0.0;
        public IComparable Diff => (double)Max - (double)Min;

        public IRange SetMinMax(double min, double max)
        {
            Min = min;
            Max = max;
            return this;
        }
    }
}
