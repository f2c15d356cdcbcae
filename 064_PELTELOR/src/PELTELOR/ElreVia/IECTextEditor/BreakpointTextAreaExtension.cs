/*
 * Highlights the source span of each active breakpoint on the line: a filled coral box for enabled
 * ones, a red outline for disabled ones. Spans come from the base class's per-line cache.
 */
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class BreakpointTextAreaExtension : BreakpointExtension
    {
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            // The value -1 means each breakpoint's own Length sets the span. With localization
            // active, the document's line-end offset is used instead.
            var lineEndOffset = -1;
            if (_textEditor != null && _textEditor.LocalizationActive)
                lineEndOffset = _textEditor.GetTextDocument(bToModify:false).GetLineEndOffset(nPhysicalLine);
            foreach (var bp in GetActiveBreakpoints(nPhysicalLine))
            {
                long nBPId; short nOffset;
                // The base cache is already grouped by line, so only the column offset from the
                // split position is used.
                PositionHelper.SplitPosition(bp.Position, out nBPId, out nOffset);
                var nPixelOffsetStart = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, nOffset).X;
                // Columns are converted to pixels. Example: offset 4 and length 6 give columns 4
                // to 10.
                var nPixelOffsetEnd = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, nOffset + ( lineEndOffset >= 0 ? lineEndOffset : bp.Length)).X;
                if (bp.IsEnabled)
                    g.FillRectangle(Brushes.LightCoral, nPixelOffsetStart, y, nPixelOffsetEnd - nPixelOffsetStart, _textEditor.SynEdControl.TextArea.LineHeight);
                else
                    g.DrawRectangle(Pens.Red, nPixelOffsetStart, y, nPixelOffsetEnd - nPixelOffsetStart, _textEditor.SynEdControl.TextArea.LineHeight);
            }
        }
    }
}
