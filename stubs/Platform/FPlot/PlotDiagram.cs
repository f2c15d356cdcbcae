// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FPlot
{
    public class PlotDiagram
    {
        public PlotDiagram(PELTELOR.ElreVia.FPlot.PlotDiagramConfig plotDiagramConfig, PELTELOR.ElreVia.FPlot.PlotAxis aT, PELTELOR.ElreVia.FPlot.PlotAxis aV, PELTELOR.ElreVia.Utilities.IDisplayDriver driver, bool arg4)
        {
        }
        public PELTELOR.ElreVia.FPlot.PlotAxis AxisY { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Plot> Plots { get; set; }

        public void AddPlot(PELTELOR.ElreVia.Utilities.PlotConfig plotConfig)
        {
            throw new System.NotImplementedException();
        }
    }
}
