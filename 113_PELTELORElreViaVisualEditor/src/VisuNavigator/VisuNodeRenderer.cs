/*
 * Draws and measures tree table cells whose value is a VisuNodeData: an icon, the text in the
 * node's font style, an optional annotation in a lighter italic, and a yellow band behind the
 * first case-insensitive match of a highlight substring. That substring comes from an optional
 * callback. Width measurement and the editable area reserve the icon width plus 4 px before the
 * text, while drawing reserves the icon width plus 6 px. The plain-text form joins the text and
 * the annotation in parentheses.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    /// <summary>
    /// A node renderer that supports annotations.
    /// In addition to icon and text, annotations may be added to tree nodes.
    /// </summary>
    internal class VisuNodeRenderer : ITreeTableViewRenderer
    {
        #region Delegates

        /// <summary>
        /// Optional callback asked for the highlight substring on every DrawCell; if the callback
        /// is null or returns null or an empty string, nothing is highlighted.
        /// </summary>
        private readonly Func<string> _optHighlightSubstringDelegate;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a renderer without highlighting.
        /// </summary>
        internal VisuNodeRenderer()
            : this(null)
        {
        }

        internal VisuNodeRenderer(Func<string> highlightSubstringDelegate)
        {
            _optHighlightSubstringDelegate = highlightSubstringDelegate;
        }

        #endregion

        #region Static constructor

        private static readonly StringFormat STRING_FORMAT;

        static VisuNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericDefault);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces |
                                        StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }

        #endregion

        #region ITreeTableViewRenderer Members

        /// <summary>
        /// Sums the icon width, 4 px of spacing, the text measured in the view font with the node's
        /// style and, when an annotation exists, the padded annotation measured in italic. Example:
        /// a 16 px icon and 60 px of text with no annotation give 80.
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            #region Preconditions

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException(
                    "The node is not associated with a view.");
            }

            #endregion

            var data = (node.CellValues[nColumnIndex] as VisuNodeData);
            // icon size + 4 px spacing
            int nWidth = data.Icon.Width + 4;
            using (
                Font regularFont = new Font(view.Font, data.TextFontStyle))
            {
                nWidth += TextRenderer.MeasureText(data.Text, regularFont).Width;
            }
            if (data.Annotation != null)
            {
                using (
                    Font italicFont = new Font(view.Font, FontStyle.Italic))
                {
                    nWidth += TextRenderer.MeasureText(AnnotationText(data), italicFont).Width;
                }
            }
            return nWidth;
        }

        /// <summary>
        /// Starts from the cell's text area and removes the icon column plus 4 px on the left, so
        /// an edit box covers only the text. Example: X=100 and Width=200 with a 16 px icon become
        /// X=120 and Width=180.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            #region Preconditions

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            #endregion

            VisuNodeData data = node.CellValues[nColumnIndex] as VisuNodeData;
            Rectangle result = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
            result.X += data.Icon.Width + 4;
            result.Width -= data.Icon.Width + 4;
            return result;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            #region Preconditions

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException(
                    "The node is not associated with a view.");
            }

            #endregion

            // A cell whose value is not a VisuNodeData is left blank.
            VisuNodeData data = node.CellValues[nColumnIndex] as VisuNodeData;
            Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
            // draw the icon
            if (data != null)
            {
                // The icon is centred vertically in the cell: with a cell height of 20 and an icon
                // height of 16, it starts 2 px below the top.
                Rectangle imageBounds = new Rectangle(cellBounds.Left, cellBounds.Top + (cellBounds.Height - data.Icon.Height)/2,
                                                      data.Icon.Width, data.Icon.Height);
                g.DrawImage(data.Icon, imageBounds);
                // The text starts 6 px to the right of the icon, and the remaining width shrinks
                // by the same amount.
                cellBounds.X += data.Icon.Width + 6;
                cellBounds.Width -= (data.Icon.Width + 6);
                // draw the text
                const TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
                                              TextFormatFlags.NoPadding;
                string optHighlight = _optHighlightSubstringDelegate != null
                                          ? _optHighlightSubstringDelegate.Invoke()
                                          : null;
                // An offset of -1 means there is no highlight, either because no substring was
                // given or because it does not occur in the text.
                int offset = !String.IsNullOrEmpty(optHighlight)
                                 ? data.Text.IndexOf(optHighlight, StringComparison.OrdinalIgnoreCase)
                                 : -1;
                int width;
                using (
                    Font regularFont = new Font(view.Font, data.TextFontStyle))
                {
                    if (offset >= 0)
                    {
                        string preString = data.Text.Substring(0, offset);
                        string highlightString = data.Text.Substring(offset, optHighlight.Length);

                        // Measuring the prefix between markers and subtracting the width of the
                        // markers alone cancels the padding that the measurement adds and keeps
                        // leading and trailing spaces counted. The same method gives the
                        // highlight's width.
                        int offsetPixel =
                            TextRenderer.MeasureText("<" + preString + ">", regularFont).Width -
                            TextRenderer.MeasureText("<>", regularFont).Width;
                        int widthPixel =
                            TextRenderer.MeasureText("<" + highlightString + ">", regularFont).Width -
                            TextRenderer.MeasureText("<>", regularFont).Width;

                        // The yellow band is painted before the text so the text stays readable on
                        // top of it; it covers the full cell height.
                        g.FillRectangle(Brushes.Yellow, new Rectangle(cellBounds.X + offsetPixel, cellBounds.Y,
                                                                      widthPixel, cellBounds.Height));
                    }
                    TextRenderer.DrawText(g, data.Text, regularFont, cellBounds, data.TextColor, flags);
                    // The width is measured with the same bounds and flags as the drawing, so it
                    // matches the painted, possibly ellipsized, text; the annotation is placed
                    // directly after it.
                    width = TextRenderer.MeasureText(g, data.Text, regularFont, cellBounds.Size, flags).Width;
                }

                // draw annotation, if neccessary
                if (data.Annotation != null)
                {
                    // draw annotation text
                    cellBounds.X += width;
                    // The annotation takes the rest of the cell and is drawn in a much lighter
                    // tint of the text color.
                    cellBounds.Width -= width;
                    using (
                        Font italicFont = new Font(view.Font, FontStyle.Italic))
                    {
                        TextRenderer.DrawText(g, AnnotationText(data), italicFont, cellBounds,
                                              ControlPaint.LightLight(data.TextColor), flags);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text followed by the annotation in parentheses with no space, for example
        /// "Rect" and "hidden" give "Rect(hidden)". A cell without VisuNodeData gives an empty
        /// string.
        /// </summary>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            #region Preconditions
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            #endregion
            var data = (node.CellValues[nColumnIndex] as VisuNodeData);
            string result = data != null ? data.Text : String.Empty;
            if (data != null && data.Annotation != null)
            {
                result += "(" + data.Annotation + ")";
            }
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds four leading spaces and spaces inside the parentheses, so "x" becomes "    ( x )".
        /// GetPreferredWidth and DrawCell both use this string, so the measured width matches what
        /// is painted.
        /// </summary>
        private string AnnotationText(VisuNodeData data)
        {
            #region Preconditions

            System.Diagnostics.Debug.Assert(data != null, "data != null");
            System.Diagnostics.Debug.Assert(data.Annotation != null, "data.Annotation != null");

            #endregion
            return "    ( " + data.Annotation + " )";
        }

        #endregion
    }
}
