/*
 * Shows the stations found by a network scan in a tree table and forwards user actions to a
 * ScanDialogController: scanning, hiding used stations, selection and copying. The controller must
 * be set through Controller before the form reacts to input, since every handler calls it; setting
 * it also builds the ScanTableModel. The controller in turn calls DisplaySlaves and EnableCopy to
 * update the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// The dialog of the slave scan: the stations found on the controller's network in a tree
    /// table, a filter that hides the stations the project has already, and the buttons that scan
    /// again and copy the selected station's identification to the configured slave.
    /// </summary>
    internal class DeviceScanForm : Form
    {
        private ScanDialogController _controller;
        private ScanTableModel _model;
        private readonly TreeTableView _view = new TreeTableView();
        private readonly CheckBox _hideUsed = new CheckBox();
        private readonly Button _scan = new Button();
        private readonly Button _copy = new Button();
        private readonly Button _close = new Button();

        public DeviceScanForm()
        {
            Text = ScanRes.ScanDialogTitle;
            Width = 720;
            Height = 400;
            _view.Dock = DockStyle.Fill;
            _view.SelectionChanged += OnSelectionChanged;
            // Right-to-left flow places the first added control rightmost, so Close sits at the
            // right edge, followed by Copy, Scan and the check box.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            _close.Text = ScanRes.ButtonClose;
            _close.DialogResult = DialogResult.Cancel;
            _copy.Text = ScanRes.ButtonCopy;
            // Stays disabled until the controller calls EnableCopy.
            _copy.Enabled = false;
            _copy.Click += delegate
            {
                // The dialog closes with OK only when copying succeeds; on false it stays open.
                if (_controller.CopyToProject())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            _scan.Text = ScanRes.ButtonScan;
            _scan.Click += delegate { _controller.Scan(); };
            _hideUsed.Text = ScanRes.HideUsedSlaves;
            _hideUsed.AutoSize = true;
            _hideUsed.CheckedChanged += delegate { _controller.HideUsedSlaves = _hideUsed.Checked; };
            buttons.Controls.AddRange(new Control[] { _close, _copy, _scan, _hideUsed });
            // The fill view is added before the bottom panel, so the panel is docked first and the
            // view takes only the remaining space.
            Controls.Add(_view);
            Controls.Add(buttons);
            CancelButton = _close;
        }

        internal ScanDialogController Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;
                // A null MasterConfig counts as no support for scanning module ident numbers.
                _model = new ScanTableModel(_controller.MasterConfig != null && _controller.MasterConfig.ScanModuleIdentNrSupported);
                _view.Model = _model;
            }
        }

        /// <summary>The stations shown.</summary>
        internal ScanTableModel Model
        {
            get { return _model; }
        }

        internal void EnableCopy(bool bEnable)
        {
            _copy.Enabled = bEnable;
        }

        internal void DisplaySlaves(List<PNScanInfo> slaves)
        {
            // Replaces the whole list; an empty list leaves an empty table.
            _model.ClearRootNodes();
            foreach (PNScanInfo slave in slaves)
                _model.AddRootNode(new ScanTableNode(slave, _controller, _model, null));
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            List<PNScanInfo> selected = new List<PNScanInfo>();
            foreach (TreeTableViewNode node in _view.SelectedNodes)
            {
                // Rows whose model node is not a ScanTableNode are skipped.
                ScanTableNode scanNode = _view.GetModelNode(node) as ScanTableNode;
                if (scanNode != null)
                    selected.Add(scanNode.ScanInfo);
            }
            _controller.SelectedNodes = selected;
        }
    }
}
