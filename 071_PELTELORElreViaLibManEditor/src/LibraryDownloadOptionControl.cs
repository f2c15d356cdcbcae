/*
 * An options page for editing the list of library download servers. The control binds a one-column
 * editable tree-table to DownloadUrlsModel, which loads the stored server list when built. The
 * model keeps one blank row at the end for typing a new entry, rejects duplicates, and drops rows
 * that are cleared or deleted. Entries are stored back only when Save is called. A read-only text
 * box shows the default server if one is configured. An italic renderer shows a placeholder
 * message in empty cells.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using System.Collections;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    public partial class LibraryDownloadOptionControl : UserControl
    {
        /// <summary>
        /// The same model is assigned to the view; the Delete-key handler reaches it again through
        /// _urlsView.Model.
        /// </summary>
        private DownloadUrlsModel _model;

        public LibraryDownloadOptionControl()
        {
            InitializeComponent();
            _model = new DownloadUrlsModel();
            _urlsView.Model = _model;

            // With no default server, the info box is hidden and the list is stretched by the
            // box's height to fill the freed space.
            string stDefaultServer = OptionsHelper.LibraryDownloadDefaultServer;
            if (!string.IsNullOrWhiteSpace(stDefaultServer))
            {
                _standardDownloadServerTextBox.Text = string.Format(Strings.LibraryDownloadStandardDownloadServerInfo, stDefaultServer);
                _standardDownloadServerTextBox.Show();
            }
            else
            {
                _urlsView.Height += _standardDownloadServerTextBox.Height;
                _standardDownloadServerTextBox.Hide();
            }
        }

        /// <summary>
        /// Always succeeds and never sets the ref parameters. It writes the current non-blank rows
        /// to the stored options.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            _model.SaveUrls();

            return true;
        }

        /// <summary>
        /// Delete removes every selected row. The model then appends a fresh blank row if needed,
        /// so deleting the trailing blank row brings a new one back.
        /// </summary>
        private void OnServersTreeTableViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DownloadUrlNode[] nodes = new DownloadUrlNode[_urlsView.SelectedNodes.Count];
                for (int i = 0; i < nodes.Length; ++i)
                {
                    nodes[i] = _urlsView.GetModelNode(_urlsView.SelectedNodes[i]) as DownloadUrlNode;
                }
                (_urlsView.Model as DownloadUrlsModel).RemoveUrls(nodes);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            AdjustColumnWidth();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustColumnWidth();
        }

        /// <summary>
        /// Splits the view width evenly across the columns after a 5-pixel margin. For example, a
        /// width of 405 with one column gives 400. It runs on load and on every resize so the
        /// column keeps filling the view.
        /// </summary>
        private void AdjustColumnWidth()
        {
            for (int i = 0; i < _urlsView.Columns.Count; ++i)
            {
                _urlsView.Columns[i].Width = (this._urlsView.Width - 5) / _urlsView.Columns.Count;
            }
        }
    }

    /// <summary>
    /// Tree-table model whose root nodes are DownloadUrlNode rows. After construction and after
    /// every edit or removal, the last row is blank.
    /// </summary>
    internal class DownloadUrlsModel : AbstractTreeTableModel
    {
        public DownloadUrlsModel()
        {
            UnderlyingModel.AddColumn("Download Server", HorizontalAlignment.Left, new DownloadUrlLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, true);

            var servers = OptionsHelper.LibraryDownloadServers;
            for (int i = 0; i < servers.Count; ++i)
            {
                // An entry that is not a string becomes null through the as cast and is skipped by
                // the whitespace check, just like a blank entry.
                string stDownloadServer = servers[i] as string;

                if (!string.IsNullOrWhiteSpace(stDownloadServer))
                {
                    UnderlyingModel.AddRootNode(new DownloadUrlNode(this, stDownloadServer));
                }
            }

            EnsureEmptyLine();
        }

        /// <summary>
        /// Keeps the row order and drops blank rows, including the trailing one, then replaces the
        /// stored list as a whole.
        /// </summary>
        internal void SaveUrls()
        {
            var servers = new System.Collections.ArrayList();

            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                DownloadUrlNode node = Sentinel.GetChild(i) as DownloadUrlNode;

                if (!string.IsNullOrWhiteSpace(node.Url))
                {
                    servers.Add(node.Url);
                }
            }

            OptionsHelper.LibraryDownloadServers = servers;
        }

        internal void SetUrl(DownloadUrlNode node, string stUrl)
        {
            if (!string.IsNullOrWhiteSpace(stUrl))
            {
                bool bUrlAlreadyDefined = false;
                for (int i = 0; i < Sentinel.ChildCount; i++)
                {
                    DownloadUrlNode otherNode = Sentinel.GetChild(i) as DownloadUrlNode;
                    if ((stUrl == otherNode.Url) && (node != otherNode))
                    {
                        bUrlAlreadyDefined = true;
                    }
                }

                node.Url = bUrlAlreadyDefined ? string.Empty : stUrl;
            }
            else
            {
                UnderlyingModel.RemoveRootNode(node);
            }

            // Listeners are notified before EnsureEmptyLine, which may add a new trailing row.
            RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));

            EnsureEmptyLine();
        }

        /// <summary>
        /// A null array throws ArgumentNullException; otherwise each given node is removed from the
        /// roots.
        /// </summary>
        internal void RemoveUrls(DownloadUrlNode[] nodes)
        {
            if (nodes == null)
            {
                throw new ArgumentNullException("nodes");
            }

            foreach (DownloadUrlNode node in nodes)
            {
                UnderlyingModel.RemoveRootNode(node);
            }

            EnsureEmptyLine();
        }

        /// <summary>
        /// Appends a blank row when the list is empty or the last row contains non-whitespace text.
        /// For example, typing a URL into the trailing blank row causes a new blank row to appear
        /// below it.
        /// </summary>
        private void EnsureEmptyLine()
        {
            if (UnderlyingModel.Sentinel.ChildCount == 0 ||
                (UnderlyingModel.Sentinel.GetChild(UnderlyingModel.Sentinel.ChildCount - 1) as DownloadUrlNode).Url.Trim().Length > 0)
            {
                UnderlyingModel.AddRootNode(new DownloadUrlNode(this, string.Empty));
            }
        }
    }

    /// <summary>
    /// Renderer that draws all cells in italics and replaces a blank cell with a localized
    /// placeholder message. One shared instance is exposed through UrlsMultilineString.
    /// </summary>
    internal class UrlsMultiLineTextTreeTableViewRenderer : MultilineTextTreeTableViewRenderer
    {
        public static ITreeTableViewRenderer UrlsMultilineString
        {
            get { return s_multilineString; }
        }


        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node != null && g != null)
            {
                TreeTableView view = node.View;
                if (view != null)
                {
                    // Line breaks in the placeholder become two spaces, so the message draws on
                    // one line inside the cell.
                    if (string.IsNullOrWhiteSpace(node.CellValues[nColumnIndex] as string)) // empty string
                    {
                        string stEmptyUrlString = Strings.LibraryDownloadNoUrlSpecified;

                        stEmptyUrlString = stEmptyUrlString.Replace("\r\n", "  ");
                        stEmptyUrlString = stEmptyUrlString.Replace("\r", "  ");
                        stEmptyUrlString = stEmptyUrlString.Replace("\n", "  ");

                        StringFormat stringFormat = this.GetStringFormat(view, nColumnIndex);
                        Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
                        // Shifts the text 2 pixels from the left edge; GetPreferredWidth adds the
                        // same 2 pixels.
                        bounds.X += 2;
                        bounds.Width -= 2;

                        using (Brush backBrush = this.GetBackColorBrush(node, nColumnIndex))
                        {
                            g.FillRectangle(backBrush, bounds);
                        }

                        using (Brush foreBrush = this.GetForeColorBrush(node, nColumnIndex))
                        {
                            using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                            {
                                // Drawn text is capped at MAX_STRING_LENGTH characters.
                                if (stEmptyUrlString.Length > MAX_STRING_LENGTH)
                                {
                                    stEmptyUrlString = stEmptyUrlString.Substring(0, MAX_STRING_LENGTH);
                                }
                                g.DrawString(stEmptyUrlString, font, foreBrush, bounds, stringFormat);
                            }
                        }
                    }
                    else // not empty string
                    {
                        base.DrawCell(node, nColumnIndex, g);
                    }
                }
            }
        }

        /// <summary>
        /// Measures the placeholder instead of the cell value when the cell is blank, so an empty
        /// row is wide enough for its message. A null node, null graphics, or a node without a view
        /// throws.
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

            string stString = GetStringForPreferredWidth(node, nColumnIndex);

            if (string.IsNullOrWhiteSpace(stString)) // empty string
            {
                stString = Strings.LibraryDownloadNoUrlSpecified;
            }

            int nWidth = 0;

            if (!string.IsNullOrEmpty(stString))
            {
                StringFormat stringFormat = this.GetStringFormat(view, nColumnIndex);

                using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    nWidth = System.Windows.Forms.TextRenderer.MeasureText(stString, font).Width;
                }

                nWidth += 2;
            }
            else
            {
                nWidth = 2;
            }

            return nWidth;
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return FontStyle.Italic;
        }

        /// <summary>
        /// Upper limit, 4096 characters, on the placeholder text that DrawCell draws.
        /// </summary>
        private static readonly int MAX_STRING_LENGTH = 1024 * 4;
        private static ITreeTableViewRenderer s_multilineString = new UrlsMultiLineTextTreeTableViewRenderer();
    }
}
