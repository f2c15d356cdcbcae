/*
 * Shows and edits the CANopen manager's host parameters on one connector: NMT start options and
 * error behaviour, sync producer and consumer, heartbeat, the manager node id and the TIME
 * producer. Set ConnectorEditorFrame, ConnectorId and Editor before calling Reload, which looks up
 * the connector and copies parameter values into the controls. Every control handler writes its
 * value back to the connector's HostParameterSet, but only while _bReloadActive is false.
 * ParameterChanged events from the frame only set _bReload; the reload itself runs when IsHidden
 * is set to false. Sync edits set _bSyncChanged, and a later Save(true) regenerates SDOs for the
 * devices under the root device object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [AssociatedOnlineHelpTopic("core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_manager_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/CANopen_Manager_dialog.htm")]
    public partial class MasterEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        #region Fields        (2) 

        /// <summary>
        /// Passed to ConnectorEditorFrame.GetConnector to find the connector whose host parameters
        /// this page reads and writes.
        /// </summary>
        int _ConnectorId;

        /// <summary>
        /// Frame that supplies the connector and device objects; the ConnectorEditorFrame setter
        /// subscribes to its ParameterChanged event.
        /// </summary>
        IConnectorEditorFrame _ParentFrame;

        /// <summary>
        /// Reload reads SupportedStackFeatures from it, so it must be assigned before the first
        /// Reload.
        /// </summary>
        CANopenMasterConnectorEditor _editor;

        /// <summary>
        /// Set by _ehParameterChanged and read by the IsHidden setter, which reloads when the page
        /// becomes visible. Save(true) also clears it after a sync change.
        /// </summary>
        bool _bReload = false;
        /// <summary>
        /// True only while Reload runs. Setting Checked, Value or SelectedIndex from code still
        /// raises the change events, so every handler tests this flag to avoid writing the loaded
        /// values straight back.
        /// </summary>
        bool _bReloadActive = false;
        /// <summary>
        /// Set by the sync handlers (enable, consumer, period, COB-ID, window length). Save acts on
        /// it only when it is asked to commit.
        /// </summary>
        bool _bSyncChanged = false;
        /// <summary>
        /// These five controls are created, laid out and wired by InitializeComponent in the
        /// designer part; only their field declarations sit in this part of the partial class.
        /// </summary>
        private Label label3;
        private NumericUpDown _numHeartbeatNodeId;
        private NumericUpDown _numHeartbeatTime;
        private Label label2;
        private Panel panel1;
        /// <summary>
        /// Makes the collapse state of the group boxes get set from the loaded values once, on the
        /// first Reload. Later reloads leave groups the user has opened or closed as they are.
        /// </summary>
        bool _bFirstReloadDone = false;
        /// <summary>
        /// Holds the last value given to the IsOnline setter.
        /// </summary>
        bool _bOnline = false;

        #endregion Fields 

        /// <summary>
        /// Constructs a new instance of MasterEditorPage.</summary>
        public MasterEditorPage()
        {
            // Creates the controls and hooks up their handlers. No parameter data is loaded until
            // Reload is called with a frame and connector id in place.
            InitializeComponent();
        }
        #region Properties        (7)

        #region IEditorPage 

        /// <summary>
        /// The page is its own control, so the host embeds this instance directly.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns null, so the page provides no icon of its own.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Caption comes from the localized Strings resources.
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.CANManagerEditorPageName;
            }
        }

        /// <summary>
        /// Assigning the frame also moves the ParameterChanged subscription, so the page follows
        /// parameter changes on whichever frame it belongs to.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // The old frame is detached when the new value is null or a different frame, so a
                // replaced frame no longer calls into this page.
                if ((value == null) || value != _ParentFrame)
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    }
                }
                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    // Changes made elsewhere then only mark the page for reload through
                    // _ehParameterChanged.
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
        }

        #endregion IEditorPage 

        /// <summary>
        /// Reload reads Editor.SupportedStackFeatures, so a null editor makes Reload throw once a
        /// connector is found.
        /// </summary>
        public CANopenMasterConnectorEditor Editor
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
        /// Identifies the connector within ConnectorEditorFrame. Every lookup in this page passes
        /// it to GetConnector.
        /// </summary>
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

        #endregion Properties 

        #region event handlers        (10)

        /// <summary>
        /// Only records that data changed. The actual Reload is deferred to the IsHidden setter, so
        /// a hidden page does not reload on every parameter edit.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }


        /// <summary>
        /// Setting the property to null goes through the setter, which removes the ParameterChanged
        /// handler from the frame before the handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        #endregion event handlers 

        #region Methods        (16) 


        /// <summary>
        /// Copies the connector's host parameters into the controls. Ranges are set first, then
        /// each parameter is read. A read-only parameter is reset to its default, and a missing one
        /// leaves its control disabled. Sync, heartbeat and TIME enabling follow the loaded check
        /// states. Any exception from the main body is caught, so a bad value can leave the
        /// controls after it unchanged.
        /// </summary>
        public void Reload()
        {
            object nValue = null;
            TypeClass tc = default(TypeClass);
            object nProducerInterval = null;
            TypeClass tcProducerInterval = default(TypeClass);
            // Used only for the TIME producer values, which are read as integer literals through
            // the IEC converter instead of uint.TryParse.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // Set before any control value is assigned, so the handlers raised by those
            // assignments return without writing to the parameters.
            _bReloadActive = true;
            // Ranges are set before any Value is assigned because NumericUpDown.Value throws
            // ArgumentOutOfRangeException outside Minimum..Maximum. For example, a sync period of
            // "50" gives 50, which is below Minimum 100, so the assignment throws into the outer
            // catch. These ranges replace the ones set in the designer.
            _numSyncPeriod.Minimum = 100;
            // uint.MaxValue (4294967295) converts to decimal implicitly, so any uint from
            // uint.TryParse fits the period and window-length fields.
            _numSyncPeriod.Maximum = uint.MaxValue;
            _numSyncPeriod.Increment = 1000;
            _numSyncCobID.Minimum = 1;
            _numSyncCobID.Maximum = 2047;
            _numSyncCobID.Increment = 1;
            _numHeartbeatNodeId.Minimum = 0;
            _numHeartbeatNodeId.Maximum = 127;
            _numHeartbeatNodeId.Increment = 1;
            _numHeartbeatTime.Minimum = 1;
            _numHeartbeatTime.Maximum = 65535;
            _numHeartbeatTime.Increment = 10;
            _numCANNodeId.Minimum = 1;
            _numCANNodeId.Maximum = 127;
            _numCANNodeId.Increment = 1;
            _numWindowLength.Minimum = 0;
            _numWindowLength.Maximum = uint.MaxValue;
            _numWindowLength.Increment = 100;
            
            IParameter param;
            
            // Reading passes false as the second argument, while the handlers that write pass
            // true. With a null connector only the ranges change, and the reload flags are still
            // updated below.
            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (con != null)
            {
                try
                {
                    // AutoStart
                    string value;
                    // Shared pattern for the boolean NMT options. A writable parameter shows its
                    // value, matched case-insensitively against "TRUE", so any other non-empty
                    // text unchecks the box and an empty value leaves it untouched. A non-writable
                    // parameter has its value reset to the default, and the default is shown.
                    if (con.HostParameterSet.Contains(CANConstants.CAN_AUTOSTART))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_AUTOSTART);
                        
                        // SetAccessRight has already disabled the control when the Write bit is
                        // missing, so the else branch only has to sync the value.
                        if ((SetAccessRight(param, _chkAutoStart) & AccessRight.Write) != 0)
                        {
                            value = param.Value;
                            if (!String.IsNullOrEmpty(value))
                            {
                                _chkAutoStart.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        } else
                        {
                            value = param.DefaultValue;
                            if (!String.IsNullOrEmpty(value))
                            {
                                // Writes the default back, so after Reload a parameter the user
                                // cannot edit holds its default whenever that default is
                                // non-empty.
                                param.Value = param.DefaultValue;
                                _chkAutoStart.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        }
                    }
                    else
                    {
                        // Without the parameter the option is shown as on and cannot be changed.
                        _chkAutoStart.Checked = true;
                        _chkAutoStart.Enabled = false;
                    }
                    if (con.HostParameterSet.Contains(CANConstants.CAN_START_SLAVES))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_START_SLAVES);
                        if ((SetAccessRight(param, _chkStartSlaves) & AccessRight.Write) != 0)
                        {
                            value = param.Value;
                            if (!String.IsNullOrEmpty(value))
                            {
                                _chkStartSlaves.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        } else
                        {
                            value = param.DefaultValue;
                            if (!String.IsNullOrEmpty(value))
                            {
                                param.Value = param.DefaultValue;
                                _chkStartSlaves.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        }
                    }
                    else
                    {
                        _chkStartSlaves.Checked = true;
                        _chkStartSlaves.Enabled = false;
                    }
                    // Unlike the other three NMT options, a missing start-all parameter is shown
                    // as unchecked.
                    if (con.HostParameterSet.Contains(CANConstants.CAN_NMT_START_ALL))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_NMT_START_ALL);
                        if ((SetAccessRight(param, _chkStartAll) & AccessRight.Write) != 0)
                        {
                            value = param.Value;
                            if (!String.IsNullOrEmpty(value))
                            {
                                _chkStartAll.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        } else
                        {
                            value = param.DefaultValue;
                            if (!String.IsNullOrEmpty(value))
                            {
                                param.Value = param.DefaultValue;
                                _chkStartAll.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        }
                    }
                    else
                    {
                        _chkStartAll.Checked = false;
                        _chkStartAll.Enabled = false;
                    }
                    if (con.HostParameterSet.Contains(CANConstants.CAN_OPTIONAL_SLAVE_POLLING))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_OPTIONAL_SLAVE_POLLING);
                        if ((SetAccessRight(param, _chkPolling) & AccessRight.Write) != 0)
                        {
                            value = param.Value;
                            if (!String.IsNullOrEmpty(value))
                            {
                                _chkPolling.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        } else
                        {
                            value = param.DefaultValue;
                            if (!String.IsNullOrEmpty(value))
                            {
                                param.Value = param.DefaultValue;
                                _chkPolling.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        }
                    }
                    else
                    {
                        _chkPolling.Checked = true;
                        _chkPolling.Enabled = false;
                    }

                    // Cleared on every Reload so repeated reloads do not append the enumeration
                    // values twice.
                    _cmbNMTErrorBehaviour.Items.Clear();
                    if (con.HostParameterSet.Contains(CANConstants.CAN_NMT_ERROR_BEHAVIOUR))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_NMT_ERROR_BEHAVIOUR);
                        // Only an enumeration parameter fills the list. The combo holds the
                        // IEnumerationValue objects themselves, which the selection handler casts
                        // back when writing.
                        IEnumerationDataElement enumParam = param as IEnumerationDataElement;
                        if (enumParam != null)
                        {
                            foreach (IEnumerationValue enumValue in enumParam.EnumerationValues)
                            {
                                _cmbNMTErrorBehaviour.Items.Add(enumValue);
                            }
                            _cmbNMTErrorBehaviour.SelectedIndex = enumParam.GetValueEnumerationIndex();
                        }
                    }
                    // A missing parameter, or one that is not an enumeration, leaves the list
                    // empty and the combo disabled.
                    _cmbNMTErrorBehaviour.Enabled = _cmbNMTErrorBehaviour.Items.Count > 0;
                    if (_cmbNMTErrorBehaviour.Enabled)
                    {
                        // Runs only with a filled list, which proves the parameter exists; it may
                        // still disable the combo if the parameter cannot be written.
                        SetAccessRight(con.HostParameterSet.GetParameter(CANConstants.CAN_NMT_ERROR_BEHAVIOUR), _cmbNMTErrorBehaviour);
                    }

                    // Unlike the checkbox parameters, the period is shown whatever the access
                    // right. A value uint.TryParse rejects, such as "abc", becomes 0, which is
                    // below Minimum 100 and throws into the outer catch.
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCPERIOD))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD);
                        SetAccessRight(param, _numSyncPeriod);
                        if (!String.IsNullOrEmpty(param.Value))
                        {
                            uint period;
                            uint.TryParse(param.Value, out period);
                            _numSyncPeriod.Value = period;
                        }
                    }
                    else
                    {
                        _numSyncPeriod.Enabled = false;
                    }
                    // There is no else here; a missing sync-enable parameter is disabled later by
                    // UpdateSyncControls.
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE);
                        if ((SetAccessRight(param, _ckbSyncEnable) & AccessRight.Write) != 0)
                        {
                            value = param.Value;
                            if (!String.IsNullOrEmpty(value))
                            {
                               _ckbSyncEnable.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }

                        } else
                        {
                            value = param.DefaultValue;
                            if (!String.IsNullOrEmpty(value))
                            {
                                param.Value = param.DefaultValue;
                                _ckbSyncEnable.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                        }
                    }
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCCOBID))
                    {

                        // The control shows hex, but the stored text is parsed as decimal: "128"
                        // appears as 80. Text uint.TryParse rejects becomes 0, which is below
                        // Minimum 1 and throws into the outer catch.
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID);
                        value = param.Value;
                        SetAccessRight(param, _numSyncCobID);
                        if(!String.IsNullOrEmpty(value))
                        {
                            uint nCobId;
                            uint.TryParse(value, out nCobId);
                            _numSyncCobID.Value = nCobId;
                        }
                    }
                    // The inner catch resets the field to 0 and reports ErrorReadingParams, so a
                    // failure here is reported and does not end the rest of the Reload.
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCWINDOWLENGTH))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH);
                        SetAccessRight(param, _numWindowLength);
                        if (!String.IsNullOrEmpty(param.Value))
                        {
                            try
                            {
                                uint windowLength;
                                uint.TryParse(param.Value, out windowLength);
                                _numWindowLength.Value = windowLength;
                            }
                            catch
                            {
                                _numWindowLength.Value = 0;
                                APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                            }
                        }
                    } else
                    {
                        _numWindowLength.Enabled = false;
                    }
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
                    {
                        // Uses bool.TryParse, which accepts "True" or "false" in any case; other
                        // text leaves sync false. In the read-only branch the default is written
                        // back even when it is empty.
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER);
                        try 
                        {
                            bool sync = false;
                            if ((SetAccessRight(param, _ckbSyncConsumer) & AccessRight.Write) != 0)
                            {
                                value = param.Value;
                                if (!String.IsNullOrEmpty(value))
                                {
                                    bool.TryParse(value, out sync);
                                }
                                _ckbSyncConsumer.Checked = sync;
                            } else
                            {
                                value = param.DefaultValue;
                                param.Value = param.DefaultValue;
                                if (!String.IsNullOrEmpty(value))
                                {
                                    bool.TryParse(value, out sync);
                                }
                                _ckbSyncConsumer.Checked = sync;
                            }
                        }
                        catch
                        {
                            _ckbSyncConsumer.Checked = false;
                            APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                        }
                    }
                    else
                    {
                        _ckbSyncConsumer.Enabled = false;
                    }

                    // Called after both sync checkboxes hold their loaded state, because it
                    // enables each one from the other's Checked value and from the checker's
                    // SyncProducerAvailable.
                    UpdateSyncControls(con);
                    

                    // Heartbeat
                    _numHeartbeatNodeId.Tag = Editor.SupportedStackFeatures.SupportsMasterHeartbeatNodeID;
                    // The heartbeat checkbox decides whether time and node id are enabled, but
                    // only when the parameter has a non-empty value. Otherwise those fields keep
                    // their previous enabled state.
                    if (con.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
                        SetAccessRight(param, _ckbHeartbeatEnable);
                   
                        value = param.Value;
                        if (!String.IsNullOrEmpty(value))
                        {
                            _ckbHeartbeatEnable.Checked = (string.Compare(value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
                            _numHeartbeatTime.Enabled = _ckbHeartbeatEnable.Checked;
                            _numHeartbeatNodeId.Enabled = _ckbHeartbeatEnable.Checked;
                        }
                    }
                    else
                    {
                        _ckbHeartbeatEnable.Enabled = false;
                        _numHeartbeatTime.Enabled = false;
                        _numHeartbeatNodeId.Enabled = false;
                    }

                    if (con.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                    {
                        // SetAccessRight also reads the Tag set from
                        // SupportsMasterHeartbeatNodeID. A false Tag disables the node-id field
                        // even when the parameter is writable. The check runs only while heartbeat
                        // is checked.
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
                        if (_ckbHeartbeatEnable.Checked)
                        {
                            SetAccessRight(param, _numHeartbeatNodeId);
                        }
                        value = param.Value;
                        if(!String.IsNullOrEmpty(value))
                        {
                            byte nNodeId;
                            // "200" parses to a byte but exceeds Maximum 127, so the assignment
                            // throws. "300" fails byte.TryParse and becomes 0, which is inside the
                            // 0..127 range set above.
                            byte.TryParse(value, out nNodeId);
                            _numHeartbeatNodeId.Value = nNodeId;
                        }
                    }

                    if (con.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                        // Tests the field's Enabled state, which the heartbeat section above has
                        // already set from the checkbox.
                        if (_numHeartbeatTime.Enabled)
                        {
                            SetAccessRight(param, _numHeartbeatTime);
                        }
                        value = param.Value;
                        if(!String.IsNullOrEmpty(value))
                        {
                            ushort nHeartbeatTime;
                            // A stored "0" becomes 0, which is below Minimum 1, so the assignment
                            // throws into the outer catch.
                            ushort.TryParse(value, out nHeartbeatTime);
                            _numHeartbeatTime.Value = nHeartbeatTime;
                        }
                    }

                    // CAN Manager Nodeid
                    if (con.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID))
                    {
                        // Range is 1..127, so a stored "0", or text byte.TryParse rejects, makes
                        // the assignment throw.
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_CANMANAGERNODEID);
                        SetAccessRight(param, _numCANNodeId);
                        value = param.Value;
                        if (!String.IsNullOrEmpty(value))
                        {
                            byte nNodeId;
                            byte.TryParse(value, out nNodeId);
                            _numCANNodeId.Value = nNodeId;
                        }
                    }
                    else
                    {
                        _numCANNodeId.Enabled = false;
                    }


                    // TIME PRODUCER
                    if (con.HostParameterSet.Contains(CANConstants.CAN_TIMEPRODUCERCOBID) && con.HostParameterSet.Contains(CANConstants.CAN_TIMEPRODUCERINTERVALL))
                    {
                        // Both TIME parameters must exist. The checkbox mirrors the Download flag
                        // of the COB-ID parameter, not a value, and the two number fields are
                        // enabled only when that flag is set.
                        IParameter4 tmpParam = con.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERCOBID) as IParameter4;
                        _ckbTIMEProducing.Checked = tmpParam.Download;
                        _numTIMECOBID.Enabled = _numTIMEProducerTime.Enabled = _ckbTIMEProducing.Checked;
                        if (!string.IsNullOrWhiteSpace(tmpParam.Value))
                        {
                            // nValue comes back as an object; Convert.ToInt32 turns it into an int
                            // before it is checked against the 0..2047 range from the designer.
                            converter.GetInteger(tmpParam.Value, out nValue, out tc);
                            _numTIMECOBID.Value = Convert.ToInt32(nValue);
                        }

                        tmpParam = con.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERINTERVALL) as IParameter4;
                        if (!String.IsNullOrWhiteSpace(tmpParam.Value))
                        {
                            converter.GetInteger(tmpParam.Value, out nProducerInterval, out tcProducerInterval);
                            _numTIMEProducerTime.Value = Convert.ToInt32(nProducerInterval);
                        }
                    }
                    else
                    {
                        // Without both TIME parameters the whole group is shown as off and locked.
                        _ckbTIMEProducing.Enabled = false;
                        _ckbTIMEProducing.Checked = false;
                        _numTIMECOBID.Enabled = false;
                        _numTIMEProducerTime.Enabled = false;
                    }
                }
                catch
                {
                    // Reached by any exception in the loading body, such as an out-of-range Value.
                    // Only the TIME controls are reset. Controls handled before the exception keep
                    // their new values, and later ones keep their old ones.
                    _ckbTIMEProducing.Checked = false;
                    _numTIMECOBID.Enabled = false;
                    _numTIMEProducerTime.Enabled = false;
                }
            }
            if (!_bFirstReloadDone)
            {
                // Collapses each group whose feature is off in the loaded data.
                UpdateExpandableGroupboxes();
                _bFirstReloadDone = true;
            }
            // Cleared at the end so that edits the user makes from now on reach the parameters.
            _bReloadActive = false;
        }

        private void UpdateExpandableGroupboxes()
        {
            // The sync group stays open if this node produces or consumes sync.
            _grpSync.Collapsed = !_ckbSyncEnable.Checked && !_ckbSyncConsumer.Checked;
            _grpTIME.Collapsed = !_ckbTIMEProducing.Checked;
            _grpHeartbeat.Collapsed = !_ckbHeartbeatEnable.Checked;
        }

        /// <summary>
        /// Does work only when a sync setting changed and bCommit is true. A non-committing call
        /// keeps _bSyncChanged set for a later commit. For every sub object of the root device,
        /// SDOs are regenerated either through its open editor or on an object taken for
        /// modification. Remote device updates stay disabled during the loop.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_bSyncChanged & bCommit)
            {
                // Cleared before the loop, so an exception in the loop does not leave the flag
                // set.
                _bSyncChanged = false;
                IDeviceObject rootDeviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                if (rootDeviceObject != null && rootDeviceObject.MetaObject != null)
                {
                    // The list of open editors is fetched once and searched for each sub-object
                    // GUID.
                    IEditor[] openedEditors = APEnvironment.Engine.EditorManager.GetEditors();
                    try
                    {
                        // avoid synchronization of SDO editor and device editor
                        CANNotification.SystemInstance.DisableRemoteDeviceUpdate = true;
                        // Walks the GUIDs of the root device's sub objects, one possible remote
                        // device each.
                        foreach (Guid objectGuid in rootDeviceObject.MetaObject.SubObjectGuids)
                        {
                            bool isOpenEditor = false;
                            IDeviceEditorFrame remoteEditor = null;
                            // The search stops at the first editor with a matching GUID. If that
                            // editor is not an IDeviceEditorFrame, the object goes down the path
                            // for devices without an open editor.
                            foreach (IEditor editorItem in openedEditors)
                            {
                                if (editorItem.ObjectGuid == objectGuid)
                                {
                                    remoteEditor = editorItem as IDeviceEditorFrame;
                                    if (remoteEditor != null)
                                    {
                                        isOpenEditor = true;
                                    }
                                    break;
                                }
                            }
                            if (!isOpenEditor)
                            {
                                //Am geöffneten Editor wird der Parametersatz zusammen mit allem anderen zu Ende der Aktion gespeichert, hier muss es pro Objekt explizit aufgerufen werden
                                IMetaObject mo = null;
                                try
                                {
                                    // The object is taken for modification here. The finally below
                                    // hands it back with SetObject whenever it is still marked
                                    // IsToModify.
                                    mo = APEnvironment.ObjectMgr.GetObjectToModify(rootDeviceObject.MetaObject.ProjectHandle, objectGuid);
                                    IDeviceObject potentialRemoteDevice = CANHelper.GetDeviceObject(mo);
                                    if (potentialRemoteDevice != null)
                                    {
                                        IConnector remoteConnecter = CANHelper.GetRemoteDeviceConnector(potentialRemoteDevice);
                                        // Only devices whose remote connector has a non-empty
                                        // parameter set with the device node id get their SDOs
                                        // regenerated.
                                        if (remoteConnecter != null && remoteConnecter.HostParameterSet.Count > 0 &&
                                            remoteConnecter.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                                        {
                                            // Update sdo without editor open
                                            SDOHelper helper = new SDOHelper(potentialRemoteDevice, false,
                                                new EDSFileHelper(mo));
                                            helper.GenerateAndSaveSDOs();
                                        }
                                    }
                                    continue;
                                }
                                catch{ 
                                    // aus irgendeinem Grund gibt es das Objekt nicht -> Kann vorkommen, wenn auf ein fremdes Device referenziert wird, gibt allerdings keinen public Requestmechanismus 
                                    continue;
                                }
                                finally
                                {
                                    // Runs after success and after the swallowed failure. If
                                    // GetObjectToModify itself throws, mo stays null and nothing
                                    // is written back.
                                    if (mo != null)
                                    {
                                        if (mo.IsToModify)
                                        {
                                            APEnvironment.ObjectMgr.SetObject(mo, true, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For an open editor, the device object comes from that editor.
                                // Its SDOs are regenerated, and then the editor's own Save(true)
                                // runs so its PDOs follow.
                                IDeviceObject remoteDevice = remoteEditor.GetDeviceObject(true);
                                if (remoteDevice != null)
                                {
                                    SDOHelper helper = new SDOHelper(remoteDevice, false,
                                        new EDSFileHelper(remoteDevice.MetaObject));
                                    helper.GenerateAndSaveSDOs();
                                    // update pdos
                                    remoteEditor.Editor.Save(true);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Restored in finally so an exception in the loop does not leave remote
                        // device updates switched off.
                        CANNotification.SystemInstance.DisableRemoteDeviceUpdate = false;
                    }
                }
                // Cleared only on this committing sync path; other saves leave a pending reload in
                // place.
                _bReload = false;
            }
        }

        /// <summary>
        /// Only ever disables a control; it never enables one. A bool Tag of false forces the
        /// result to Read and disables the control without asking the parameter. Otherwise it
        /// returns param.GetAccessRight(false) and disables the control when the Write bit is
        /// missing. Callers test the Write bit of the result before writing.
        /// </summary>
        public AccessRight SetAccessRight(IParameter param, Control ctrl)
        {
            AccessRight accessRight;
            bool setAccess = false;

            if (ctrl.Tag != null && ctrl.Tag is bool)
            {
                // A Tag that is true, or that is not a bool, lets the parameter's own access right
                // decide.
                setAccess = !((bool)ctrl.Tag);
            }
            if (!setAccess)
            {
                accessRight = param.GetAccessRight(false);
                setAccess = (accessRight & AccessRight.Write) == 0;
            }
            else
            {
                accessRight = AccessRight.Read;
            }

            if (setAccess)
            {
                ctrl.Enabled = false;
            }
            return accessRight;
        }

        /// <summary>
        /// Sets which sync controls are enabled from the parameters that exist, their access
        /// rights, the two sync checkboxes and the checker's SyncProducerAvailable. It runs a
        /// CheckCANbusSettings pass first and reads its result afterwards.
        /// </summary>
        public void UpdateSyncControls(IConnector con)
        {
            IParameter param;
            IDeviceObject device = con.GetDeviceObject();

            // Check settings
            CheckCANbusSettings cs = new CheckCANbusSettings();
            // These four flags are turned off before CheckErrors, so that pass skips them;
            // SyncProducerAvailable is read from cs afterwards.
            CheckCANbusSettings.CheckSpecification checkSpec = new CheckCANbusSettings.CheckSpecification();
            checkSpec.bBaudrateCheck = false;
            checkSpec.bCOBIDCheck = false;
            checkSpec.bNodeIDCheck = false;
            checkSpec.bTimingCheck = false;
            cs.CheckErrors(device, checkSpec);


            // Consumer
            if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER);
                if ((SetAccessRight(param, _ckbSyncConsumer) & AccessRight.Write) != 0)
                {
                    
                    // Wenn von dieser Node sync eh schon als Producer gesendet wird, kann nur durch password geblockt werden
                    if (cs.SyncProducerAvailable)
                    {
                        // Setting Checked here raises _ckbSyncConsumer_CheckedChanged outside a
                        // reload, which writes TRUE to the consumer parameter and calls
                        // UpdateSyncControls again. That second call sets Checked to true again,
                        // which raises no further event, so the recursion stops.
                        _ckbSyncConsumer.Enabled = false;
                        _ckbSyncConsumer.Checked = true;
                    }
                    else
                    {
                        // Consumer and producer exclude each other. For example, with producer
                        // checked the consumer box is disabled until producer is cleared.
                        _ckbSyncConsumer.Enabled = !_ckbSyncEnable.Checked;
                    }
                }
            }
            else
            {
                _ckbSyncConsumer.Enabled = false;
            }
            //Producer
            if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE);
                if ((SetAccessRight(param, _ckbSyncEnable) & AccessRight.Write) != 0)
                {
                    // A checked producer stays enabled when SyncProducerAvailable is true, so it
                    // can still be unchecked. Otherwise it is enabled only while consumer is
                    // unchecked.
                    if (cs.SyncProducerAvailable && _ckbSyncEnable.Checked)
                    {
                        _ckbSyncEnable.Enabled = true;
                    }
                    else
                    {
                        _ckbSyncEnable.Enabled = !_ckbSyncConsumer.Checked;
                    }
                    
                }
            }
            else
            {
                _ckbSyncEnable.Enabled = false;
            }

            // allgemeine controls
            bool enable = _ckbSyncEnable.Checked || _ckbSyncConsumer.Checked;
            // Period
            if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCPERIOD))
            {
                // Period, COB-ID and window length are enabled only when sync is produced or
                // consumed and the parameter is writable. A missing parameter always disables the
                // field.
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD);
                if ((SetAccessRight(param, _numSyncPeriod) & AccessRight.Write) != 0)
                {
                    _numSyncPeriod.Enabled = enable;
                }
            }
            else
            {
                _numSyncPeriod.Enabled = false;
            }
            //CobID
            if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCCOBID))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID);
                if ((SetAccessRight(param, _numSyncCobID) & AccessRight.Write) != 0)
                {
                    _numSyncCobID.Enabled = enable;
                }
            }
            else
            {
                _numSyncCobID.Enabled = false;
            }
            //WindowLength
            if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCWINDOWLENGTH))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH);
                if ((SetAccessRight(param, _numWindowLength) & AccessRight.Write) != 0)
                {
                    _numWindowLength.Enabled = enable;
                }
            }
            else
            {
                _numWindowLength.Enabled = false;
            }
        }

        /// <summary>
        /// Enables start-all only while start-slaves is checked and start-all is writable. For the
        /// other three options it can only disable, because SetAccessRight never enables, and a
        /// missing parameter disables its control.
        /// </summary>
        public void UpdateNMTControls(IConnector con)
        {
            IParameter param;
            IDeviceObject device = con.GetDeviceObject();

            if (con.HostParameterSet.Contains(CANConstants.CAN_START_SLAVES))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_START_SLAVES);
                SetAccessRight(param, _chkStartSlaves);

            } else
            {
                _chkStartSlaves.Enabled = false;
            }
            if (con.HostParameterSet.Contains(CANConstants.CAN_NMT_START_ALL))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_NMT_START_ALL);
                if ((SetAccessRight(param, _chkStartAll) & AccessRight.Write) != 0)
                {
                    // Start-all depends on start-slaves, matching the handler that clears
                    // start-all when start-slaves is unchecked.
                    _chkStartAll.Enabled = _chkStartSlaves.Checked;
                }

            }
            else
            {
                _chkStartAll.Enabled = false;
            }
            if (con.HostParameterSet.Contains(CANConstants.CAN_AUTOSTART))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_AUTOSTART);
                SetAccessRight(param, _chkAutoStart);

            }
            else
            {
                _chkAutoStart.Enabled = false;
            }
            if (con.HostParameterSet.Contains(CANConstants.CAN_OPTIONAL_SLAVE_POLLING))
            {
                param = con.HostParameterSet.GetParameter(CANConstants.CAN_OPTIONAL_SLAVE_POLLING);
                SetAccessRight(param, _chkPolling);

            }
            else
            {
                _chkPolling.Enabled = false;
            }
        }

        #region Control Changed Eventhandling 

        /// <summary>
        /// Writes the producer state back, recomputes the sync controls and runs a settings check.
        /// The connector is fetched with true, as in every handler that writes.
        /// </summary>
        private void _ckbSyncEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bSyncChanged = true;
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE);
                        if ((SetAccessRight(param, _ckbSyncEnable) & AccessRight.Write) != 0)
                        {
                            // bool.ToString gives "True" or "False", so the stored text is "TRUE"
                            // or "FALSE". Reload compares it case-insensitively with "TRUE".
                            param.Value = _ckbSyncEnable.Checked.ToString().ToUpperInvariant();
                        }
                    }
                    UpdateSyncControls(con);
                    // Check settings
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// The decimal is stored as plain digits, for example 2000 as "2000", which Reload reads
        /// back with uint.TryParse.
        /// </summary>
        private void _numSyncPeriod_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bSyncChanged = true;
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCPERIOD))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCPERIOD).Value = _numSyncPeriod.Value.ToString();
                    }
                    // ckeck buadrate, cobid
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// Writes the heartbeat enable flag, enables time and node id to match, and then lets
        /// SetAccessRight disable them again if needed. For example, a stack without master
        /// heartbeat node id support keeps the node-id field disabled after checking. Layout is
        /// suspended while the controls change.
        /// </summary>
        private void _ckbHeartbeatEnable_CheckedChanged(object sender, EventArgs e)
        {
            
            if (!_bReloadActive)
            {
                try
                {
                    SuspendLayout();
                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    if (con != null && con.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_HEARTBEATENABLE).Value = _ckbHeartbeatEnable.Checked.ToString().ToUpperInvariant();
                    }
                    _numHeartbeatTime.Enabled = _ckbHeartbeatEnable.Checked;
                    _numHeartbeatNodeId.Enabled = _ckbHeartbeatEnable.Checked;
                    if (con != null)
                    {
                        IParameter param;
                        if (con.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                        {
                            param = con.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                            if (_numHeartbeatTime.Enabled)
                            {
                                SetAccessRight(param, _numHeartbeatTime);
                            }
                        }
                        if (con.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                        {
                            param = con.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
                            if (_numHeartbeatNodeId.Enabled)
                            {
                                SetAccessRight(param, _numHeartbeatNodeId);
                            }
                        }
                        // ckeck heartbeat cobid
                        IDeviceObject device = con.GetDeviceObject();
                        CheckCANbusSettings cs = new CheckCANbusSettings();
                        cs.CheckData();
                    }
                }
                finally
                {
                        // Runs even if the parameter lookup throws, so layout is always resumed.
                        ResumeLayout();
                    }
                }
            }

        /// <summary>
        /// Wired in the designer to _numHeartbeatNodeId. It also runs when
        /// _numCANNodeId_ValueChanged copies the CAN node id into a disabled heartbeat node-id
        /// field.
        /// </summary>
        private void _numNodeId_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_HEARRTBEATNODEID).Value = _numHeartbeatNodeId.Value.ToString();
                    }
                    // check heartbeat cobid
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// The stored text is the decimal value, for example "1000", which Reload reads back with
        /// ushort.TryParse.
        /// </summary>
        private void _numHeartbeatTime_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_HEARRTBEATTIME).Value = _numHeartbeatTime.Value.ToString();
                    }
                    // check heartbeat cobid
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// The field shows hex, but Value.ToString writes decimal: 0x80 is stored as "128", which
        /// is the form Reload parses. Unlike most handlers, it runs no settings check.
        /// </summary>
        private void _numSyncCobID_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bSyncChanged = true;
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCCOBID))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCCOBID).Value = _numSyncCobID.Value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// When the heartbeat node-id field is disabled, it follows the CAN node id. That
        /// assignment raises _numNodeId_ValueChanged, so setting the node id to 5 also writes "5"
        /// into the heartbeat node-id parameter.
        /// </summary>
        private void _numCANNodeId_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_CANMANAGERNODEID).Value = _numCANNodeId.Value.ToString();
                    }
                    // Update HearbeatNode ID
                    if (!_numHeartbeatNodeId.Enabled)
                    {
                        _numHeartbeatNodeId.Value = _numCANNodeId.Value;
                    }
                    // check heartbeat cobid
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// Saves the frame's editor first so the dialog sees the current values, then shows the
        /// check-and-fix dialog on the root device. Exceptions are swallowed, so a failure here
        /// shows nothing to the user. TrySelect also calls this handler with null event args.
        /// </summary>
        private void _btCheckAndFix_Click(object sender, EventArgs e)
        {
            try
            {
                ConnectorEditorFrame.Editor.Save(true);
                using (Controls.CheckAndFix caf = new Controls.CheckAndFix(ConnectorEditorFrame.GetAssociatedDeviceObject(false)))
                {
                    caf.ShowDialog(this);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks a sync change and stores the length as decimal text; no settings check runs here.
        /// </summary>
        private void _numWindowLength_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bSyncChanged = true;
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCWINDOWLENGTH))
                    {
                        con.HostParameterSet.GetParameter((long)CANConstants.CAN_SYNCWINDOWLENGTH).Value = _numWindowLength.Value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the consumer state and recomputes the sync controls, which may change the
        /// producer's enabled state. No settings check runs here.
        /// </summary>
        private void _ckbSyncConsumer_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bSyncChanged = true;
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER);
                        if ((SetAccessRight(param, _ckbSyncConsumer) & AccessRight.Write) != 0)
                        {
                            param.Value = _ckbSyncConsumer.Checked.ToString().ToUpperInvariant();
                        }
                    }
                    UpdateSyncControls(con);
                }
            }
        }

        /// <summary>
        /// Unchecking start-slaves also unchecks start-all. That assignment raises
        /// _chkStartAll_CheckedChanged, which writes FALSE to start-all, and UpdateNMTControls then
        /// disables it.
        /// </summary>
        private void _chkStartSlaves_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_START_SLAVES))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_START_SLAVES);
                        if ((SetAccessRight(param, _chkStartSlaves) & AccessRight.Write) != 0)
                        {
                            param.Value = _chkStartSlaves.Checked.ToString().ToUpperInvariant();
                            if (!_chkStartSlaves.Checked)
                            {
                                _chkStartAll.Checked = false;
                            }
                        }
                    }
                    UpdateNMTControls(con);
                }
            }
        }

        /// <summary>
        /// Writes the start-all state only if the parameter is writable, then refreshes the NMT
        /// enabled states.
        /// </summary>
        private void _chkStartAll_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_NMT_START_ALL))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_NMT_START_ALL);
                        if ((SetAccessRight(param, _chkStartAll) & AccessRight.Write) != 0)
                        {
                            param.Value = _chkStartAll.Checked.ToString().ToUpperInvariant();
                        }
                    }
                    UpdateNMTControls(con);
                }
            }
        }

        /// <summary>
        /// Writes the auto-start state as "TRUE" or "FALSE" when writable, then refreshes the NMT
        /// enabled states.
        /// </summary>
        private void _chkAutoStart_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_AUTOSTART))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_AUTOSTART);
                        if ((SetAccessRight(param, _chkAutoStart) & AccessRight.Write) != 0)
                        {
                            param.Value = _chkAutoStart.Checked.ToString().ToUpperInvariant();
                        }
                    }
                    UpdateNMTControls(con);
                }
            }
        }

        /// <summary>
        /// Writes the polling state as "TRUE" or "FALSE" when writable, then refreshes the NMT
        /// enabled states.
        /// </summary>
        private void _chkPolling_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_OPTIONAL_SLAVE_POLLING))
                    {
                        IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_OPTIONAL_SLAVE_POLLING);
                        if ((SetAccessRight(param, _chkPolling) & AccessRight.Write) != 0)
                        {
                            param.Value = _chkPolling.Checked.ToString().ToUpperInvariant();
                        }
                    }
                    UpdateNMTControls(con);
                }
            }
        }

        #endregion Control Changed Eventhandling 



        /// <summary>
        /// Fixed key for this page, independent of the localized PageName.
        /// </summary>
        public String PageIdentifier
        {
            get
            {
                return "CANManagerPage";
            }
        }

        /// <summary>
        /// Switches the TIME producer by setting the Download flag on both TIME parameters, not by
        /// changing their values. The fields are enabled first, and SetAccessRight may then disable
        /// them again. The parameters are fetched without a Contains check, and the as-cast with
        /// its null test guards each one.
        /// </summary>
        private void _ckbTIMEProducing_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                _numTIMECOBID.Enabled = _numTIMEProducerTime.Enabled = _ckbTIMEProducing.Checked;
                if (con != null)
                {

                    IParameter4 tmpParam = con.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERCOBID) as IParameter4;
                    if (tmpParam != null)
                    {
                        tmpParam.SetDownload(_ckbTIMEProducing.Checked);
                        if (_numTIMECOBID.Enabled)
                            SetAccessRight(tmpParam, _numTIMECOBID);
                    }

                    tmpParam = con.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERINTERVALL) as IParameter4;
                    if (tmpParam != null)
                    {
                        tmpParam.SetDownload(_ckbTIMEProducing.Checked);
                        if (_numTIMEProducerTime.Enabled)
                            SetAccessRight(tmpParam, _numTIMEProducerTime);
                    }

                    // Check settings
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// Stores the COB-ID as decimal text, for example 256 as "256". Reload reads it back
        /// through the IEC converter.
        /// </summary>
        private void _numTIMECOBID_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    IParameter tmpParam = con.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERCOBID);
                    if (tmpParam != null)
                        tmpParam.Value = _numTIMECOBID.Value.ToString();

                    // Check settings
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }

        /// <summary>
        /// Uses the designer's range of 0..65535 with step 10 and stores decimal text.
        /// </summary>
        private void _numTIMEProducerTime_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    IParameter tmpParam = con.HostParameterSet.GetParameter(CANConstants.CAN_TIMEPRODUCERINTERVALL);
                    if (tmpParam != null)
                        tmpParam.Value = _numTIMEProducerTime.Value.ToString();

                    // Check settings
                    IDeviceObject device = con.GetDeviceObject();
                    CheckCANbusSettings cs = new CheckCANbusSettings();
                    cs.CheckData();
                }
            }
        }
        #endregion Methods 

        #region IVisibleEditor Members

        /// <summary>
        /// Starts hidden, so the first change of IsHidden to false is what can trigger a pending
        /// reload.
        /// </summary>
        private bool _bIsHidden = true;
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            // Hiding the page only records the flag. Showing it reloads once if a ParameterChanged
            // arrived while it was hidden, and then clears the pending flag.
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && _bReload)
                {
                    // Reload data on first becoming visible after data has changed
                    Reload();
                    _bReload = false;
                }
            }
        }

        /// <summary>
        /// Maps two error position ids to actions. A COB-ID conflict opens the conflicts dialog for
        /// the root device, and the check-and-fix id runs the button handler. It returns true only
        /// for these two; any other position is left unhandled.
        /// </summary>
        public bool TrySelect(long nPosition, int nLength)
        {
            bool r = false;
            if (nPosition == CANErrors.POSID_COBID_CONFLICT)
            {
                using (COBIDConflictsForm cidc = new COBIDConflictsForm(ConnectorEditorFrame.GetAssociatedDeviceObject(false)))
                    cidc.ShowDialog(this);
                r = true;
            }
            else if(nPosition == CANErrors.POSID_CHECK_AND_FIX)
            {
                // The handler never reads its event args, so passing null is fine.
                _btCheckAndFix_Click(this, null);
                r = true;
            }
            return r;
        }
        #endregion


        /// <summary>
        /// Converts the selected IEnumerationValue back to the parameter's text with
        /// GetValueForEnumeration and stores it. A null selection or a parameter that is not an
        /// enumeration writes nothing.
        /// </summary>
        private void _cmbNMTErrorBehaviour_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (con != null)
                {
                    // NMT Error behaviour
                    IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_NMT_ERROR_BEHAVIOUR);
                    IEnumerationDataElement enumParam = param as IEnumerationDataElement;
                    if (param != null && enumParam != null &&
                        _cmbNMTErrorBehaviour.SelectedItem != null)
                    {
                        IEnumerationDataElement enumElement = param as IEnumerationDataElement;
                        // enumElement is the same object as enumParam; both come from the same
                        // cast of param.
                        param.Value = enumElement.GetValueForEnumeration(_cmbNMTErrorBehaviour.SelectedItem as IEnumerationValue);
                    }

                }
            }
        }

        #region IEditorPageAppearance2 Members

        /// <summary>
        /// Returns a new empty list on each call, so no control is listed for online mode.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>(); }
        }

        /// <summary>
        /// Stores the flag and enables all four group boxes for both true and false.
        /// </summary>
        public bool IsOnline
        {
            set 
            {
                _bOnline = value;
                _grpHeartbeat.Enabled = true;
                _grpNMT.Enabled = true;
                _grpSync.Enabled = true;
                _grpTIME.Enabled = true;
            }
        }

        /// <summary>
        /// Always false; the page reports no separate online mode.
        /// </summary>
        public bool HasOnlineMode
        {
            get { return false; }
        }

        #endregion
    }
}
