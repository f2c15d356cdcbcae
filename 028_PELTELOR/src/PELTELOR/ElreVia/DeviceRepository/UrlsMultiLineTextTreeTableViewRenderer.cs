/*
 * Draws URL cells in a tree table like its multi-line text base class, but shows the localized
 * no-URL hint on one line in place of an empty cell. DrawCell and GetPreferredWidth both use the
 * hint for blank text, and GetFontStyle makes the fonts built here italic. A single shared
 * instance is exposed through UrlsMultilineString.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Identical to MultilineTextTreeTableViewRenderer, except that the hints about no specified urls is rendered instead of empty strings
    /// </summary>
    class UrlsMultiLineTextTreeTableViewRenderer : MultilineTextTreeTableViewRenderer
    {
        /// <summary>
        /// Returns the one shared renderer created when the type is initialized.
        /// </summary>
        public static new ITreeTableViewRenderer UrlsMultilineString
        {
            get
            {
                return s_multilineString;
            }
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if ((node != null) && (g != null))
            {
                TreeTableView view = node.View;
                if (view != null)
                {
                    // A value that is null, whitespace, or not a string counts as blank, because
                    // the as-cast then yields null.
                    if (String.IsNullOrWhiteSpace(node.CellValues[nColumnIndex] as string))
                    {
                        String stText = Strings.DeviceDownloadNoUrlSpecified;
                        // CRLF is replaced before lone CR and LF so that a CRLF becomes two spaces
                        // rather than four: "a\r\nb" is drawn as "a  b".
                        stText = stText.Replace("\r\n", "  ");
                        stText = stText.Replace("\r", "  ");
                        stText = stText.Replace("\n", "  ");
                        StringFormat strFormat = GetStringFormat(view, nColumnIndex);

                        Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                        // The text rectangle is inset 2 pixels on the left, matching the 2 pixels
                        // that GetPreferredWidth adds.
                        rect.X = rect.X + 2;
                        rect.Width = rect.Width - 2 ;

                        using (Brush backBrush = this.GetBackColorBrush(node, nColumnIndex))
                        {
                            g.FillRectangle(backBrush, rect);
                        }

                        using (Brush brushFore = GetForeColorBrush(node, nColumnIndex))
                        {
                            using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                            {
                                // Text longer than MAX_STRING_LENGTH (4096) characters is cut
                                // before it is drawn.
                                if (stText.Length > MAX_STRING_LENGTH)
                                {
                                    stText = stText.Substring(0, MAX_STRING_LENGTH);
                                }
                                g.DrawString(stText, font, brushFore, rect, strFormat);
                            }
                        }
                        return;
                    }
                    // Non-blank cells are drawn by the base renderer unchanged.
                    base.DrawCell(node, nColumnIndex, g);
                }
            }
        }

        /// <summary>
        /// Throws for a null node or graphics, or for a node with no view. Otherwise it measures
        /// the cell text, or the hint when the text is blank, with TextRenderer and adds 2 pixels.
        /// Unlike DrawCell, this measures the hint with its line breaks intact.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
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
                throw new ArgumentException("The node is not associated with a view.");
            }


            string stText = this.GetStringForPreferredWidth(node, nColumnIndex);
            if (String.IsNullOrWhiteSpace(stText))
            {
                stText = Strings.DeviceDownloadNoUrlSpecified;
            }

            int nPreferredWidth = 0;
            if (!String.IsNullOrEmpty(stText))
            {
                StringFormat strFormat = GetStringFormat(view, nColumnIndex);

                using(Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    nPreferredWidth = TextRenderer.MeasureText(stText, font).Width;
                }
                nPreferredWidth = nPreferredWidth + 2;
            }
            else
            {
                // Reached only when the hint itself is empty.
                nPreferredWidth = 2;
            }

            return nPreferredWidth;
        }

        // This method allows to change the font for the rendered text fields for each node.

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Italic for every node and column.
            return FontStyle.Italic;
        }

        private static ITreeTableViewRenderer s_multilineString = new UrlsMultiLineTextTreeTableViewRenderer();
        private static readonly int MAX_STRING_LENGTH = 4096;
    }
}
