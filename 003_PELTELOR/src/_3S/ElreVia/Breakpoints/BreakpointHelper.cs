using System.Drawing;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// Paints the mark of a breakpoint for the editors: a red dot when it is enabled, a red ring
    /// when it is disabled.
    /// </summary>
    internal class BreakpointHelper : IBPHelper
    {
        public void PaintBreakpoint(IBP breakpoint, Graphics g, Rectangle r)
        {
            int nSize = System.Math.Min(r.Width, r.Height) - 2;
            if (nSize <= 0)
                return;
            var circle = new Rectangle(r.X + (r.Width - nSize) / 2, r.Y + (r.Height - nSize) / 2, nSize, nSize);
            if (breakpoint.IsEnabled)
                g.FillEllipse(Brushes.Red, circle);
            else
                g.DrawEllipse(Pens.Red, circle);
        }
    }
}
