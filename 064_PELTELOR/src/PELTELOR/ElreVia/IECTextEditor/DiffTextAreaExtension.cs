/*
 * Paints line backgrounds for a diff view in the editor control, asking a callback for each
 * physical line's diff and accept state after the base painting. Accepted lines get gold and
 * not-accepted differing lines get light gray, and no extra fill is drawn for unchanged,
 * not-accepted lines.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class DiffTextAreaExtension : TextAreaExtension
    {
        #region Members

        private SynEdControl _synEdControl;
        private TextDiffCallbackHandler _textDiffCallback;

        #endregion
        #region Constructors

        /// <summary>
        /// Both arguments are required and are kept for every later paint call.
        /// </summary>
        internal DiffTextAreaExtension(SynEdControl synEdControl, TextDiffCallbackHandler textDiffCallback)
        {
            if (synEdControl == null)
                throw new ArgumentNullException("synEdControl");
            if (textDiffCallback == null)
                throw new ArgumentNullException("textDiffCallback");

            _synEdControl = synEdControl;
            _textDiffCallback = textDiffCallback;
        }

        #endregion
        #region TextAreaExtension overrides

        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            DiffState diffState;
            AcceptState acceptState;
            // Queried once for each painted line with the physical line number, so the callback
            // must answer quickly and for any line the editor can show.
            _textDiffCallback(nPhysicalLine, out diffState, out acceptState);

            // Accept state wins over diff state: any value other than NotAccepted gives gold
            // regardless of the diff, and the fill spans the whole control width and one line
            // height.
            if (acceptState != AcceptState.NotAccepted)
                g.FillRectangle(Brushes.Gold, 0, y, _synEdControl.Width, _synEdControl.TextArea.LineHeight);
            else if (diffState != DiffState.Equal)
                g.FillRectangle(Brushes.LightGray, 0, y, _synEdControl.Width, _synEdControl.TextArea.LineHeight);
        }

        #endregion
    }
}
