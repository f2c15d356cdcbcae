// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IBPHelper
    {
        void PaintBreakpoint(IBP breakpoint, Graphics g, Rectangle r);
    }
}
