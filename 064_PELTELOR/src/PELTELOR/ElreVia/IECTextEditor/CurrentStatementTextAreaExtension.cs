/*
 * Fills the current statement's span with yellow. It only does so when the statement the base
 * class cached belongs to this editor's project, object and instance path and lies on the painted
 * line.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class CurrentStatementTextAreaExtension : CurrentStatementExtension
    {
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            // The value -1 means the cached statement length sets the span. With localization
            // active, the document's line-end offset replaces it.
            var lineEndOffset = -1;
            if (_textEditor != null && _textEditor.LocalizationActive)
                lineEndOffset = _textEditor.GetTextDocument(bToModify:false).GetLineEndOffset(nPhysicalLine);
            // Only the exact cached line is filled here. The implicit-return mapping to the last
            // line used by the margin arrow is not applied.
            if (_bHasCurrentStatement && _nCurrentProjectHandle == _textEditor.ProjectHandle && _currentObjectGuid == _textEditor.ObjectGuid && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath && _nCurrentLine == nPhysicalLine)
            {
                var nPixelOffsetStart = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, _nCurrentOffset).X;
                // The end column is the offset plus the span length, converted to a pixel x by the
                // editor control.
                var nPixelOffsetEnd = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, _nCurrentOffset + (lineEndOffset >= 0 ? lineEndOffset : _nCurrentLength)).X;
                g.FillRectangle(Brushes.Yellow, nPixelOffsetStart, y, nPixelOffsetEnd - nPixelOffsetStart, _textEditor.SynEdControl.TextArea.LineHeight);
            }
        }
    }
}
