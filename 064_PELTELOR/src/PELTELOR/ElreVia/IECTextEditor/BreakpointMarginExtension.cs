/*
 * Paints one breakpoint glyph per line in the margin. It picks a single breakpoint from those the
 * base class cached for the line and sizes a circle from the line height. The breakpoint manager's
 * helper draws it. Lines with no breakpoint get a light-gray dot only while an application is
 * online and the line accepts breakpoints.
 */
using PELTELOR.ElreVia.Breakpoints;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class BreakpointMarginExtension : BreakpointExtension
    {
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
            IBP5 effectiveBP = null;
            // Each entry is cast to IBP5, so any other type throws here. A later breakpoint
            // replaces the chosen one if the chosen one is disabled, or if it has a condition and
            // the later one is enabled. Example [disabled A, enabled conditional B, enabled plain
            // C]: A is taken, B replaces it, then C replaces B.
            foreach (IBP5 bp in GetActiveBreakpoints(nPhysicalLine))
            {
                if (effectiveBP == null
                    || !effectiveBP.IsEnabled ||
                    (!string.IsNullOrEmpty(effectiveBP.Condition) && bp.IsEnabled))
                    effectiveBP = bp;
            }

            Point location = new Point((nStart + nEnd) / 2, y + _textEditor.SynEdControl.TextArea.LineHeight / 2);
            // With LineHeight 20 the center sits at y+10, the radius is 7 and the rectangle is 14
            // by 14.
            int radius = _textEditor.SynEdControl.TextArea.LineHeight / 2 - 3;
            var rect = new Rectangle(location.X - radius, location.Y - radius, radius * 2, radius * 2);
            var bpH = APEnvironment.BPMgr.CreateBreakpointHelper();

            if (effectiveBP != null)
            {
                // The IBPHelper2 overload also receives the editor's instance path.
                if (bpH is IBPHelper2)
                    ((IBPHelper2)bpH).PaintBreakpoint(effectiveBP, _textEditor.OnlineState.InstancePath, g, rect);
                else
                    bpH.PaintBreakpoint(effectiveBP, g, rect);
            }
            else
            {
                if (_textEditor.OnlineState.OnlineApplication != System.Guid.Empty &&
                    IsValidBreakpointLine(nPhysicalLine))
                    g.FillEllipse(Brushes.LightGray, rect);
            }
        }
    }
}
