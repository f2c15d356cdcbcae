// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPHelper2 : PELTELOR.ElreVia.Utilities.IBPHelper
    {
        void PaintBreakpoint(PELTELOR.ElreVia.Breakpoints.IBP breakpoint, object instancePath, System.Drawing.Graphics g, System.Drawing.Rectangle r);
    }
}
