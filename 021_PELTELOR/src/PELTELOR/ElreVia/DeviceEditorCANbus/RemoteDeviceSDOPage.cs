/*
 * Shows the SDO entries of a CANopen remote device in a tree table and lets the user add, edit,
 * delete and reorder them, next to settings for the SDO timeout and for creating all SDOs and
 * writing all PDO or SRDO objects. When the frame raises ParameterChanged, the page is flagged for
 * reload. Becoming visible runs Reload, which copies connector parameters into the controls and
 * builds the tree model from an SDOHelper list. Edits change that list and the model together,
 * keeping each entry's uiLine equal to its tree position plus one, and set _bChanged so that
 * Save(true) writes everything back to the modifiable device. The three option checkboxes write
 * their parameter at once, regenerate the list and save the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_remote_device_sdos.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/Service_Data_Object_can.htm")] 
    public class RemoteDeviceSDOPage : PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages.CANEditorPageBase, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor, ICommands
    {
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame _ParentFrame;
        private System.Windows.Forms.NumericUpDown _numSDOTimeout;
        private System.Windows.Forms.Label _lblSDOTimeout;
        private int _ConnectorId;
        private System.Windows.Forms.CheckBox _chkWriteAllPDOObjects;
        private Panel _SDOPanel;
        private ToolStrip _toolStrip;
        private ToolStripButton _btNew;
        private ToolStripButton _btEdit;
        private ToolStripButton _btDelete;
        private ToolStripButton _btMoveUp;
        private ToolStripButton _btMoveDown;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _editToolStripMenuItem;
        private ToolStripMenuItem _deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem _moveUpToolStripMenuItem;
        private ToolStripMenuItem _moveDownToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem _addSDOToolStripMenuItem;
        private FlowLayoutPanel _SettingsPanel;
        private CheckBox _ckbCreateAllSDO;
        private CheckBox _chkWriteAllSRDOObjects;

        /// <summary>
        /// Frame that supplies the device objects and connectors; the setter moves the
        /// ParameterChanged subscription so only the current frame can flag this page for reload.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            set
            {
                // Detaches the handler from the previous frame when switching to a different frame
                // or clearing it, so an old frame no longer reaches this page.
                if (value == null || _ParentFrame != value)
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    }
                }

                _ParentFrame = value;

                if (_ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }

            get
            {
                return _ParentFrame;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Clearing the frame here removes the ParameterChanged subscription before the window
            // handle goes away.
            ConnectorEditorFrame = null;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Id passed to the frame's GetConnector when a change is registered and when the PDO
        /// option is written.
        /// </summary>
        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                this._ConnectorId = value;
            }
        }

        /// <summary>
        /// Starts hidden, so the first IsHidden = false counts as "becoming visible" and triggers
        /// the initial Reload.
        /// </summary>
        private bool _bIsHidden = true;

        public RemoteDeviceSDOPage()
        {
            InitializeComponent();

            // The context menu is attached to the tree here rather than in the designer code; its
            // items forward to the same handlers as the toolbar buttons.
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();

            _parametersTree.ContextMenuStrip = _contextMenuStrip;
            _parametersTree.Focus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceSDOPage));
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._numSDOTimeout = new System.Windows.Forms.NumericUpDown();
            this._lblSDOTimeout = new System.Windows.Forms.Label();
            this._chkWriteAllPDOObjects = new System.Windows.Forms.CheckBox();
            this._SDOPanel = new System.Windows.Forms.Panel();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btNew = new System.Windows.Forms.ToolStripButton();
            this._btEdit = new System.Windows.Forms.ToolStripButton();
            this._btDelete = new System.Windows.Forms.ToolStripButton();
            this._btMoveUp = new System.Windows.Forms.ToolStripButton();
            this._btMoveDown = new System.Windows.Forms.ToolStripButton();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._addSDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._SettingsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._ckbCreateAllSDO = new System.Windows.Forms.CheckBox();
            this._chkWriteAllSRDOObjects = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._numSDOTimeout)).BeginInit();
            this._SDOPanel.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this._SettingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = true;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = true;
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
            this._parametersTree.ShowLines = false;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = false;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
            this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
            this._parametersTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyDown);
            // 
            // _numSDOTimeout
            // 
            resources.ApplyResources(this._numSDOTimeout, "_numSDOTimeout");
            this._numSDOTimeout.Maximum = new decimal(new int[] {
            4294967,
            0,
            0,
            0});
            this._numSDOTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numSDOTimeout.Name = "_numSDOTimeout";
            this._numSDOTimeout.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._numSDOTimeout.ValueChanged += new System.EventHandler(this._numSDOTimeout_ValueChanged);
            // 
            // _lblSDOTimeout
            // 
            resources.ApplyResources(this._lblSDOTimeout, "_lblSDOTimeout");
            this._lblSDOTimeout.Name = "_lblSDOTimeout";
            // 
            // _chkWriteAllPDOObjects
            // 
            resources.ApplyResources(this._chkWriteAllPDOObjects, "_chkWriteAllPDOObjects");
            this._chkWriteAllPDOObjects.Name = "_chkWriteAllPDOObjects";
            this._chkWriteAllPDOObjects.UseVisualStyleBackColor = true;
            this._chkWriteAllPDOObjects.CheckedChanged += new System.EventHandler(this._chkExplicitDeactivatePDOs_CheckedChanged);
            // 
            // _SDOPanel
            // 
            resources.ApplyResources(this._SDOPanel, "_SDOPanel");
            this._SDOPanel.Controls.Add(this._toolStrip);
            this._SDOPanel.Controls.Add(this._parametersTree);
            this._SDOPanel.Name = "_SDOPanel";
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btNew,
            this._btEdit,
            this._btDelete,
            this._btMoveUp,
            this._btMoveDown});
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.TabStop = true;
            // 
            // _btNew
            // 
            this._btNew.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.Add;
            this._btNew.Name = "_btNew";
            resources.ApplyResources(this._btNew, "_btNew");
            this._btNew.Click += new System.EventHandler(this._btNew_Click);
            // 
            // _btEdit
            // 
            this._btEdit.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.Edit;
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
            // 
            // _btDelete
            // 
            this._btDelete.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.Delete;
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
            // _contextMenuStrip
            // 
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._editToolStripMenuItem,
            this._deleteToolStripMenuItem,
            this.toolStripSeparator1,
            this._moveUpToolStripMenuItem,
            this._moveDownToolStripMenuItem,
            this.toolStripSeparator2,
            this._addSDOToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this._contextMenuStrip_Opening);
            // 
            // _editToolStripMenuItem
            // 
            this._editToolStripMenuItem.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.Edit;
            this._editToolStripMenuItem.Name = "_editToolStripMenuItem";
            resources.ApplyResources(this._editToolStripMenuItem, "_editToolStripMenuItem");
            this._editToolStripMenuItem.Click += new System.EventHandler(this._editToolStripMenuItem_Click);
            // 
            // _deleteToolStripMenuItem
            // 
            this._deleteToolStripMenuItem.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.Delete;
            this._deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
            resources.ApplyResources(this._deleteToolStripMenuItem, "_deleteToolStripMenuItem");
            this._deleteToolStripMenuItem.Click += new System.EventHandler(this._deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _moveUpToolStripMenuItem
            // 
            this._moveUpToolStripMenuItem.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.MoveUp;
            this._moveUpToolStripMenuItem.Name = "_moveUpToolStripMenuItem";
            resources.ApplyResources(this._moveUpToolStripMenuItem, "_moveUpToolStripMenuItem");
            this._moveUpToolStripMenuItem.Click += new System.EventHandler(this._moveUpToolStripMenuItem_Click);
            // 
            // _moveDownToolStripMenuItem
            // 
            this._moveDownToolStripMenuItem.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.MoveDown;
            this._moveDownToolStripMenuItem.Name = "_moveDownToolStripMenuItem";
            resources.ApplyResources(this._moveDownToolStripMenuItem, "_moveDownToolStripMenuItem");
            this._moveDownToolStripMenuItem.Click += new System.EventHandler(this._moveDownToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _addSDOToolStripMenuItem
            // 
            this._addSDOToolStripMenuItem.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.Add;
            this._addSDOToolStripMenuItem.Name = "_addSDOToolStripMenuItem";
            resources.ApplyResources(this._addSDOToolStripMenuItem, "_addSDOToolStripMenuItem");
            this._addSDOToolStripMenuItem.Click += new System.EventHandler(this._addSDOToolStripMenuItem_Click);
            // 
            // _SettingsPanel
            // 
            resources.ApplyResources(this._SettingsPanel, "_SettingsPanel");
            this._SettingsPanel.Controls.Add(this._lblSDOTimeout);
            this._SettingsPanel.Controls.Add(this._numSDOTimeout);
            this._SettingsPanel.Controls.Add(this._ckbCreateAllSDO);
            this._SettingsPanel.Controls.Add(this._chkWriteAllPDOObjects);
            this._SettingsPanel.Controls.Add(this._chkWriteAllSRDOObjects);
            this._SettingsPanel.Name = "_SettingsPanel";
            // 
            // _ckbCreateAllSDO
            // 
            resources.ApplyResources(this._ckbCreateAllSDO, "_ckbCreateAllSDO");
            this._ckbCreateAllSDO.Name = "_ckbCreateAllSDO";
            this._ckbCreateAllSDO.CheckedChanged += new System.EventHandler(this._ckbCreateAllSDO_CheckedChanged);
            // 
            // _chkWriteAllSRDOObjects
            // 
            resources.ApplyResources(this._chkWriteAllSRDOObjects, "_chkWriteAllSRDOObjects");
            this._chkWriteAllSRDOObjects.Name = "_chkWriteAllSRDOObjects";
            this._chkWriteAllSRDOObjects.UseVisualStyleBackColor = true;
            this._chkWriteAllSRDOObjects.CheckedChanged += new System.EventHandler(this._chkWriteAllSRDOObjects_CheckedChanged);
            // 
            // RemoteDeviceSDOPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._SDOPanel);
            this.Controls.Add(this._SettingsPanel);
            this.Name = "RemoteDeviceSDOPage";
            ((System.ComponentModel.ISupportInitialize)(this._numSDOTimeout)).EndInit();
            this._SDOPanel.ResumeLayout(false);
            this._SDOPanel.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._contextMenuStrip.ResumeLayout(false);
            this._SettingsPanel.ResumeLayout(false);
            this._SettingsPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sizes every column to its content; EndUpdate sits in finally so a failing column
        /// adjustment cannot leave the tree stuck in update mode.
        /// </summary>
        private void AdjustColumnWidths()
        {
            try
            {
                _parametersTree.BeginUpdate();
                for (int i = 0; i < _parametersTree.Columns.Count; ++i)
                {
                    _parametersTree.AdjustColumnWidth(i, true);
                }
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Only sets the flag; the actual reload happens the next time the page becomes visible and
        /// IsHidden calls Reload.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bNeedsReload = true;
        }

        /// <summary>
        /// Owning connector editor; it supplies ExpertPDOSettings, SupportedStackFeatures, the EDS
        /// helper and the object dictionary used by the dialogs, so it must be set before Reload
        /// runs.
        /// </summary>
        public CANopenRemoteDeviceConnectorEditor Editor
        {
            set
            {
                _editor = value;
            }

            get
            {
                return _editor;
            }
        }
        /// <summary>
        /// Set after the first Reload so later visibility changes only reload when _bNeedsReload
        /// was raised by a parameter change.
        /// </summary>
        private bool _bFirstReloadDone;
        private bool _bNeedsReload;
        /// <summary>
        /// True while Reload fills controls; SetProjectChange and the checkbox handlers test it so
        /// programmatic value changes are not treated as user edits.
        /// </summary>
        private bool _bReloadActive;
        private RemoteDeviceSDOConfigModel _model;
        /// <summary>
        /// Device read with GetAssociatedDeviceObject(false) during Reload; used for the node id in
        /// the dialogs and for the device type check.
        /// </summary>
        private IDeviceObject _readdevice;
        /// <summary>
        /// Set by SetProjectChange and cleared by Save; the checkbox handlers also test it to flush
        /// pending edits before they regenerate the list.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Holds the SDOList that the tree shows; the add, move and delete handlers edit this list
        /// in step with the tree model.
        /// </summary>
        private SDOHelper _sdohelper;

        /// <summary>
        /// Does nothing unless _bNeedsReload is set; the flag is cleared first, and _bReloadActive
        /// stays true until the end so control events raised while filling values are ignored.
        /// </summary>
        public void Reload()
        {
            if (!_bNeedsReload)
                return;

            _bNeedsReload = false;

            _bReloadActive = true;
            _readdevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            IConnector connector, safetyConnector;
            connector = CANHelper.GetRemoteDeviceConnector(_readdevice);
            safetyConnector = CANHelper.GetSafetyRemoteDeviceConnector(_readdevice);

            CANopenDeviceType dt;
            // In expert mode the settings panel is added below the SDO panel; otherwise it is
            // removed and the SDO panel fills the whole page.
            if (_editor.ExpertPDOSettings)
            {
                int width = DisplayRectangle.Width;
                int height = DisplayRectangle.Height;
                if (!Controls.Contains(_SettingsPanel))
                    Controls.Add(_SettingsPanel);
                _SDOPanel.Dock = DockStyle.None;
                _SDOPanel.Location = new Point(0,0);
                _SDOPanel.Width = width;
                // Stacks the panels with a 3-pixel gap: for a 400-pixel-high page and a 60-pixel
                // settings panel, the SDO panel gets 334 pixels and the settings panel starts at y
                // = 337.
                _SDOPanel.Height = height -_SettingsPanel.Height - 6;
                _SettingsPanel.Width = _SDOPanel.Width;
                _SettingsPanel.Location = new Point(0,_SDOPanel.Height + 3);
                // Anchoring lets the settings panel stay at the bottom and the SDO panel stretch
                // when the page is resized later.
                _SettingsPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right);
                _SDOPanel.Anchor =  ((System.Windows.Forms.AnchorStyles.Top 
                    | System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
            }else
            {
                if (Controls.Contains(_SettingsPanel))
                    Controls.Remove(_SettingsPanel);
                _SDOPanel.Dock = DockStyle.Fill;  
            }
            // A new helper is built on every reload, so the tree always reflects the device as it
            // is read now and not an earlier list.
            this._sdohelper = new SDOHelper(_readdevice, true, true, _editor.EDSHelper);
            ShowSDOList();
            // Passing false disables all edit buttons, because the rebuilt tree starts with no
            // selection.
            SwitchOnOffButtons(false);

  
            if (connector != null)
            {
                // The timeout row is shown only when the stack supports it and the connector
                // already has the parameter; otherwise the label and the number box are hidden.
                if (Editor.SupportedStackFeatures.SupportsSDOTimeout && connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SDOTIMEOUT))
                {
                    try
                    {
                        IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT);
                        object value = null;
                        TypeClass litstype = TypeClass.UNKNOWN;
                        converterFromIEC.GetLiteralValue(parameter.Value, out value, out litstype);
                        uint uiSDOTimeout = Convert.ToUInt32(value);
                        // The parameter is stored in the units shown multiplied by 1000 (Save
                        // multiplies back), and integer division drops the remainder: a stored
                        // 5000 shows as 5, and 1500 shows as 1.
                        _numSDOTimeout.Value = uiSDOTimeout / 1000;
                        // Access rights of the parameter decide the control state: ReadOnly
                        // disables the number box, and Invisible hides both it and its label.
                        _numSDOTimeout.Enabled = !(parameter.GetAccessRight(false) == AccessRight.ReadOnly);
                        _numSDOTimeout.Visible = parameter.GetAccessRight(false) != AccessRight.Invisible;
                        _lblSDOTimeout.Visible = parameter.GetAccessRight(false) != AccessRight.Invisible;
                    }
                    catch
                    {
                        // Any failure reading or converting the value falls back to showing 1000
                        // in the number box.
                        _numSDOTimeout.Value = 1000;
                    }
                }
                else
                {
                    _numSDOTimeout.Visible = false;
                    _lblSDOTimeout.Visible = false;
                }

                if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    try
                    {
                        // The PDO checkbox reflects the connector's boolean parameter; if reading
                        // it fails, the box is left unchecked.
                        _chkWriteAllPDOObjects.Checked =
                            converterFromIEC.GetBoolean(connector.HostParameterSet.GetParameter(
                            CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO).Value);
                    }
                    catch
                    {
                        _chkWriteAllPDOObjects.Checked = false;
                    }
                }

                if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
                {
                    IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (parameter != null)
                    {
                        try
                        {
                            // Reads the create-all-SDOs flag from a sub element of the general
                            // options parameter and copies its value and access rights to the
                            // checkbox; any failure, including a missing sub element, leaves the
                            // box unchecked.
                            IDataElement6 elem = parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS] as IDataElement6;
                            string value = elem.Value;
                            _ckbCreateAllSDO.Checked = converterFromIEC.GetBoolean(value);
                            _ckbCreateAllSDO.Enabled = !(elem.GetAccessRight(false) == AccessRight.ReadOnly);
                            _ckbCreateAllSDO.Visible = elem.GetAccessRight(false) != AccessRight.Invisible;
                        }
                        catch
                        {
                            _ckbCreateAllSDO.Checked = false;
                        }
                    }
                }
            }

            if (safetyConnector != null)
            {
                // Host parameter 0 of the safety connector holds the SRDO write flag; when it is
                // absent the checkbox is disabled instead of set.
                if(safetyConnector.HostParameterSet.Contains(0))
                    _chkWriteAllSRDOObjects.Checked = converterFromIEC.GetBoolean(safetyConnector.HostParameterSet.GetParameter(0).Value);
                else
                    _chkWriteAllSRDOObjects.Enabled = false;
            }

            // The SRDO checkbox is shown only for CANopen safety remote devices, whatever its
            // checked state.
            dt = CANHelper.GetCANopenDeviceType(_readdevice.MetaObject.ProjectHandle, _readdevice.MetaObject.ObjectGuid);
            if (dt == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
                _chkWriteAllSRDOObjects.Visible = true;
            else
                _chkWriteAllSRDOObjects.Visible = false;

            _bReloadActive = false;

            _bFirstReloadDone = true;
        }


        /// <summary>
        /// Rebuilds the tree model from _sdohelper.SDOList and numbers the shown entries from 1;
        /// that number (uiLine) is later used as tree index plus one.
        /// </summary>
        private void ShowSDOList()
        {
            // A fresh model replaces the old one, so previous nodes and selections are dropped.
            _model = new RemoteDeviceSDOConfigModel(this._parametersTree, !_editor.ExpertPDOSettings, 
                Editor.SupportedStackFeatures.SupportsSDOJumpToLine, Editor.SupportedStackFeatures.SupportsSDOAbortIfError);
            this._parametersTree.Model = _model;
            List<ODObject> sdolist = _sdohelper.SDOList;
            bool bExpert = false;
            if (this._editor !=null)
                bExpert = this._editor.ExpertPDOSettings;
            UInt32 uiLine = 1;
            try 
            {
                _parametersTree.BeginUpdate();
                int start = 0;
                //end of list is all normal SDOs when in easy mode
                if (!bExpert)
                {
                    for (int i = 0; i < sdolist.Count; i++)
                    {
                        if (sdolist[i].eSDOType == SDOType.Normal)
                            start = i + 1;
                    }
                }
                for (int i = start; i < sdolist.Count; i++)
                {
                    ODObject od = sdolist[i];
                    // Only displayed entries get a line number; entries skipped above keep
                    // whatever uiLine they had.
                    od.uiLine = uiLine;
                    _model.AddSDONode(od);
                    uiLine++;
                }
                AdjustColumnWidths();
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Points the helper at the modifiable device before saving, because the list was loaded
        /// from the read-only copy.
        /// </summary>
        private void SaveSDOList(IDeviceObject deviceToModify)
        {
            _sdohelper.device = deviceToModify;
            _sdohelper.SaveSDOToConfig();
        }
 
        /// <summary>
        /// Writes only when the caller commits and something changed; _bChanged is cleared first,
        /// then the SDO list, the timeout and the create-all-SDOs flag are written to the
        /// modifiable device.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (bCommit && _bChanged)
            {
                _bChanged = false;
                IDeviceObject deviceToModify = ConnectorEditorFrame.GetAssociatedDeviceObject(true);

                SaveSDOList(deviceToModify);

                IConnector connector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

                if (connector != null)
                {
                    IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IECSyntaxWithDeref);  
                    IParameter parameter = null;
                    // When the connector lacks the timeout parameter, it is created as a std:UDINT
                    // parameter in an "SDOs" section of the parameter set; if the set is not an
                    // IParameterSet2, nothing is created and the timeout is not written.
                    if (!connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SDOTIMEOUT))
                    {
                        IParameterSet2 parameterSet2 = null;
                        IStringTable stringTable = null;
                        try
                        {
                            parameterSet2 = (IParameterSet2)connector.HostParameterSet;
                            stringTable = parameterSet2.StringTable;
                        }
                        catch
                        {
                        }
                        if (parameterSet2 != null)
                        {
                            IParameterSection2 parameterSection2 = ParameterHelper.GetOrCreateSection(parameterSet2, null, "SDOs");

                            if (parameterSection2 != null)
                            {
                                IStringRef descriptionRef = stringTable.CreateStringRef("", "", "");
                                IStringRef nameRef = stringTable.CreateStringRef("", "SDO_Timeout", CANConstants.CAN_PARAMETER_SDOTIMEOUT);
                                parameter = parameterSet2.AddParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT, nameRef, descriptionRef,
                                    AccessRight.ReadOnly, AccessRight.ReadWrite, ChannelType.State, "std:UDINT", parameterSection2);
                            }
                        }
                    }
                    else
                        parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT);
                    if(parameter != null)
                    {
                        // Converts back to the stored unit: a box value of 5 is written as "5000".
                        // The box maximum of 4294967 gives 4294967000, which still fits a UDINT.
                        parameter.Value = (_numSDOTimeout.Value * 1000).ToString();
                        // Download is switched on only when the box shows a value other than 1000.
                        if(parameter is IParameter4)
                            ((parameter as IParameter4)).SetDownload(_numSDOTimeout.Value != 1000);
                    }

                    // The create-all-SDOs flag is written only if the general options parameter
                    // exists and contains that sub element.
                    parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if(parameter!=null && parameter.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS))
                    {
                        parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value =  converterToIEC.GetBoolean(_ckbCreateAllSDO.Checked);
                    }
                }
                // After a save the page holds what was just written, so a pending reload request
                // is dropped.
                _bNeedsReload = false;
            }
        }

        /// <summary>
        /// Shared change handler for edits and controls; it is ignored while Reload fills values,
        /// and otherwise marks the page changed and asks the frame for the connector with the flag
        /// set to true.
        /// </summary>
        private void SetProjectChange(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                this._bChanged = true;
                ConnectorEditorFrame.GetConnector(ConnectorId, true);
            }
        }

        public override Control Control
        {
            get
            {
                return this;
            }
        }

        public override Icon Icon
        {
            get
            {
                return null;     // no icon in this case
            }
        }

        public override string PageName
        {
            get
            {
                return Strings.RemoteDeviceSDOPageName;
            }
        }

        /// <summary>
        /// Returns the first selected node only when it is editable; it returns null for no
        /// selection, a read-only node, or a model node that is not an SDONode.
        /// </summary>
        private SDONode GetSelectedNode()
        {
            SDONode selectedNode = null;
            if (_parametersTree.SelectedNodes.Count == 0)
                return (null);
            try
            {
                TreeTableViewNode ttn = _parametersTree.SelectedNodes[0];
                selectedNode = (SDONode)_parametersTree.GetModelNode(ttn);
                if (selectedNode.ReadOnly)
                    return (null);
            }
            catch
            {
                return (null);
            }
            return (selectedNode);
        }

        /// <summary>
        /// Returns null rather than an empty array when nothing is selected; every caller checks
        /// for null.
        /// </summary>
        private SDONode[] GetSelectedNodes()
        {
            SDONode[] selectedNodes;
            if (_parametersTree.SelectedNodes.Count == 0)
                return (null);

            selectedNodes = new SDONode[_parametersTree.SelectedNodes.Count];
            for(int i =0; i< _parametersTree.SelectedNodes.Count; i++)
                selectedNodes[i] = (SDONode)_parametersTree.GetModelNode(_parametersTree.SelectedNodes[i]);
              
            return (selectedNodes);
        }
        /// <summary>
        /// Maps a tree row index to its SDO node; because uiLine equals index plus one, line n sits
        /// at index n - 1.
        /// </summary>
        private SDONode GetNode(int iIndex)
        {
            TreeTableViewNode ttn = _parametersTree.Nodes[iIndex];
            return (_parametersTree.GetModelNode( ttn) as SDONode);
        }

        private int GetNodeCount()
        {
            return this._parametersTree.Nodes.Count;
        }

        private void SwitchOnOffButtons(bool bOn)
        {
            bool bReadOnly = false;
            SDONode[] selectedNodes = GetSelectedNodes();
            UInt32 uiMinLine = UInt32.MaxValue;
            UInt32 uiMaxLine = 0;
            if (selectedNodes != null)
            {
                for(int i=0; i < selectedNodes.Length;++i)
                {
                    if (selectedNodes[i].ItemData.uiLine > uiMaxLine)
                        uiMaxLine = selectedNodes[i].ItemData.uiLine;
                    if (selectedNodes[i].ItemData.uiLine < uiMinLine)
                        uiMinLine = selectedNodes[i].ItemData.uiLine;
                    if (selectedNodes[i].ItemData.bReadOnly)
                        bReadOnly = true;
                }
            }
            
            if ((bOn) && (!bReadOnly))
            {
                this._btDelete.Enabled = true;
                this._btEdit.Enabled = true;
                this._btMoveUp.Enabled = (uiMinLine > 1);
                this._btMoveDown.Enabled = (uiMaxLine < this._parametersTree.Nodes.Count);
            }
            else
            {
                this._btDelete.Enabled = false;
                this._btEdit.Enabled = false;
                this._btMoveUp.Enabled = false;
                this._btMoveDown.Enabled = false;
            }
            // The context menu items copy the toolbar state, so both paths share the same rules.
            _deleteToolStripMenuItem.Enabled = _btEdit.Enabled;
            _editToolStripMenuItem.Enabled = _btDelete.Enabled;
            _moveUpToolStripMenuItem.Enabled = _btMoveUp.Enabled;
            _moveDownToolStripMenuItem.Enabled = _btMoveDown.Enabled;

            // Selection-dependent menu items are hidden when nothing is selected, leaving only the
            // add item, which follows the New button's enabled state.
            _editToolStripMenuItem.Visible = _parametersTree.SelectedNodes.Count != 0;
            _moveUpToolStripMenuItem.Visible = _parametersTree.SelectedNodes.Count != 0;
            _moveDownToolStripMenuItem.Visible = _parametersTree.SelectedNodes.Count != 0;
            _deleteToolStripMenuItem.Visible = _parametersTree.SelectedNodes.Count != 0;
            toolStripSeparator1.Visible = _parametersTree.SelectedNodes.Count != 0;
            toolStripSeparator2.Visible = false;
            _addSDOToolStripMenuItem.Visible = true;
            _addSDOToolStripMenuItem.Enabled = _btNew.Enabled;

        }
        /// <summary>
        /// Selects and scrolls to the given row; an index past the end, or any error, disables the
        /// buttons instead.
        /// </summary>
        private void SelectNode(int iIndex)
        {
            try
            {
                if (_parametersTree.Nodes.Count > iIndex)
                {
                    _parametersTree.Nodes[iIndex].Selected = true;
                    _parametersTree.Nodes[iIndex].EnsureVisible(0);
                    _parametersTree.Focus();
                }
                else
                    SwitchOnOffButtons(false);
            }
            catch
            {
                SwitchOnOffButtons(false);
            }

        }

        /// <summary>
        /// Renumbers every row from its tree position (1, 2, 3, ...) and invalidates the model so
        /// the new numbers are drawn; it is run after inserts and deletes, which leave gaps or
        /// duplicates in uiLine.
        /// </summary>
        private void ChangeLineNumbers()
        {
            for (int i = 0; i < GetNodeCount(); ++i)
            {
                GetNode(i).ItemData.uiLine = (UInt32)(i + 1);
            }
            _model.Invalidate();
        }

        /// <summary>
        /// The Enabled check matters because the context menu also calls this handler directly.
        /// </summary>
        private void _btNew_Click(object sender, EventArgs e)
        {
            if (!_btNew.Enabled)
            {
                return;
            }

            using (RemoteDeviceSDOSelect rdSDOSelectDialog = new RemoteDeviceSDOSelect())
            {
                UInt32 uiNodeId = CANConfigurationManager.GetNodeID(_readdevice);
                ODObject od = new ODObject();
                od.uiIndex = 0;
                od.usSubIndex = 0;
                od.sName = "";
                od.sValue = "0";
                od.sDataType ="";
                od.sComment="";
                od.bAbortWhenError = false;
                // Passing null opens the dialog for a new entry; the edit handler passes the
                // existing entry instead.
                rdSDOSelectDialog.SetSDOWriteMode(_editor.OD, uiNodeId, null);

                if (rdSDOSelectDialog.ShowDialog(this) == DialogResult.OK)
                {
                    int number = rdSDOSelectDialog.GetNumberSelected();
                    // A selection count of 0 is treated as one entry, so the array always has at
                    // least one slot for GetFormData to fill.
                    if (number == 0) number = 1;
                    ODObject[] arrayofOd = new ODObject[number];
                    rdSDOSelectDialog.GetFormData(arrayofOd);
                    //Insert after selected one if it exists, otherwise append at end
                    SDONode selectedNode = GetSelectedNode();
                    UInt32 uilineAssign = 0;
                    if (selectedNode == null)
                    {
                        uilineAssign = (uint)GetNodeCount();
                    }
                    else
                    {
                        uilineAssign = selectedNode.ItemData.uiLine;
                    }
                    try
                    {
                        _parametersTree.BeginUpdate();
                        // Inserts into SDOList right after the selected entry, unless the selected
                        // line equals the list length; in that case, or with no selection, the
                        // entries are appended.
                        if (selectedNode != null && (uilineAssign != _sdohelper.SDOList.Count))
                        {
                            _sdohelper.SDOList.InsertRange(_sdohelper.SDOList.IndexOf(selectedNode.ItemData) + 1, arrayofOd);
                        }
                        else
                        {
                            _sdohelper.SDOList.AddRange(arrayofOd);
                        }
                        
                        for (int i = 0; i < number; ++i)
                        {
                            arrayofOd[i].uiLine = ++uilineAssign;
                            _model.InsertSDONode((int)(arrayofOd[i].uiLine - 1), arrayofOd[i]);
                        }

                        // References are updated and rows renumbered after the insert, then only
                        // the last added entry is left selected.
                        _sdohelper.UpdateSDOReferences();
                        ChangeLineNumbers();

                        _parametersTree.DeselectAll();
                        SelectNode((int)arrayofOd[number-1].uiLine - 1);
                    }
                    finally
                    {
                        _parametersTree.EndUpdate();
                    }

                    // Registered after the tree update finishes, so the page is marked changed
                    // only when the dialog was confirmed.
                    SetProjectChange(sender, e);
                }
            }
        }

        /// <summary>
        /// Moves each selected entry one line up by swapping line numbers with the row above and
        /// moving it before that entry in SDOList.
        /// </summary>
        private void _btMoveUp_Click(object sender, EventArgs e)
        {
            if (!_btMoveUp.Enabled)
            {
                return;
            }

            try
            {
                _parametersTree.BeginUpdate();
                SDONode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes != null)
                {
                    ODObject od = null;

                    for (int i = 0; i < selectedNodes.Length; i++)
                    {
                        od = selectedNodes[i].ItemData;
                        if (od.uiLine > 1)
                        {
                            // The row above line n is at index n - 2; if it cannot be found, the
                            // whole move stops at that point.
                            SDONode previousNode = GetNode((int)od.uiLine - 2);
                            if (previousNode == null)
                            {
                                return;
                            }

                            ODObject odprev = previousNode.ItemData;

                            odprev.uiLine++;
                            od.uiLine--;

                            _sdohelper.SDOList.Remove(od);
                            _sdohelper.SDOList.Insert(_sdohelper.SDOList.IndexOf(odprev), od);
                        }

                        //Sort nodes so that previously upper line is shown on top
                        _model.Sort(null, true, new ComparerNode());
                    }

                    _sdohelper.UpdateSDOReferences();
                    _model.Invalidate();
                    SetProjectChange(sender, e);

                    // Selecting each moved entry at its new row keeps the selection on the moved
                    // entries, so repeated clicks keep moving them.
                    for (int i = 0; i < selectedNodes.Length; i++)
                    {
                        od = selectedNodes[i].ItemData;
                        if (od != null)
                            SelectNode((int)od.uiLine - 1);
                    }
                }
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Mirror of move up: the selection is walked from its end so lower entries move first, and
        /// each one swaps with the row just below it.
        /// </summary>
        private void _btMoveDown_Click(object sender, EventArgs e)
        {
            if (!_btMoveDown.Enabled)
            {
                return;
            }

            try
            {
                _parametersTree.BeginUpdate();
                SDONode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes != null)
                {
                    ODObject od = null;
                    for (int i = selectedNodes.Length - 1; i >= 0 ; i--)
                    {
                        od = selectedNodes[i].ItemData;
                        if (od.uiLine < GetNodeCount())
                        {
                            // The row below line n is at index n, because rows are indexed from 0
                            // and lines from 1.
                            SDONode currentNode = GetNode((int)od.uiLine);
                            if (currentNode == null)
                            {
                                return;
                            }

                            ODObject odcurrent = currentNode.ItemData;

                            odcurrent.uiLine--;
                            od.uiLine++;

                            _sdohelper.SDOList.Remove(od);
                            // Reinserting after the swapped entry keeps SDOList in the same order
                            // as the line numbers.
                            _sdohelper.SDOList.Insert(_sdohelper.SDOList.IndexOf(odcurrent)+1, od);
                            _model.Sort(null, true, new ComparerNode());
                        }
                    }

                    _sdohelper.UpdateSDOReferences();
                    _model.Invalidate();
                    SetProjectChange(sender, e);

                    for (int i = 0; i < selectedNodes.Length; i++)
                    {
                        od = selectedNodes[i].ItemData;
                        if (od != null)
                            SelectNode((int)od.uiLine - 1);
                    }
                }
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// After a Yes/No confirmation, removes all selected entries from both the tree model and
        /// SDOList; if any of them is read-only, nothing is deleted.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            if (!_btDelete.Enabled)
            {
                return;
            }

            if (APEnvironment.Engine.MessageService.Prompt(Strings.ReallyDeleteQuestion,
                    PromptChoice.YesNo,
                    PromptResult.Yes) == PromptResult.No)
            {
                return;
            }

            try
            {
                _parametersTree.BeginUpdate();
                SDONode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes != null)
                {
                    bool bReadOnly = false;
                    for(int i=0; i < selectedNodes.Length; ++i)
                    {
                        if (selectedNodes[i].ItemData.bReadOnly)
                            bReadOnly = true;
                    }
                    if (bReadOnly)
                        return;
                    for (int i = 0; i < selectedNodes.Length; ++i)
                    {
                        if (!selectedNodes[i].ItemData.bReadOnly)
                        {
                            _model.RemoveNode(selectedNodes[i]);
                            _sdohelper.SDOList.Remove(selectedNodes[i].ItemData);
                        }
                    }

                    _sdohelper.UpdateSDOReferences();
                    // Removing rows leaves gaps in the line numbers, which the renumbering closes
                    // before the change is registered.
                    ChangeLineNumbers();
                    SetProjectChange(sender, e);
                }
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }


        /// <summary>
        /// Opens the dialog on the first editable selected entry; on OK, GetFormData writes the
        /// results into that same ODObject and RaiseChanged redraws its row.
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            if (!_btEdit.Enabled)
            {
                return;
            }

            SDONode selectedNode = GetSelectedNode();
            if (selectedNode != null)
            {
                ODObject od = selectedNode.ItemData;
                if (od.bReadOnly)
                    return;
                using (RemoteDeviceSDOSelect rdSDOSelectDialog = new RemoteDeviceSDOSelect())
                {
                    UInt32 uiNodeId = CANConfigurationManager.GetNodeID(_readdevice);
                    rdSDOSelectDialog.SetSDOWriteMode(_editor.OD, uiNodeId, od);

                    if (rdSDOSelectDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        SetProjectChange(sender, e);
                        rdSDOSelectDialog.GetFormData(od);
                        try
                        {
                            _parametersTree.BeginUpdate();
                            _model.RaiseChanged(selectedNode);

                            SetProjectChange(sender, e);
                        }
                        finally
                        {
                            _parametersTree.EndUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Buttons are enabled only for an editable selection while the tree is not read-only, and
        /// the tree is read-only when IsOnline is set.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            if (GetSelectedNode() != null && !_parametersTree.ReadOnly)
            {
                SwitchOnOffButtons(true);
            }
            else
            {
                SwitchOnOffButtons(false);
            }
        }

        private void _numSDOTimeout_ValueChanged(object sender, EventArgs e)
        {
            SetProjectChange(sender, e);
        }

        private void _parametersTree_DoubleClick(object sender, EventArgs e)
        {
            if (GetSelectedNode() != null)
            {
                _btEdit_Click(sender, e);
            }
        }

        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            SetProjectChange(sender, e);
        }

        /// <summary>
        /// Treats a carriage return as an edit request and marks the key as handled.
        /// </summary>
        private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                _btEdit_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }

        #region IEditorPageAppearance Members

        /// <summary>
        /// Fixed identifier that the editor framework uses for this page.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "CANRemoteSDOPage";
            }
        }

        #endregion

        #region IEditorPageAppearance2 Members

        /// <summary>
        /// A new list is returned on each call; it names the SDO tree as the control to exclude in
        /// online mode.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>()
				{
					_parametersTree
				};
            }
        }

        public bool IsOnline
        {
            set
            {
                _parametersTree.ReadOnly = value;
            }
        }

        #endregion

        #region IEditorPageAppearance3 Members

        public bool HasOnlineMode
        {
            get
            {
                return false;   // not now
            }
        }

        /// <summary>
        /// Switching from hidden to visible stores the flag and calls Reload; on the first show
        /// _bNeedsReload is forced so the initial load happens even without a parameter change.
        /// Other transitions only store the flag.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                if (value == false && _bIsHidden)          // to make visible
                {
                    _bIsHidden = value;
                    if (!_bFirstReloadDone)
                        _bNeedsReload = true;
                    Reload();
                    return;
                }

                _bIsHidden = value;
            }
        }

        #endregion

        /// <summary>
        /// Writes the PDO option straight into the connector and regenerates the SDO list; pending
        /// edits are saved first so the regeneration does not overwrite them.
        /// </summary>
        private void _chkExplicitDeactivatePDOs_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_bReloadActive == false)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (_bChanged)
                        _editor.ConnectorEditorFrame.Editor.Save(true);
                    IConnector connector = _editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);

                    IParameter parameter = null;
                    IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IECSyntaxWithDeref);  
                    // A missing parameter is created as std:BOOL in a "CAN-Parameter" section with
                    // download switched off; if the parameter set is not an IParameterSet2, the
                    // value is not written.
                    if (!connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                    {
                        IParameterSet2 parameterSet2 = null;
                        IStringTable stringTable = null;
                        try
                        {
                            parameterSet2 = (IParameterSet2)connector.HostParameterSet;
                            stringTable = parameterSet2.StringTable;
                        }
                        catch
                        {
                        }
                        if (parameterSet2 != null)
                        {
                            IParameterSection2 parameterSection2 = ParameterHelper.GetOrCreateSection(parameterSet2, null, "CAN-Parameter");

                            if (parameterSection2 != null)
                            {
                                IStringRef descriptionRef = stringTable.CreateStringRef("", "", "");

                                IStringRef nameRef = stringTable.CreateStringRef("", CANConstants.CAN_PARAMETER_EXPLICITDEACTIVATEPDO, "Explicit Deactivate PDOs");
                                parameter = parameterSet2.AddParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO, nameRef, descriptionRef,
                                    AccessRight.ReadOnly, AccessRight.ReadWrite, ChannelType.State, "std:BOOL", parameterSection2);

                                if(parameter is IParameter4)
                                    ((parameter as IParameter4)).SetDownload(false);
                            }

                        }
                    }
                    else
                        parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO);
                    if(parameter != null)
                        parameter.Value = converterToIEC.GetBoolean(_chkWriteAllPDOObjects.Checked);

                    // The helper is rebuilt on the connector's device so GenerateAndSaveSDOs works
                    // on the updated parameter, and the tree then shows the regenerated list.
                    _sdohelper = new SDOHelper(connector.GetDeviceObject(), true, true, _editor.EDSHelper);
                     _sdohelper.GenerateAndSaveSDOs();
                    ShowSDOList();
                    _editor.ConnectorEditorFrame.Editor.Save(true); //to save the definitions in the editor frame - but this may commit too early
                }
            }
            catch
            {
                //cannot check config for some reason
            }
            finally
            {
                // The wait cursor is set only outside a reload, so the arrow is restored only in
                // that case.
                if (_bReloadActive == false)
                {
                    Cursor.Current = Cursors.Arrow;
                }
            }
        }

        private void _editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btEdit_Click(sender,e);
        }

        private void _deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btDelete_Click(sender, e);
        }

        private void _moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveUp_Click(sender, e);
        }

        private void _moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btMoveDown_Click(sender, e);
        }

        private void _addSDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _btNew_Click(sender, e);
        }

        /// <summary>
        /// Refreshes the enabled and visible state of the menu items from the current selection
        /// before the menu opens.
        /// </summary>
        private void _contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            _parametersTree_SelectionChanged(sender, e);
        }

        /// <summary>
        /// Return runs the edit handler only when Edit is enabled but is always marked handled; the
        /// Apps key opens the context menu at the first selected row.
        /// </summary>
        private void _parametersTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if(_btEdit.Enabled)
                    _btEdit_Click(sender, e);
                e.Handled = true;
            }

            if (e.KeyData == Keys.Apps && _parametersTree.SelectedNodes.Count > 0)
            {
                Point l = _parametersTree.SelectedNodes[0].Bounds.Location;
                _contextMenuStrip.Show(_parametersTree, l);
            }
        }

        private CANopenRemoteDeviceConnectorEditor _editor;

        /// <summary>
        /// Applies or clears the create-all-SDOs option on the modifiable device through
        /// SDOHelper.CreateAllSDOs, then rebuilds the helper and the tree from that device and
        /// saves; with no device it does nothing.
        /// </summary>
        private void _ckbCreateAllSDO_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_bReloadActive == false)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (_bChanged)
                        _editor.ConnectorEditorFrame.Editor.Save(true);
                    IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                    if (device == null)
                        return;

                    //add all SDOs
                    SDOHelper.CreateAllSDOs(device, _editor.EDSHelper, _ckbCreateAllSDO.Checked);

                    _sdohelper = new SDOHelper(device, true, true, _editor.EDSHelper);
                    ShowSDOList();

                    SetProjectChange(sender, e);

                    _editor.ConnectorEditorFrame.Editor.Save(true); //to save the definitions in the editor frame - but this may commit too early
                }
            }
            catch
            {
                //cannot check config for some reason
            }
            finally
            {
                if (_bReloadActive == false)
                {
                    Cursor.Current = Cursors.Arrow;
                }
            }

        }

        /// <summary>
        /// Writes the SRDO flag to host parameter 0 of the safety connector as "TRUE" or "FALSE",
        /// then regenerates and shows the SDO list and saves the editor.
        /// </summary>
        private void _chkWriteAllSRDOObjects_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_bReloadActive == false)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (_bChanged)
                        _editor.ConnectorEditorFrame.Editor.Save(true);
                    IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                    if (device == null)
                        return;

                    IConnector connector = CANHelper.GetSafetyRemoteDeviceConnector(device);
                    IParameter parameter = connector.HostParameterSet.GetParameter(0);
                    if (parameter != null)
                        parameter.Value = _chkWriteAllSRDOObjects.Checked.ToString().ToUpperInvariant();

                    _sdohelper = new SDOHelper(connector.GetDeviceObject(), true, true, _editor.EDSHelper);
                    _sdohelper.GenerateAndSaveSDOs();
                    ShowSDOList();

                    _editor.ConnectorEditorFrame.Editor.Save(true); //to save the definitions in the editor frame - but this may commit too early
                }
            }
            catch
            {
                //cannot check config for some reason
            }
            finally
            {
                if (_bReloadActive == false)
                {
                    Cursor.Current = Cursors.Arrow;
                }
            }
        }

        #region ICommands Members

        /// <summary>
        /// The delete command follows the Delete button, so it obeys the same selection and
        /// read-only rules.
        /// </summary>
        public bool CanDelete
        {
            get { return _btDelete.Enabled; }
        }

        public bool CanSelectAll
        {
            get { return _parametersTree.ContainsFocus; }
        }

        /// <summary>
        /// Selects every row inside one update, so the tree redraws once at the end.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                _parametersTree.BeginUpdate();
                foreach (TreeTableViewNode node in _parametersTree.Nodes)
                {
                    node.Selected = true;
                }
            }
            finally
            {
                _parametersTree.EndUpdate();
            }
        }

        /// <summary>
        /// Goes through the button handler, so the Enabled check and the confirmation prompt still
        /// apply.
        /// </summary>
        public void DeleteSelectedItems()
        {
            _btDelete_Click(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Orders SDO nodes by ascending uiLine for the model's Sort; arguments that are not
        /// SDONode objects compare as equal.
        /// </summary>
        private class ComparerNode : IComparer
        {
            public int Compare(Object x, Object y)
            {
                try
                {
                    SDONode node1 = (SDONode)x;
                    SDONode node2 = (SDONode)y;
                    if(node1.ItemData.uiLine == node2.ItemData.uiLine)
                        return 0;

                    if (node1.ItemData.uiLine < node2.ItemData.uiLine)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
