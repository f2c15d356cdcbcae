// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IBPHelper
    {
        void PaintBreakpoint(PELTELOR.ElreVia.Breakpoints.IBP breakpoint, System.Drawing.Graphics g, System.Drawing.Rectangle r);
    }
}
