/*
 * Hosts the editor for user parameter record data: a tree table bound to a PNIOUsrPrmTreeModel,
 * plus buttons and a context menu. Display and value work goes to the model, and online read,
 * write and record population go to a UserParameterController. Call register before anything that
 * uses Controller, and assign Model before the display, refresh or default methods, because they
 * dereference both without null checks. Column visibility lives in ColumnConfig and is toggled
 * through tagged menu items, and each toggle rebuilds the display. Every tree update sits between
 * BeginUpdate and EndUpdate, with EndUpdate in finally so it runs even when a call throws.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Util;

using CD = PELTELOR.ElreVia.DeviceObject;
using CDE = PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    public partial class UserParameterControl : UserControl
    {
        #region private
        /// <summary>
        /// Stays null until register runs, so the click handlers and EnableControl need register to
        /// have been called first.
        /// </summary>
        UserParameterController controller;
        internal UserParameterController Controller { get => controller; set => controller = value; }
        #endregion
        #region internal
        /// <summary>
        /// Creates a new controller bound to this control and registers it with the connector
        /// editor; a second call replaces the earlier controller.
        /// </summary>
        internal void register(CDE.IConnectorEditor editor)
        {
            Controller = new UserParameterController(this);
            this.Controller.Register(editor);
        }
        PNIOUsrPrmTreeModel _model;
        internal PNIOUsrPrmTreeModel Model
        {
            get
            {
                return _model;
            }
            // Assigning the model also rebinds the tree view, so the view always shows whichever
            // model was set last.
            set
            {
                _model = value;
                this._userParameterTree.Model = _model;
            }
        }
        #endregion
        #region public

        public UserParameterControl()
        {
            InitializeComponent();
            
            // These checks only ever set Visible to false, so any one disabled flag hides its
            // items. Example: runtime services supported, read enabled, write disabled leaves only
            // btnWrite and writeMenuItem hidden.
            if (Util.ProfinetCustomization.IsRuntimeServicesSupported == false)
            {
                this.btnRead.Visible = false;
                this.btnWrite.Visible = false;
                this.readMenuItem.Visible = false;
                this.writeMenuItem.Visible = false;
            }

            if (Util.ProfinetCustomization.IsReadCmdEnabled == false)
            {
                this.btnRead.Visible = false;
                this.readMenuItem.Visible = false;
            }

            if (Util.ProfinetCustomization.IsWriteCmdEnabled == false)
            {
                this.btnWrite.Visible = false;
                this.writeMenuItem.Visible = false;
            }

            this._symbolicValues.Visible = Util.ProfinetCustomization.IsSymbolicValuesVisible;

            // Mapping between context menu items and user parameter record data columns.
            this.tsmiName.Tag = ColumnConfig.Key.NAME;
            this.tsmiValue.Tag = ColumnConfig.Key.VALUE;
            this.tsmiDefault.Tag = ColumnConfig.Key.DEFAULT;
            this.tsmiDescription.Tag = ColumnConfig.Key.DESCRIPTION;
            this.tsmiByteOffset.Tag = ColumnConfig.Key.BYTEOFFSET;
            this.tsmiDatatype.Tag = ColumnConfig.Key.DATATYPE;
            this.tsmiBitOffset.Tag = ColumnConfig.Key.BITOFFSET;
            this.tsmiBitLength.Tag = ColumnConfig.Key.BITLENGTH;
            this.tsmiAllowedValue.Tag = ColumnConfig.Key.ALLOWEDVALUE;

            // Only the column items carry a Tag; the read, write and set-default items are
            // untagged and keep their designer check state.
            foreach (ToolStripMenuItem tsmi in this.contextMenu.Items)
            {
                if (tsmi != null && tsmi.Tag != null)
                {
                    tsmi.Checked = ColumnConfig.GetEnabledState((ColumnConfig.Key)tsmi.Tag);
                }
            }

            // Both handlers share one context menu; each sets which items are visible before the
            // menu opens for a body or header right-click.
            this._userParameterTree.MouseDown += new MouseEventHandler(treeTableView_MouseDown);
            this._userParameterTree.ColumnRClick += new MouseEventHandler(treeTableView_ColumnRClick);
        }

        [Browsable(true)]
        public TreeTableView ParameterTreeTableView { get => _userParameterTree; }

        public void AdjustColumnWidths(bool bAll)
        {
            // bAll is inverted before it is passed as FitToControl's second argument.
            this._userParameterTree.FitToControl(true, !bAll);
        }

        private void _symbolicValues_CheckedChanged(object sender, EventArgs e)
        {
            this._userParameterTree.BeginUpdate();
            try
            {
                // The model is invalidated first and then switched between symbolic and raw
                // display, and ExpandAll reopens the rebuilt tree.
                this.Model.Invalidate();
                this.Model.Symbolic = this._symbolicValues.Checked;

                // Expand all.
                this._userParameterTree.ExpandAll();
            }
            finally
            {
                this._userParameterTree.EndUpdate();
            }
        }

        internal void UpdateValues()
        {
            this._userParameterTree.BeginUpdate();
            try
            {
                // Refreshes values only, without recreating columns.
                this._model.UpdateValues();
            }
            finally
            {
                this._userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// display the modules with parameter data
        /// </summary>
        internal void DisplayRecordData()
        {
            this._userParameterTree.BeginUpdate();
            try
            {
                // Model events stay off while columns are recreated and the controller fills the
                // records, and the finally block turns them back on even after a failure.
                this._model.EnableEvents = false;
                this._model.CreateColumns();
                Controller.DisplayRecordData();
                this._model.Invalidate();

                // Expand all.
                this._userParameterTree.ExpandAll();
            }
            finally
            {
                this._model.EnableEvents = true;
                this._userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// Looks up the model's current node for the same record data and maps it to its view node.
        /// Parameter nodes match on RecordDataRef and group nodes on RecordData. Returns null for
        /// any other node type or when the model has no match.
        /// </summary>
        private TreeTableViewNode GetViewNode(ITreeTableNode modelNode)
        {
            if (modelNode is UsrPrmNode)
            {
                UsrPrmNode node = modelNode as UsrPrmNode;
                UsrPrmNode tmpNode = this._model.GetUsrPrmNode(node.RecordDataRef);
                if (tmpNode != null)
                {
                    return this._userParameterTree.GetViewNode(tmpNode);
                }
            }
            else if (modelNode is UsrPrmGroupNode)
            {
                UsrPrmGroupNode node = modelNode as UsrPrmGroupNode;
                UsrPrmGroupNode tmpNode = this._model.GetUsrPrmGroupNode(node.RecordData);
                if (tmpNode != null)
                {
                    return this._userParameterTree.GetViewNode(tmpNode);
                }
            }

            return null;
        }

        private void btnSetDefaults_Click(object sender, EventArgs e)
        {
            this._userParameterTree.BeginUpdate();
            try
            {
                // Defaults are applied to the whole model, then the tree is invalidated and
                // expanded as it is after a full display.
                Model.SetDefaults();
                
                this.Model.Invalidate();

                this._userParameterTree.ExpandAll();
            }
            finally
            {
                this._userParameterTree.EndUpdate();
            }
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // Reads all online record data through the controller; the menu variant below reads
            // only the selected node's record.
            this.Controller.LoadOnlineRecordData();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            this.Controller.WriteOnlineRecordData();
        }

        /// <summary>
        /// Enable or disable control
        /// </summary>
        /// <param name="enable"></param>
        internal void EnableControl(bool enable)
        {
            // While the controller is online, the tree and the defaults button stay disabled even
            // when enable is true. Example: enable true and online gives a disabled tree, but
            // read, write and the symbolic checkbox enabled.
            this._userParameterTree.Enabled = (enable && (!Controller.IsOnline));
            this.btnSetDefaults.Enabled = (enable && (!Controller.IsOnline)); //cannot set default value if online.
            this.btnRead.Enabled = enable;
            this.btnWrite.Enabled = enable;
            this._symbolicValues.Enabled = enable;
        }

        private void ChangeColumnState_Click(object sender, EventArgs e)
        {
            // Expects a tagged column menu item as sender; only those items are wired to this
            // handler.
            ToolStripMenuItem tsMi = (sender as ToolStripMenuItem);
            ColumnConfig.Key key = (ColumnConfig.Key)tsMi.Tag;
            bool state = ColumnConfig.GetEnabledState(key);
            // The flipped state is stored, mirrored in the check mark, and the display is rebuilt
            // so the columns match it.
            ColumnConfig.SetEnabledState(key, !state);
            tsMi.Checked = !state;
            DisplayRecordData();
        }

        private void treeTableView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                foreach (ToolStripMenuItem tsmi in this.contextMenu.Items)
                {
                    // A right-click in the body hides every column item and shows read and write
                    // only when their flags allow, and set-default always.
                    tsmi.Visible = (tsmi == readMenuItem && ProfinetCustomization.IsReadCmdEnabled || tsmi == writeMenuItem && ProfinetCustomization.IsWriteCmdEnabled || tsmi == setDefaultMenuItem);
                }
            }
        }

        private void treeTableView_ColumnRClick(object sender, MouseEventArgs e)
        {
            // make column changer visible
            foreach (ToolStripMenuItem tsmi in this.contextMenu.Items)
            {
                // A right-click on a header shows only the tagged column items.
                tsmi.Visible = (tsmi.Tag != null);
            }
        }

        private void readMenuItem_Click(object sender, EventArgs e)
        {
            // Acts only when the first selected node is a RecordDataNode; otherwise nothing
            // happens.
            RecordDataNode node = GetSelectedNode() as RecordDataNode;
            if (node != null)
            {
                this.Controller.LoadOnlineRecordData(node.Submodule, node.RecordData);
            }
        }

        private void writeMenuItem_Click(object sender, EventArgs e)
        {
            RecordDataNode node = GetSelectedNode() as RecordDataNode;
            if (node != null)
            {
                this.Controller.WriteOnlineRecordData(node.Submodule, node.RecordData);
            }
        }

        /// <summary>
        /// Defaults are applied at group level. A selected parameter node resolves to its parent
        /// group, and the model is then told that values changed.
        /// </summary>
        private void setDefaultMenuItem_Click(object sender, EventArgs e)
        {
            RecordDataNode tmpNode = GetSelectedNode() as RecordDataNode;
            if (tmpNode != null)
            {
                UsrPrmGroupNode node = tmpNode as UsrPrmGroupNode;
                if (node == null)
                {
                    UsrPrmNode prmNode = tmpNode as UsrPrmNode;
                    if (prmNode != null)
                    {
                        node = prmNode.Parent as UsrPrmGroupNode;
                    }
                }
                if (node != null)
                {
                    node.SetDefaultValue();
                    Model.NotifyValuesChanged();
                }
            }
        }

        /// <summary>
        /// Returns the model node behind the first selected view node, or null when nothing is
        /// selected.
        /// </summary>
        private ITreeTableNode GetSelectedNode()
        {
            ITreeTableNode result = null;
            if (this._userParameterTree.SelectedNodes.Count > 0)
            {
                TreeTableViewNode viewNode = this._userParameterTree.SelectedNodes[0];
                result = this._userParameterTree.GetModelNode(viewNode);
            }
            return result;
        }
        #endregion
    }
}
