/*
 * Hosts the topology tree and toolbar, passes all online work to TopoDialogController and asks it
 * which buttons may be enabled. A scan starts when the form is first shown, on Refresh and after a
 * nominate completes; a failed scan is reported and closes the form. LockControl switches the wait
 * cursor and the buttons while requests run.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    public partial class TopologyForm : Form
    {
        private TopoDialogController _controller;

        private TopologyModel _model = new TopologyModel();

        /// <summary>
        /// The tree is bound to the model once; DisplayData later only refills the model.
        /// </summary>
        public TopologyForm()
        {
            InitializeComponent();

            _treeTable.Model = _model;
            _treeTable.KeepColumnWidthsAdjusted = true;
            _treeTable.DoNotShrinkColumnsAutomatically = true;
        }

        /// <summary>
        /// Set by the controller's constructor; the handlers below assume it is present.
        /// </summary>
        internal TopoDialogController Controller
        {
            set { this._controller = value; }
            get { return this._controller; }
        }

        private void TopologyForm_Load(object sender, EventArgs e)
        {
            CenterToParent();
        }

        private void TopologyForm_Shown(object sender, EventArgs e)
        {
            PerformScan();
        }

        /// <summary>
        /// Locks around the synchronous part of Controller.Scan and gives each exception type its
        /// own message key; any failure closes the dialog, and the finally block still unlocks
        /// after Close.
        /// </summary>
        internal void PerformScan()
        {
            Controller.LockControl(true);
            try
            {
                Controller.Scan();
            }
            catch (PELTELOR.ElreVia.Core.Online.ApplicationNotLoggedInException ex)
            {
                MessageService.Error(ex.Message, "Topo.ApplicationNotLoggedInException");
                this.Close();
            }
            catch (PELTELOR.ElreVia.Core.Online.UnknownCommandException ex)
            {
                MessageService.Error(ex.Message, "Topo.UnknownCommandException");
                this.Close();
            }
            catch (PELTELOR.ElreVia.Core.Online.OnlineManagerException exception)
            {
                MessageService.Error(String.Format(ScanRes.ErrorDeviceConnection, exception.Message), "Topo.OnlineManagerException");
                this.Close();
            }
            catch (Exception ex)
            {
                MessageService.Error(String.Format(ScanRes.UnexpectedError, ex.Message), "Topo.Exception");
                this.Close();
            }
            finally
            {
                Controller.LockControl(false);
            }
        }

        /// <summary>
        /// Rebuilds the model's rows and expands them so all stations and ports are visible at
        /// once.
        /// </summary>
        internal void DisplayData(string controllerStationName, List<TopoScanItem> items)
        {
            _model.DisplayData(controllerStationName, items);
            _treeTable.ExpandAll();
        }
        #region Button clicks

        private void refreshButton_Click(object sender, EventArgs e)
        {
            PerformScan();
        }

        private void getIMButton_Click(object sender, EventArgs e)
        {
            Controller.GetIMData();
        }

        private void setIPButton_Click(object sender, EventArgs e)
        {
            Controller.SetIP();
        }

        #endregion

        /// <summary>
        /// Only the first selected row counts; a port row is not a StationNode, so as yields null
        /// and the IM and IP buttons become disabled.
        /// </summary>
        private void _treeTable_SelectionChanged(object sender, EventArgs e)
        {
            if(_treeTable.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = _treeTable.SelectedNodes[0];
                StationNode stationNode = _treeTable.GetModelNode(node) as StationNode;
                Controller.ChangeSelectedNode(stationNode);
            }
            else
            {
                Controller.ChangeSelectedNode(null);
            }
        }

        internal void UpdateButtons()
        {
            refreshButton.Enabled = Controller.IsRefreshEnabled;

            getIMButton.Enabled = Controller.IsGetIMButtonEnabled;

            setIPButton.Enabled = Controller.IsSetIPEnabled;
        }

        /// <summary>
        /// Locking disables OK and all toolbar buttons outright; unlocking asks the controller
        /// through UpdateButtons. The controller sets its locked field before calling here, so
        /// UpdateButtons already sees the new state.
        /// </summary>
        internal void LockControl(bool locked)
        {
            bool flag = !locked;
            this.Cursor = flag ? Cursors.Default : Cursors.WaitCursor;

            this._OkButton.Enabled = flag;

            if(flag)
            {
                UpdateButtons();
            }
            else
            {
                this.refreshButton.Enabled = false;
                this.getIMButton.Enabled = false;
                this.setIPButton.Enabled = false;
            }
        }
    }
}
