// Stand-in for the platform's plot library: one plot of a diagram, its data and configuration.
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Core
{
    public class Plot
    {
        public Plot(PlotConfig config)
        {
            Config = config;
        }

        public PELTELOR.ElreVia.FPlot.IConfig Config { get; private set; }

        internal PlotConfig PlotConfig { get { return (PlotConfig)Config; } }

        public Interval ComputeMinMaxY()
        {
            return PlotConfig.Data.ComputeMinMaxY();
        }

        public void SetXRange(Interval iXrange)
        {
            PlotConfig.Data.SetXRange(iXrange);
        }
    }
}
