/*
 * Editor page that keeps a list of named sync units on a master connector and assigns each slave
 * device found below it to one of them. Reload builds two list models. The unit model starts with
 * a default entry and adds names parsed from the master's sync-unit-list parameter, and the slave
 * model is filled by walking the IO provider tree. UI handlers change the models and call
 * SetProjectChangeFlag. Save(true) then writes the unit names back as a STRING array parameter and
 * stores each slave's choice as a 1-based index in its connectors' sync-unit parameter. While the
 * control has a window handle, project structure changes below the associated device trigger a
 * Reload.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    public class EtherCATSyncUnit : UserControl, DeviceEditor.IEditorPage, DeviceEditor.IEditorPageAppearance3, DeviceEditor.IEditorPageAppearance2, DeviceEditor.IEditorPageAppearance
    {
        private DeviceEditor.IConnectorEditorFrame _ParentFrame = null;
        private int _ConnectorId = 0;
        private EthercatMasterConnectorEditor _editor = null;
        private SlaveSyncListModel _slaveSyncModel;
        private SyncUnitListModel _unitSyncModel;
        /// <summary>
        /// Dirty flag set by SetProjectChangeFlag; Save writes only when both it and bCommit are
        /// true, and clears it only when the connector was found.
        /// </summary>
        private bool _bChange;
        private IProjectStructure _projectStructure = null;
        /// <summary>
        /// Tracks the last online state so the IsOnline setter touches the tables only when the
        /// state really changes.
        /// </summary>
        protected bool _bIsOnline = false;

        private IContainer components;
        private TreeTableView _slaveTable;
        private SplitContainer splitContainer1;
        private TreeTableView _syncTable;
        private ToolStrip _toolSyncUnitList;
        private ToolStripButton _btAdd;
        private ToolStripButton _btDelete;
        private ToolStripTextBox _tbSyncUnit;

        public EtherCATSyncUnit()
        {
            InitializeComponent();
            _toolSyncUnitList.Renderer = new ProfessionalToolStripRenderer();
        }

        public DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set { _ParentFrame = value; }
        }

        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        internal EthercatMasterConnectorEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// The subscription lives with the window handle: it is attached and the page filled when
        /// the handle is created, and detached when the handle is destroyed.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            AttachEvents();
            Reload();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            DetachEvents();
        }

        internal void AttachEvents()
        {
            // Subscribes at most once, and only when a primary project exists; without one the
            // page never reloads on structure changes.
            if (_projectStructure == null)
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                    _projectStructure.Changed += OnProjectStructureChanged;
                }
            }
        }

        internal void DetachEvents()
        {

            if (_projectStructure != null)
            {
                _projectStructure.Changed -= OnProjectStructureChanged;
                _projectStructure = null;
            }
        }

        void OnProjectStructureChanged(object sender, PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs e)
        {
            // GUID of the device this editor belongs to; a change matters only when this device is
            // an ancestor of the changed node.
            Guid Guid = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            foreach (IPSChange change in e.Changes)
            {
                // Only Added, Removed and Changed actions go on; every other action skips to the
                // next change.
                switch (change.Action)
                {
                    case PSChangeAction.Added:
                    case PSChangeAction.Removed:
                    case PSChangeAction.Changed:
                        break;
                    default:
                        continue;
                }
                // Only nodes whose object type is a device object are checked; the parent chain is
                // walked upward until it reaches this device or the root.
                if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    IPSNode parent = change.AffectedNode.ParentNode;
                    while (parent != null)
                    {
                        if (parent.ObjectGuid == Guid)
                        {
                            // Returning right after the reload limits each event to one Reload,
                            // however many changes it holds.
                            Reload();
                            return;
                        }
                        parent = parent.ParentNode;
                    }
                }
            }
        }

        public void Reload()
        {
            try
            {
                // Fresh models are built on every Reload, so edits held only in the previous
                // models are dropped.
                _slaveSyncModel = new SlaveSyncListModel(_slaveTable);
                _slaveTable.Model = _slaveSyncModel;
                _unitSyncModel = new SyncUnitListModel(_syncTable);
                _syncTable.Model = _unitSyncModel;
                _slaveSyncModel.SyncUnitModel = _unitSyncModel;

                // The default unit is added before any stored name, with true as the second
                // argument, so it precedes them in the unit list.
                _unitSyncModel.AddNode(Strings.DefaultSyncUnit, true);

                IConnector masterConnector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (masterConnector != null && masterConnector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCUNITLIST))
                {
                    string stList = ((IDataElement)masterConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST)).Value;
                    if (!String.IsNullOrEmpty(stList))
                    {
                        // Stored format is a bracketed, quoted, comma-separated list: "['A','B']"
                        // loses its brackets to become "'A','B'", splits into "'A'" and "'B'", and
                        // each is added without quotes as "A" and "B".
                        foreach (String st in stList.Replace("[", "").Replace("]", "").Split(','))
                        {
                            _unitSyncModel.AddNode(st.Replace("'", ""), false);
                        }
                    }
                }
                // Widths are fitted after the rows exist so they match the loaded content.
                AdjustColumnWidth(_syncTable);

                IDeviceObject device = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                // Only the first connector of the device serves as the root of the slave walk.
                FillSlaveSyncList(_slaveSyncModel, device.Connectors[0] as IIoProvider);
                AdjustColumnWidth(_slaveTable);
                // Refreshes the Add and Delete button states for the newly built models.
                DoControls();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fits every column of the given table to its content, one column at a time.
        /// </summary>
        internal void AdjustColumnWidth(TreeTableView view)
        {
            for (int i = 0; i < view.Columns.Count; i++)
            {
                view.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Recursive walk over the IO provider tree: a node becomes a slave row only when its type
        /// is the slave type, it has the vendor-id parameter, and its FMMU address parameter parses
        /// to a positive int. The walk goes into all children whether or not the node itself
        /// matched.
        /// </summary>
        internal void FillSlaveSyncList(SlaveSyncListModel model, IIoProvider ioprovider)
        {
            if (ioprovider.TypeId == ETCConstants.SLAVE_TYPE && ioprovider.ParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE))
            {
                String syncUnit = String.Empty;
                if (ioprovider.ParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR))
                {
                    String stParaAddr = ((IDataElement)ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR)).Value;
                    int nParaAddr;
                    if (!string.IsNullOrEmpty(stParaAddr) && int.TryParse(stParaAddr, out nParaAddr) && nParaAddr > 0)
                    {
                        if (ioprovider.ParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
                        {
                            stParaAddr = ((IDataElement)ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT)).Value;
                            int Index;
                            if (!String.IsNullOrEmpty(stParaAddr) && int.TryParse(stParaAddr, out Index))
                            {
                                // The stored value indexes the list from SyncUnits(true), and
                                // entry 0 is never used as an assignment. Example: stored "2" with
                                // units [default, A, B] gives "B".
                                LList<string> syncList = _unitSyncModel.SyncUnits(true);
                                if (Index > 0 && Index < syncList.Count)
                                    syncUnit = syncList[Index];
                                else
                                {
                                    // An index of 0 or one past the list leaves the slave
                                    // unassigned and marks the page dirty, so the next Save(true)
                                    // rewrites the slave's parameter.
                                    SetProjectChangeFlag();
                                }
                            }
                        }
                        IMetaObject Meta = ioprovider.GetMetaObject();
                        // Rows keep the project handle and GUID rather than the object, so Save
                        // can look the device up again later.
                        SlaveSyncData data = new SlaveSyncData(Meta.ProjectHandle, Meta.ObjectGuid, syncUnit);
                        model.AddNode(data);
                    }
                }
            }
            foreach (IIoProvider child in ioprovider.Children)
            {
                FillSlaveSyncList(model, child);
            }
        }

        public void Save(bool bCommit)
        {
            // Nothing is written on a non-committing save or when no edit has set the dirty flag.
            if (bCommit && _bChange)
            {
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector != null)
                {
                    // The unit names are read with false here, unlike the true used in
                    // FillSlaveSyncList; the positions below are taken from this list.
                    LList<string> SyncUnitList = _unitSyncModel.SyncUnits(false);
                    IParameter10 ParamSyncUnitList = null;
                    if (SyncUnitList.Count > 0)
                    {
                        string stParamType;
                        // The array bound follows the count: three units give "std:ARRAY[0..2] OF
                        // STRING".
                        stParamType = String.Format("std:ARRAY[0..{0}] OF STRING", SyncUnitList.Count - 1);
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCUNITLIST))
                        {
                            ParamSyncUnitList = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST) as IParameter10;
                            // An existing parameter with a different array type, for example after
                            // a unit was added, is removed and re-created with the new size.
                            if (ParamSyncUnitList.ParamType != stParamType)
                            {
                                connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST);
                                ParamSyncUnitList = null;
                            }
                        }
                        if (ParamSyncUnitList == null)
                        {
                            ParamSyncUnitList = connector.HostParameterSet.AddParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST, "SyncUnitList"
                                , AccessRight.arRead, AccessRight.arRead, ChannelType.ctDefault, stParamType) as IParameter10;
                            // The new list parameter is created with read-only access and is
                            // excluded from download.
                            ParamSyncUnitList.SetDownload(false);
                        }
                        if (ParamSyncUnitList != null)
                        {
                            string stValue = string.Empty;
                            for (int i = 0; i < SyncUnitList.Count; i++)
                            {
                                // Builds the same quoted format that Reload parses: units A and B
                                // become "['A','B']".
                                if (stValue.Length > 0) stValue += ",";
                                stValue += "'" + SyncUnitList[i] + "'";
                            }
                            stValue = "[" + stValue + "]";
                            ParamSyncUnitList.Value = stValue;
                        }
                    }
                    else
                    {
                        // With no units left, the list parameter is removed entirely.
                        connector.HostParameterSet.RemoveParameter(ETCConstants.ETC_MASTER_SYNCUNITLIST);
                    }

                    foreach (SlaveSyncNode node in _slaveSyncModel.GetSlaveSyncNodes)
                    {
                        // The stored value is the position plus one: with units [A, B], a slave on
                        // "B" gets 2. A unit not in the list keeps -1, and its parameter is
                        // removed below.
                        int Index = SyncUnitList.IndexOf(node.Data.SlaveSyncUnit);
                        if (Index >= 0)
                            Index++;
                        // Slaves whose objects were deleted since loading are skipped.
                        if (APEnvironment.ObjectMgr.ExistsObject(node.Data.ProjectHandle, node.Data.ObjectGuid))
                        {
                            IMetaObject Meta = APEnvironment.ObjectMgr.GetObjectToRead(node.Data.ProjectHandle, node.Data.ObjectGuid);
                            if (Meta != null && Meta.Object is IDeviceObject)
                            {
                                // First pass only reads the object, to decide whether any
                                // connector needs a change, so the object is opened for
                                // modification only when needed.
                                bool bModify = false;
                                foreach (IConnector slaveConnector in (Meta.Object as IDeviceObject).Connectors)
                                {
                                    if (slaveConnector.HostParameterSet.Count > 0)
                                    {
                                        if (slaveConnector.HostParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
                                        {
                                            // Changes are needed when an existing parameter must
                                            // be removed (index -1) or holds a different value, or
                                            // when a missing parameter must be added (index above
                                            // 0). Connectors with empty host parameter sets are
                                            // ignored.
                                            if (Index <= 0 || ((IDataElement)slaveConnector.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT)).Value != Index.ToString())
                                            {
                                                bModify = true;
                                            }
                                        }
                                        else if (Index > 0)
                                        {
                                            bModify = true;
                                        }
                                    }
                                }
                                if (bModify)
                                {
                                    // Cleared so that, if GetObjectToModify throws, the finally
                                    // block sees null instead of the read-only object.
                                    Meta = null;
                                    try
                                    {
                                        Meta = APEnvironment.ObjectMgr.GetObjectToModify(node.Data.ProjectHandle, node.Data.ObjectGuid);
                                        foreach (IConnector slaveConnector in (Meta.Object as IDeviceObject).Connectors)
                                        {
                                            if (slaveConnector.HostParameterSet.Count > 0)
                                            {
                                                if (Index > 0)
                                                {
                                                    IParameter Param = null;
                                                    if (slaveConnector.HostParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
                                                    {
                                                        Param = slaveConnector.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT);
                                                    }
                                                    else
                                                    {
                                                        IParameterSection2 paramsec = null;
                                                        IParameterSet2 paramset = null;
                                                        IStringTable stringtable = null;
                                                        try
                                                        {
                                                            paramset = (IParameterSet2)slaveConnector.HostParameterSet;
                                                            stringtable = paramset.StringTable;
                                                        }
                                                        catch { }
                                                        // A missing sync-unit parameter is created as a
                                                        // read-write UINT inside a "General" section, which
                                                        // SectionHelper fetches or creates.
                                                        paramsec = SectionHelper.GetOrCreateSection(paramset, null, "General");
                                                        if (paramsec != null)
                                                        {
                                                            IStringRef hr = stringtable.CreateStringRef("", "", "");
                                                            IStringRef hd = stringtable.CreateStringRef("", "", ETCConstants.ETC_DESCR_SYNCUNIT);
                                                            Param = paramset.AddParameter(ETCConstants.ETC_SYNCUNIT
                                                              , hd
                                                              , hr
                                                              , AccessRight.arReadWrite, AccessRight.arReadWrite
                                                              , ChannelType.ctDefault
                                                              , "std:UINT"
                                                              , paramsec);
                                                        }
                                                    }
                                                    if (Param != null)
                                                    {
                                                        Param.Value = Index.ToString();
                                                    }
                                                }
                                                else
                                                {
                                                    slaveConnector.HostParameterSet.RemoveParameter(ETCConstants.ETC_SYNCUNIT);
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                    finally
                                    {
                                        // Runs even when the update loop throws, so an object
                                        // opened for modification is always passed back through
                                        // SetObject.
                                        if (Meta != null && Meta.IsToModify)
                                            APEnvironment.ObjectMgr.SetObject(Meta, true, null);
                                    }
                                }
                            }
                        }
                    }
                    // The flag is reset only after a connector was found, so a save that finds no
                    // connector leaves the page dirty.
                    _bChange = false;
                }
            }
        }

        #region IEditorPage Members

        public string PageName
        {
            get { return Strings.EthercatSyncUnitPageName; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get { return "EthercatSyncUnitEditorPage"; }
        }

        /// <summary>
        /// Add is enabled only for non-empty text that matches no existing unit, compared
        /// case-insensitively. Delete is enabled only when at least one unit is selected and none
        /// of the selected units is Fixed.
        /// </summary>
        private void DoControls()
        {
            if (!String.IsNullOrEmpty(_tbSyncUnit.Text))
            {
                bool bAdd = true;
                foreach (SyncUnitNode node in _unitSyncModel.GetSyncUnitNodes)
                {
                    if (String.Compare(node.SyncUnit, _tbSyncUnit.Text, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        bAdd = false;
                        break;
                    }
                }
                _btAdd.Enabled = bAdd;
            }
            else
                _btAdd.Enabled = false;
            if (_unitSyncModel.GetNbrSelectedSyncUnitNodes > 0)
            {
                bool bAdd = true;
                foreach (SyncUnitNode node in _unitSyncModel.GetSelectedSyncUnitNodes)
                {
                    if (node.Fixed)
                    {
                        bAdd = false;
                        break;
                    }
                }
                _btDelete.Enabled = bAdd;
            }
            else
                _btDelete.Enabled = false;
        }

        /// <summary>
        /// Marks the page dirty so that the next Save(true) writes the models back.
        /// </summary>
        private void SetProjectChangeFlag()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
            _bChange = true;
        }

        private void _tbSyncUnit_TextChanged(object sender, EventArgs e)
        {
            DoControls();
        }

        private void _btAdd_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(_tbSyncUnit.Text))
                _unitSyncModel.AddNode(_tbSyncUnit.Text, false);

            DoControls();

            // Slave rows are refreshed after the unit list changes so they reflect the new set of
            // units.
            _slaveSyncModel.Refresh();

            SetProjectChangeFlag();
        }

        /// <summary>
        /// If any slave uses a selected unit (case-insensitive), the user is asked once and the
        /// loops stop after that answer. Deletion runs only on Yes, or when no slave uses any
        /// selected unit.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            PromptResult res = PromptResult.Cancel;
            bool bUsed = false;
            foreach (SlaveSyncNode node in _slaveSyncModel.GetSlaveSyncNodes)
            {
                foreach (SyncUnitNode unit in _unitSyncModel.GetSelectedSyncUnitNodes)
                {
                    if (String.Compare(node.Data.SlaveSyncUnit, unit.SyncUnit, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        bUsed = true;
                        res = APEnvironment.MessageService.Prompt(Strings.PromptDeleteSyncUnit, PromptChoice.YesNo, PromptResult.Yes, "DeleteSyncUnit");
                        break;
                    }
                }
                if (res != PromptResult.Cancel)
                    break;
            }
            if (res == PromptResult.Yes || !bUsed)
            {
                foreach (SyncUnitNode unit in _unitSyncModel.GetSelectedSyncUnitNodes)
                {
                    unit.Model.RemoveNode(unit);
                }
                DoControls();

                _slaveSyncModel.Refresh();

                SetProjectChangeFlag();
            }
        }

        private void _syncTable_SelectionChanged(object sender, EventArgs e)
        {
            DoControls();
        }

        /// <summary>
        /// Follows a unit rename: every slave whose non-empty unit is no longer in the list takes
        /// the edited value. Example: renaming "A" to "C" moves slaves on "A" to "C".
        /// </summary>
        private void _syncTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            LList<String> Units = _unitSyncModel.SyncUnits(true);
            foreach (SlaveSyncNode node in _slaveSyncModel.GetSlaveSyncNodes)
            {
                if (!Units.Contains(node.Data.SlaveSyncUnit) && !String.IsNullOrEmpty(node.Data.SlaveSyncUnit))
                {
                    node.Data.SlaveSyncUnit = e.Value.ToString();
                }
            }
            _slaveSyncModel.Refresh();

            SetProjectChangeFlag();
        }

        /// <summary>
        /// Bulk assignment: the unit chosen on the edited row is copied to every other selected
        /// row, and each copied row is redrawn through RaiseChanged.
        /// </summary>
        private void _slaveTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.Node != null)
            {
                SlaveSyncNode node = _slaveSyncModel.View.GetModelNode(e.Node) as SlaveSyncNode;
                foreach (SlaveSyncNode targetNode in _slaveSyncModel.GetSelectedSlaveSyncNodes)
                {
                    if (targetNode != node)
                    {
                        targetNode.Data.SlaveSyncUnit = node.Data.SlaveSyncUnit;
                        _slaveSyncModel.RaiseChanged(targetNode);
                    }
                }

                SetProjectChangeFlag();
            }
        }

        /// <summary>
        /// Enter in the text box runs the same path as clicking Add.
        /// </summary>
        private void _tbSyncUnit_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                _btAdd_Click(sender, e);
            }
        }

        #endregion

        #region IEditorPageAppearance2 Members

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A new list is built on each call, holding both tables.
                return new List<Control> { _slaveTable, _syncTable };
            }
        }

        public bool IsOnline
        {
            // Going online makes both tables read-only, and going offline makes them editable
            // again.
            set
            {
                if (_bIsOnline != value)
                {
                    _slaveTable.ReadOnly = value;
                    _syncTable.ReadOnly = value;
                    _bIsOnline = value;
                }
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                // The page reports that it has no separate online mode.
                return false;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the slave table sits in the first split panel, and the unit table with
        /// its Add / name / Delete toolbar sits in the second. It also wires the edit, selection,
        /// click, key and text events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EtherCATSyncUnit));
            this._slaveTable = new TreeTableView();
            this.splitContainer1 = new SplitContainer();
            this._syncTable = new TreeTableView();
            this._toolSyncUnitList = new ToolStrip();
            this._btAdd = new ToolStripButton();
            this._tbSyncUnit = new ToolStripTextBox();
            this._btDelete = new ToolStripButton();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._toolSyncUnitList.SuspendLayout();
            this.SuspendLayout();
            // 
            // _slaveTable
            // 
            this._slaveTable.AllowColumnReorder = false;
            resources.ApplyResources(this._slaveTable, "_slaveTable");
            this._slaveTable.AutoRestoreSelection = false;
            this._slaveTable.BackColor = SystemColors.Window;
            this._slaveTable.BorderStyle = BorderStyle.Fixed3D;
            this._slaveTable.DoNotShrinkColumnsAutomatically = false;
            this._slaveTable.ForceFocusOnClick = false;
            this._slaveTable.GridLines = false;
            this._slaveTable.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._slaveTable.ImmediateEdit = true;
            this._slaveTable.Indent = 20;
            this._slaveTable.KeepColumnWidthsAdjusted = true;
            this._slaveTable.Model = null;
            this._slaveTable.MultiSelect = true;
            this._slaveTable.Name = "_slaveTable";
            this._slaveTable.NoSearchStrings = false;
            this._slaveTable.OnlyWhenFocused = false;
            this._slaveTable.OpenEditOnDblClk = true;
            this._slaveTable.ReadOnly = false;
            this._slaveTable.Scrollable = true;
            this._slaveTable.ShowLines = true;
            this._slaveTable.ShowPlusMinus = true;
            this._slaveTable.ShowRootLines = true;
            this._slaveTable.ToggleOnDblClk = false;
            this._slaveTable.AfterEditAccepted += new TreeTableViewEditEventHandler(this._slaveTable_AfterEditAccepted);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._slaveTable);
            this.splitContainer1.Panel2.Controls.Add(this._syncTable);
            this.splitContainer1.Panel2.Controls.Add(this._toolSyncUnitList);
            // 
            // _syncTable
            // 
            this._syncTable.AllowColumnReorder = false;
            resources.ApplyResources(this._syncTable, "_syncTable");
            this._syncTable.AutoRestoreSelection = false;
            this._syncTable.BackColor = SystemColors.Window;
            this._syncTable.BorderStyle = BorderStyle.Fixed3D;
            this._syncTable.DoNotShrinkColumnsAutomatically = false;
            this._syncTable.ForceFocusOnClick = false;
            this._syncTable.GridLines = false;
            this._syncTable.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._syncTable.ImmediateEdit = true;
            this._syncTable.Indent = 20;
            this._syncTable.KeepColumnWidthsAdjusted = true;
            this._syncTable.Model = null;
            this._syncTable.MultiSelect = true;
            this._syncTable.Name = "_syncTable";
            this._syncTable.NoSearchStrings = false;
            this._syncTable.OnlyWhenFocused = false;
            this._syncTable.OpenEditOnDblClk = true;
            this._syncTable.ReadOnly = false;
            this._syncTable.Scrollable = true;
            this._syncTable.ShowLines = true;
            this._syncTable.ShowPlusMinus = true;
            this._syncTable.ShowRootLines = true;
            this._syncTable.ToggleOnDblClk = false;
            this._syncTable.AfterEditAccepted += new TreeTableViewEditEventHandler(this._syncTable_AfterEditAccepted);
            this._syncTable.SelectionChanged += new EventHandler(this._syncTable_SelectionChanged);
            // 
            // _toolSyncUnitList
            // 
            resources.ApplyResources(this._toolSyncUnitList, "_toolSyncUnitList");
            this._toolSyncUnitList.GripStyle = ToolStripGripStyle.Hidden;
            this._toolSyncUnitList.Items.AddRange(new ToolStripItem[] {
                this._btAdd,
                this._tbSyncUnit,
                this._btDelete});
            this._toolSyncUnitList.Name = "_toolSyncUnitList";
            this._toolSyncUnitList.TabStop = true;
            // 
            // _btAdd
            // 
            resources.ApplyResources(this._btAdd, "_btAdd");
            this._btAdd.Image = Strings.Add;
            this._btAdd.Name = "_btAdd";
            this._btAdd.Click += new EventHandler(this._btAdd_Click);
            // 
            // _tbSyncUnit
            // 
            this._tbSyncUnit.Name = "_tbSyncUnit";
            resources.ApplyResources(this._tbSyncUnit, "_tbSyncUnit");
            this._tbSyncUnit.KeyUp += new KeyEventHandler(this._tbSyncUnit_KeyUp);
            this._tbSyncUnit.TextChanged += new EventHandler(this._tbSyncUnit_TextChanged);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.Click += new EventHandler(this._btDelete_Click);
            // 
            // EtherCATSyncUnit
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Name = "EtherCATSyncUnit";
            resources.ApplyResources(this, "$this");
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._toolSyncUnitList.ResumeLayout(false);
            this._toolSyncUnitList.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
