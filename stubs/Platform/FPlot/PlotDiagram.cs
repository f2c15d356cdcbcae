// Stand-in for the platform's plot library: a diagram with its time and value axes and its plots.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotDiagram
    {
        private readonly List<Plot> _plots = new List<Plot>();

        public PlotDiagram(PlotDiagramConfig config, PlotAxis aT, PlotAxis aV, IDisplayDriver driver, bool bDrawBackground)
        {
            Config = config;
            AxisT = aT;
            AxisY = aV;
        }

        public PlotDiagramConfig Config { get; private set; }

        public PlotAxis AxisT { get; private set; }

        public PlotAxis AxisY { get; set; }

        public IEnumerable<Plot> Plots { get { return _plots; } }

        internal IList<Plot> PlotList { get { return _plots; } }

        public void AddPlot(PlotConfig plotConfig)
        {
            _plots.Add(new Plot(plotConfig));
        }
    }
}
