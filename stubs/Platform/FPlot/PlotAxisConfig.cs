// Stand-in for the platform's plot library: the configuration of an axis (how it is scaled,
// labelled and drawn). The time axis is the X axis, a value axis a Y axis.
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotAxisConfig : IConfig
    {
        public enum EType
        {
            T,
            Value,
            X = T,
            Time = T,
            TIME = T,
            Y = Value,
            LeftLinear = Value
        }

        public PlotAxisConfig(EType type)
        {
            Type = type;
        }

        public EType Type { get; private set; }

        public object tag { get; set; }
        public TValueToStr tValueToStr { get; set; }
        public IEnumerable<uint> eTickMarkShrinkDivisors { get; set; }
        public IEnumerable<uint> eTickMarkGrowFactors { get; set; }
        public AxisScaleConfig sclMinor { get; set; }
        public AxisScaleConfig sclMajor { get; set; }
        public FontConfig fntLabel { get; set; }
        public string stDescription { get; set; }
        public int iTickMarkFixedSubdivisions { get; set; }
        public double dTickMarkFixedDistance { get; set; }
        public double dTickMarkBaseDistance { get; set; }
        public Color colLabel { get; set; }
        public bool bLabelMajorTickMarks { get; set; }
        public bool bDrawDescription { get; set; }
    }
}
