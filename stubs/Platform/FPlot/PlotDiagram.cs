// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotDiagram
    {
        public PlotDiagram(PlotDiagramConfig plotDiagramConfig, PlotAxis aT, PlotAxis aV, IDisplayDriver driver, bool arg4)
        {
        }
        public PlotAxis AxisY { get; set; }

        public IEnumerable<Plot> Plots { get; set; }

        public void AddPlot(PlotConfig plotConfig)
        {
            throw new NotImplementedException();
        }
    }
}
