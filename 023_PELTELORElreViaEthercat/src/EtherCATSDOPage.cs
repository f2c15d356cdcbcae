/*
 * Edits one connector's list of startup parameters and stores it in the device configuration
 * through the editor's XmlHelper. The list holds SDO entries, or IDN entries when the device
 * description has Sercos, and each entry is a row of a tree table. A ParameterChanged event from
 * the frame only sets a flag, and the next Application.Idle tick runs Reload, which rebuilds the
 * model from the configuration lists and adds enum texts from the object directory. The add, edit,
 * delete and move buttons change SDOITEM objects in the model, keep each item's uiLine equal to
 * its 1-based row, and call SetProjectChange to mark the page dirty. Save(true) copies the rows
 * back into the XmlHelper list and writes it out, while the context menu imports or exports the
 * rows as an XML list of InitCmd elements. Editor and ConnectorEditorFrame must be assigned before
 * Reload runs, because Reload reads both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Editor page control that shows one row per SDOITEM. The row order in the tree is the list
	/// order that Save and export write out, and uiLine on each item mirrors that order.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_start_parameter.htm")]
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/startup_parameters.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/startup_parameters.htm")]
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/startup_parameters.htm")]
	public class EtherCATSDOPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance3
	{
		/// <summary>
		/// Top-level nodes are the list rows. After ChangeLineNumbers, the node at index i holds
		/// the item whose uiLine is i + 1.
		/// </summary>
		private TreeTableView _parametersTree;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Supplies the read-only and writable device objects and the connector looked up by
		/// ConnectorId. It is only reached through the ConnectorEditorFrame property.
		/// </summary>
		private IConnectorEditorFrame _ParentFrame;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem importXmlListToolStripMenuItem;
		private ToolStripMenuItem exportXmlListToolStripMenuItem;
        private Panel panel1;
        private ToolStrip _toolStrip;
        private ToolStripButton _btAdd;
        private ToolStripButton _btEdit;
        private ToolStripButton _btDelete;
        private ToolStripButton _btMoveUp;
        private ToolStripButton _btMoveDown;
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			// Setting null unhooks the handlers and clears the frame reference. Any
			// non-null value subscribes again, so assigning the same frame twice doubles the
			// handlers.
			set
			{
				if (value == null)
				{
					if (_ParentFrame != null)
						_ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					// Removing a delegate that was never added to an event does nothing, so this
					// line also runs when no frame was set before.
					System.Windows.Forms.Application.Idle -= new EventHandler(OnIdle);
					_ParentFrame = null;
					return;
				}
				_ParentFrame = value;
				// A parameter change only raises the reload flag. Several changes in a row
				// therefore lead to one Reload on the next idle tick.
				_ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
				System.Windows.Forms.Application.Idle += new EventHandler(OnIdle);
			}
		}

		/// <summary>
		/// Passed to GetConnector to read the CompleteAccess host parameter and the module type,
		/// and in SetProjectChange.
		/// </summary>
		int _ConnectorId;
		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}

		/// <summary>
		/// Set by _ehParameterChanged and cleared by OnIdle just before it calls Reload.
		/// </summary>
		bool _bReload = false;
		/// <summary>
		/// True for the whole of Reload, so SetProjectChange ignores change events raised while the
		/// model is being rebuilt.
		/// </summary>
		bool _bReloadActive = false;

		/// <summary>
		/// Taken from the connector's ETC_COMPLETEACCESS parameter and handed to the SDO dialog. If
		/// the parameter is missing or empty, the previous value stays. If its text is not a
		/// boolean, TryParse sets it to false.
		/// </summary>
		bool _bCompleteAccessAvailable = false;

		/// <summary>
		/// Replaced with a new model on every Reload, so no rows survive from the previous load.
		/// </summary>
		RemoteDeviceSDOConfigModel _model = null;
		IDeviceObject _readdevice = null;

		/// <summary>
		/// Dirty flag. SetProjectChange sets it, and Save writes only while it is true and clears
		/// it before writing.
		/// </summary>
		bool _bChanged = false;
		EthercatBaseEditor _editor = null;

		/// <summary>
		/// Chosen at Reload from HasSercos. It selects the IDN or the SDO list, dialog and config
		/// calls, and the XML tags that import accepts.
		/// </summary>
		bool _bIsSercos = false;
		/// <summary>
		/// Set when an in-place edit is accepted. The next KeyUp only clears it and does nothing
		/// else, so that key cannot also start a delete.
		/// </summary>
		bool _bEditAccepted = false;
		/// <summary>
		/// Set through IsOnline. While true, the selection, double-click, Enter and Delete handlers
		/// leave buttons and rows alone.
		/// </summary>
		protected bool _bIsOnline = false;


		public EtherCATSDOPage()
		{
			InitializeComponent();
			_toolStrip.Renderer = new ElreVia.Controls.Common.ProfessionalToolStripRenderer();
		}

		/// <summary>
		/// Only the designer components are disposed here. The ParameterChanged and static
		/// Application.Idle handlers are removed only by assigning null to ConnectorEditorFrame.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region	Declaration	Designer generated code
		/// <summary>
		/// Wires the tree's edit, selection, double-click and key events, the import and export
		/// items of the tree's context menu, and the toolbar buttons. The Add button's click goes
		/// to _btNew_Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATSDOPage));
			this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.importXmlListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportXmlListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btAdd = new System.Windows.Forms.ToolStripButton();
			this._btEdit = new System.Windows.Forms.ToolStripButton();
			this._btDelete = new System.Windows.Forms.ToolStripButton();
			this._btMoveUp = new System.Windows.Forms.ToolStripButton();
			this._btMoveDown = new System.Windows.Forms.ToolStripButton();
			this.contextMenuStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _parametersTree
			// 
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.ContextMenuStrip = this.contextMenuStrip1;
			this._parametersTree.DoNotShrinkColumnsAutomatically = false;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = true;
			this._parametersTree.Name = "_parametersTree";
			this._parametersTree.NoSearchStrings = false;
			this._parametersTree.OnlyWhenFocused = false;
			this._parametersTree.OpenEditOnDblClk = true;
			this._parametersTree.ReadOnly = false;
			this._parametersTree.Scrollable = true;
			this._parametersTree.ShowLines = true;
			this._parametersTree.ShowPlusMinus = true;
			this._parametersTree.ShowRootLines = true;
			this._parametersTree.ToggleOnDblClk = false;
			this._parametersTree.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
			this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
			this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
			this._parametersTree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._parametersTree_KeyPress);
			this._parametersTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyUp);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.importXmlListToolStripMenuItem,
			this.exportXmlListToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			// 
			// importXmlListToolStripMenuItem
			// 
			this.importXmlListToolStripMenuItem.Name = "importXmlListToolStripMenuItem";
			resources.ApplyResources(this.importXmlListToolStripMenuItem, "importXmlListToolStripMenuItem");
			this.importXmlListToolStripMenuItem.Click += new System.EventHandler(this.importXmlListToolStripMenuItem_Click);
			// 
			// exportXmlListToolStripMenuItem
			// 
			this.exportXmlListToolStripMenuItem.Name = "exportXmlListToolStripMenuItem";
			resources.ApplyResources(this.exportXmlListToolStripMenuItem, "exportXmlListToolStripMenuItem");
			this.exportXmlListToolStripMenuItem.Click += new System.EventHandler(this.exportXmlListToolStripMenuItem_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._toolStrip);
			this.panel1.Controls.Add(this._parametersTree);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._btAdd,
			this._btEdit,
			this._btDelete,
			this._btMoveUp,
			this._btMoveDown});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			// 
			// _btAdd
			// 
			this._btAdd.Image = global::PELTELOR.ElreVia.Ethercat.Strings.Add;
			this._btAdd.Name = "_btAdd";
			resources.ApplyResources(this._btAdd, "_btAdd");
			this._btAdd.Click += new System.EventHandler(this._btNew_Click);
			// 
			// _btEdit
			// 
			resources.ApplyResources(this._btEdit, "_btEdit");
			this._btEdit.Name = "_btEdit";
			this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
			// 
			// _btDelete
			// 
			resources.ApplyResources(this._btDelete, "_btDelete");
			this._btDelete.Name = "_btDelete";
			this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
			// 
			// _btMoveUp
			// 
			resources.ApplyResources(this._btMoveUp, "_btMoveUp");
			this._btMoveUp.Name = "_btMoveUp";
			this._btMoveUp.Click += new System.EventHandler(this._btMoveUp_Click);
			// 
			// _btMoveDown
			// 
			resources.ApplyResources(this._btMoveDown, "_btMoveDown");
			this._btMoveDown.Name = "_btMoveDown";
			this._btMoveDown.Click += new System.EventHandler(this._btMoveDown_Click);
			// 
			// EtherCATSDOPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel1);
			this.Name = "EtherCATSDOPage";
			this.contextMenuStrip1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

        #region private functions

        /// <summary>
        /// Runs over every column after ShowSDOList has filled the rows, so each width fits the new
        /// content.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _parametersTree.Columns.Count; i++)
            {
                _parametersTree.AdjustColumnWidth(i, true);
            }

        }

        private void _ehParameterChanged(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// The flag is cleared before Reload is called. A Reload that throws is swallowed and not
        /// retried on later idle ticks until another ParameterChanged arrives.
        /// </summary>
        void OnIdle(object sender, EventArgs e)
        {
            if (_bReload)
            {
                try
                {
                    _bReload = false;
                    Reload();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region internal functions

        /// <summary>
        /// Its XmlHelper does all loading, saving and object-directory work for this page.
        /// </summary>
        internal EthercatBaseEditor Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
            }
        }

        /// <summary>
        /// Rebuilds the page from the configuration. It decides Sercos mode, creates a new model,
        /// points XmlHelper at the read-only device, loads the IDN or SDO list, reads
        /// CompleteAccess, fills the rows and then sets selection and buttons.
        /// </summary>
        public void Reload()
        {
            _bReloadActive = true;
            try
            {
                if (_editor != null)
                    _bIsSercos = _editor.XmlHelper.HasSercos();

                _model = new RemoteDeviceSDOConfigModel(_parametersTree, _bIsSercos);
                _parametersTree.Model = _model;
                // The helper is given the read-only device before the object directory and lists
                // are read from it. Save and import later give it the writable device instead.
                _readdevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                _editor.XmlHelper.Device = _readdevice;

                // Builds the object directory before the list is loaded. ShowSDOList builds it
                // again to copy enum texts.
                _editor.XmlHelper.CreateObjectDirectoryFromXML();
                if (_editor.XmlHelper != null)
                {
                    if (_bIsSercos)
                        _editor.XmlHelper.LoadIDNFromConfig();
                    else
                        _editor.XmlHelper.LoadSDOFromConfig();
                }
                // CompleteAccess?
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (connector.HostParameterSet.Contains(ETCConstants.ETC_COMPLETEACCESS))
                {
                    IParameter par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_COMPLETEACCESS);
                    if (!string.IsNullOrEmpty(par.Value))
                        bool.TryParse(par.Value, out _bCompleteAccessAvailable);
                }

                // Called after CompleteAccess is read. Rows come from the list that
                // LoadIDNFromConfig or LoadSDOFromConfig has just filled.
                ShowSDOList();

                // When there is at least one row, the first row is selected and the buttons are
                // enabled. With no rows, the buttons are switched off.
                if (_parametersTree.TopNode != null)
                {
                    SwitchOnOffButtons(true);

                    try
                    {
                        // A failure while selecting is swallowed so that Reload still finishes and
                        // resets _bReloadActive.
                        _parametersTree.TopNode.Selected = true;
                    }
                    catch
                    { }
                }
                else
                {
                    SwitchOnOffButtons(false);
                }
            }
            finally
            {
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Clears the model and adds one row per list item, in list order. For every item, the
        /// object directory is searched for entries with the same index and subindex and non-empty
        /// enum texts, and the last such entry wins. For example, item 0x6060:0 whose directory
        /// twin has three enum texts gets those three texts. The item objects in the helper's list
        /// are changed in place.
        /// </summary>
        private void ShowSDOList()
        {
            _model.ClearAll();
            if (_editor.XmlHelper != null)
            {
                ArrayList sdolist;
                // Sercos mode is asked of XmlHelper again here rather than taken from _bIsSercos.
                if (_editor.XmlHelper.HasSercos())
                    sdolist = _editor.XmlHelper.GetIDNList;
                else
                    sdolist = _editor.XmlHelper.GetSDOList;
                ArrayList objDir = _editor.XmlHelper.CreateObjectDirectoryFromXML();
                // add enumtexts to sdolist
                if (sdolist != null)
                {
                    for (int i = 0; i < sdolist.Count; i++)
                    {
                        SDOITEM item = (SDOITEM)sdolist[i];
                        if (objDir != null)
                        {
                            foreach (ArrayList group in objDir)
                            {
                                foreach (SDOITEM sdo in group)
                                {
                                    if (item.uiIndex == sdo.uiIndex && item.usSubIndex == sdo.usSubIndex && sdo.htEnumTexts != null && sdo.htEnumTexts.Count > 0)
                                    {
                                        item.htEnumTexts = sdo.htEnumTexts;
                                    }
                                }
                            }
                        }
                        _model.AddSDONode(item);
                    }
                }
                AdjustColumnWidths();
            }
        }

        /// <summary>
        /// Empties the given list and refills it from the tree rows in row order. It stops at the
        /// first row whose model node is not an SDONode, so later rows are left out. The list
        /// receives the row items themselves, not copies.
        /// </summary>
        private void SaveSDOList(ArrayList sdoList)
        {
            sdoList.Clear();
            for (int i = 0; i < GetNodeCount(); i++)
            {
                SDONode node = GetNode(i);
                if (node == null)
                    return;
                SDOITEM sdo = node.ItemData;
                sdoList.Add(sdo);
            }
        }

        /// <summary>
        /// Writes only on commit of a dirty page, and the flag is cleared first. The rows replace
        /// the helper's IDN or SDO list, which is then saved to the writable device.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (bCommit && _bChanged)
            {
                _bChanged = false;
                IDeviceObject writedevice = ConnectorEditorFrame.GetAssociatedDeviceObject(true);

                _editor.XmlHelper.Device = writedevice;
                if (_editor.XmlHelper != null)
                {
                    if (_bIsSercos)
                    {
                        SaveSDOList(_editor.XmlHelper.GetIDNList);
                        _editor.XmlHelper.SaveIDNToConfig();
                    }
                    else
                    {
                        SaveSDOList(_editor.XmlHelper.GetSDOList);
                        _editor.XmlHelper.SaveSDOToConfig();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the page dirty unless a Reload is running. The connector returned by the call with
        /// true is not used.
        /// </summary>
        private void SetProjectChange(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;

            _bChanged = true;
            // undo
            ConnectorEditorFrame.GetConnector(ConnectorId, true);
        }

        #endregion

        #region IEditorPage Members

        public Control Control {
			get { return this; }
		}

        public System.Drawing.Icon Icon {
            get { return null; }
        }

        public string PageName {
            get { return Strings.EtherCATSDOPageName; }
        }

        #endregion IEditorPage Members

        /// <summary>
        /// Returns the model node of the first selected row. It returns null when nothing is
        /// selected, when that node is read-only, or when the lookup or cast throws. Add therefore
        /// appends at the end when a read-only row is selected, and Edit does nothing.
        /// </summary>
        private SDONode GetSelectedNode()
        {
            SDONode SelectedNode = null;

            if (_parametersTree.SelectedNodes.Count == 0)
                return null;

            try
            {
                TreeTableViewNode selectedNode = ((TreeTableViewNode)_parametersTree.SelectedNodes[0]);
                SelectedNode = (SDONode)_parametersTree.GetModelNode(selectedNode);
                if (SelectedNode.ReadOnly)
                    return null;
            }
            catch
            {
                return null;
            }

            return SelectedNode;
        }

        /// <summary>
        /// Returns every selected row in SelectedNodes order, without the read-only check of
        /// GetSelectedNode. It returns null for an empty selection.
        /// </summary>
        private SDONode[] GetSelectedNodes()
        {
            if (_parametersTree.SelectedNodes.Count == 0)
                return null;

            SDONode[] Nodes = new SDONode[_parametersTree.SelectedNodes.Count];
            for (int i = 0; i < _parametersTree.SelectedNodes.Count; i++)
            {
                Nodes[i] = (SDONode)_parametersTree.GetModelNode(((TreeTableViewNode)_parametersTree.SelectedNodes[i]));
            }
            return Nodes;
        }

        /// <summary>
        /// Maps a top-level row index to its SDONode. The as cast gives null for any other node
        /// type, and callers stop on that.
        /// </summary>
        private SDONode GetNode(int iIndex)
        {
            TreeTableViewNode node = _parametersTree.Nodes[iIndex];

            return _parametersTree.GetModelNode(node) as SDONode;
        }

        private int GetNodeCount()
        {
            return _parametersTree.Nodes.Count;
        }

        /// <summary>
        /// Edit follows the requested state in all cases. For a connector of module type, Add is
        /// disabled and move and delete are forced off. For other connectors, Add's enabled state
        /// is left as it is.
        /// </summary>
        private void SwitchOnOffButtons(bool bOn)
        {
            bool bOnAdd = bOn;
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (connector != null)
            {
                if (connector.ModuleType == ETCConstants.MODULE_TYPE)
                {
                    _btAdd.Enabled = false;
                    bOn = false;
                }
            }
            _btMoveUp.Enabled = bOn;
            _btMoveDown.Enabled = bOn;
            _btDelete.Enabled = bOn;

            _btEdit.Enabled = bOnAdd;
        }

        /// <summary>
        /// Focuses the tree and selects and scrolls to the row at iIndex. An index past the end, or
        /// an exception, switches the buttons off instead.
        /// </summary>
        private void SelectNode(int iIndex)
        {
            try
            {
                if (_parametersTree.Nodes.Count > iIndex)
                {
                    this._parametersTree.Focus();
                    this._parametersTree.Nodes[iIndex].Selected = true;
                    this._parametersTree.Nodes[iIndex].EnsureVisible(0);
                }
                else
                {
                    SwitchOnOffButtons(false);
                }
            }
            catch
            {
                SwitchOnOffButtons(false);
            }
        }

        /// <summary>
        /// Sets each row's uiLine to its 1-based position, then redraws. For example, after row 2
        /// of [A, B, C] is deleted, A becomes 1 and C becomes 2.
        /// </summary>
        private void ChangeLineNumbers()
        {
            for (int i = 0; i < GetNodeCount(); i++)
            {
                GetNode(i).ItemData.uiLine = (uint)(i + 1);
            }
            _model.Invalidate();
        }

        /// <summary>
        /// Builds an empty template item and shows the IDN or SDO selection dialog for it. The SDO
        /// dialog is shown only when XmlHelper exists, and the IDN dialog is shown either way.
        /// </summary>
        private void _btNew_Click(object sender, EventArgs e)
        {
            SDOITEM sdoItem = new SDOITEM();
            sdoItem.uiIndex = 0;
            sdoItem.usSubIndex = 0;
            sdoItem.sName = "";
            sdoItem.sValue = "";
            sdoItem.sDataType = "";
            sdoItem.sComment = "";
            sdoItem.bAbortWhenError = false;

            // sometime more than one sdo is added if selected from sdo dialog
            SDOITEM[] sdoItemArray = null;

            if (_bIsSercos)
            {
                EthercatIDNSelect idnSelect = new EthercatIDNSelect();
                int nbrChannels = 1;
                if (_editor.XmlHelper != null)
                {
                    idnSelect.LoadXMLFile(_editor.XmlHelper, false);
                    nbrChannels = _editor.XmlHelper.NbrSercosChannels;
                }
                idnSelect.SetFormData(sdoItem, nbrChannels);
                if (idnSelect.ShowDialog(this) == DialogResult.OK)
                {
                    int nbrSelected = idnSelect.GetNumberSelected();
                    // With more than one entry chosen in the dialog, an array of that size is
                    // filled. Otherwise one new item receives the form data.
                    if (nbrSelected > 1)
                    {
                        sdoItemArray = new SDOITEM[nbrSelected];
                        idnSelect.GetFormData(sdoItemArray);
                    }
                    else
                    {
                        sdoItemArray = new SDOITEM[1];
                        sdoItemArray[0] = new SDOITEM();
                        idnSelect.GetFormData(sdoItemArray[0]);
                    }
                }
            }
            else
            {
                EthercatSDOSelect sdoSelect = new EthercatSDOSelect();
                if (_editor.XmlHelper != null)
                {
                    sdoSelect.LoadXMLFile(_editor.XmlHelper, false);
                    sdoSelect.SetFormData(sdoItem, _bCompleteAccessAvailable);
                    if (sdoSelect.ShowDialog(this) == DialogResult.OK)
                    {
                        int nbrSelected = sdoSelect.GetNumberSelected();
                        if (nbrSelected > 1)
                        {
                            sdoItemArray = new SDOITEM[nbrSelected];
                            sdoSelect.GetFormData(sdoItemArray);
                        }
                        else
                        {
                            sdoItemArray = new SDOITEM[1];
                            sdoItemArray[0] = new SDOITEM();
                            sdoSelect.GetFormData(sdoItemArray[0]);
                        }
                    }
                }
            }
            if (sdoItemArray != null)
            {
                if (sdoItemArray.Length > 1)
                {
                    SDONode actNode = GetSelectedNode();

                    for (int i = 0; i < sdoItemArray.Length; i++)
                    {
                        if (actNode == null)
                        {
                            sdoItemArray[i].uiLine = (uint)(GetNodeCount() + 1);
                            _model.AddSDONode(sdoItemArray[i]);
                        }
                        else
                        {
                            sdoItemArray[i].uiLine = actNode.ItemData.uiLine + (uint)i;
                            _model.InsertSDONode((int)(sdoItemArray[i].uiLine - 1), sdoItemArray[i]);
                        }
                    }
                    ChangeLineNumbers();
                    SelectNode((int)(sdoItemArray[sdoItemArray.Length - 1].uiLine - 1));
                }
                else
                {
                    // A single item takes the selected row's line, so it is inserted just above
                    // that row. Without an editable selection, it is appended with line count + 1.
                    SDONode actNode = GetSelectedNode();
                    if (actNode == null)
                    {
                        sdoItemArray[0].uiLine = (uint)(GetNodeCount() + 1);
                        _model.AddSDONode(sdoItemArray[0]);
                    }
                    else
                    {
                        sdoItemArray[0].uiLine = actNode.ItemData.uiLine;
                        _model.InsertSDONode((int)(sdoItemArray[0].uiLine - 1), sdoItemArray[0]);
                    }
                    ChangeLineNumbers();
                    SelectNode((int)(sdoItemArray[0].uiLine - 1));
                }
                // The page is marked dirty only when the dialog returned items. Cancelling changes
                // nothing.
                SetProjectChange(sender, e);
            }
            this._parametersTree.Focus();
        }

        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            SDONode[]nodeArray = GetSelectedNodes();

            if(nodeArray!=null)
            {
                SDOITEM item = null;
                for (int i = 0; i < nodeArray.Length; i++)
                {
                    item = nodeArray[i].ItemData;
                    if (item.uiLine > 1)
                    {
                        SDONode n = GetNode((int)(item.uiLine - 2));
                        if (n == null)
                            return;

                        n.ItemData.uiLine++;
                        item.uiLine--;
                    }
                    // Sorts by uiLine through ComparerNode on every pass, including passes where
                    // the item did not move.
                    _model.Sort(null, true, new ComparerNode());
                }

                // The page is marked dirty even when no item moved. Each moved item's new row is
                // then selected.
                SetProjectChange(sender, e);
                for (int j = 0; j < nodeArray.Length; j++)
                {
                    item = nodeArray[j].ItemData;
                    if (item != null)
                        SelectNode((int)(item.uiLine - 1));
                }
            }
        }

        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            SDONode[] nodeArray = GetSelectedNodes();

            if (nodeArray != null)
            {
                SDOITEM item = null;
                for (int i = nodeArray.Length - 1; i >= 0; i--)
                {
                    item = nodeArray[i].ItemData;
                    if (item.uiLine < GetNodeCount())
                    {
                        // The item at line uiLine sits at index uiLine - 1, so index uiLine is the
                        // row directly below it.
                        SDONode n = GetNode((int)(item.uiLine));
                        if (n == null)
                            return;

                        n.ItemData.uiLine--;
                        item.uiLine++;
                        _model.Sort(null, true, new ComparerNode()); ;
                    }
                }

                SetProjectChange(sender, e);
                for (int j = 0; j < nodeArray.Length; j++)
                {
                    item = nodeArray[j].ItemData;
                    if (item != null)
                        SelectNode((int)(item.uiLine - 1));
                }
            }
        }

        /// <summary>
        /// Orders rows by uiLine, lowest first. If either argument is not an SDONode, or its
        /// ItemData is null, the pair counts as equal.
        /// </summary>
        class ComparerNode : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                try
                {
                    SDONode a = (SDONode)x;
                    SDONode b = (SDONode)y;
                    if (a.ItemData.uiLine == b.ItemData.uiLine)
                        return 0;
                    if (a.ItemData.uiLine < b.ItemData.uiLine)
                        return -1;

                    return 1;
                }
                catch
                {
                    return 0;
                }
            }
            #endregion
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            SDONode[] nodeArray = GetSelectedNodes();

            if (nodeArray != null)
            {
                if (APEnvironment.MessageService.Prompt(Strings.DeleteSDO, PromptChoice.YesNo, PromptResult.Yes, "DeleteSDO") == PromptResult.Yes)
                {
                    for (int i = 0; i < nodeArray.Length; i++)
                        _model.RemoveNode(nodeArray[i]);

                    ChangeLineNumbers();

                    SelectNode((int)nodeArray[0].ItemData.uiLine - 1);
                    SetProjectChange(sender, e);
                }
            }
        }

        /// <summary>
        /// Opens the IDN or SDO dialog on the selected item and writes the dialog result straight
        /// into that item. The tree is told about the change only when OK was pressed.
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            SDONode actNode = GetSelectedNode();
            if (actNode != null)
            {
                SDOITEM item = actNode.ItemData;
                bool bIsChanged = false;

                if (_bIsSercos)
                {
                    EthercatIDNSelect idnSelect = new EthercatIDNSelect();
                    int nbrChannels = 1;

                    if (_editor.XmlHelper != null)
                    {
                        idnSelect.LoadXMLFile(_editor.XmlHelper, false);
                        nbrChannels = _editor.XmlHelper.NbrSercosChannels;
                    }
                    idnSelect.SetFormData(item, nbrChannels);
                    if (idnSelect.ShowDialog(this) == DialogResult.OK)
                    {
                        SetProjectChange(sender, e);
                        idnSelect.GetFormData(item);
                        bIsChanged = true;
                    }
                }
                else
                {
                    EthercatSDOSelect sdoSelect = new EthercatSDOSelect();
                    if (_editor.XmlHelper != null)
                    {
                        sdoSelect.LoadXMLFile(_editor.XmlHelper, false);
                    }
                    sdoSelect.SetFormData(item, _bCompleteAccessAvailable);
                    if (sdoSelect.ShowDialog(this) == DialogResult.OK)
                    {
                        SetProjectChange(sender, e);
                        sdoSelect.GetFormData(item);
                        bIsChanged = true;
                    }
                }
                if (bIsChanged)
                {
                    try
                    {
                        // Between BeginUpdate and EndUpdate the tree does not repaint. EndUpdate
                        // sits in finally so it still runs if RaiseChanged throws.
                        _parametersTree.BeginUpdate();
                        _model.RaiseChanged(actNode);
                        SetProjectChange(sender, e);
                    }
                    finally
                    {
                        _parametersTree.EndUpdate();
                    }
                }
            }
            this._parametersTree.Focus();
        }

        /// <summary>
        /// Outside online mode, the buttons follow whether the first selected row is editable. Any
        /// selection change also drops a pending _bEditAccepted.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            if (!_bIsOnline)
            {
                if (GetSelectedNode() != null)
                {
                    this.SwitchOnOffButtons(true);
                }
                else
                    this.SwitchOnOffButtons(false);
            }
            _bEditAccepted = false;
        }

        private void _parametersTree_DoubleClick(object sender, EventArgs e)
        {
            if (!_bIsOnline && GetSelectedNode() != null)
            {
                _btEdit_Click(sender, e);
            }
        }

        /// <summary>
        /// Marks the page dirty and makes the next KeyUp do nothing, so the key that closed the
        /// in-place editor does not act on the rows.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            SetProjectChange(sender, e);
            _bEditAccepted = true;
        }

        private void _parametersTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (!_bIsOnline)
            {
                if (_bEditAccepted)
                {
                    _bEditAccepted = false;
                    return;
                }
                // Delete acts only when the Delete button is enabled, so read-only selections and
                // module connectors are not affected.
                if (e.KeyCode == Keys.Delete && _btDelete.Enabled)
                {
                    _btDelete_Click(sender, new EventArgs());
                }
            }
        }

        private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Char 13 is carriage return, sent by Enter. Marking it handled stops the tree from
            // also processing the key.
            if (!_bIsOnline && e.KeyChar == (char)13)
            {
                _btEdit_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }


        #region IEditorPage Members

        public string PageIdentifier
        {
            get
            {
                return "EthercatSDOEditorPage";
            }
        }

        #endregion

        #region EtherCATSDOPage Members

        /// <summary>
        /// Asks for confirmation when rows exist, then reads the chosen file. Each InitCmd element
        /// becomes one item from its child elements. Accepted items replace the helper's whole IDN
        /// or SDO list, which is saved to the writable device, loaded again and shown. Import
        /// writes the configuration itself and does not set the dirty flag. Any exception is
        /// swallowed.
        /// </summary>
        private void importXmlListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_parametersTree.Nodes.Count > 0)
            {
                if (APEnvironment.MessageService.Prompt(Strings.QueryImportXml, PromptChoice.OKCancel, PromptResult.OK, "QueryImportXml") != PromptResult.OK)
                    return;
            }

            OpenFileDialog openDlg = new OpenFileDialog();
            openDlg.DefaultExt = ".xml";
            openDlg.Filter = "xml files (*.xml)|*.xml";
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Stream strmWriter = null;
                    strmWriter = AuthFile.Open(openDlg.FileName, FileMode.Open);
                    if (strmWriter != null)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, loading the document does not fetch external DTDs or
                        // entities.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(strmWriter);
                        XmlNodeList initCmds = xmlDoc.GetElementsByTagName("InitCmd");
                        if (initCmds != null)
                        {
                            ArrayList newList = new ArrayList();

                            foreach (XmlNode initCmd in initCmds)
                            {
                                bool bAdd = false;
                                SDOITEM sdoItem = new SDOITEM();
                                byte[] data = new byte[0];
                                // getinfo from sdo
                                foreach (XmlNode node in initCmd.ChildNodes)
                                {
                                    switch (node.Name)
                                    {
                                        case "Transition":
                                            sdoItem.sTransition = node.InnerText;
                                            break;
                                        // Comment fills both the name and the comment. An InitCmd
                                        // without a Comment has an empty name and is dropped
                                        // below.
                                        case "Comment":
                                            sdoItem.sName = node.InnerText;
                                            sdoItem.sComment = node.InnerText;
                                            break;
                                        case "IDN":
                                            if (!_bIsSercos)
                                                break;
                                            // In Sercos mode only, IDN is read. Unparsable text
                                            // makes TryParse store 0. The IDN values 0x000F,
                                            // 0x0018 and 0x0010 keep bAdd false, so those entries
                                            // are not added.
                                            uint.TryParse(node.InnerText, out sdoItem.uiIndex);
                                            if (sdoItem.uiIndex == 0x000F || sdoItem.uiIndex == 0x0018 || sdoItem.uiIndex == 0x0010)
                                                break;
                                            bAdd = true;
                                            sdoItem.bIsSercos3 = true;
                                            break;
                                        case "Data":
                                            data = ConvertHelper.HexStringToBytes(node.InnerText);
                                            break;
                                        case "DriveNo":
                                            // DriveNo is read in both modes and marks the item as
                                            // Sercos.
                                            int.TryParse(node.InnerText, out sdoItem.iSercosChannel);
                                            sdoItem.bIsSercos3 = true;
                                            break;
                                        case "Index":
                                            if (_bIsSercos)
                                                break;
                                            // Outside Sercos mode only, Index is read. Unparsable
                                            // text gives 0, which is still added. Indexes from
                                            // 0x1400 up to 0x1FFF are not added.
                                            uint.TryParse(node.InnerText, out sdoItem.uiIndex);
                                            if (sdoItem.uiIndex >= 0x1400 && sdoItem.uiIndex < 0x2000)
                                            {
                                                break;
                                            }
                                            bAdd = true;
                                            break;
                                        case "SubIndex":
                                            ushort.TryParse(node.InnerText, out sdoItem.usSubIndex);
                                            break;
                                    }
                                }
                                // An entry is kept only when an accepted IDN or Index was seen,
                                // Data held at least one byte, and a Comment gave it a name. Its
                                // size in bits is eight per data byte, so 4 bytes give uiSize 32.
                                if (bAdd && data.Length > 0 && !string.IsNullOrEmpty(sdoItem.sName))
                                {
                                    sdoItem.uiSize = (uint)(data.Length * 8);
                                    // get type from object directory first
                                    ArrayList objDir = _editor.XmlHelper.CreateObjectDirectoryFromXML();
                                    foreach (ArrayList group in objDir)
                                    {
                                        foreach (SDOITEM sdo in group)
                                        {
                                            if (sdoItem.uiIndex == sdo.uiIndex && sdoItem.usSubIndex == sdo.usSubIndex)
                                            {
                                                sdoItem.sDataType = sdo.sDataType; // must match exactly
                                            }
                                        }
                                    }
                                    // When the object directory gives no type and the data is
                                    // longer than 4 bytes, the item uses complete access and keeps
                                    // the bytes as an array string. Every other item is decoded
                                    // into one number of uiSize bits.
                                    if (string.IsNullOrEmpty(sdoItem.sDataType) && sdoItem.uiSize > 32)
                                    {
                                        sdoItem.bCompleteAccess = true;
                                        sdoItem.sValue = ConvertHelper.ConvertArrayToString(data);
                                    }
                                    else
                                    {
                                        bool bigEndian = false;
                                        if (!string.IsNullOrEmpty(sdoItem.sDataType))
                                        {
                                            IScanner idnScanner = APEnvironment.LanguageModelMgr.CreateScanner(sdoItem.sDataType, false, false, false, false);
                                            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(idnScanner) as IParser2;
                                            ICompiledType tDataType = parser.ParseTypeDeclaration();

                                            // Every type, signed or unsigned, and an untyped
                                            // value of 32 bits or less, is decoded little-endian.
                                            switch (tDataType.Class)
                                            {
                                                case TypeClass.SInt:
                                                case TypeClass.Int:
                                                case TypeClass.DInt:
                                                case TypeClass.LInt:
                                                    bigEndian = false;
                                                    break;
                                                default:
                                                    bigEndian = false;
                                                    break;
                                            }
                                        }
                                        long value = ConvertHelper.ConvertArrayToLong(data, bigEndian, (int)(sdoItem.uiSize));
                                        sdoItem.sValue = value.ToString();
                                    }

                                    newList.Add(sdoItem);
                                }
                            }
                            // The list is replaced only when at least one entry was accepted. A
                            // file with no usable InitCmd leaves the configuration and the rows
                            // unchanged.
                            if (newList.Count > 0)
                            {
                                IDeviceObject writedevice = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                                if (_editor.XmlHelper != null)
                                {
                                    _editor.XmlHelper.Device = writedevice;
                                    if (_bIsSercos)
                                    {
                                        ArrayList list = _editor.XmlHelper.GetIDNList;
                                        list.Clear();
                                        list.AddRange(newList);
                                        _editor.XmlHelper.SaveIDNToConfig();
                                    }
                                    else
                                    {
                                        ArrayList list = _editor.XmlHelper.GetSDOList;
                                        list.Clear();
                                        list.AddRange(newList);
                                        _editor.XmlHelper.SaveSDOToConfig();
                                    }
                                    if (_bIsSercos)
                                        _editor.XmlHelper.LoadIDNFromConfig();
                                    else
                                        _editor.XmlHelper.LoadSDOFromConfig();
                                }
                                ShowSDOList();
                            }
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(Strings.ErrorImportXml,"ErrorImportXml");
                        }
                        strmWriter.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Offers the device's name as the file name and writes an InitCmds root with one InitCmd
        /// per row, in row order. Rows are gathered into a fresh list, so the helper's lists are
        /// not touched. The file is written in ISO-8859-1 and indented. Any exception is swallowed,
        /// which can leave a partly written file.
        /// </summary>
        private void exportXmlListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.DefaultExt = ".xml";
            saveDlg.Filter = "xml files (*.xml)|*.xml";
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            
            if (device != null)
            {
                if (device.MetaObject != null)
                    saveDlg.FileName = device.MetaObject.Name;
            }

            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Stream strmWriter = null;
                    strmWriter = AuthFile.Open(saveDlg.FileName, FileMode.Create);
                    if (strmWriter != null)
                    {
                        Encoding encoding = Encoding.GetEncoding("ISO8859-1");
                        XmlTextWriter xmlWriter = new XmlTextWriter(strmWriter, encoding);
                        xmlWriter.Formatting = Formatting.Indented;
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("InitCmds");

                        ArrayList sdoList = new ArrayList();

                        bool isSercos = _editor.XmlHelper.HasSercos();
                        SaveSDOList(sdoList);
                        foreach (SDOITEM sdo in sdoList)
                        {
                            xmlWriter.WriteStartElement("InitCmd");
                            xmlWriter.WriteStartElement("Transition");
                            xmlWriter.WriteString(sdo.sTransition);
                            xmlWriter.WriteEndElement();
                            // The comment is written when set, otherwise the name. When both are
                            // empty no Comment element is written, and import will then drop that
                            // entry.
                            if (!string.IsNullOrEmpty(sdo.sComment))
                            {
                                xmlWriter.WriteStartElement("Comment");
                                xmlWriter.WriteString(sdo.sComment);
                                xmlWriter.WriteEndElement();
                            }
                            else if (!string.IsNullOrEmpty(sdo.sName))
                            {
                                xmlWriter.WriteStartElement("Comment");
                                xmlWriter.WriteString(sdo.sName);
                                xmlWriter.WriteEndElement();
                            }
                            xmlWriter.WriteStartElement("Timeout");
                            xmlWriter.WriteString("0");
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteStartElement("OpCode");
                            xmlWriter.WriteString("3");
                            xmlWriter.WriteEndElement();
                            // The tag set follows HasSercos. Sercos rows write DriveNo and IDN,
                            // other rows write Index and SubIndex, which are the tags import reads
                            // in each mode. Timeout, OpCode, Ccs and Elements are written as fixed
                            // values.
                            if (isSercos)
                            {
                                xmlWriter.WriteStartElement("DriveNo");
                                xmlWriter.WriteString(sdo.iSercosChannel.ToString());
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("IDN");
                                xmlWriter.WriteString(sdo.uiIndex.ToString());
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("Elements");
                                xmlWriter.WriteString("64");
                                xmlWriter.WriteEndElement();
                            }
                            else
                            {
                                xmlWriter.WriteStartElement("Ccs");
                                xmlWriter.WriteString("1");
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("Index");
                                xmlWriter.WriteString(sdo.uiIndex.ToString());
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("SubIndex");
                                xmlWriter.WriteString(sdo.usSubIndex.ToString());
                                xmlWriter.WriteEndElement();
                            }


                            // The byte count is the bit size divided by 8 and rounded down. For
                            // example, uiSize 16 gives 2 bytes and uiSize 12 gives 1.
                            int raw_size = (int)(sdo.uiSize / 8);
                            byte[] raw = new byte[raw_size];
                            // A comma-separated value is converted piece by piece, and piece i
                            // becomes byte i.
                            if (sdo.sValue.Contains(","))
                            {
                                IConverterFromIEC m_Converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                                char[] delimitArray = { ',' };
                                string[] stringArray = sdo.sValue.Split(delimitArray);
                                for (int i = 0; i < stringArray.Length; i++)
                                {
                                    ConvertHelper.ConvertToByte(m_Converter, stringArray[i], out raw[i]);
                                }
                            }
                            else
                            {
                                string strDataType = sdo.sDataType;
                                if (string.IsNullOrEmpty(strDataType))
                                    strDataType = "LINT"; // will be signed!!!

                                IConverterFromIEC m_Converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                                object value = null;
                                try
                                {
                                    IScanner idnScanner = APEnvironment.LanguageModelMgr.CreateScanner(strDataType, false, false, false, false);
                                    IParser parser = APEnvironment.LanguageModelMgr.CreateParser(idnScanner) as IParser2;
                                    ICompiledType tDataType = parser.ParseTypeDeclaration();
                                    TypeClass astTypeClass = default(TypeClass);
                                    // The value is parsed as a typed literal. For example, type
                                    // UINT and value 500 become the text UINT#500.
                                    m_Converter.GetLiteralValue(strDataType + "#" + sdo.sValue, out value, out astTypeClass);
                                    // The bytes are produced little-endian. Only the first raw_size
                                    // bytes are kept, and any bytes left over in raw stay zero.
                                    byte[] values = APEnvironment.LanguageModelMgr.ConvertToRaw(value, tDataType, Guid.Empty, ByteOrder.LittleEndian);

                                    for (int i = 0; i < raw_size && i < values.Length; i++)
                                    {
                                        raw[i] = values[i];
                                    }
                                }
                                catch { }
                            }

                            xmlWriter.WriteStartElement("Data");
                            // Writes the bytes as hex text, two digits per byte. Import turns this
                            // text back into bytes through HexStringToBytes.
                            xmlWriter.WriteBinHex(raw, 0, raw.Length);
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndElement();
                        }

                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                        xmlWriter.Close();
                        strmWriter.Close();
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region IEditorPageAppearance Members

        /// <summary>
        /// Builds a new list on each call, holding only the parameter tree.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>() { _parametersTree };
            }
        }

        /// <summary>
        /// Acts only when the value changes. Going online makes the tree read-only and disables
        /// every context menu item, and going offline reverses both.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                if (_bIsOnline != value)
                {
                    _parametersTree.ReadOnly = value;
                    if (_parametersTree.ContextMenuStrip != null)
                    {
                        foreach (ToolStripItem item in _parametersTree.ContextMenuStrip.Items)
                        {
                            item.Enabled = !value;
                        }
                    }
                    _bIsOnline = value;
                }
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
