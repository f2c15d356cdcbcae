// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotAxisConfig
    {
        public PlotAxisConfig(object type)
        {
        }
        public object tag { get; set; }

        public object tValueToStr { get; set; }

        public IEnumerable<uint> eTickMarkShrinkDivisors { get; set; }

        public IEnumerable<uint> eTickMarkGrowFactors { get; set; }

        public AxisScaleConfig sclMinor { get; set; }

        public AxisScaleConfig sclMajor { get; set; }

        public FontConfig fntLabel { get; set; }

        public object stDescription { get; set; }

        public object iTickMarkFixedSubdivisions { get; set; }

        public object dTickMarkFixedDistance { get; set; }

        public double dTickMarkBaseDistance { get; set; }

        public object colLabel { get; set; }

        public bool bLabelMajorTickMarks { get; set; }

        public object bDrawDescription { get; set; }
        public enum EType
        {
            X,
            LeftLinear,
            Value,
            T,
            Y,
            TIME,
            Time
        }
    }
}
