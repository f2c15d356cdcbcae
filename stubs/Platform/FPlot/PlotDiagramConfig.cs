// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FPlot
{
    public class PlotDiagramConfig
    {
        public PlotDiagramConfig(System.Drawing.Color bgColor, System.Drawing.Color bgColorSel)
        {
        }
    }
}
