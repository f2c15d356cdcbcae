// Stand-in for the platform's plot library: the configuration of one plot (its data, pen, line and
// point type, warning limits and the object it belongs to).
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotConfig : IConfig
    {
        public enum ELineType { AKT, PROP, TRAPEZ }

        public enum EPointType { NONE, POINT, MARKER }

        public PlotConfig(IPlotData data, PenConfig pen, ELineType lineType, EPointType pointType, WarningLimit maxWarning, WarningLimit minWarning, object tag)
        {
            Data = data;
            Pen = pen;
            LineType = lineType;
            PointType = pointType;
            MaxWarning = maxWarning;
            MinWarning = minWarning;
            this.tag = tag;
        }

        public IPlotData Data { get; }

        public PenConfig Pen { get; }

        public ELineType LineType { get; }

        public EPointType PointType { get; }

        public WarningLimit MaxWarning { get; }

        public WarningLimit MinWarning { get; }

        public object tag { get; private set; }

        public TValueToStr tValueToStr { get { return null; } }
    }
}
