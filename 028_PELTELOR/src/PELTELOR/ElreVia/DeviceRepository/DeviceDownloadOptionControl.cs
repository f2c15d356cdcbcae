/*
 * Lets the user edit the list of device download servers on an options page. A DownloadUrlsModel
 * backs a multi-select, editable tree table, the Delete key removes the selected rows from that
 * model, and Save writes the model's URLs back. A read-only text box above the list names the
 * default server when one is configured; otherwise the box is hidden and the list takes its space.
 * Column widths are shared out again on load and on every resize.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.DeviceRepository;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// A control for editing the user's list of device download servers.
    /// </summary>
    public class DeviceDownloadOptionControl : UserControl
    {
        /// <summary>
        /// The model is assigned after InitializeComponent, which sets the view's Model to null.
        /// </summary>
        public DeviceDownloadOptionControl()
        {
            InitializeComponent();

            _model = new DownloadUrlsModel();
            _urlsView.Model = _model;

            string stDeviceDownloadDefaultServer = OptionsHelper.DeviceDownloadDefaultServer;
            if (!String.IsNullOrWhiteSpace(stDeviceDownloadDefaultServer))
            {
                // The configured default server is inserted into a localized format string and
                // shown read-only.
                _standardDownloadServerTextBox.Text = String.Format(Strings.DeviceDownloadStandardDownloadServerInfo, stDeviceDownloadDefaultServer);
                _standardDownloadServerTextBox.Show();
            }
            else
            {
                // The list grows by the hidden box's height so that no empty gap is left where the
                // box was.
                _urlsView.Height = _urlsView.Height + _standardDownloadServerTextBox.Height;
                _standardDownloadServerTextBox.Hide();
            }
        }

        /// <summary>
        /// Always reports success after saving the model's URLs; stMessage and failedControl are
        /// never changed.
        /// </summary>
        public bool Save(ref String stMessage, ref Control failedControl)
        {
            _model.SaveUrls();
            return true;
        }

        private void OnServersTreeTableViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // The model nodes behind the current selection are gathered first, so that all of
                // them are removed in one call to the model.
                DownloadUrlNode[] dowloadUrlnode = new DownloadUrlNode[_urlsView.SelectedNodes.Count];
                for (int i = 0; i < dowloadUrlnode.Length; i++)
                {
                    dowloadUrlnode[i] = (DownloadUrlNode)_urlsView.GetModelNode(_urlsView.SelectedNodes[i]);
                }
                (_urlsView.Model as DownloadUrlsModel).RemoveUrls(dowloadUrlnode);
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

        private void AdjustColumnWidth()
        {
            //share the grid width among the columns, -5 is for scrollbar width
            for (int i = 0; i < _urlsView.Columns.Count; i++)
            {
                // Example: a view 305 pixels wide with 2 columns gives each column (305 - 5) / 2 =
                // 150 pixels; integer division drops any remainder.
                _urlsView.Columns[i].Width = (_urlsView.Width - 5) / _urlsView.Columns.Count;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the label, the tree table and the info box, applies their localized resources,
        /// and hooks the Delete key handler to the tree table.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDownloadOptionControl));
            this._downloadServerLabel = new System.Windows.Forms.Label();
            this._urlsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._standardDownloadServerTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            resources.ApplyResources(this._downloadServerLabel, "_downloadServerLabel");
            this._downloadServerLabel.Name = "_downloadServerLabel";
            resources.ApplyResources(this._urlsView, "_urlsView");
            this._urlsView.BackColor = System.Drawing.SystemColors.Window;
            this._urlsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._urlsView.DoNotShrinkColumnsAutomatically = false;
            this._urlsView.ForceFocusOnClick = false;
            this._urlsView.GridLines = true;
            this._urlsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._urlsView.HideSelection = false;
            this._urlsView.ImmediateEdit = false;
            this._urlsView.Indent = 20;
            this._urlsView.KeepColumnWidthsAdjusted = false;
            this._urlsView.Model = null;
            this._urlsView.MultiSelect = true;
            this._urlsView.Name = "_urlsView";
            this._urlsView.NoSearchStrings = false;
            this._urlsView.OpenEditOnDblClk = true;
            this._urlsView.ReadOnly = false;
            this._urlsView.Scrollable = true;
            this._urlsView.ShowLines = false;
            this._urlsView.ShowPlusMinus = false;
            this._urlsView.ShowRootLines = false;
            this._urlsView.ToggleOnDblClk = false;
            this._urlsView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnServersTreeTableViewKeyDown);
            resources.ApplyResources(this._standardDownloadServerTextBox, "_standardDownloadServerTextBox");
            this._standardDownloadServerTextBox.BackColor = System.Drawing.SystemColors.Control;
            this._standardDownloadServerTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._standardDownloadServerTextBox.Name = "_standardDownloadServerTextBox";
            this._standardDownloadServerTextBox.ReadOnly = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._standardDownloadServerTextBox);
            this.Controls.Add(this._urlsView);
            this.Controls.Add(this._downloadServerLabel);
            this.Name = "LibraryDownloadOptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The model behind _urlsView; the Delete handler and Save both work on it.
        /// </summary>
        private DownloadUrlsModel _model;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _downloadServerLabel;
        private TreeTableView _urlsView;
        private System.Windows.Forms.TextBox _standardDownloadServerTextBox;
    }
}
