/*
 * A CANopen remote-device editor page that lists receive and transmit PDOs, each followed by its
 * mapped entries, in two checked list views and writes changes back to the connector. Reload loads
 * both PDO lists through PDOHelper and reads the node id, auto-config and explicit-deactivate
 * flags from the host parameter set, then ShowConfig fills the views. Save runs only when
 * committing with pending changes; it stores the flag, both PDO lists with their IO mappings, and
 * the generated SDOs. Each view holds one header row per PDO followed by one row per mapping, and
 * the check and double-click handlers walk that layout to find the PDO for a row. Frame parameter
 * changes defer a reload until the page is next shown.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>Simple Page for editing remote device pdo's</summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/pdo_mapping.htm")]
    public class RemoteDevicePDOSimplePage : UserControl, IEditorPageAppearance3, IVisibleEditor
    {
        /// <summary>
        /// constructor RemoteDevicePDOSimplePage
        /// </summary>
        public RemoteDevicePDOSimplePage()
            : base()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }
        /// IEditorPageAppearance

        /// <summary>Gets/sets the editor frame.</summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            // The page follows the frame's ParameterChanged event so outside edits can flag a
            // reload.
            get { return _ParentFrame; }
            set
            {
                // Setting null unsubscribes before dropping the frame, so the old frame's event no
                // longer references this page.
                if (value == null)
                {
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    _ParentFrame = null;
                }
                else
                {
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
        }
        private IConnectorEditorFrame _ParentFrame = null;
        /// <summary>Gets/sets the connector id.</summary>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }
        /// <summary>
        /// Every GetConnector call in Reload, Save and the handlers uses this id.
        /// </summary>
        private int _ConnectorId = 0; // Id of the connector to which this editor belongs to.


        // Begin of IEditorPageAppearance2
        /// <summary>Gets the control to display.</summary>
        public Control Control { get { return this; } }
        /// <summary>Gets the icon.</summary>
        public Icon Icon { get { return null; } }
        /// <summary>Gets the page name.</summary>
        public string PageName { get { return Strings.RemoteDevicePDOSimpePageName; } }

        /// <summary>Gets the editor.</summary>
        public CANopenRemoteDeviceConnectorEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }
        /// <summary>
        /// Reload, Save, ShowConfig and the dialog read EDSHelper, OD and SupportedStackFeatures
        /// from here, so it must be set before Reload runs.
        /// </summary>
        CANopenRemoteDeviceConnectorEditor _editor;

        /// <summary>Reloads data from frame.</summary>
        public void Reload()
        {
            IConverterFromIEC conv = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            // While this flag is true, ItemCheck and CheckedChanged handlers do nothing, so the
            // checks ShowConfig sets and the checkbox value loaded here do not mark the page as
            // changed.
            _bReloadActive = true;
            _readdevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // This replaces both in-memory PDO lists, discarding any edits that were not saved.
            LoadPDOFromConfig(_readdevice);
            IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            object result; TypeClass tc;
            // With no connector, the node id, auto-config and checkbox keep their previous values,
            // and the page still shows the freshly loaded PDOs.
            if (conn != null)
            {
                if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                {
                    string _nodeid = conn.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_NODEID).Value;
                    if (_nodeid != null && _nodeid != "")
                    {
                        // Text that fails to parse or convert is swallowed and leaves _uiNodeId
                        // unchanged; its starting value is 1.
                        try
                        {
                            conv.GetInteger(_nodeid, out result, out tc);
                            _uiNodeId = Convert.ToUInt32(result);
                        }
                        catch
                        {}
                    }
                }
                // Auto-config is considered only for devices whose EDS helper reports modules. A
                // missing parameter means true, and an empty value keeps the previous setting.
                if (_editor.EDSHelper != null && _editor.EDSHelper.HasModules())
                {
                    if (conn.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                    {
                        string _sAutocfg = conn.HostParameterSet.GetParameter((long)CANConstants.CAN_PDO_AUTOCONFIG).Value;
                        if (_sAutocfg != null && _sAutocfg != "")
                        {
                            _bAutoconfig = conv.GetBoolean(_sAutocfg);
                        }
                    }
                    else
                    {
                        _bAutoconfig = true;
                    }
                }

                if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    try
                    {
                        // An unreadable value falls back to unchecked instead of aborting the
                        // reload.
                        _chkExplicitDeactivatePDOs.Checked = conv.GetBoolean(conn.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO).Value);
                    }
                    catch (Exception)
                    {
                        _chkExplicitDeactivatePDOs.Checked = false;
                    }
                }
            }
            // ShowConfig runs before the flag is cleared so its check-state changes stay ignored.
            ShowConfig();
            _bReloadActive = false;
        }

        /// <summary>Saves the page's data to the frame.</summary>
        public void Save(bool bCommit)
        {
            // Save only if requested:
            if (bCommit && _bChanged)
            {
                // This converter produces the IEC boolean text stored in the parameter.
                IConverterToIEC conv = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);

                // EXPicit Deactivate PDOS
                IParameter param = null;
                // If the connector lacks the explicit-deactivate parameter, it is created as a
                // std:BOOL in the "CAN-Parameter" section, readable and writable by master and
                // configuration.
                if (!conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    //Create new Parameter
                    IParameterSet2 parameterSet2 = null;
                    IStringTable stringTable = null;
                    // If the parameter set is not an IParameterSet2, the cast failure is
                    // swallowed, no parameter is created, and the flag is not stored.
                    try
                    {
                        parameterSet2 = (IParameterSet2)conn.HostParameterSet;
                        stringTable = parameterSet2.StringTable;
                    }
                    catch
                    {
                    }
                    if (parameterSet2 != null)
                    {
                        IParameterSection2 hostParameterSection =
                            ParameterHelper.GetOrCreateSection(parameterSet2, null, "CAN-Parameter");
                        if (hostParameterSection != null)
                        {
                            IStringRef ref1 = stringTable.CreateStringRef("", "", "");
                            IStringRef ref3 = stringTable.CreateStringRef("", CANConstants.CAN_PARAMETER_EXPLICITDEACTIVATEPDO, "Explicit Deactivate PDOs");
                            param = parameterSet2.AddParameter(
                                CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO,
                                ref3, ref1,
                                AccessRight.masterRW,
                                AccessRight.configurationRW,
                                ChannelType.Parameter,
                                "std:BOOL",
                                hostParameterSection);
                            // SetDownload(false) is applied only when the new parameter implements
                            // IParameter4.
                            if (param is IParameter4)
                            {
                                ((IParameter4)param).SetDownload(false);
                            }
                        }
                    }
                }
                else
                {
                    param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO);
                }
                // param stays null when creation failed, and then only the flag is skipped; the
                // PDO and SDO saving below still runs.
                if (param != null)
                {
                    param.Value = conv.GetBoolean(_chkExplicitDeactivatePDOs.Checked);
                }

                IDeviceObject deviceobject = conn.GetDeviceObject();
                // PDOHelper with false handles the transmit list and with true the receive list,
                // matching how LoadPDOFromConfig loaded them. Each list is saved to the config
                // first, and then its IO mapping is created.
                PDOHelper pdoHelper = new PDOHelper(false, deviceobject, _pdoSendParameter, _editor.EDSHelper);
                pdoHelper.SaveToConfig(conn);
                pdoHelper.CreateIOMapping(conn);

                pdoHelper = new PDOHelper(true, deviceobject, _pdoReceiveParameter, _editor.EDSHelper);
                pdoHelper.SaveToConfig(conn);
                pdoHelper.CreateIOMapping(conn);

                // SDO generation runs after both PDO sets have been written to the connector.
                SDOHelper sdoHelper = new SDOHelper(deviceobject, false, _editor.EDSHelper);
                sdoHelper.GenerateAndSaveSDOs();

                // Clearing _bReload as well drops any pending deferred reload, so showing the page
                // again does not reload over the data just saved.
                _bChanged = false;
                _bReload = false;
            }
        }

        #region private definitions
        /// <summary>
        /// The parameter-change handler sets this flag and the IsHidden setter consumes it.
        /// </summary>
        bool _bReload = false;
        bool _bReloadActive = false;
        /// <summary>
        /// Set only through SetProjectChange; Save writes nothing while it is false.
        /// </summary>
        bool _bChanged;
        IDeviceObject _readdevice;
        /// <summary>
        /// Both lists stay null until the first Reload; ShowConfig and the view handlers index them
        /// directly.
        /// </summary>
        List<PDO> _pdoReceiveParameter = null;
        int _iMaxNumberOfReceivePDO = 0;
        List<PDO> _pdoSendParameter = null;
        int _iMaxNumberOfSendPDO = 0;
        /// <summary>
        /// Node id passed to CobIDHelper.CalcCobID and to the properties dialog; it defaults to 1
        /// until a valid value is read.
        /// </summary>
        uint _uiNodeId = 1;
        /// <summary>
        /// When true, ShowConfig disables every header and mapping row in both views.
        /// </summary>
        bool _bAutoconfig = false;
        #endregion

        #region private methods

        private void LoadPDOFromConfig(IDeviceObject device)
        {
            // The first helper, constructed with true, yields the receive PDOs; the second, with
            // false, yields the transmit PDOs.
            PDOHelper helper = new PDOHelper(true, device, _editor.EDSHelper);
            helper.LoadPDOFromConfig();
            _iMaxNumberOfReceivePDO = helper.MaxNumberOfPDO;
            _pdoReceiveParameter = helper.GetPDOParameter;
            helper = new PDOHelper(false, device, _editor.EDSHelper);
            helper.LoadPDOFromConfig();
            _iMaxNumberOfSendPDO = helper.MaxNumberOfPDO;
            _pdoSendParameter = helper.GetPDOParameter;
        }

        private void ShowConfig()
        {
            string[] items;
            IConverterToIEC convtoiec = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

            // Both views are rebuilt from the in-memory lists, not from the configuration, so
            // edits that have not been saved are shown.
            _lvReceivePDO.Items.Clear();
            _lvSendPDO.Items.Clear();
            int n = 0;
            for (int i = 0; i < _pdoReceiveParameter.Count; i++)
            {
                PDO p = _pdoReceiveParameter[i];
                // Only the low 16 bits of the index are shown, formatted by the IEC converter in
                // hexadecimal.
                string sidx = convtoiec.GetInteger((object)(p.uiPDOIndex & 0xFFFF), TypeClass.ANY_INT);
                string sName = string.Empty;
                if (_editor.OD != null)
                {
                    // The name comes from the OD object's group name at subindex 0 when that
                    // object exists, otherwise from the EDS parameter name.
                    ODObject sdo = _editor.OD.GetObject(
                        (int)(p.uiPDOIndex), 0);
                    if (sdo != null)
                    {
                        sName = sdo.sGroupName;
                    }
                    else
                    {
                        sName = _editor.OD.EDSFile.GetParameterName((int)(p.uiPDOIndex), -1);
                    }
                }
                if (sName == string.Empty)
                    sName = String.Format("Receive PDO 16#{0}", p.uiPDOIndex.ToString("X"));
                items = new string[] { sName, sidx };
                _lvReceivePDO.Items.Add(new ListViewItem(items));
                // The header row sits at n, and mapping j sits at row n + j + 1.
                for (int j = 0; j < p.uiNumberOfPdoMapping; j++)
                {
                    PDOMapping ppm = p.pdomapping[j];
                    sidx = convtoiec.GetInteger((object)(ppm.uiIndex & 0xFFFF), TypeClass.ANY_INT);
                    string ssubidx = convtoiec.GetInteger((object)(ppm.usSubIndex), TypeClass.ANY_NUM);
                    items = new string[] { ppm.stName, sidx, ssubidx, ppm.uiLength.ToString() };
                    _lvReceivePDO.Items.Add(new ListViewItem(items));
                    if (_bAutoconfig || p.bReadOnly)
                        _lvReceivePDO.SetIndexDisabledState(n + j + 1, true);
                }
                // A read-only PDO or auto-config disables the header; otherwise the header is
                // explicitly re-enabled.
                if (_bAutoconfig || p.bReadOnly)
                    _lvReceivePDO.SetIndexDisabledState(n, true);
                else
                    _lvReceivePDO.SetIndexDisabledState(n, false);
                // Bit 31 of the COB-ID set marks the PDO as not valid in CANopen, so its header is
                // left unchecked.
                if ((p.pdodata.uiCobID & 0x80000000) != 0)
                    _lvReceivePDO.Items[n].Checked = false;
                else
                    _lvReceivePDO.Items[n].Checked = true;
                // Example: PDOs with 3 and 2 mappings put headers at rows 0 and 4, with mapping
                // rows 1-3 and 5-6.
                n += (int)p.uiNumberOfPdoMapping + 1;
            }
            n = 0;
            // The transmit view uses the same row layout and rules as the receive view.
            for (int i = 0; i < _pdoSendParameter.Count; i++)
            {
                PDO p = _pdoSendParameter[i];
                string sidx = convtoiec.GetInteger((object)(p.uiPDOIndex & 0xFFFF), TypeClass.ANY_INT);
                string sName = string.Empty;
                if (_editor.OD != null)
                {
                    ODObject sdo = _editor.OD.GetObject(
                        (int)(p.uiPDOIndex), 0);
                    if (sdo != null)
                    {
                        sName = sdo.sGroupName;
                    }
                    else
                    {
                        sName = _editor.OD.EDSFile.GetParameterName((int)(p.uiPDOIndex), -1);
                    }
                }
                if (sName == string.Empty)
                    sName = String.Format("Transmit PDO 16#{0}", p.uiPDOIndex.ToString("X"));
                items = new string[] { sName, sidx };
                _lvSendPDO.Items.Add(new ListViewItem(items));
                for (int j = 0; j < p.uiNumberOfPdoMapping; j++)
                {
                    PDOMapping ppm = p.pdomapping[j];
                    sidx = convtoiec.GetInteger((object)(ppm.uiIndex & 0xFFFF), TypeClass.ANY_INT);
                    string ssubidx = convtoiec.GetInteger((object)(ppm.usSubIndex), TypeClass.ANY_NUM);
                    items = new string[] { ppm.stName, sidx, ssubidx, ppm.uiLength.ToString() };
                    _lvSendPDO.Items.Add(new ListViewItem(items));
                    if (_bAutoconfig || p.bReadOnly)
                        _lvSendPDO.SetIndexDisabledState(n + j + 1, true);
                }
                if (_bAutoconfig || p.bReadOnly)
                    _lvSendPDO.SetIndexDisabledState(n, true);
                else
                    _lvSendPDO.SetIndexDisabledState(n, false);
                if ((p.pdodata.uiCobID & 0x80000000) != 0)
                    _lvSendPDO.Items[n].Checked = false;
                else
                    _lvSendPDO.Items[n].Checked = true;
                n += (int)p.uiNumberOfPdoMapping + 1;
            }
        }

        /// <summary>
        /// OnHandleCreated
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// OnHandleDestroyed
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
        }

        void _lvSendPDO_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Ignores checks made by ShowConfig during Reload.
            if (_bReloadActive)
                return;
            // Only an actual state change is handled.
            if ((e.NewValue != e.CurrentValue))
            {
                //true: PDO deactivated, folgendes 4-byte-Worttyp: uiCobId := uiCobId OR 0x80000000;
                int n = 0;
                for (int i = 0; i < _pdoSendParameter.Count; i++)
                {
                    PDO p = _pdoSendParameter[i];
                    // Only a header row matches n. A check on a mapping row matches no PDO, so
                    // nothing changes, yet the page is still marked as changed below.
                    if (e.Index == n)
                    {
                        if (e.NewValue == CheckState.Checked)
                        {
                            // recreate COB-ID
                            IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                            // On enabling, the COB-ID is recomputed from the node id and then bit
                            // 31 is cleared, e.g. 0x80000181 & 0x7FFFFFFF = 0x00000181.
                            CobIDHelper.CalcCobID(_uiNodeId, p);

                            p.pdodata.uiCobID &= 0x7FFFFFFF;
                        }
                        else
                            p.pdodata.uiCobID |= 0x80000000;
                        break;
                    }
                    // Skips past this PDO's mapping rows to the next header.
                    n += (int)p.uiNumberOfPdoMapping + 1;
                }
                SetProjectChange();
            }
        }

        /// <summary>
        /// Same header-row walk and COB-ID bit-31 handling as the transmit handler, applied to the
        /// receive list.
        /// </summary>
        void _lvReceivePDO_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_bReloadActive)
                return;
            if ((e.NewValue != e.CurrentValue))
            {
                int n = 0;
                for (int i = 0; i < _pdoReceiveParameter.Count; i++)
                {
                    PDO p = _pdoReceiveParameter[i];
                    if (e.Index == n)
                    {
                        if (e.NewValue == CheckState.Checked)
                        {
                            // recreate COB-ID
                            IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                            CobIDHelper.CalcCobID(_uiNodeId, p);

                            p.pdodata.uiCobID &= 0x7FFFFFFF;
                        }
                        else
                            p.pdodata.uiCobID |= 0x80000000;
                        break;
                    }
                    n += (int)p.uiNumberOfPdoMapping + 1;
                }
                SetProjectChange();
            }
        }

        /// <summary>
        /// Called by every user edit; it is a no-op during Reload.
        /// </summary>
        private void SetProjectChange()
        {
            if (!_bReloadActive)
            {
                _bChanged = true;
                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
            }
        }

        /// <summary>
        /// Any parameter change only schedules a reload for the next time the page is shown.
        /// </summary>
        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
            if (e.Parameter != null)
            {
                // A change to the reset-node subindex, or to the reset-node flag of the general
                // options, also marks the page changed, so the next committed Save rewrites the
                // PDO and SDO configuration.
                if ((e.Parameter.Id == CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX)
                    || ((e.Parameter.Id == CANConstants.CAN_DEVICE_GENERALOPTIONS)
                       && (e.DataElement != null) && (e.DataElement.Identifier == CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE)
                       ))
                {
                    SetProjectChange();
                }
            }
        }

        /// <summary>
        /// The dialog edits the same PDO object held in the list. On OK the data is copied in, the
        /// COB-ID is recomputed if a connector exists, the page is marked changed and the views are
        /// redrawn. Cancel leaves the PDO untouched.
        /// </summary>
        private void EditPDOProperties(bool bRPDO, PDO pdo)
        {
            using (PDOPropertiesForm form = new PDOPropertiesForm())
            {
                form.SetFormData(bRPDO, pdo, _uiNodeId, _editor.SupportedStackFeatures);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    form.GetFormData(pdo);
                    IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                    if (conn != null)
                    {
                        // recreate COB-ID
                        CobIDHelper.CalcCobID(_uiNodeId, pdo);
                    }
                    SetProjectChange();
                    ShowConfig();
                }
            }
        }

        private void _lvReceivePDO_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_lvReceivePDO.SelectedItems.Count > 0)
            {
                // The loop below finds the PDO whose block contains the selected row, so
                // double-clicking a header or any of its mapping rows opens that PDO.
                int index = _lvReceivePDO.SelectedItems[0].Index;
                int n = 0;
                for (int i = 0; i < _pdoReceiveParameter.Count; i++)
                {
                    PDO p = _pdoReceiveParameter[i];
                    // n is the end of the current block, e.g. blocks of 4 and 3 rows end at 4 and
                    // 7, so row 5 selects the second PDO.
                    n += p.pdomapping.Count + 1;
                    if (index < n)
                    {
                        EditPDOProperties(true, p);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same block search as the receive view, opening the dialog in transmit mode.
        /// </summary>
        private void _lvSendPDO_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_lvSendPDO.SelectedItems.Count > 0)
            {
                int index = _lvSendPDO.SelectedItems[0].Index;
                int n = 0;
                for (int i = 0; i < _pdoSendParameter.Count; i++)
                {
                    PDO p = _pdoSendParameter[i];
                    n += p.pdomapping.Count + 1;
                    if (index < n)
                    {
                        EditPDOProperties(false, p);
                        break;
                    }
                }
            }
        }
        #endregion private methods

        #region IEditorPageAppearance3 Members

        /// <summary>
        /// Gets the identifier of the page, not unique but should no be an empty string
        /// </summary>
        public string PageIdentifier
        {
            // A constant, so every instance of this page reports the same identifier.
            get { return "CANRemotePDOSimplePage"; }
        }

        #endregion

        /// <summary>
        /// Marks the page changed, except while Reload sets the checkbox.
        /// </summary>
        private void _chkExplicitDeactivatePDOs_CheckedChanged(object sender, EventArgs e)
        {
            SetProjectChange();
        }

        #region Online mode Members

        /// <summary>
        /// A new list is built on each call, containing only the two PDO views.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                List<Control> list = new List<Control>();
                list.Add(_lvReceivePDO);
                list.Add(_lvSendPDO);
                return list;
            }
        }

        /// <summary>
        /// Only the two list views become read-only; the checkbox is not affected.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _lvSendPDO.ReadOnly = value;
                _lvReceivePDO.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the IEditorPageAppearance2.Control has an OnlineMode child.
        /// </summary>
        /// <value>true, if the IEditorPageAppearance2.Control has an OnlineMode child; otherwise, false.</value>
        public bool HasOnlineMode
        {
            get { return false; }
        }

        #endregion


        #region Visibility Members

        /// <summary>
        /// The page starts hidden, so a reload flagged before it is first shown waits until then.
        /// </summary>
        private bool _bIsHidden = true;

        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                // The deferred reload runs once when the page becomes visible, replacing in-memory
                // edits with the configuration.
                if (!_bIsHidden && _bReload)
                {
                    Reload();
                    _bReload = false;
                }                
            }
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private MultiCheckedListView _lvSendPDO;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private MultiCheckedListView _lvReceivePDO;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private Label label1;
        private Label label2;
        private CheckBox _chkExplicitDeactivatePDOs;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the resource file. Both list views are owner-drawn, check on
        /// click and have four columns; this method wires the ItemCheck, MouseDoubleClick and
        /// CheckedChanged handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDevicePDOSimplePage));
            this.splitContainer1 = new SplitContainer();
            this.label1 = new Label();
            this.label2 = new Label();
            this._chkExplicitDeactivatePDOs = new CheckBox();
            this._lvReceivePDO = new MultiCheckedListView();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader8 = new ColumnHeader();
            this._lvSendPDO = new MultiCheckedListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BorderStyle = BorderStyle.Fixed3D;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._lvReceivePDO);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._lvSendPDO);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _chkExplicitDeactivatePDOs
            // 
            resources.ApplyResources(this._chkExplicitDeactivatePDOs, "_chkExplicitDeactivatePDOs");
            this._chkExplicitDeactivatePDOs.Name = "_chkExplicitDeactivatePDOs";
            this._chkExplicitDeactivatePDOs.UseVisualStyleBackColor = true;
            this._chkExplicitDeactivatePDOs.CheckedChanged += new EventHandler(this._chkExplicitDeactivatePDOs_CheckedChanged);
            // 
            // _lvReceivePDO
            // 
            resources.ApplyResources(this._lvReceivePDO, "_lvReceivePDO");
            this._lvReceivePDO.CheckOnClick = true;
            this._lvReceivePDO.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
            this._lvReceivePDO.FullRowSelect = true;
            this._lvReceivePDO.GridLines = true;
            this._lvReceivePDO.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._lvReceivePDO.Name = "_lvReceivePDO";
            this._lvReceivePDO.OwnerDraw = true;
            this._lvReceivePDO.ReadOnly = false;
            this._lvReceivePDO.UseCompatibleStateImageBehavior = false;
            this._lvReceivePDO.View = View.Details;
            this._lvReceivePDO.ItemCheck += new ItemCheckEventHandler(this._lvReceivePDO_ItemCheck);
            this._lvReceivePDO.MouseDoubleClick += new MouseEventHandler(this._lvReceivePDO_MouseDoubleClick);
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // _lvSendPDO
            // 
            resources.ApplyResources(this._lvSendPDO, "_lvSendPDO");
            this._lvSendPDO.CheckOnClick = true;
            this._lvSendPDO.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this._lvSendPDO.FullRowSelect = true;
            this._lvSendPDO.GridLines = true;
            this._lvSendPDO.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._lvSendPDO.Name = "_lvSendPDO";
            this._lvSendPDO.OwnerDraw = true;
            this._lvSendPDO.ReadOnly = false;
            this._lvSendPDO.UseCompatibleStateImageBehavior = false;
            this._lvSendPDO.View = View.Details;
            this._lvSendPDO.ItemCheck += new ItemCheckEventHandler(this._lvSendPDO_ItemCheck);
            this._lvSendPDO.MouseDoubleClick += new MouseEventHandler(this._lvSendPDO_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // RemoteDevicePDOSimplePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._chkExplicitDeactivatePDOs);
            this.Controls.Add(this.splitContainer1);
            this.Name = "RemoteDevicePDOSimplePage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
