// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotDiagramConfig
    {
        public PlotDiagramConfig(Color bgColor, Color bgColorSel)
        {
        }
    }
}
