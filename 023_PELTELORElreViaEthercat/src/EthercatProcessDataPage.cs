/*
 * Implements the expert process-data page for an EtherCAT slave connector. It shows four linked
 * lists: the sync managers, the PDOs that can be assigned to the selected sync manager, all PDOs,
 * and the entries of the selected PDO. Reload reads the connector through LoadSavePDOData into the
 * shared _PDOItems list and redraws everything. Each edit changes _PDOItems, writes the change
 * back through LoadSavePDOData, redraws the affected lists and clears _bReload, so the idle
 * handler does not rebuild the page on top of the edit. While the application is online the lists
 * are read-only, and a PDO upload fills _liUpData, which UpdateLists turns into PDOs that replace
 * the configured ones. _bReloadActive and _bRedraw stop handlers from reacting to the page's own
 * programmatic updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System.Collections;

namespace PELTELOR.ElreVia.Ethercat
{
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_expert_process.htm")]
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Expert_Process_Data.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Expert_Process_Data.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Expert_Process_Data.htm")]
    public class EthercatProcessDataPage : UserControl, IEditorPage3
    {
        /// <summary>
        /// Frame that supplies the connector and device object; every read and write of
        /// configuration goes through it, so it must be set before Reload or any edit runs.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Identifies which connector of the frame this page edits; passed to every GetConnector
        /// call.
        /// </summary>
        private int _ConnectorId;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ColumnHeader PDOListheader1;
        private System.Windows.Forms.ColumnHeader PDOListheader2;
        private System.Windows.Forms.ColumnHeader PDOListheader3;
        private System.Windows.Forms.ColumnHeader PDIcontentHeader1;
        private System.Windows.Forms.ColumnHeader PDIcontentHeader2;
        private System.Windows.Forms.ColumnHeader PDIcontentHeader3;
        private System.Windows.Forms.ColumnHeader PDIcontentHeader4;
        private System.Windows.Forms.ColumnHeader PDIcontentHeader5;
        private System.Windows.Forms.ColumnHeader SyncHeader1;
        private System.Windows.Forms.ColumnHeader SyncHeader2;
        private System.Windows.Forms.ColumnHeader SyncHeader3;
        private System.Windows.Forms.ColumnHeader PDOcontentHeader1;
        private System.Windows.Forms.ColumnHeader PDOcontentHeader2;
        private System.Windows.Forms.ColumnHeader PDOcontentHeader3;
        private System.Windows.Forms.ColumnHeader PDOcontentHeader4;
        private System.Windows.Forms.ColumnHeader PDOcontentHeader5;
        private System.Windows.Forms.ColumnHeader PDOListheader4;
        private System.Windows.Forms.ColumnHeader PDOListheader5;
        /// <summary>
        /// Checkable list of the PDOs that may be placed in the selected sync manager; checking a
        /// row assigns that PDO, unchecking removes it.
        /// </summary>
        private EthercatProcessDataSimplePage.MultiCheckedListView _clbPDO;
        /// <summary>
        /// List of all PDOs; it sorts its rows by the index text, so a row's position can differ
        /// from the PDO's position in _PDOItems, which is kept in hidden sub-item 5.
        /// </summary>
        private EthercatProcessDataSimplePage.MultiCheckedListView _lvPDOList;
        /// <summary>
        /// Entries of the selected PDO, followed by one extra row that only shows the total length;
        /// several checks skip that last row because it has no entry behind it.
        /// </summary>
        private EthercatProcessDataSimplePage.MultiCheckedListView _lvPDOContent;
        /// <summary>
        /// One row per sync manager, added in _syncs order, so a row index equals the sync manager
        /// index.
        /// </summary>
        private EthercatProcessDataSimplePage.MultiCheckedListView _lvSync;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.GroupBox _grpDownload;
        private System.Windows.Forms.CheckBox _ckbPDOAssign;
        private System.Windows.Forms.CheckBox _ckbPDOConfig;
        private System.Windows.Forms.Button _btPDOUpload;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ToolStrip _toolStripPDOList;
        private System.Windows.Forms.ToolStripButton _btAddPDO;
        private System.Windows.Forms.ToolStripButton _btEdit;
        private System.Windows.Forms.ToolStripButton _btDelete;
        private System.Windows.Forms.ToolStrip _toolStripPDOContent;
        private System.Windows.Forms.ToolStripButton _btInsertPDO;
        private System.Windows.Forms.ToolStripButton _btEditPDO;
        private System.Windows.Forms.ToolStripButton _btDeletePDO;
        private System.Windows.Forms.ToolStripButton _btMoveUpPDO;
        private System.Windows.Forms.ToolStripButton _btMoveDownPDO;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem insertPDOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editPDOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deletePDOPToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem moveUpPDOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveDownPDOToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Sync managers of the device, read anew by each Reload; UpdateSize and ShowPDOAssignment
        /// index it with the same numbers used for _lvSync rows.
        /// </summary>
        private ETCStructSyncChannel[] _syncs;
        /// <summary>
        /// Row index in _lvSync and _syncs of the sync manager whose assignment is shown; -1 means
        /// none is selected.
        /// </summary>
        private int _iSelectedSync = -1;
        /// <summary>
        /// Row index in _lvPDOList (sorted view order), not a position in _PDOItems; sub-item 5 of
        /// that row gives the position in _PDOItems.
        /// </summary>
        private int _iSelectedPDO = -1;
        /// <summary>
        /// Command ids compared in CanExecuteStandardCommand and ExecuteStandardCommand to route
        /// the host's cut, copy, paste and delete commands to this page.
        /// </summary>
        public static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        public static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        public static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        /// <summary>
        /// Indexes of the sync managers with byType 1, in ascending order; RX PDOs are expected in
        /// these.
        /// </summary>
        private ArrayList _iOutputSync = new ArrayList();
        /// <summary>
        /// Indexes of the sync managers with byType 0, in ascending order; TX PDOs are expected in
        /// these.
        /// </summary>
        private ArrayList _iInputSync = new ArrayList();
        /// <summary>
        /// All PDOs of the connector as PDOITEM objects; every list on the page is drawn from this
        /// one list.
        /// </summary>
        private ArrayList _PDOItems;
        /// <summary>
        /// Set while ShowPDOAssignment fills _clbPDO, so that the ItemCheck events raised by its
        /// own Checked assignments do not count as user edits.
        /// </summary>
        private bool _bRedraw;
        /// <summary>
        /// Loader and writer created by Reload and reused by the edit handlers; any edit before the
        /// first Reload finds it null.
        /// </summary>
        private LoadSavePDOData _loadsave;
        private EthercatSlaveConnectorEditor _editor;
        /// <summary>
        /// True while Reload runs; the checkbox, list and menu handlers return early so that the
        /// values Reload sets are not written back to the connector.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Set from the XML helper in Reload; switches index display to IDN form and uses the IDN
        /// entry dialog instead of the SDO dialog.
        /// </summary>
        private bool _bIsSercos;
        /// <summary>
        /// Pending-reload flag; starts true so the first idle event after the frame is set loads
        /// the page.
        /// </summary>
        private bool _bReload = true;
        /// <summary>
        /// Set when an entry of an MDP module PDO changes; Save only pushes modular device data
        /// while it is set.
        /// </summary>
        private bool _bMDPChange;
        /// <summary>
        /// PDOs in the same order as the rows of _clbPDO, so an ItemCheck row index can be mapped
        /// to its PDOITEM.
        /// </summary>
        private List<PDOITEM> liDisplayedPDO = new List<PDOITEM>();
        private PDOUpload pdoUpload;
        /// <summary>
        /// Records collected by a PDO upload; cleared before each upload and parsed by UpdateLists.
        /// </summary>
        private List<PDOUpload.UploadData> _liUpData = new List<PDOUpload.UploadData>();
        /// <summary>
        /// Started by an upload; if UpdateLists has not stopped it within its interval, its tick
        /// restores the control states.
        /// </summary>
        private System.Windows.Forms.Timer _watchdog = new System.Windows.Forms.Timer();
        
        public EthercatProcessDataPage()
        {
            // The designer-created tool strips are given the shared professional renderer after
            // creation, so both strips draw alike.
            InitializeComponent();
            _toolStripPDOList.Renderer = new ElreVia.Controls.Common.ProfessionalToolStripRenderer();
            _toolStripPDOContent.Renderer = new ElreVia.Controls.Common.ProfessionalToolStripRenderer();
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.EtherCATExpertProcessDataPageName; }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // Setting null unsubscribes and clears _ParentFrame. Setting a non-null
                // value subscribes again without unsubscribing, so each assignment adds another
                // handler.
                if (value == null)
                {
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                    // Detaching the idle handler here stops pending reloads once the page has no
                    // frame to read from.
                    Application.Idle -= new EventHandler(OnIdle);
                    _ParentFrame = null;
                }
                else
                {
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    Application.Idle += new EventHandler(OnIdle);
                }
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: three split containers hold the sync list and PDO list on
        /// one side, the assignment list and PDO content list on the other, and wire the tool strip
        /// buttons and both context menus to the same click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatProcessDataPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.label4 = new System.Windows.Forms.Label();
            this._lvSync = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
            this.SyncHeader1 = new System.Windows.Forms.ColumnHeader();
            this.SyncHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SyncHeader3 = new System.Windows.Forms.ColumnHeader();
            this._toolStripPDOList = new System.Windows.Forms.ToolStrip();
            this._btAddPDO = new System.Windows.Forms.ToolStripButton();
            this._btEdit = new System.Windows.Forms.ToolStripButton();
            this._btDelete = new System.Windows.Forms.ToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this._lvPDOList = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
            this.PDOListheader1 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader2 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader3 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader4 = new System.Windows.Forms.ColumnHeader();
            this.PDOListheader5 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this._clbPDO = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this._toolStripPDOContent = new System.Windows.Forms.ToolStrip();
            this._btInsertPDO = new System.Windows.Forms.ToolStripButton();
            this._btEditPDO = new System.Windows.Forms.ToolStripButton();
            this._btDeletePDO = new System.Windows.Forms.ToolStripButton();
            this._btMoveUpPDO = new System.Windows.Forms.ToolStripButton();
            this._btMoveDownPDO = new System.Windows.Forms.ToolStripButton();
            this.label3 = new System.Windows.Forms.Label();
            this._lvPDOContent = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
            this.PDOcontentHeader1 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader2 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader3 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader4 = new System.Windows.Forms.ColumnHeader();
            this.PDOcontentHeader5 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.insertPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePDOPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PDIcontentHeader1 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader2 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader3 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader4 = new System.Windows.Forms.ColumnHeader();
            this.PDIcontentHeader5 = new System.Windows.Forms.ColumnHeader();
            this._grpDownload = new System.Windows.Forms.GroupBox();
            this._ckbPDOConfig = new System.Windows.Forms.CheckBox();
            this._ckbPDOAssign = new System.Windows.Forms.CheckBox();
            this._btPDOUpload = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this._toolStripPDOList.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this._toolStripPDOContent.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this._grpDownload.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.label4);
            this.splitContainer2.Panel1.Controls.Add(this._lvSync);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this._toolStripPDOList);
            this.splitContainer2.Panel2.Controls.Add(this.label2);
            this.splitContainer2.Panel2.Controls.Add(this._lvPDOList);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _lvSync
            // 
            resources.ApplyResources(this._lvSync, "_lvSync");
            this._lvSync.CheckOnClick = false;
            this._lvSync.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.SyncHeader1,
            this.SyncHeader2,
            this.SyncHeader3});
            this._lvSync.FullRowSelect = true;
            this._lvSync.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lvSync.HideSelection = false;
            this._lvSync.Name = "_lvSync";
            this._lvSync.ReadOnly = false;
            this._lvSync.UseCompatibleStateImageBehavior = false;
            this._lvSync.View = System.Windows.Forms.View.Details;
            this._lvSync.SelectedIndexChanged += new System.EventHandler(this._lvSync_SelectedIndexChanged);
            // 
            // SyncHeader1
            // 
            resources.ApplyResources(this.SyncHeader1, "SyncHeader1");
            // 
            // SyncHeader2
            // 
            resources.ApplyResources(this.SyncHeader2, "SyncHeader2");
            // 
            // SyncHeader3
            // 
            resources.ApplyResources(this.SyncHeader3, "SyncHeader3");
            // 
            // _toolStripPDOList
            // 
            resources.ApplyResources(this._toolStripPDOList, "_toolStripPDOList");
            this._toolStripPDOList.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripPDOList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btAddPDO,
            this._btEdit,
            this._btDelete});
            this._toolStripPDOList.Name = "_toolStripPDOList";
            this._toolStripPDOList.TabStop = true;
            // 
            // _btAddPDO
            // 
            this._btAddPDO.Image = PELTELOR.ElreVia.Ethercat.Strings.Add;
            this._btAddPDO.Name = "_btAddPDO";
            resources.ApplyResources(this._btAddPDO, "_btAddPDO");
            this._btAddPDO.Click += new System.EventHandler(this.menuItemInsert_Click);
            // 
            // _btEdit
            // 
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lvPDOList
            // 
            resources.ApplyResources(this._lvPDOList, "_lvPDOList");
            this._lvPDOList.CheckOnClick = false;
            this._lvPDOList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PDOListheader1,
            this.PDOListheader2,
            this.PDOListheader3,
            this.PDOListheader4,
            this.PDOListheader5});
            this._lvPDOList.ContextMenuStrip = this.contextMenuStrip1;
            this._lvPDOList.FullRowSelect = true;
            this._lvPDOList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lvPDOList.HideSelection = false;
            this._lvPDOList.Name = "_lvPDOList";
            this._lvPDOList.ReadOnly = false;
            this._lvPDOList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this._lvPDOList.UseCompatibleStateImageBehavior = false;
            this._lvPDOList.View = System.Windows.Forms.View.Details;
            this._lvPDOList.SelectedIndexChanged += new System.EventHandler(this._lvPDOList_SelectedIndexChanged);
            this._lvPDOList.DoubleClick += new System.EventHandler(this._lvPDOList_DoubleClick);
            // 
            // PDOListheader1
            // 
            resources.ApplyResources(this.PDOListheader1, "PDOListheader1");
            // 
            // PDOListheader2
            // 
            resources.ApplyResources(this.PDOListheader2, "PDOListheader2");
            // 
            // PDOListheader3
            // 
            resources.ApplyResources(this.PDOListheader3, "PDOListheader3");
            // 
            // PDOListheader4
            // 
            resources.ApplyResources(this.PDOListheader4, "PDOListheader4");
            // 
            // PDOListheader5
            // 
            resources.ApplyResources(this.PDOListheader5, "PDOListheader5");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.Add;
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            resources.ApplyResources(this.addToolStripMenuItem, "addToolStripMenuItem");
            this.addToolStripMenuItem.Click += new System.EventHandler(this.menuItemInsert_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.Edit;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.Delete;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // splitContainer3
            // 
            this.splitContainer3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.label1);
            this.splitContainer3.Panel1.Controls.Add(this._clbPDO);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this._toolStripPDOContent);
            this.splitContainer3.Panel2.Controls.Add(this.label3);
            this.splitContainer3.Panel2.Controls.Add(this._lvPDOContent);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _clbPDO
            // 
            resources.ApplyResources(this._clbPDO, "_clbPDO");
            this._clbPDO.CheckOnClick = true;
            this._clbPDO.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this._clbPDO.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._clbPDO.Name = "_clbPDO";
            this._clbPDO.ReadOnly = false;
            this._clbPDO.UseCompatibleStateImageBehavior = false;
            this._clbPDO.View = System.Windows.Forms.View.Details;
            this._clbPDO.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._clbPDO_ItemCheck);
            this._clbPDO.SelectedIndexChanged += new System.EventHandler(this._clbPDO_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // _toolStripPDOContent
            // 
            resources.ApplyResources(this._toolStripPDOContent, "_toolStripPDOContent");
            this._toolStripPDOContent.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripPDOContent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btInsertPDO,
            this._btEditPDO,
            this._btDeletePDO,
            this._btMoveUpPDO,
            this._btMoveDownPDO});
            this._toolStripPDOContent.Name = "_toolStripPDOContent";
            this._toolStripPDOContent.TabStop = true;
            // 
            // _btInsertPDO
            // 
            this._btInsertPDO.Image = PELTELOR.ElreVia.Ethercat.Strings.Add;
            this._btInsertPDO.Name = "_btInsertPDO";
            resources.ApplyResources(this._btInsertPDO, "_btInsertPDO");
            this._btInsertPDO.Click += new System.EventHandler(this.menuItemInsertPDO_Click);
            // 
            // _btEditPDO
            // 
            resources.ApplyResources(this._btEditPDO, "_btEditPDO");
            this._btEditPDO.Name = "_btEditPDO";
            this._btEditPDO.Click += new System.EventHandler(this.menuItemEditPDO_Click);
            // 
            // _btDeletePDO
            // 
            resources.ApplyResources(this._btDeletePDO, "_btDeletePDO");
            this._btDeletePDO.Name = "_btDeletePDO";
            this._btDeletePDO.Click += new System.EventHandler(this.menuItemDeletePDO_Click);
            // 
            // _btMoveUpPDO
            // 
            resources.ApplyResources(this._btMoveUpPDO, "_btMoveUpPDO");
            this._btMoveUpPDO.Name = "_btMoveUpPDO";
            this._btMoveUpPDO.Click += new System.EventHandler(this.menuItemMoveUpPDO_Click);
            // 
            // _btMoveDownPDO
            // 
            resources.ApplyResources(this._btMoveDownPDO, "_btMoveDownPDO");
            this._btMoveDownPDO.Name = "_btMoveDownPDO";
            this._btMoveDownPDO.Click += new System.EventHandler(this.menuItemMoveDownPDO_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _lvPDOContent
            // 
            resources.ApplyResources(this._lvPDOContent, "_lvPDOContent");
            this._lvPDOContent.CheckOnClick = false;
            this._lvPDOContent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PDOcontentHeader1,
            this.PDOcontentHeader2,
            this.PDOcontentHeader3,
            this.PDOcontentHeader4,
            this.PDOcontentHeader5});
            this._lvPDOContent.ContextMenuStrip = this.contextMenuStrip2;
            this._lvPDOContent.FullRowSelect = true;
            this._lvPDOContent.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._lvPDOContent.Name = "_lvPDOContent";
            this._lvPDOContent.ReadOnly = false;
            this._lvPDOContent.UseCompatibleStateImageBehavior = false;
            this._lvPDOContent.View = System.Windows.Forms.View.Details;
            this._lvPDOContent.SelectedIndexChanged += new System.EventHandler(this._lvPDOContent_SelectedIndexChanged);
            this._lvPDOContent.DoubleClick += new System.EventHandler(this._lvPDOContent_DoubleClick);
            // 
            // PDOcontentHeader1
            // 
            resources.ApplyResources(this.PDOcontentHeader1, "PDOcontentHeader1");
            // 
            // PDOcontentHeader2
            // 
            resources.ApplyResources(this.PDOcontentHeader2, "PDOcontentHeader2");
            // 
            // PDOcontentHeader3
            // 
            resources.ApplyResources(this.PDOcontentHeader3, "PDOcontentHeader3");
            // 
            // PDOcontentHeader4
            // 
            resources.ApplyResources(this.PDOcontentHeader4, "PDOcontentHeader4");
            // 
            // PDOcontentHeader5
            // 
            resources.ApplyResources(this.PDOcontentHeader5, "PDOcontentHeader5");
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertPDOToolStripMenuItem,
            this.editPDOToolStripMenuItem,
            this.deletePDOPToolStripMenuItem,
            this.toolStripSeparator2,
            this.moveUpPDOToolStripMenuItem,
            this.moveDownPDOToolStripMenuItem,
            this.toolStripSeparator1,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            resources.ApplyResources(this.contextMenuStrip2, "contextMenuStrip2");
            // 
            // insertPDOToolStripMenuItem
            // 
            this.insertPDOToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.Add;
            this.insertPDOToolStripMenuItem.Name = "insertPDOToolStripMenuItem";
            resources.ApplyResources(this.insertPDOToolStripMenuItem, "insertPDOToolStripMenuItem");
            this.insertPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemInsertPDO_Click);
            // 
            // editPDOToolStripMenuItem
            // 
            this.editPDOToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.Edit;
            this.editPDOToolStripMenuItem.Name = "editPDOToolStripMenuItem";
            resources.ApplyResources(this.editPDOToolStripMenuItem, "editPDOToolStripMenuItem");
            this.editPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemEditPDO_Click);
            // 
            // deletePDOPToolStripMenuItem
            // 
            this.deletePDOPToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.Delete;
            this.deletePDOPToolStripMenuItem.Name = "deletePDOPToolStripMenuItem";
            resources.ApplyResources(this.deletePDOPToolStripMenuItem, "deletePDOPToolStripMenuItem");
            this.deletePDOPToolStripMenuItem.Click += new System.EventHandler(this.menuItemDeletePDO_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // moveUpPDOToolStripMenuItem
            // 
            this.moveUpPDOToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.MoveUp;
            this.moveUpPDOToolStripMenuItem.Name = "moveUpPDOToolStripMenuItem";
            resources.ApplyResources(this.moveUpPDOToolStripMenuItem, "moveUpPDOToolStripMenuItem");
            this.moveUpPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemMoveUpPDO_Click);
            // 
            // moveDownPDOToolStripMenuItem
            // 
            this.moveDownPDOToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.MoveDown;
            this.moveDownPDOToolStripMenuItem.Name = "moveDownPDOToolStripMenuItem";
            resources.ApplyResources(this.moveDownPDOToolStripMenuItem, "moveDownPDOToolStripMenuItem");
            this.moveDownPDOToolStripMenuItem.Click += new System.EventHandler(this.menuItemMoveDownPDO_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.EditCut;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.EditCopy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = PELTELOR.ElreVia.Ethercat.Strings.EditPaste;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // PDIcontentHeader1
            // 
            resources.ApplyResources(this.PDIcontentHeader1, "PDIcontentHeader1");
            // 
            // PDIcontentHeader2
            // 
            resources.ApplyResources(this.PDIcontentHeader2, "PDIcontentHeader2");
            // 
            // PDIcontentHeader3
            // 
            resources.ApplyResources(this.PDIcontentHeader3, "PDIcontentHeader3");
            // 
            // PDIcontentHeader4
            // 
            resources.ApplyResources(this.PDIcontentHeader4, "PDIcontentHeader4");
            // 
            // PDIcontentHeader5
            // 
            resources.ApplyResources(this.PDIcontentHeader5, "PDIcontentHeader5");
            // 
            // _grpDownload
            // 
            resources.ApplyResources(this._grpDownload, "_grpDownload");
            this._grpDownload.Controls.Add(this._ckbPDOConfig);
            this._grpDownload.Controls.Add(this._ckbPDOAssign);
            this._grpDownload.Name = "_grpDownload";
            this._grpDownload.TabStop = false;
            // 
            // _ckbPDOConfig
            // 
            resources.ApplyResources(this._ckbPDOConfig, "_ckbPDOConfig");
            this._ckbPDOConfig.Name = "_ckbPDOConfig";
            this._ckbPDOConfig.UseVisualStyleBackColor = true;
            this._ckbPDOConfig.CheckedChanged += new System.EventHandler(this._ckbPDOConfig_CheckedChanged);
            // 
            // _ckbPDOAssign
            // 
            resources.ApplyResources(this._ckbPDOAssign, "_ckbPDOAssign");
            this._ckbPDOAssign.Name = "_ckbPDOAssign";
            this._ckbPDOAssign.UseVisualStyleBackColor = true;
            this._ckbPDOAssign.CheckedChanged += new System.EventHandler(this._ckbPDOAssign_CheckedChanged);
            // 
            // _btPDOUpload
            // 
            resources.ApplyResources(this._btPDOUpload, "_btPDOUpload");
            this._btPDOUpload.Name = "_btPDOUpload";
            this._btPDOUpload.UseVisualStyleBackColor = true;
            this._btPDOUpload.Click += new System.EventHandler(this._btPDOUpload_Click);
            // 
            // EthercatProcessDataPage
            // 
            this.Controls.Add(this._btPDOUpload);
            this.Controls.Add(this._grpDownload);
            this.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this, "$this");
            this.Name = "EthercatProcessDataPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this._toolStripPDOList.ResumeLayout(false);
            this._toolStripPDOList.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this._toolStripPDOContent.ResumeLayout(false);
            this._toolStripPDOContent.PerformLayout();
            this.contextMenuStrip2.ResumeLayout(false);
            this._grpDownload.ResumeLayout(false);
            this._grpDownload.PerformLayout();
            this.ResumeLayout(false);

        }
        
        public bool HasOnlineMode
        {
            get { return true; }
        }
      
        /// <summary>
        /// Login, logout and state changes of the application all call the same handler, which
        /// recomputes which controls may be used.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(OnlineMgr_AfterApplicationLoginLogout);
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLoginLogout);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLoginLogout);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Detaches the three online handlers and closes the upload service when the handle goes
        /// away, so a destroyed page no longer receives online events or keeps a service open.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(OnlineMgr_AfterApplicationLoginLogout);
            APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLoginLogout);
            APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLoginLogout);
            if (pdoUpload != null)
            {
                if (pdoUpload.Services != null)
                {
                    pdoUpload.Services.CloseService();
                }
            }
        }

        /// <summary>
        /// All three online events share this handler; it only reapplies the enabled and read-only
        /// states.
        /// </summary>
        void OnlineMgr_AfterApplicationLoginLogout(object sender, OnlineEventArgs e)
        {
            EnableGroups();
        }
        
        /// <summary>
        /// Derives control states from the editor's online application. A non-empty application
        /// guid means online: the download group is disabled and all four lists become read-only.
        /// The upload button is only enabled when the application is in run state and the XML
        /// helper reports CanOpen. An exception while reading the state leaves both flags false,
        /// which is treated as offline.
        /// </summary>
        private void EnableGroups()
        {
            bool bLogin = false;
            bool bSetOnline = false;
            Guid guidApp = new Guid();
            try
            {
                if (_editor != null)
                {
                    guidApp = _editor.OnlineState.OnlineApplication;
                }
                if (guidApp != Guid.Empty)
                {
                    bSetOnline = true;
                    if (APEnvironment.OnlineMgr.GetApplication(guidApp).ApplicationState == ApplicationState.run)
                    {
                        bLogin = true;
                    }
                }
            }
            catch
            { 
            }
            // The download-option checkboxes may only change while offline.
            _grpDownload.Enabled = !bSetOnline;

            if (_editor.XmlHelper != null && _editor.XmlHelper.HasCanOpen())
            {
                _btPDOUpload.Enabled = bLogin;
            }
            else
            {
                _btPDOUpload.Enabled = false;
            }
            _lvPDOContent.ReadOnly = bSetOnline;
            _lvSync.ReadOnly = bSetOnline;
            _lvPDOList.ReadOnly = bSetOnline;
            _clbPDO.ReadOnly = bSetOnline;
        }

        /// <summary>
        /// Exposes the live PDO list, not a copy; changes made through it appear on the next
        /// redraw.
        /// </summary>
        internal ArrayList PDOItems
        {
            get
            {
                return _PDOItems;
            }
        }

        /// <summary>
        /// Any parameter change only marks the page for reload; the rebuild itself is deferred to
        /// the next idle event.
        /// </summary>
        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// Runs the deferred reload on the UI thread when the application goes idle.
        /// </summary>
        void OnIdle(object sender, EventArgs e)
        {
            if (_bReload)
            {
                try
                {
                    // The flag is cleared before Reload so that a Reload that throws is not
                    // repeated on every idle event.
                    _bReload = false;
                    Reload();
                }
                catch
                {
                    // Resetting the guard after a failed Reload keeps the edit handlers from
                    // staying blocked.
                    _bReloadActive = false;
                }
            }
        }

        internal EthercatSlaveConnectorEditor Editor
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
        /// Rebuilds all page state from the connector: sync managers, sync list, PDO list from
        /// configuration, expected sync managers, download checkboxes, then the three PDO views and
        /// the sync lengths. _bReloadActive is held true throughout so handlers ignore the
        /// programmatic changes, and _iSelectedPDO is reset to the first row.
        /// </summary>
        public void Reload()
        {
            ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            EnableGroups();
            _bReloadActive = true;
            _PDOItems = new ArrayList();
            _iSelectedPDO = 0;
            // The sync managers are read before the PDOs because the output and input index lists
            // built from them decide each PDO's expected sync manager.
            _syncs = SyncManager.GetSyncManagersFromDevice(ConnectorEditorFrame.GetConnector(ConnectorId, false));
            _lvSync.Items.Clear();
            _iOutputSync.Clear();
            _iInputSync.Clear();
            if (_editor != null)
            {
                _bIsSercos = _editor.XmlHelper.HasSercos();
            }
            _ckbPDOAssign.Enabled = !_bIsSercos;

            foreach (ETCStructSyncChannel sync in _syncs)
            {
                // An output sync manager becomes the selection; with several, the last one wins
                // because each match overwrites _iSelectedSync.
                if (sync.byType == 1)
                {
                    _iOutputSync.Add(_lvSync.Items.Count);
                    _iSelectedSync = _lvSync.Items.Count;
                }
                if (sync.byType == 0)
                {
                    _iInputSync.Add(_lvSync.Items.Count);
                }
                AddSynctoList(sync);
            }
            // Without any output sync manager the first input one is selected instead.
            if (_iSelectedSync == -1 && _iInputSync.Count > 0)
            {
                _iSelectedSync = (int)_iInputSync[0];
            }
            if (_iSelectedSync >= 0)
            {
                _lvSync.Items[_iSelectedSync].Selected = true;
            }
            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (con != null)
            {
                _loadsave = new LoadSavePDOData();
                _loadsave.LoadDataFromConfig(_PDOItems, con);
                // RX PDOs are matched against output sync managers and TX PDOs against input ones.
                _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.RX, _iOutputSync);
                _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.TX, _iInputSync);
                try
                {
                    bool bValue;
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PDOASSIGN))
                    {
                        // TryParse leaves bValue false on text it cannot read, so a malformed
                        // value unchecks the box.
                        bool.TryParse(con.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOASSIGN).Value, out bValue);
                        _ckbPDOAssign.Checked = bValue;
                    }
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PDOCONFIG))
                    {
                        bool.TryParse(con.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOCONFIG).Value, out bValue);
                        _ckbPDOConfig.Checked = bValue;
                    }
                }
                catch { }
            }
            // Order matters: ShowPDOList must run before ShowPDOContent, which reads sub-item 5 of
            // the selected _lvPDOList row, and UpdateSize needs the loaded PDOs.
            ShowPDOAssignment();
            ShowPDOList();
            ShowPDOContent();
            UpdateSize();
            _bReloadActive = false;
        }

        /// <summary>
        /// Only a committing save after an MDP entry change does work: it pushes the modular device
        /// data for the host, grouped as one compound undo action so a single undo reverts it.
        /// Errors are swallowed, and the compound action is closed in finally even when the update
        /// throws.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (bCommit && _bMDPChange)
            {
                // The flag is cleared before the update, so a failing update is not retried on the
                // next save.
                _bMDPChange = false;
                IUndoManager undoMgr = null;
                try
                {
                    IDeviceObject host = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    int projectHandle = host.MetaObject.ProjectHandle;
                    undoMgr = APEnvironment.ObjectMgr.GetUndoManager(projectHandle) as IUndoManager2;
                    if (undoMgr != null) undoMgr.BeginCompoundAction("StoreMappingsInModule");
                    ETCNotification.UpdateModularDeviceData(host, false);
                }
                catch { }
                finally
                {
                    if (undoMgr != null) undoMgr.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Recomputes each sync manager's length in bytes from the PDOs assigned to it and redraws
        /// its row. Bits are rounded up to whole bytes: 12 bits give (12 + 7) / 8 = 2.
        /// </summary>
        private void UpdateSize()
        {
            for (int iSm = 0; iSm < _syncs.Length; iSm++)
            {
                ETCStructSyncChannel sync = _syncs[iSm];
                uint uiBitSize = 0;
                for (int i = 0; i < _PDOItems.Count; i++)
                {
                    // Only PDOs whose assigned sync manager (iSm) is this one count; unassigned
                    // PDOs have iSm -1 and add nothing.
                    if (((PDOITEM)_PDOItems[i]).iSm == iSm)
                    {
                        uiBitSize += PDOSize(i);
                    }
                }
                sync.uiLength = (uint)((uiBitSize + 7) / 8);
                ChangeSynctoList(sync, iSm);
            }
        }

        /// <summary>
        /// Maps byType 0 to 4 to a display name; any other value yields an empty string.
        /// </summary>
        private string SyncListName(ETCStructSyncChannel sync)
        {
            string stText = "";

            switch (sync.byType)
            {
                case 4:
                    stText = Strings.Unknown_Name;
                    break;
                case 3:
                    stText = Strings.MbxOut_Name;
                    break;
                case 2:
                    stText = Strings.MbxIn_Name;
                    break;
                case 1:
                    stText = Strings.Output_Name;
                    break;
                case 0:
                    stText = Strings.Input_Name;
                    break;
            }
            return stText;
        }

        /// <summary>
        /// The first column is the row count before the add, which equals the sync manager's index
        /// because rows are added in _syncs order.
        /// </summary>
        private void AddSynctoList(ETCStructSyncChannel sync)
        {
            string[] sListViewItems = { _lvSync.Items.Count.ToString(), sync.uiLength.ToString(), SyncListName(sync)};
            _lvSync.Items.Add(new ListViewItem(sListViewItems));
        }

        /// <summary>
        /// Replaces a sync row in place so its length column shows the new value; the new row is
        /// unselected, so the remembered sync selection is applied again.
        /// </summary>
        private void ChangeSynctoList(ETCStructSyncChannel sync, int iIndex)
        {
            string[] sListViewItems = { iIndex.ToString(), sync.uiLength.ToString(), SyncListName(sync) };
            _lvSync.Items.RemoveAt(iIndex);
            _lvSync.Items.Insert(iIndex, new ListViewItem(sListViewItems));
            if (_iSelectedSync >= 0)
            {
                _lvSync.Items[_iSelectedSync].Selected = true;
            }
        }

        /// <summary>
        /// Re-renders the assignment list only when the selected row actually differs from
        /// _iSelectedSync, so the event raised by reselecting the same row does not redraw.
        /// </summary>
        private void _lvSync_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool ChangeSel = false;

            foreach (ListViewItem listviewitem in _lvSync.SelectedItems)
            {
                if (_iSelectedSync != listviewitem.Index)
                {
                    ChangeSel = true;
                    _iSelectedSync = listviewitem.Index;
                }
            }
            if (ChangeSel)
            {
                ShowPDOAssignment();
            }
        }
       
        /// <summary>
        /// Fills _clbPDO with the PDOs that belong to the selected sync manager: their expected
        /// sync manager must be the selected one, and the direction must fit, RX for byType 1 and
        /// TX for byType 0. A row is checked when the PDO is assigned to that sync manager. It is
        /// disabled when another assigned PDO excludes it or when the PDO is mandatory. _bRedraw is
        /// held true so the check changes made here are ignored by _clbPDO_ItemCheck.
        /// </summary>
        private void ShowPDOAssignment()
        {
            int j = 0;
            _bRedraw = true;
            if (_iSelectedSync >= 0)
            {
                if (_bIsSercos)
                {
                    label1.Text = string.Format(Strings.LabelPdoAssignment, "SM " + _iSelectedSync.ToString());
                }
                else
                {
                    // The label shows the sync index appended to a fixed prefix, so sync 2 gives
                    // "16#1C12", matching the 0x1C10-based indexes UpdateLists reads back.
                    label1.Text = string.Format(Strings.LabelPdoAssignment, "16#1C1" + _iSelectedSync.ToString());
                }
            }
            _clbPDO.Items.Clear();
            // Cleared together with _clbPDO so that row j and liDisplayedPDO[j] always refer to
            // the same PDO.
            liDisplayedPDO.Clear();
            IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            foreach (PDOITEM ob in _PDOItems)
            {
                if ((_iSelectedSync >= 0)
                    &&
                    (ob.iExpectedSm == _iSelectedSync) &&
                    ((_syncs[_iSelectedSync].byType == 1 && (int)ob.Type == (int)PDOTYPE.RX) ||
                    (_syncs[_iSelectedSync].byType == 0 && ob.Type == PDOTYPE.TX)))
                {
                    string stText;
                    if (_bIsSercos)
                    {
                        IDN idn = new IDN();
                        idn.Bin = (ushort)ob.uiIndex;
                        stText = idn.ToString();
                    }
                    else
                    {
                        stText = conv.GetInteger(ob.uiIndex, TypeClass.Int);
                    }
                    uint uiExcluded;
                    bool bDualState = PDODisableState(ob, out uiExcluded);
                    if (bDualState)
                    {
                        string stExc = conv.GetInteger(uiExcluded, TypeClass.Int);
                        // The label names the assigned PDO that excludes this one, for example
                        // "... (<excluded text> <index>)".
                        stText = stText + " (" + Strings.ProcessDataExcluded + " " + stExc + ")";
                    }
                    string[] sListViewItems = { stText };
                    _clbPDO.Items.Add(new ListViewItem(sListViewItems));
                    liDisplayedPDO.Add(ob);
                    _clbPDO.SetIndexDisabledState(j, bDualState);
                    // A PDO counts as assigned only when its iSm is one of the known output or
                    // input sync managers; -1 or any other value leaves it unchecked.
                    if (_iOutputSync.Contains(ob.iSm) || _iInputSync.Contains(ob.iSm))
                    {
                        if (ob.iSm == _iSelectedSync)
                        {
                            _clbPDO.Items[j].Checked = true;
                        }
                        else
                        {
                            _clbPDO.Items[j].Checked = false;
                        }
                    }
                    else
                    {
                        _clbPDO.Items[j].Checked = false;
                    }
                    if (ob.bMandatory || (ob.iSm != _iSelectedSync && _iSelectedSync != ob.iExpectedSm))
                    {
                        _clbPDO.SetIndexDisabledState(j, true);
                    }
                    j++;
                }
            }
            _bRedraw = false;
        }

        /// <summary>
        /// Looks for an assigned PDO whose Exclude list contains this PDO's index and returns true
        /// with that PDO's index in uiExcluded. The first match wins; with no match uiExcluded is
        /// 0.
        /// </summary>
        private bool PDODisableState(PDOITEM ActPdo, out uint uiExcluded)
        {
            foreach (PDOITEM check in _PDOItems)
            {
                if (_iOutputSync.Contains(check.iSm) || _iInputSync.Contains(check.iSm))
                {
                    foreach (uint uiIndex in check.Exclude)
                    {
                        if (ActPdo.uiIndex == uiIndex)
                        {
                            uiExcluded = check.uiIndex;
                            return true;
                        }
                    }
                }
            }
            uiExcluded = 0;
            return false;
        }

        /// <summary>
        /// Turns a user check change into an assignment: checking sets iSm to the PDO's expected
        /// sync manager, unchecking sets it to -1, and the mapping is written to the connector.
        /// Afterwards the assignment list, sync lengths and PDO list are redrawn, because the Sm
        /// column and the byte counts change.
        /// </summary>
        private void _clbPDO_ItemCheck(object sender, ItemCheckEventArgs e)
        {
                       
            if (_bReloadActive)
            {
                return;
            }
            if (_bRedraw)
            {
                return;
            }
            if (e.NewValue != e.CurrentValue)
            {
                // Guards against a row index that has no matching entry in liDisplayedPDO.
                if (liDisplayedPDO.Count > e.Index)
                {
                    PDOITEM ob = liDisplayedPDO[e.Index];

                    if (e.NewValue == CheckState.Checked)
                    {
                        ob.iSm = ob.iExpectedSm;
                    }
                    else
                    {
                        ob.iSm = -1;
                    }
                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    if (con != null)
                    {
                        _loadsave.SaveMappingToConfig(_PDOItems, ob, con);
                        // Cleared after the write so that a reload requested by the connector's
                        // ParameterChanged event during the write does not rebuild the page over
                        // this edit.
                        _bReload = false;
                    }
                }
                ShowPDOAssignment();
                UpdateSize();
                ShowPDOList();
            }
        }

        private void _clbPDO_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the content of the newly selected PDO; only a real change of row triggers the
        /// redraw.
        /// </summary>
        private void _lvPDOList_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool ChangeSel = false;

            foreach (ListViewItem listviewitem in _lvPDOList.SelectedItems)
            {
                if (_iSelectedPDO != listviewitem.Index)
                {
                    ChangeSel = true;
                    _iSelectedPDO = listviewitem.Index;
                }
            }
            if (ChangeSel)
            {
                ShowPDOContent();
            }
        }

        /// <summary>
        /// Sums the bit sizes of a PDO's entries. It counts only the first iPdoEntryCount entries
        /// and stops at Entry.Count if the list is shorter. Entries of 16, 8 and 1 bits give 25.
        /// </summary>
        private uint PDOSize(int iIndex)
        {
            uint BitLength = 0;
            PDOITEM PdoItem = (PDOITEM)_PDOItems[iIndex];
            for (int j = 0; j < PdoItem.iPdoEntryCount; j++)
            {
                if (j < PdoItem.Entry.Count)
                {
                    PDOITEMENTRY PdoEntryItem = PdoItem.Entry[j];
                    BitLength += PdoEntryItem.uiSize;
                }
            }
            return BitLength;
        }

        /// <summary>
        /// Redraws the full PDO list. Each row shows index, size as "bytes.bits" (25 bits give
        /// "3.1"), name, flags F/M/V for fixed, mandatory and virtual, and the assigned sync
        /// manager, which is left blank when unassigned. The hidden sixth value is the PDO's
        /// position in _PDOItems, needed because the list sorts its rows.
        /// </summary>
        private void ShowPDOList()
        {
            _lvPDOList.Items.Clear();
            int i = 0;
            foreach (PDOITEM ob in _PDOItems)
            {
                uint ByteBitLength = PDOSize(i);
                string stByteLength = (ByteBitLength / 8).ToString() + "." + (ByteBitLength % 8).ToString();
                // The converter shows indexes in hexadecimal IEC notation.
                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                string stIndex;
                if (_bIsSercos)
                {
                    IDN idn = new IDN();
                    idn.Bin = (ushort)ob.uiIndex;
                    stIndex = idn.ToString();
                }
                else
                {
                    stIndex = conv.GetInteger(ob.uiIndex, TypeClass.Int);
                }
                string stFlags = "";
                if (ob.bFixed)
                {
                    stFlags = "F";
                }
                if (ob.bMandatory)
                {
                    stFlags += "M";
                }
                if (ob.bVirtual)
                {
                    stFlags += "V";
                }
                string stOutput = "";
                if (_iOutputSync.Contains(ob.iSm) || _iInputSync.Contains(ob.iSm))
                {
                    stOutput = ob.iSm.ToString();
                }
                string[] sListViewItems = { stIndex, stByteLength, ob.sName, stFlags, stOutput, i.ToString() };
                _lvPDOList.Items.Add(new ListViewItem(sListViewItems));
                i++;
            }
            // Clamps the selection after deletions: with 3 PDOs left and _iSelectedPDO 5 it
            // becomes 2; with none left it becomes 0, and no row is selected.
            if (_iSelectedPDO > _PDOItems.Count - 1)
            {
                _iSelectedPDO = _PDOItems.Count - 1;
                if (_iSelectedPDO < 0)
                {
                    _iSelectedPDO = 0;
                }
            }
            if (_PDOItems.Count > 0)
            {
                _lvPDOList.Items[_iSelectedPDO].Selected = true;
            }
        }

        /// <summary>
        /// Edits each selected PDO in a FormPDOList dialog. On OK the returned item replaces the
        /// old one at its _PDOItems position. A type change is written as a delete of the old item
        /// followed by an add of the new one; otherwise the item is edited in place. The three
        /// lists are then redrawn.
        /// </summary>
        private void _lvPDOList_DoubleClick(object sender, EventArgs e)
        {
            if (_bReloadActive)
            {
                return;
            }
            foreach (ListViewItem listviewitem in _lvPDOList.SelectedItems)
            {
                _iSelectedPDO = listviewitem.Index;
                FormPDOList frm = new FormPDOList();
                int iIndex;
                // Sub-item 5 gives the PDO's position in _PDOItems, since the sorted row index
                // does not.
                int.TryParse(_lvPDOList.Items[_iSelectedPDO].SubItems[5].Text, out iIndex);
                frm.SetPDOForm(iIndex, _PDOItems, _bIsSercos);
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    
                    // The identifying fields of the old item are copied before the list slot is
                    // overwritten, so the delete can still find the old configuration entry.
                    PDOITEM OldItem = new PDOITEM();
                    OldItem.Type = ((PDOITEM)_PDOItems[iIndex]).Type;
                    OldItem.iConfigIndex = ((PDOITEM)_PDOItems[iIndex]).iConfigIndex;
                    OldItem.iSyncUnit = ((PDOITEM)_PDOItems[iIndex]).iSyncUnit;
                    OldItem.iSm = ((PDOITEM)_PDOItems[iIndex]).iSm;

                    PDOITEM NewItem = new PDOITEM();
                    NewItem = frm.getPDOForm();
                    _PDOItems[iIndex] = NewItem;
                    // A mandatory PDO must be assigned: it gets the sync manager at position
                    // iSyncUnit among the matching-direction sync managers, or the first one if
                    // there are fewer. With _iOutputSync [2, 3] and iSyncUnit 1 that is 3; with
                    // [2] only, it is 2.
                    if(NewItem.bMandatory && NewItem.iSm == -1)
                    {
                        if ((int)NewItem.Type == (int)PDOTYPE.RX)
                        {
                            if (_iOutputSync.Count > 0)
                            {
                                if (_iOutputSync.Count > NewItem.iSyncUnit)
                                {
                                    NewItem.iSm = (int)_iOutputSync[NewItem.iSyncUnit];

                                }
                                else
                                {
                                    NewItem.iSm = (int)_iOutputSync[0];
                                }
                            }
                        }
                        else
                        {
                            if (_iInputSync.Count > 0)
                            {
                                if (_iInputSync.Count > NewItem.iSyncUnit)
                                {
                                    NewItem.iSm = (int)_iInputSync[NewItem.iSyncUnit];

                                }
                                else
                                {
                                    NewItem.iSm = (int)_iInputSync[0];
                                }
                            }
                            
                        }
                    }
                    
                    if (NewItem.Type != OldItem.Type)
                    {
                        IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                        if (con != null)
                        {
                            // Expected sync managers are recomputed because the changed type moves
                            // the PDO to the other direction's sync managers.
                            _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.RX, _iOutputSync);
                            _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.TX, _iInputSync);
                            _loadsave.DeletePDOItem(_PDOItems, OldItem, con);
                            _loadsave.AddPDOItem(_PDOItems, NewItem, con);
                            _bReload = false;
                        }
                    }
                    else
                    {
                        IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                        if (con != null)
                        {
                            _loadsave.EditPDOItem(_PDOItems, NewItem, con);
                            _bReload = false;
                        }
                    }
                    ShowPDOContent();
                    ShowPDOList();
                    ShowPDOAssignment();
                }
            }
        }

        /// <summary>
        /// Adds a new PDO. An empty PDOITEM is appended first so the dialog can be opened on its
        /// position in _PDOItems; after OK its mandatory flag, type and sync unit are read from
        /// that same object. On cancel the placeholder is removed again, leaving the list as
        /// before.
        /// </summary>
        private void menuItemInsert_Click(object sender, EventArgs e)
        {
            if (_bReloadActive)
            {
                return;
            }
             
            PDOITEM ob = new PDOITEM();
            _PDOItems.Add(ob);
            FormPDOList frm = new FormPDOList();
            int iIndex = _PDOItems.Count - 1;
            frm.SetPDOForm(iIndex, _PDOItems, _bIsSercos);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                frm.getPDOForm();
                // Mandatory PDOs are assigned straight away, using the same sync-unit rule as
                // editing: the position iSyncUnit in the direction's sync list, else the first
                // entry.
                if (ob.bMandatory)
                {
                    if ((int)ob.Type == (int)PDOTYPE.RX)
                    {
                        if (_iOutputSync.Count > 0)
                        {
                            if (_iOutputSync.Count > ob.iSyncUnit)
                            {
                                ob.iSm = (int)_iOutputSync[ob.iSyncUnit];

                            }
                            else
                            {
                                ob.iSm = (int)_iOutputSync[0];
                            }
                        }
                    }
                    else
                    {
                        if (_iInputSync.Count > 0)
                        {
                            if (_iInputSync.Count > ob.iSyncUnit)
                            {
                                ob.iSm = (int)_iInputSync[ob.iSyncUnit];

                            }
                            else
                            {
                                ob.iSm = (int)_iInputSync[0];
                            }
                        }
                    }
                }
                
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    // Expected sync managers are set before the add so the new PDO is written with
                    // its proper sync manager.
                    _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.RX, _iOutputSync);
                    _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.TX, _iInputSync);
                    _loadsave.AddPDOItem(_PDOItems, ob, con);
                }
                ShowPDOList();
                ShowPDOAssignment();
                DoPDOStrip();
                _bReload = false;
            }
            else
            {
                _PDOItems.Remove(ob);
            }
        }

        /// <summary>
        /// Deletes all selected PDOs from the connector and from _PDOItems after a yes/no prompt,
        /// then redraws every view and the sync lengths. Errors during deletion are swallowed, and
        /// the redraw still runs.
        /// </summary>
        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            if (_bReloadActive)
            {
                return;
            }
            if (_lvPDOList.SelectedItems.Count > 0)
            {
                if (APEnvironment.MessageService.Prompt(Strings.Delete_Query, PromptChoice.YesNo, PromptResult.Yes,
                    "Delete_Query") == PromptResult.Yes)
                {
                    try
                    {
                        IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                        List<PDOITEM> liDelete = new List<PDOITEM>();
                        foreach (ListViewItem listviewitem in _lvPDOList.SelectedItems)
                        {
                            int i;
                            // The selected PDOs are collected first, because each removal shifts
                            // the indexes held in column 5.
                            int.TryParse(listviewitem.SubItems[5].Text, out i);
                            liDelete.Add((PDOITEM)_PDOItems[i]);
                        }
                        foreach (PDOITEM pdoDelete in liDelete)
                        {
                            if (con != null)
                            {
                                _loadsave.DeletePDOItem(_PDOItems, pdoDelete, con);
                            }
                            _bReload = false;
                            _PDOItems.Remove(pdoDelete);
                        }
                    }
                    catch { }
                    ShowPDOList();
                    ShowPDOAssignment();
                    ShowPDOContent();
                    UpdateSize();
                }
            }
        }

        /// <summary>
        /// The edit button and menu item reuse the double-click handler.
        /// </summary>
        private void menuItemEdit_Click(object sender, EventArgs e)
        {
            _lvPDOList_DoubleClick(sender, e);
        }

        /// <summary>
        /// Redraws the entries of the selected PDO and restores the content selection by row index,
        /// falling back to the first row. Each row shows index, size and bit offset as
        /// "bytes.bits"; a trailing row holds only the total length. With entries of 16 and 1 bits,
        /// the positions are 0.0 and 2.0 and the total row shows 2.1.
        /// </summary>
        private void ShowPDOContent()
        {
            int iIndexSelect = 0;
            bool bIndexSelectOK = false;
            // With several rows selected, the last selected index is the one kept.
            foreach(ListViewItem item in _lvPDOContent.SelectedItems)
            {
                iIndexSelect = item.Index;
                bIndexSelectOK = true;
            }
            _lvPDOContent.Items.Clear();
            if (_PDOItems.Count > 0)
            {
                int i;
                int.TryParse(_lvPDOList.Items[_iSelectedPDO].SubItems[5].Text, out i);
                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                PDOITEM ob = (PDOITEM)_PDOItems[i];
                string stIndex;
                uint Bitposition = 0;
                string stPosition, stByteLength;
                if (_bIsSercos)
                {
                    IDN idn = new IDN();
                    idn.Bin = (ushort)ob.uiIndex;
                    label3.Text = string.Format(Strings.LabelPdoContent, idn.ToString());
                }
                else
                {
                    stIndex = conv.GetInteger(ob.uiIndex, TypeClass.Int);
                    label3.Text = string.Format(Strings.LabelPdoContent, stIndex);
                }
                for (int j = 0; j < ob.iPdoEntryCount; j++)
                {
                    if (j < ob.Entry.Count)
                    {
                        uint uiIdx;
                        PDOITEMENTRY PdoEntryItem = ob.Entry[j];
                        uiIdx = PdoEntryItem.uiIndex;
                        stIndex = conv.GetInteger(uiIdx, TypeClass.Int);
                        // An entry with index 0 is shown as a gap "---"; its name and data type
                        // are also overwritten in the model, not just in the view.
                        if (uiIdx == 0)
                        {
                            stIndex = "---";
                            PdoEntryItem.sName = "---";
                            PdoEntryItem.sDataType = "";
                        }
                        else if (_bIsSercos)
                        {
                            IDN idn = new IDN();
                            idn.Bin = (ushort)PdoEntryItem.uiIndex;
                            stIndex = idn.ToString();
                        }
                        else
                        {
                            string stSubIndex = PdoEntryItem.usSubIndex.ToString();
                            // The sub-index is padded to two digits, so sub-index 1 appears as
                            // "...:01".
                            stSubIndex = stSubIndex.PadLeft(2, '0');
                            stIndex = stIndex + ":" + stSubIndex;
                        }
                        uint uiLength = PdoEntryItem.uiSize;
                        stByteLength = (uiLength / 8).ToString() + "." + (uiLength % 8).ToString();
                        stPosition = (Bitposition / 8).ToString() + "." + (Bitposition % 8).ToString();
                        string[] sListViewItems = { stIndex, stByteLength, stPosition, PdoEntryItem.sName, PdoEntryItem.sDataType };
                        _lvPDOContent.Items.Add(new ListViewItem(sListViewItems));
                        Bitposition += uiLength;
                    }
                }
                string stTerm = (Bitposition / 8).ToString() + "." + (Bitposition % 8).ToString();
                string[] sListViewItem = { "", "", stTerm };
                _lvPDOContent.Items.Add(new ListViewItem(sListViewItem));
            }
            if (bIndexSelectOK)
            {
                if (_lvPDOContent.Items.Count > iIndexSelect)
                {
                    _lvPDOContent.Items[iIndexSelect].Selected = true;
                }
            }
            else
            {
                if (_lvPDOContent.Items.Count > 0)
                {
                    _lvPDOContent.Items[0].Selected = true;
                }
            }
            DoPDOStrip();
        }

        /// <summary>
        /// Sets which content actions are available. A fixed PDO disables the whole content tool
        /// strip and menu. Otherwise the buttons depend on the selected rows: delete, edit, cut and
        /// copy need a real entry rather than the trailing total row; up needs a row that is
        /// neither the first nor the total row; down needs a row at least two above the end. With 3
        /// entries plus the total row, row 2 can move up but not down.
        /// </summary>
        private void DoPDOStrip()
        {
            try
            {
                bool bIsSelected = false;
                bool bUp = true;
                bool bDown = true;
                bool bDelete = true;
                PDOITEM ob = GetCurrentPDO();
                if (ob != null)
                {
                	_toolStripPDOContent.Enabled = !ob.bFixed;
                	contextMenuStrip2.Enabled = !ob.bFixed;
	                    int iIndex = 0;
	                    if (!ob.bFixed)
	                    {
	                        // An empty content list still counts as selected so that insert stays
	                        // reachable.
	                        if (_lvPDOContent.Items.Count == 0)
	                        {
	                            bIsSelected = true;
	                        }
	                        // Nothing selected: only the move and delete style actions are
	                        // switched off; insert keeps working.
	                        if (_lvPDOContent.SelectedItems.Count == 0)
	                        {
	                            bUp = false;							
	                            bDown = false;
	                            bDelete = false;
	                        }
	                        else
	                        {
	                            foreach (ListViewItem listviewitem in _lvPDOContent.SelectedItems)
	                            {
	                                bIsSelected = true;
	                                iIndex = listviewitem.Index;
	                                if (iIndex >= ob.Entry.Count)
	                                {
	                                    bDelete = false;
	                                }
	                                bUp &= ((iIndex > 0) && (iIndex < _lvPDOContent.Items.Count - 1));
	                                bDown &= ((iIndex < _lvPDOContent.Items.Count - 2));
	                            }
	                        }
	                    }
                }
                if (bIsSelected)
                {
                    contextMenuStrip2.Enabled = true;
                    _toolStripPDOContent.Enabled = true;
                    _btMoveUpPDO.Enabled = bUp;
                    _btMoveDownPDO.Enabled = bDown;
                    _btDeletePDO.Enabled = bDelete;
                    _btEditPDO.Enabled = bDelete;
                    moveUpPDOToolStripMenuItem.Enabled = bUp;
                    moveDownPDOToolStripMenuItem.Enabled = bDown;
                    deletePDOPToolStripMenuItem.Enabled = bDelete;
                    editPDOToolStripMenuItem.Enabled = bDelete;
                    cutToolStripMenuItem.Enabled = bDelete;
                    copyToolStripMenuItem.Enabled = bDelete;
                }
                else
                {
                    contextMenuStrip2.Enabled = false;
                    _toolStripPDOContent.Enabled = false;
                }

            }
            catch { }
        }

        /// <summary>
        /// Returns the PDO behind the selected _lvPDOList row via its sub-item 5. It returns null
        /// while Reload runs or when the selection index falls outside the list, and every content
        /// action stops on null.
        /// </summary>
        private PDOITEM GetCurrentPDO()
        {
            if (_bReloadActive || _iSelectedPDO < 0 || (_iSelectedPDO >= _lvPDOList.Items.Count))
            {
                return null;
            }
            int i;
            int.TryParse(_lvPDOList.Items[_iSelectedPDO].SubItems[5].Text, out i);
            return (PDOITEM)_PDOItems[i];
        }

        private void _lvPDOContent_SelectedIndexChanged(object sender, EventArgs e)
        {
            DoPDOStrip();
        }

        /// <summary>
        /// Edits one entry of the selected PDO in place through the IDN dialog (Sercos) or the SDO
        /// dialog. The total row cannot be edited. On OK the connector is updated, an MDP module
        /// marks the MDP change for Save, and all views are redrawn.
        /// </summary>
        private void _lvPDOContent_DoubleClick(object sender, EventArgs e)
        {
            PDOITEM ob = GetCurrentPDO();
            if (ob == null)
            {
                return;
            }
            if (ob.bFixed)
            {
                APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
                return;
            }
            else
            {
                int iIndex = 0;
                bool bIndexSelected = false;
                foreach (ListViewItem listviewitem in _lvPDOContent.SelectedItems)
                {
                    iIndex = listviewitem.Index;
                    bIndexSelected = true;
                }
                if (bIndexSelected)
                {
                    // The last row is the total row and has no entry behind it.
                    if (iIndex != (_lvPDOContent.Items.Count - 1))
                    {
                        bool bEdit = false;
                        if (_bIsSercos)
                        {
                            EthercatIDNSelect frm = new EthercatIDNSelect();
                            PDOITEMENTRY entry = ob.Entry[iIndex];
                            frm.SetFormData(entry, (ob.Type == PDOTYPE.RX));
                            if (_editor.XmlHelper != null)
                            {
                                frm.LoadXMLFile(_editor.XmlHelper, true);
                            }
                            if (frm.ShowDialog(this) == DialogResult.OK)
                            {
                                frm.GetFormData(ob.Entry[iIndex]);
                                bEdit = true;
                            }
                        }
                        else
                        {
                            EthercatSDOSelect frm = new EthercatSDOSelect();
                            PDOITEMENTRY entry = ob.Entry[iIndex];
                            frm.SetFormData(entry, (ob.Type == PDOTYPE.RX));
                            if (_editor.XmlHelper != null)
                            {
                                frm.LoadXMLFile(_editor.XmlHelper, true);
                            }
                            if (frm.ShowDialog(this) == DialogResult.OK)
                            {
                                frm.GetFormData(ob.Entry[iIndex]);
                                bEdit = true;
                            }
                        }
                        if(bEdit)
                        {
                            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                            if (con != null)
                            {
                                _loadsave.AddAndUpdateEntries(_PDOItems, ob, con);
                                if (ob.bIsMDPModule)
                                {
                                    _bMDPChange = true;
                                }
                            }
                            _bReload = false;
                            ShowPDOList();
                            ShowPDOAssignment();
                            ShowPDOContent();
                            UpdateSize();
                        }
                    }
                }
            }
        }

        private void menuItemEditPDO_Click(object sender, EventArgs e)
        {
            _lvPDOContent_DoubleClick(sender, e);
        }

        /// <summary>
        /// Inserts one or more entries chosen in the IDN or SDO dialog before the selected content
        /// row, or at the top when no row is selected. The entries keep the order the dialog
        /// returns, iPdoEntryCount grows by one per entry, and the PDO is rewritten to the
        /// connector.
        /// </summary>
        private void menuItemInsertPDO_Click(object sender, EventArgs e)
        {
            PDOITEM ob = GetCurrentPDO();
            if (ob == null)
            {
                return;
            }
            if (ob.bFixed)
            {
                APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
                return;
            }
            else
            {
                int iIndex = 0;
                bool bIndexSelected = false;
                foreach (ListViewItem listviewitem in _lvPDOContent.SelectedItems)
                {
                    iIndex = listviewitem.Index;
                    bIndexSelected = true;
                }
                // No selection falls back to position 0, so insertion always goes ahead.
                if (bIndexSelected == false)
                {
                    bIndexSelected = true;
                }
                if (bIndexSelected)
                {
                    PDOITEMENTRY[] NewItem = null;
                    if (_bIsSercos)
                    {
                        EthercatIDNSelect frm = new EthercatIDNSelect();
                        PDOITEMENTRY entry = new PDOITEMENTRY();
                        frm.SetFormData(entry, (ob.Type == PDOTYPE.RX));
                        if (_editor.XmlHelper != null)
                        {
                            frm.LoadXMLFile(_editor.XmlHelper, true);
                        }
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            int iNumber = frm.GetNumberSelected();
                            // A multi-selection from the dialog fills an array of the selected
                            // size; a single one fills one new entry.
                            if (iNumber > 1)
                            {
                                NewItem = new PDOITEMENTRY[iNumber];
                                frm.GetFormData(NewItem);
                            }
                            else
                            {
                                NewItem = new PDOITEMENTRY[1];
                                NewItem[0] = new PDOITEMENTRY();
                                frm.GetFormData(NewItem[0]);
                            }
                        }
                    }
                    else
                    {
                        EthercatSDOSelect frm = new EthercatSDOSelect();
                        PDOITEMENTRY entry = new PDOITEMENTRY();
                        frm.SetFormData(entry, (ob.Type == PDOTYPE.RX));
                        if (_editor.XmlHelper != null)
                        {
                            frm.LoadXMLFile(_editor.XmlHelper, true);
                        }
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            int iNumber = frm.GetNumberSelected();
                            if (iNumber > 1)
                            {
                                NewItem = new PDOITEMENTRY[iNumber];
                                frm.GetFormData(NewItem);
                            }
                            else
                            {
                                NewItem = new PDOITEMENTRY[1];
                                NewItem[0] = new PDOITEMENTRY();
                                frm.GetFormData(NewItem[0]);
                            }
                        }
                    }

                    if (NewItem != null)
                    {
                        if (NewItem.Length > 1)
                        {
                            // Entry i goes to iIndex + i, so three entries inserted at 2 occupy
                            // positions 2, 3 and 4 in dialog order.
                            for(int i = 0; i < NewItem.Length; i++)
                            {
                                ob.iPdoEntryCount++;
                                ob.Entry.Insert(iIndex + i, NewItem[i]);
                            }
                            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                            if (con != null)
                            {
                                _loadsave.EditPDOItem(_PDOItems, ob, con);
                                if (ob.bIsMDPModule)
                                {
                                    _bMDPChange = true;
                                }
                            }
                        }
                        else
                        {
                            ob.iPdoEntryCount++;
                            ob.Entry.Insert(iIndex, NewItem[0]);
                            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                            if (con != null)
                            {
                                _loadsave.EditPDOItem(_PDOItems, ob, con);
                                if (ob.bIsMDPModule)
                                {
                                    _bMDPChange = true;
                                }
                            }
                        }
                        _bReload = false;
                        ShowPDOList();
                        ShowPDOAssignment();
                        ShowPDOContent();
                        UpdateSize();
                    }
                }
            }
        }
		
		/// <summary>
		/// Maps the selected content rows to their entries. With bReverse each entry is put in
		/// front, giving descending row order, which the move-down handler needs.
		/// </summary>
		private LList<PDOITEMENTRY> GetSelectedPdoContent(PDOITEM ob, bool bReverse)
		{
	    	LList<PDOITEMENTRY> NewList = new LList<PDOITEMENTRY>();
            foreach (ListViewItem listviewitem in _lvPDOContent.SelectedItems)
            {
            	PDOITEMENTRY pdo = ob.Entry[listviewitem.Index];
            	if(bReverse == true)
            	{
            		NewList.Insert(0, pdo);
            	}				
				else
				{
					NewList.Add(pdo);
				}
			}
			return NewList;
		}
		
		/// <summary>
		/// After a redraw rebuilt the rows, selects exactly the rows whose entries are in
		/// liSelected and scrolls them into view. The total row is skipped because it has no entry.
		/// </summary>
		private void SelectPdoContent(PDOITEM ob, LList<PDOITEMENTRY> liSelected)
		{
            foreach (ListViewItem listviewitem in _lvPDOContent.Items)
            {
            	if(ob.Entry.Count > listviewitem.Index)
            	{ 
	            	PDOITEMENTRY pdo = ob.Entry[listviewitem.Index];
	            	if(liSelected.Contains(pdo) == true)
	            	{
	            		listviewitem.Selected=true;
	            		listviewitem.EnsureVisible();
	            	}
	            	else
	            	{
	            		listviewitem.Selected=false;
	            	}
        		}
			}
		}

        /// <summary>
        /// Moves each selected entry one place down. Entries are processed from the bottom up, so
        /// with rows 1 and 2 selected, entry 2 moves to 3 before entry 1 moves to 2 and the block
        /// keeps its order. The PDO is rewritten after each step, and the moved entries are
        /// selected again after the redraw.
        /// </summary>
        private void menuItemMoveDownPDO_Click(object sender, EventArgs e)
        {
            PDOITEM ob = GetCurrentPDO();
            if (ob == null)
            {
                return;
            }
            if (ob.bFixed)
            {
                APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
                return;
            }
            else
            {
                if (_lvPDOContent.SelectedItems.Count == 0)
                {
                    return;
                }
                LList<PDOITEMENTRY> liSelected = GetSelectedPdoContent(ob, true);
                foreach(PDOITEMENTRY pdoentry in liSelected)
                {
                	int iIndex = ob.Entry.IndexOf(pdoentry);
	                if (iIndex < ob.Entry.Count)
	                {
	                    ob.Entry.Remove(pdoentry);
	                    ob.Entry.Insert(iIndex + 1, pdoentry);
	                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
	                    if (con != null)
	                    {
	                        _loadsave.EditPDOItem(_PDOItems, ob, con);
	                    }
	                    _bReload = false;
	                }
				}
                ShowPDOList();
                ShowPDOAssignment();
                ShowPDOContent();
                SelectPdoContent(ob, liSelected);
            }
        }

        /// <summary>
        /// Moves each selected entry one place up, processing from the top down so adjacent
        /// selections keep their order. The first entry (index 0) stays where it is. The moved
        /// entries are selected again after the redraw.
        /// </summary>
        private void menuItemMoveUpPDO_Click(object sender, EventArgs e)
        {
            PDOITEM ob = GetCurrentPDO();
            if (ob == null)
            {
                return;
            }
            if (ob.bFixed)
            {
                APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
                return;
            }
            else
            {
                if (_lvPDOContent.SelectedItems.Count == 0)
                {
                    return;
                }
                LList<PDOITEMENTRY> liSelected = GetSelectedPdoContent(ob, false);
				foreach(PDOITEMENTRY pdoentry in liSelected)
                {
                	int iIndex = ob.Entry.IndexOf(pdoentry);
	                if (iIndex > 0)
	                {
	                    ob.Entry.Remove(pdoentry);
	                    ob.Entry.Insert(iIndex - 1, pdoentry);
	                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
	                    if (con != null)
	                    {
	                        _loadsave.EditPDOItem(_PDOItems, ob, con);
	                    }
	                    _bReload = false;
	                }
				}
                ShowPDOList();
                ShowPDOAssignment();
                ShowPDOContent();
                SelectPdoContent(ob, liSelected);
            }
        }

        /// <summary>
        /// Deletes the selected entries of the current PDO, with or without a prompt. Cut calls it
        /// without one. The total row is skipped.
        /// </summary>
        private void DeletePDOs(bool bShowPrompt)
        {
            PDOITEM ob = GetCurrentPDO();
            if (ob == null)
            {
                return;
            }
            if (ob.bFixed)
            {
                APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
                return;
            }
            else
            {
                int iIndex = 0;
                if (_lvPDOContent.SelectedItems.Count == 0)
                {
                    return;
                }
                if ((bShowPrompt == false) || APEnvironment.MessageService.Prompt(Strings.Delete_Query, PromptChoice.YesNo, PromptResult.Yes,
                   "Delete_Query") != PromptResult.No)
                {
                    // iPos counts removals so far, because each removal shifts later rows up:
                    // selected rows 1 and 3 remove index 1, then 3 - 1 = 2.
                    int iPos = 0;
                    foreach(ListViewItem item in _lvPDOContent.SelectedItems)
                    {
                        iIndex = item.Index - iPos;
                        if (iIndex != (_lvPDOContent.Items.Count - 1))
                        {
                            ob.Entry.RemoveAt(iIndex);
                            ob.iPdoEntryCount--;
                            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                            if (con != null)
                            {
                                _loadsave.EditPDOItem(_PDOItems, ob, con);
                            }
                            _bReload = false;
                            iPos++;
                        }
                    }
                    ShowPDOList();
                    ShowPDOAssignment();
                    ShowPDOContent();
                    UpdateSize();
                }
            }
        }

        private void menuItemDeletePDO_Click(object sender, EventArgs e)
        {
            DeletePDOs(true);
        }

        /// <summary>
        /// Writes the checkbox state as "TRUE" or "FALSE" to the PDO-assign parameter, if the
        /// connector has one. Reload reads it back with bool.TryParse, which ignores case.
        /// </summary>
        private void _ckbPDOAssign_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PDOASSIGN))
                    {
                        con.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOASSIGN).Value = _ckbPDOAssign.Checked.ToString().ToUpperInvariant();
                    }
                }
            }
        }

        /// <summary>
        /// Same as the assign checkbox, for the PDO-config parameter.
        /// </summary>
        private void _ckbPDOConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PDOCONFIG))
                    {
                        con.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOCONFIG).Value = _ckbPDOConfig.Checked.ToString().ToUpperInvariant();
                    }
                }
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "EthercatProcessDataEditorPage";
            }
        }
        
        /// <summary>
        /// Gives PDOUpload access to the same list this page parses in UpdateLists.
        /// </summary>
        internal List<PDOUpload.UploadData> liUpdData
        {
            get
            {
                return _liUpData;
            }
        }
        
        /// <summary>
        /// Starts a PDO upload. The first time, it creates the PDOUpload with the master's guid and
        /// a slave address. When bit 0 of the auto-config parameter is set, the address is the auto
        /// address computed from the device plus 1001; otherwise it is the configured physical
        /// address. The upload button stays disabled until UpdateLists runs or the watchdog fires.
        /// </summary>
        private void _btPDOUpload_Click(object sender, EventArgs e)
        {
            IMetaObject host = GetHost();
            if (host == null)
            {
                return;
            }
            IConnector con = _editor.GetConnectorMaster();
            if (con == null)
            {
                return;
            }
            if (pdoUpload == null)
            {
                pdoUpload = new PDOUpload(this, ConnectorEditorFrame.Editor.ObjectGuid, host.Object as IDeviceObject);
                IMetaObject master = con.GetDeviceObject().MetaObject;
                if (master != null)
                {
                    pdoUpload.Services.MasterGuid = master.ObjectGuid;
                }
                bool bAutoConfig = false;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                {
                    IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                    if (!string.IsNullOrEmpty(param.Value))
                    {
                        int iBitMask;
                        int.TryParse(param.Value, out iBitMask);
                        // Only bit 0 of the parameter counts: a value of 5 gives 5 & 1 = 1 and
                        // auto-config. Text that fails to parse counts as 0.
                        int iGetBit = ((iBitMask & 1) == 0)? 0 : 1;
                        bAutoConfig = (iGetBit == 1);
                    }
                    if (bAutoConfig)
                    {
                        IMetaObject Mobj = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
                        if (Mobj != null)
                        {
                            pdoUpload.Services.SlaveAddress = (ushort)(ETCHelper.CalculateAutoAddress(Mobj.ObjectGuid, Mobj.ProjectHandle) + 1001);
                        }
                    }
                    else
                    {
                        IConnector conSlave = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                        if (conSlave.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                        {
                            string stNodeAddr = conSlave.HostParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR).Value;
                            if (!string.IsNullOrEmpty(stNodeAddr))
                            {
                                ushort usNodeAddr = 0;
                                ushort.TryParse(stNodeAddr, out usNodeAddr);
                                pdoUpload.Services.SlaveAddress = usNodeAddr;
                            }
                        }
                    }
                }
            }
            _liUpData.Clear();
            pdoUpload.StartPDOUpload();
            _btPDOUpload.Enabled = false;
            // Ten seconds, since the Timer interval is in milliseconds.
            _watchdog.Interval = 10000;
            _watchdog.Tick += new EventHandler(watchdog_Tick);
            _watchdog.Start();
        }

        /// <summary>
        /// Upload timeout: restores the control states and detaches itself so it fires only once.
        /// </summary>
        private void watchdog_Tick(object sender, EventArgs e)
        {
            EnableGroups();
            _watchdog.Stop();
            _watchdog.Tick -= watchdog_Tick;
        }

        /// <summary>
        /// Turns upload records into new PDOs and replaces the configuration with them. Assignment
        /// records at 0x1C10 to 0x1C1F create one PDO per record, with the sync manager taken from
        /// the index offset. The direction comes from the matching 0x1C00 sub-index and is then set
        /// by the mapping range: 0x1600 to 0x17FF gives RX, 0x1A00 to 0x1BFF gives TX. Mapping
        /// records attach entries to PDOs already created, so in _liUpData the assignment records
        /// must come before the mapping ones. Without any records an error is shown instead.
        /// </summary>
        internal void UpdateLists()
        {
            ArrayList alSyncMan = new ArrayList();
            // The watchdog is stopped first so its timeout does not fire after a completed upload.
            _watchdog.Stop();
            _watchdog.Tick -= watchdog_Tick;
            if (liUpdData.Count > 0)
            {
                ArrayList alEntries = new ArrayList();
                if(_editor != null && _editor.XmlHelper != null) 
 				{
						// The object directory from the device description supplies names and data
						// types for the uploaded indexes.
						alEntries = _editor.XmlHelper.CreateObjectDirectoryFromXML();
				}
				foreach (PDOUpload.UploadData uplData in _liUpData)
                {
                    if (uplData.usIndex >= 0x1C10 && uplData.usIndex < 0x1C20)
                    {
                        if (uplData.byData != null)
                        {
                            if (uplData.byData.Length > 1)
                            {
                                // The first two data bytes hold the PDO index low byte first:
                                // bytes 0x00, 0x16 give 0x1600.
                                ushort iIndex = (ushort)((uplData.byData[1] * 256 ) | uplData.byData[0]);
                                PDOITEM newpdo = new PDOITEM();
                                newpdo.uiIndex = iIndex;
                                // Assignment index 0x1C12 gives sync manager 2, which is also
                                // stored as the expected one.
                                newpdo.iSm = uplData.usIndex - 0x1C10;
                                newpdo.iExpectedSm = newpdo.iSm;
                                foreach (PDOUpload.UploadData AssignInfo in _liUpData)
                                {
                                    if(AssignInfo.usIndex == 0x1c00)
                                    {
                                        // Sub-index n of 0x1C00 describes sync manager n - 1; data
                                        // value 3 marks it RX and 4 marks it TX.
                                        if(((AssignInfo.bySubIndex - 1) == uplData.usIndex - 0x1C10))
                                        {
                                            if(AssignInfo.byData[0] == 3)
                                            {
                                                newpdo.Type = PDOTYPE.RX;
                                            }
                                            if(AssignInfo.byData[0] == 4)
                                            {
                                                newpdo.Type = PDOTYPE.TX;
                                            }
                                        }
                                    }
                                }
                                if (alEntries != null)
                                {
                                    foreach (ArrayList alEntryList in alEntries)
                                    {
                                        foreach (SDOITEM ItemName in alEntryList)
                                        {
                                            if (ItemName.uiIndex == newpdo.uiIndex && ItemName.usSubIndex == 0)
                                            {
                                                newpdo.sName = ItemName.sName;
                                            }
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(newpdo.sName))
                                {
                                    // Unnamed PDOs get a hex name such as "PDO_1A00".
                                    newpdo.sName = "PDO_" + newpdo.uiIndex.ToString("X");
                                }
                                alSyncMan.Add(newpdo);
                            }
                        }
                    }
                    if ((uplData.usIndex >= 0x1600 && uplData.usIndex < 0x1800) ||
                        (uplData.usIndex >= 0x1A00 && uplData.usIndex < 0x1C00))
                    {
                        foreach (PDOITEM OrderPDO in alSyncMan)
                        {
                            if (OrderPDO.uiIndex == uplData.usIndex)
                            {
                                if (uplData.usIndex >= 0x1A00 && uplData.usIndex < 0x1C00)
                                {
                                    OrderPDO.Type = PDOTYPE.TX;
                                }
                                else
                                {
                                    OrderPDO.Type = PDOTYPE.RX;
                                }
                                if (uplData.byData != null)
                                {
                                    if (uplData.byData.Length == 4)
                                    {
                                        PDOITEMENTRY newItemEntry = new PDOITEMENTRY();
                                        // A 4-byte mapping value holds the bit size in byte 0, the
                                        // sub-index in byte 1 and the index in bytes 2 and 3, low
                                        // byte first: 0x10, 0x01, 0x00, 0x70 give index 0x7000,
                                        // sub-index 1, 16 bits.
                                        newItemEntry.uiIndex = (uint)(uplData.byData[2] | (uplData.byData[3] * 256));
                                        newItemEntry.usSubIndex = uplData.byData[1];
                                        newItemEntry.uiSize = uplData.byData[0];
                                        if (alEntries != null)
                                        {
                                            foreach (ArrayList alEntryList in alEntries)
                                            {
                                                foreach (SDOITEM ItemName in alEntryList)
                                                {
                                                    if (ItemName.uiIndex == newItemEntry.uiIndex && ItemName.usSubIndex == newItemEntry.usSubIndex)
                                                    {
                                                        newItemEntry.sName = ItemName.sName;
                                                        newItemEntry.sDataType = ItemName.sDataType;
                                                    }
                                                }
                                            }
                                        }
                                        if (string.IsNullOrEmpty(newItemEntry.sName))
                                        {
                                            newItemEntry.sName = "Index_" + newItemEntry.uiIndex.ToString("X") + "_" + newItemEntry.usSubIndex.ToString();
                                        }
                                        // Without a data type from the description, one is picked
                                        // by bit size: 1 to 7 give BIT, 8 BYTE, 16 UINT, 32 UDINT,
                                        // 64 ULINT. Other multiples of 8 give a byte array (24
                                        // gives ARRAY[0..2] OF BYTE), any other size gives BIT,
                                        // and 0 leaves it empty.
                                        if (string.IsNullOrEmpty(newItemEntry.sDataType))
                                        {
                                            switch (newItemEntry.uiSize)
                                            {
                                                case 0:
                                                    break;
                                                case 1:
                                                case 2:
                                                case 3:
                                                case 4:
                                                case 5:
                                                case 6:
                                                case 7:
                                                    newItemEntry.sDataType = "BIT";
                                                    break;
                                                case 8:
                                                    newItemEntry.sDataType = "BYTE";
                                                    break;
                                                case 16:
                                                    newItemEntry.sDataType = "UINT";
                                                    break;
                                                case 32:
                                                    newItemEntry.sDataType = "UDINT";
                                                    break;
                                                case 64:
                                                    newItemEntry.sDataType = "ULINT";
                                                    break;
                                                default:
                                                    if (newItemEntry.uiSize % 8 == 0)
                                                    {
                                                        newItemEntry.sDataType = string.Format("ARRAY[0..{0}] OF BYTE", (newItemEntry.uiSize / 8 - 1));

                                                    }
                                                    else
                                                    {
                                                        newItemEntry.sDataType = "BIT";
                                                    }
                                                    break;
                                            }
                                        }
                                        OrderPDO.Entry.Add(newItemEntry);
                                        OrderPDO.iPdoEntryCount++;
                                    }
                                }
                            }
                        }
                    }
                }
                /* Read old mappings, comments and variable names
                 * copy them to currently uploaded mappings    
                 */
                foreach (PDOITEM NewPdo in alSyncMan)
                {
                    // search all pdos
                    foreach (PDOITEMENTRY NewEntry in NewPdo.Entry)
                    {
                        // search all entries
                        foreach (PDOITEM OldPdo in _PDOItems)
                        {
                            foreach (PDOITEMENTRY OldEntry in OldPdo.Entry)
                            {
                                //Search all entries in original configuration
                                if (OldEntry.uiIndex == NewEntry.uiIndex && OldEntry.usSubIndex == NewEntry.usSubIndex)
                                {
                                    // For every new entry whose index and sub-index match an old
                                    // entry, its IEC addresses, mapping variables and comments are
                                    // copied over; with several matches the last one wins per key.
                                    foreach(KeyValuePair<string, string> address in OldEntry._dictIecAddress)
                                    {
                                        // Values are assigned by key, so two old entries sharing
                                        // the same index and sub-index cannot throw.
                                        NewEntry._dictIecAddress[address.Key] = address.Value;
                                    }
                                    foreach (KeyValuePair<string, string> variable in OldEntry._dictMappingVariable)
                                    {
                                        NewEntry._dictMappingVariable[variable.Key] = variable.Value;
                                    }
                                    foreach (KeyValuePair<string, string> comment in OldEntry._dictComments)
                                    {
                                        NewEntry._dictComments[comment.Key] = comment.Value;
                                    }
                                }
                            }
                        }
                    }                    
                }
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                LoadSavePDOData loadsave = new LoadSavePDOData();
                // All configured PDOs are removed from the connector before the uploaded ones are
                // added, so no old PDO remains beside them.
                loadsave.DeleteAllPdos(con, _PDOItems);
                foreach (PDOITEM pdo in alSyncMan)
                {
                    loadsave.AddPDOItem(alSyncMan, pdo, con);
                }
                // The list object is kept and refilled rather than replaced, so references
                // obtained through PDOItems stay valid.
                _PDOItems.Clear();
                _PDOItems.AddRange(alSyncMan);
                ShowPDOList();
                ShowPDOContent();
                ShowPDOAssignment();
                UpdateSize();
            }
            else
            {
                APEnvironment.MessageService.Error(Strings.ErrorPdoUpload, "ErrorPdoUpload");
            }       
            EnableGroups();
        }
        /// <summary>
        /// Returns the meta object of the connector's host device, or null when the frame, the
        /// connector, the host or its meta object is missing.
        /// </summary>
        private IMetaObject GetHost()
        {
            if (ConnectorEditorFrame == null)
            {
                return null;
            }
            IConnector3 con = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IConnector3;
            if (con == null)
            {
                return null;
            }
            IDeviceObject host = con.GetHost();
            if ((host == null) || (host.MetaObject == null))
            {
                return null;
            }
            return host.MetaObject;
        }

        #region IEditor Members

        public void Mark(long nPosition, int nLength, object tag)
        {
        }


        public void UnmarkAll(object tag)
        {
        }


        public void Select(long nPosition, int nLength)
        {
        }

        #endregion

        #region IEditorActionProvider Members

        /// <summary>
        /// Reports the host's edit commands as available when the matching context menu item is
        /// enabled: delete and cut follow the delete item, copy follows the edit item and paste
        /// follows the insert item. DoPDOStrip keeps those states current.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
        	if(commandGuid == GUID_EDITDELETE)
        	{
				if(deletePDOPToolStripMenuItem.Enabled == true)
				{
					return true;
				}
        	}
        	if(commandGuid == GUID_EDITCOPY)
        	{
				if(editPDOToolStripMenuItem.Enabled == true)
				{
					return true;
				}
        	}
        	if(commandGuid == GUID_EDITCUT)
        	{
				if(deletePDOPToolStripMenuItem.Enabled == true)
				{
					return true;
				}
        	}
        	if(commandGuid == GUID_EDITPASTE)
        	{
				if(insertPDOToolStripMenuItem.Enabled == true)
				{
					return true;
				}
        	}
            return false;
        }


        /// <summary>
        /// Runs the edit command behind the same enabled check as CanExecuteStandardCommand. Delete
        /// prompts before removing, while cut removes without a prompt. The handlers are called
        /// with null event args, which they do not read.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        	if(commandGuid == GUID_EDITDELETE)
        	{
				if(deletePDOPToolStripMenuItem.Enabled == true)
				{
					DeletePDOs(true);
				}
        	}
        	if(commandGuid == GUID_EDITCOPY)
        	{
				if(editPDOToolStripMenuItem.Enabled == true)
				{
					copyToolStripMenuItem_Click(this, null);
				}
        	}
        	if(commandGuid == GUID_EDITCUT)
        	{
				if(deletePDOPToolStripMenuItem.Enabled == true)
				{
					cutToolStripMenuItem_Click(this, null);
				}
        	}
        	if(commandGuid == GUID_EDITPASTE)
        	{
				if(insertPDOToolStripMenuItem.Enabled == true)
				{
					pasteToolStripMenuItem_Click(this, null);
				}
        	}            
        }

        #endregion
        #region IMark Members

        /// <summary>
        /// Always reports an empty selection at position zero.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        #endregion
        #region Clipboard
        
        /// <summary>
        /// Puts the selected entries of the current PDO on the clipboard in row order, tagged with
        /// the PDO's type so paste can reject a PDO of the other direction. The sub-index is stored
        /// as a byte.
        /// </summary>
        private void CopyToClipboard()
        {
        	PDOITEM ob = GetCurrentPDO();
            if (ob == null)
            {
                return;
            }
            PDOClipboard clip = new PDOClipboard(ob.Type);
            LList<PDOITEMENTRY> liSelected = GetSelectedPdoContent(ob, false);
            foreach (PDOITEMENTRY pdoentry in liSelected)
            {
           		clip.AddEntry(pdoentry.uiIndex, (byte)pdoentry.usSubIndex, pdoentry.uiSize, pdoentry.sName, pdoentry.sDataType);
			}
			clip.CopyToClipboard();
        }
        
        #endregion
        #region Strip Handlers
        /// <summary>
        /// Cut copies first and then deletes without asking, so the entries are on the clipboard
        /// before they are removed.
        /// </summary>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
        	CopyToClipboard();
			DeletePDOs(false);        	
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
        	CopyToClipboard();
        }

        /// <summary>
        /// Pastes clipboard entries before the last selected content row of the current PDO, in
        /// clipboard order. Nothing happens when the clipboard holds no PDO data, no PDO is
        /// current, the PDO is fixed, the types differ or no row is selected. Exceptions are
        /// swallowed, leaving the page unchanged from the failing step on.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
	        try
	        {
	            PDOClipboard NewContent = PDOClipboard.GetFromClipboard();
    	        if(NewContent != null)
    	        {
    	        	LList<PDOITEMENTRY> liAddEntry = new LList<PDOITEMENTRY>();
    	        	foreach(PDOEntryClipboard Cipboardentry in NewContent.liData)
    	        	{
    	            	// The clipboard entries are turned into new PDOITEMENTRY objects, so
    	            	// pasting twice never shares one entry between positions.
    	            	PDOITEMENTRY Entry = new PDOITEMENTRY();
						Entry.sDataType = Cipboardentry.stDataType;
						Entry.uiIndex = Cipboardentry.uiIndex;
						Entry.usSubIndex = Cipboardentry.bySubIndex;
						Entry.sName = Cipboardentry.stName;
						Entry.uiSize = Cipboardentry.uiBitSize;
						liAddEntry.Add(Entry);
					}
	                PDOITEM ob = GetCurrentPDO();
	                if (ob == null)
	                {
	                    return;
	                }
	                if (ob.bFixed)
	                {
	                    APEnvironment.MessageService.Error(Strings.PDO_Fixed, "PDO_Fixed");
	                    return;
	                }
	                else
	                {
	                	if((NewContent.pdoType != ob.Type) ||
	                		(_lvPDOContent.SelectedItems.Count == 0))
                		{
							return;
						}
		                int iIndex = 0;
		                foreach(ListViewItem item in _lvPDOContent.SelectedItems)
                		{
							iIndex = item.Index;
						}
                		for(int iPos = 0; iPos < liAddEntry.Count; iPos++)
    	                {
    	                	ob.iPdoEntryCount++;
    	                    ob.Entry.Insert(iIndex + iPos, liAddEntry[iPos]);
    	               	}
    	               	IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
		                if (con != null)
		                {
		                    _loadsave.EditPDOItem(_PDOItems, ob, con);
		                }
		                _bReload = false;
		                ShowPDOList();
		                ShowPDOAssignment();
		                ShowPDOContent();
		                UpdateSize();
					}
				}
			}
	        catch
	        {
	        }
        }
        
        #endregion
        
    }
}
