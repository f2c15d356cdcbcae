// Stand-in for SciChart.Data.Model.IRange (the SciChart chart library): a range of an axis.
using System;

namespace SciChart.Data.Model
{
    public interface IRange
    {
        IComparable Min { get; set; }
        IComparable Max { get; set; }
        IComparable Diff { get; }
        IRange SetMinMax(double min, double max);
    }
}
