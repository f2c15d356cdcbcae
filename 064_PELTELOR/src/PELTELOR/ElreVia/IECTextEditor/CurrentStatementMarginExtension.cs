/*
 * Draws an arrow in the margin at the current statement's line, using state the base class cached.
 * The arrow is yellow when that statement is on top of the call stack and green for a deeper
 * frame. An implicit-return position is shown on the buffer's last line instead of its own line.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class CurrentStatementMarginExtension : CurrentStatementExtension
    {
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            // The two branches share the same geometry and differ only in fill. Both require
            // _bHasCurrentStatement, which the base class sets only for this editor's project,
            // object and instance path.
            if (_bHasCurrentStatement && _bIsOnStackTop && (_nCurrentLine == nPhysicalLine || (_bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount-1)))
            {
                // The arrow is 8 scaled units wide and tall, so 4 is subtracted to center it.
                // Example at zoom 1.0 with nStart 0, nEnd 20, LineHeight 16 and y 100: nCenter is
                // 6 and nTop is 104, so the arrow spans x 6 to 14 and y 104 to 112.
                int nCenter = (nStart + nEnd) / 2 - ApplyZoomFactor(4);
                int nTop = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - ApplyZoomFactor(4);
                // The shaft runs from x 0 to 4 between y 2 and 6, and the head widens to y 0 to 8
                // with its tip at (8,4). The last point repeats the first. ApplyZoomFactor
                // truncates, so zoom 1.5 maps 2, 4, 6, 8 to 3, 6, 9, 12.
                Point[] aArrow = new Point[] {
                    new Point(nCenter + ApplyZoomFactor(0), nTop + ApplyZoomFactor(2)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(2)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(0)),
                    new Point(nCenter + ApplyZoomFactor(8), nTop + ApplyZoomFactor(4)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(8)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(6)),
                    new Point(nCenter + ApplyZoomFactor(0), nTop + ApplyZoomFactor(6)),
                    new Point(nCenter + ApplyZoomFactor(0), nTop + ApplyZoomFactor(2)),
                };
                g.FillPolygon(Brushes.Yellow, aArrow);
                g.DrawPolygon(Pens.Black, aArrow);
            }
            else if (_bHasCurrentStatement && (_nCurrentLine == nPhysicalLine || (_bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount-1)))
            {
                int nCenter = (nStart + nEnd) / 2 - ApplyZoomFactor(4);
                int nTop = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - ApplyZoomFactor(4);
                Point[] aArrow = new Point[] {
                    new Point(nCenter + ApplyZoomFactor(0), nTop + ApplyZoomFactor(2)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(2)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(0)),
                    new Point(nCenter + ApplyZoomFactor(8), nTop + ApplyZoomFactor(4)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(8)),
                    new Point(nCenter + ApplyZoomFactor(4), nTop + ApplyZoomFactor(6)),
                    new Point(nCenter + ApplyZoomFactor(0), nTop + ApplyZoomFactor(6)),
                    new Point(nCenter + ApplyZoomFactor(0), nTop + ApplyZoomFactor(2)),
                };
                g.FillPolygon(Brushes.Green, aArrow);
                g.DrawPolygon(Pens.Black, aArrow);
            }
        }
    }
}
