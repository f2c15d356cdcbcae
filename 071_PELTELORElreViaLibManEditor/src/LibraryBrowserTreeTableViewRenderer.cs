using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Class implementing the <see cref="ITreeTableViewRenderer"/> interface for
    /// rendering library browser nodes.
    /// </summary>
    internal class LibraryBrowserTreeTableViewRenderer : ITreeTableViewRenderer
    {
        #region Fields

        private static readonly StringFormat STRING_FORMAT;
        private static readonly Icon ICON_CATEGORY;
        private static readonly Icon ICON_TITLECOMPANY;
        private static readonly Icon ICON_VERSION;
        private bool _bInsertMode;
        private bool _bOmitVersions;

        #endregion

        #region Constructors

        /// <summary>
        /// Icons and format are built once per type and shared by every renderer instance. The
        /// resource names must match the embedded resource paths exactly.
        /// </summary>
        static LibraryBrowserTreeTableViewRenderer()
        {
            ICON_CATEGORY = (Icon)APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserTreeTableViewRenderer), @"PELTELOR.ElreVia.LibManEditor.Resources.Category.ico");
            ICON_TITLECOMPANY = (Icon)APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserTreeTableViewRenderer), @"PELTELOR.ElreVia.LibManEditor.Resources.DependentLibrary.ico");
            ICON_VERSION = (Icon)APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryBrowserTreeTableViewRenderer), @"PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");
            // Starts from typographic settings, which leave out the extra padding GDI+ adds by
            // default, so measured widths line up with drawn text.
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            // Each label stays on one line: overflow is cut with an ellipsis instead of wrapping,
            // and trailing blanks count toward measured width.
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            // An '&' in a library name is drawn as is rather than underlining the next character.
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryBrowserTreeTableViewRenderer"/> class.
        /// </summary>
        /// <param name="bInsertMode"><c>true</c> if the renderer shall mark nodes whose parent is selected;
        /// <c>false</c> otherwise.</param>
        /// <param name="bOmitVersions"><c>true</c> if the version text shall not be drawn;
        /// <c>false</c> otherwise.</param>
        public LibraryBrowserTreeTableViewRenderer(bool bInsertMode, bool bOmitVersions)
        {
            _bInsertMode = bInsertMode;
            _bOmitVersions = bOmitVersions;
        }

        #endregion

        #region ITreeTableViewRenderer Members

        /// <summary>
        /// Renders the specified cell.
        /// </summary>
        /// <param name="node">The node that is displaying the cell.</param>
        /// <param name="nColumnIndex">Column index.</param>
        /// <param name="g">Drawing surface.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is <c>null</c>.</exception>
        public void DrawCell(
            TreeTableViewNode node,
            int nColumnIndex,
            System.Drawing.Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");
            TreeTableView browser = node.View;
            if (browser == null) throw new ArgumentException("The node is not associated with a view.");
            ITreeTableNode modelNode = browser.GetModelNode(node);
            Rectangle rectBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.LabelOnly);
            // Keeps a 2 px gap between the cell edge and the icon or text.
            rectBounds.X += 2;
            rectBounds.Width -= 2;
            // In insert mode, children of a selected node get a light yellow background. Otherwise
            // the background is left untouched.
            Brush backgroundColor = _bInsertMode && node.Parent != null && node.Parent.Selected ? Brushes.LightYellow : Brushes.Transparent;
            g.FillRectangle(backgroundColor, rectBounds);
            Icon icon;
            // Title-version-company nodes share the version icon. Unknown node types get no icon,
            // and their text starts at the inset edge.
            if (modelNode is LibraryCategoryNode)
            {
                icon = ICON_CATEGORY;
            }
            else if (modelNode is LibraryTitleCompanyNode)
            {
                icon = ICON_TITLECOMPANY;
            }
            else if (modelNode is LibraryVersionNode)
            {
                icon = ICON_VERSION;
            }
            else if (modelNode is LibraryTitleVersionCompanyNode)
            {
                icon = ICON_VERSION;
            }
            else
            {
                icon = null;
            }
            if (icon != null)
            {
                g.DrawIcon(icon, rectBounds.X, rectBounds.Y);
                // The icon is drawn at its own size at the top of the cell. Text then starts past
                // it plus a 4 px gap, e.g. a 16 px icon moves text 20 px right.
                rectBounds.X += icon.Width + 4;
            }
            if (modelNode is LibraryCategoryNode)
            {
                // The derived bold font is created per draw and disposed here. The view's own font
                // is not disposed.
                using (Font font = new Font(browser.Font, FontStyle.Bold))
                {
                    g.DrawString(((LibraryCategoryNode)modelNode).Category, font, Brushes.Black, rectBounds, STRING_FORMAT);
                }
            }
            else if (modelNode is LibraryTitleCompanyNode)
            {
                string title = ((LibraryTitleCompanyNode)modelNode).Title;
                string company = ((LibraryTitleCompanyNode)modelNode).Company;
                // The title gets its measured width plus a 10 px gap, and the company gets the
                // rest. E.g. a 300 px cell with an 80 px title puts the company at X+90, 210 px
                // wide.
                int nWidth = g.MeasureString(title, browser.Font).ToSize().Width;
                nWidth += 10;
                Rectangle rectTitle = new Rectangle(rectBounds.X, rectBounds.Y, nWidth, rectBounds.Height);
                Rectangle rectCompany = new Rectangle(rectBounds.X + nWidth, rectBounds.Y, rectBounds.Width - nWidth, rectBounds.Height);
                g.DrawString(title, browser.Font, Brushes.Black, rectTitle, STRING_FORMAT);
                using (Font italic = new Font(browser.Font, FontStyle.Italic))
                {
                    g.DrawString(company, italic, Brushes.Gray, rectCompany, STRING_FORMAT);
                }
            }
            else if (modelNode is LibraryVersionNode)
            {
                g.DrawString(((LibraryVersionNode)modelNode).Version, browser.Font, Brushes.Black, rectBounds);
            }
            else if (modelNode is LibraryTitleVersionCompanyNode)
            {
                string title = ((LibraryTitleVersionCompanyNode)modelNode).Title;
                string company = ((LibraryTitleVersionCompanyNode)modelNode).Company;
                // With versions omitted the version text is empty, but its slot still takes the 10
                // px gap.
                string version = _bOmitVersions ? String.Empty : ((LibraryTitleVersionCompanyNode)modelNode).Version;
                int nWidth = g.MeasureString(title, browser.Font).ToSize().Width + 10;
                int nVersionWidth = g.MeasureString(version, browser.Font).ToSize().Width + 10;
                Rectangle rectTitle = new Rectangle(rectBounds.X, rectBounds.Y, nWidth, rectBounds.Height);
                Rectangle rectVersion = new Rectangle(rectBounds.X + nWidth, rectBounds.Y, nVersionWidth, rectBounds.Height);
                // The company starts after both slots. E.g. a title of 80 px and a version of 40
                // px put it at X+90+50 = X+140.
                Rectangle rectCompany = new Rectangle(rectBounds.X + nWidth + nVersionWidth, rectBounds.Y, rectBounds.Width - nWidth - nVersionWidth, rectBounds.Height);
                g.DrawString(title, browser.Font, Brushes.Black, rectTitle, STRING_FORMAT);
                g.DrawString(version, browser.Font, Brushes.Gray, rectVersion, STRING_FORMAT);
                using (Font italic = new Font(browser.Font, FontStyle.Italic))
                {
                    g.DrawString(company, italic, Brushes.Gray, rectCompany, STRING_FORMAT);
                }
            }
        }

        /// <summary>
        /// Gets the bounding rectangle of the editable area of the specified cell.
        /// </summary>
        /// <param name="node">The node whose cell shall be examined.</param>
        /// <param name="nColumnIndex">The index of the column that shall be examined.</param>
        /// <param name="g">Drawing surface.</param>
        /// <returns>The bounding rectangle of the editable area of the cell.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <c>null</c>.</exception>
        public Rectangle GetEditableArea(
            TreeTableViewNode node,
            int nColumnIndex,
            Graphics g)
        {
            // The whole label area is returned, without the 2 px inset or the icon offset used
            // when drawing.
            if (node == null) throw new ArgumentNullException("node");
            return node.GetBounds(nColumnIndex, CellBoundsPortion.LabelOnly);
        }

        /// <summary>
        /// Gets the preferred width for the specified cell.
        /// </summary>
        /// <param name="node">The node whose cell shall be examined.</param>
        /// <param name="nColumnIndex">The index of the column that shall be examined.</param>
        /// <param name="g">Drawing surface.</param>
        /// <returns>The preferred width of the cell.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is <c>null</c>.</exception>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (g == null) throw new ArgumentNullException("g");
            TreeTableView browser = node.View;
            if (browser == null) throw new ArgumentException("The node is not associated with a view.");
            // The cell value must be a string or null. Any other type makes the cast throw. A null
            // value gives width 0.
            string text = (string)node.CellValues[nColumnIndex];
            int nWidth = 0;
            if (text != null)
            {
                nWidth = (int)g.MeasureString(text, browser.Font, -1, STRING_FORMAT).Width + 1;
                // Widens by half in integer arithmetic, e.g. a measured 100 px (+1) gives 3 * 101
                // / 2 = 151.
                nWidth = 3 * nWidth / 2; // adding some lead (because we treat the column width as sacrosanct)
            }
            return nWidth;
        }

        /// <summary>
        /// Gets the string representation of the value in the specified cell. This method is used
        /// for example when copying the contents of a cell to the clipboard.
        /// </summary>
        /// <param name="node">The node whose cell value shall be stringified.</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>The string representation of the value in the specified cell.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <c>null</c>.</exception>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null) throw new ArgumentNullException("node");
            // The cell value must be a string or null, as in GetPreferredWidth.
            return (string)node.CellValues[nColumnIndex];
        }
        #endregion
    }
}
