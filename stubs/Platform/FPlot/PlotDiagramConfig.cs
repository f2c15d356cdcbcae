// Stand-in for the platform's plot library: the background colors of a diagram, plain and selected.
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotDiagramConfig
    {
        public PlotDiagramConfig(Color bgColor, Color bgColorSel)
        {
            BgColor = bgColor;
            BgColorSel = bgColorSel;
        }

        public Color BgColor { get; private set; }

        public Color BgColorSel { get; private set; }
    }
}
