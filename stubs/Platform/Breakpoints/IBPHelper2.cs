// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPHelper2 : IBPHelper
    {
        void PaintBreakpoint(IBP breakpoint, object instancePath, Graphics g, Rectangle r);
    }
}
