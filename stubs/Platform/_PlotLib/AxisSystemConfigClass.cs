// Stand-in for the platform's plot library (PELTELOR.ElreVia._PlotLib.AxisSystemConfigClass): the
// configuration of an axis system.
using System.Drawing;

namespace PELTELOR.ElreVia._PlotLib
{
    public class AxisSystemConfigClass
    {
        public PointF pDirection;
        public PointF pPosition;
        public int nPaintArrow;
    }
}
