using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Bookmarks;
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Paints a cyan box on each physical line that holds a bookmark of the edited object. The set
    /// of lines is cached and rebuilt when the text or bookmarks change.
    /// </summary>
    class BookmarkExtension : TextAreaExtension
    {
        /// <summary>
        /// The text editor.
        /// </summary>
        private IECTextEditor _textEditor;

        /// <summary>
        /// Physical lines with bookmarks.
        /// </summary>
        private HashSet<int> _bookmarkLines;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="textEditor">The text editor.</param>
        public void Initialize(IECTextEditor textEditor)
        {
            if (textEditor == null) throw new ArgumentNullException("textEditor");

            _textEditor = textEditor;

            // Every handler attached here must be detached in Uninitialize, so the two lists have
            // to stay in step.
            _textEditor.TextChanged += OnTextChanged;
            APEnvironment.BookmarkMgr.BookmarkSet += OnBookmarkSet;
            APEnvironment.BookmarkMgr.BookmarkCleared += OnBookmarkCleared;
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            _textEditor.TextChanged -= OnTextChanged;
            APEnvironment.BookmarkMgr.BookmarkSet -= OnBookmarkSet;
            APEnvironment.BookmarkMgr.BookmarkCleared -= OnBookmarkCleared;
        }

        /// <summary>
        /// Paints the current line.
        /// </summary>
        /// <param name="g">The graphics surface.</param>
        /// <param name="nScreenLine">The screen line.</param>
        /// <param name="nPhysicalLine">The physical line.</param>
        /// <param name="nStart">The x-coord to start the painting.</param>
        /// <param name="nEnd">The x-coord to end the painting.</param>
        /// <param name="y">The y-coord to start the painting.</param>
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            if (_textEditor == null) return;
            // The bookmark set is built lazily on the first paint, so painting works even before
            // any change event has fired.
            if (!IsBookmarkLine(nPhysicalLine)) return;

            // Insets the box by 2 pixels on each side and 3 pixels top and bottom. With a line
            // height of 18 and a margin from 0 to 20, that gives a box at (2, y+3) of size 16 x
            // 12.
            var bookmarkRect = new Rectangle(nStart + 2, y + 3, nEnd - nStart - 4, _textEditor.SynEdControl.TextArea.LineHeight - 6);
            g.FillRectangle(Brushes.Cyan, bookmarkRect);
            g.DrawRectangle(Pens.DarkCyan, bookmarkRect);
        }

        /// <summary>
        /// Determines whether there is a bookmark for that line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns>
        /// <c>true</c> if there is a bookmark; otherwise, <c>false</c>.
        /// </returns>
        private bool IsBookmarkLine(int line)
        {
            if (_bookmarkLines == null) _bookmarkLines = GetBookmarkLines(_textEditor);
            return _bookmarkLines.Contains(line);
        }

        /// <summary>
        /// Invalidates the attribs and repaints the margin area if needed.
        /// </summary>
        private void MaybeInvalidateBookmarkLinesAndRepaint()
        {
            // Only repaints when the set of lines actually differs. Typing that doesn't move a
            // bookmark therefore causes no margin repaint.
            var newBPLines = GetBookmarkLines(_textEditor);
            if (_bookmarkLines == null || !_bookmarkLines.SetEquals(newBPLines))
            {
                _bookmarkLines = newBPLines;
                _textEditor.SynEdControl.MarginArea.Repaint();
            }
        }

        /// <summary>
        /// A bookmark position packs a line id and an offset. Only the id is used to find the line,
        /// and bookmarks whose id no longer maps to a line (result below 0) are dropped.
        /// </summary>
        private static HashSet<int> GetBookmarkLines(IECTextEditor textEditor)
        {
            var bmLines = new HashSet<int>();
            foreach (var bookmark in APEnvironment.BookmarkMgr.GetBookmarksFast(textEditor.ProjectHandle, textEditor.ObjectGuid))
            {
                long nBPId; short nOffset;
                PositionHelper.SplitPosition(bookmark.Position, out nBPId, out nOffset);
                var line = textEditor.GetTextDocument(bToModify: false).FindLineById(nBPId);
                if (line >= 0)
                    bmLines.Add(line);
            }
            return bmLines;
        }

        #region event handling
        private void OnTextChanged(object sender, EventArgs e)
        {
            MaybeInvalidateBookmarkLinesAndRepaint();
        }

        private void OnBookmarkSet(object sender, BookmarkEventArgs e)
        {
            MaybeInvalidateBookmarkLinesAndRepaint();
        }

        private void OnBookmarkCleared(object sender, BookmarkEventArgs e)
        {
            MaybeInvalidateBookmarkLinesAndRepaint();
        }
        #endregion
    }
}
