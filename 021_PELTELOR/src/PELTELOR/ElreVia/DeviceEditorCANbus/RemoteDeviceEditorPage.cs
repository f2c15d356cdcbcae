/*
 * Shows and edits the settings of one CAN remote device connector: node ID, node guarding,
 * heartbeat producing and consuming, emergency COB-ID, TIME stamping, SYNC producing, SDO server
 * channels, reset sub-index and startup identity checks. The frame, connector ID and editor are
 * set first; Reload then calls LoadConfig to copy host parameters into the controls while
 * _bReloadActive mutes the change handlers. After that, most handlers write each edit straight
 * into the connector they fetch from the frame for modification. Save(true) writes the remaining
 * general, guarding, emergency and PDO auto-config values once _bChanged or _bNodeIDChanged is
 * set. Parameter-change events only set _bReload, and the IsHidden setter does the deferred reload
 * when the page is shown again.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// <para>
    /// Editor Page for the CANbus configuration dialog
    /// </para>
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_remote_device.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_general.htm")]
    public class RemoteDeviceEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {

        #region  Declaration

        /// <summary>
        /// Designer container that owns the error provider and the tooltip, so Dispose(true)
        /// releases them along with the page.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grGeneral;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox _ckkNoInit;
        private System.Windows.Forms.CheckBox _ckbOptionalDevice;
        private System.Windows.Forms.CheckBox _ckbResetNode;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grNodeGuard;
        private System.Windows.Forms.CheckBox _ckbEnableEmergency;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _tbEmergency;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grEmergency;
        private System.Windows.Forms.CheckBox _cbAutoConfig;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.NumericUpDown _numNodeId;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox pictureBox1;
        private System.Windows.Forms.CheckBox _ckbExpert;
        private System.Windows.Forms.CheckBox _ckbSyncProducer;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grCheckStartup;
        private System.Windows.Forms.CheckBox _ckbProductNumber;
        private System.Windows.Forms.CheckBox _ckbVendor;
        private System.Windows.Forms.CheckBox _ckbRevisionNumber;
        private System.Windows.Forms.ComboBox _cbResetSubIndex;
        private System.Windows.Forms.Button _btSDOChannelProperties;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpTIME;
        private System.Windows.Forms.NumericUpDown _numTIMECOBID;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox _ckbTIMEProducing;
        private System.Windows.Forms.CheckBox _ckbTIMEConsuming;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button _btHeartbeatProperties;
        private System.Windows.Forms.Panel _pnlNodeguarding;
        private System.Windows.Forms.NumericUpDown _numLifeTimeFactor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown _numGuardTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox _ckbEnableNodeguard;
        private System.Windows.Forms.Panel _pnlHeartbeat;
        private System.Windows.Forms.NumericUpDown _numHeartbeatProducerTime;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox _ckbEnableHeartbeatGeneration;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Frame that supplies the connector, the associated device object and the online events.
        /// Assign it through ConnectorEditorFrame so that event subscriptions follow the frame.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Selects which connector GetConnector returns. Every read and write on this page goes
        /// through this ID.
        /// </summary>
        private int _ConnectorId;
        /// <summary>
        /// Marks the page as stale. Frame parameter changes and invalid emergency formulas set it.
        /// The IsHidden setter reloads when it is set, and Save's first block compares the stored
        /// node ID with the control.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload runs. Handlers check it so that values pushed into controls by
        /// LoadConfig are not written back or counted as user changes.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Guid of the topmost object above this device, cached by IsPlcOnline after its first
        /// walk. Guid.Empty means it has not been found yet, so the walk runs again on the next
        /// call.
        /// </summary>
        private Guid _guidPlc = Guid.Empty;
        /// <summary>
        /// Capability flags read from the supported-functions parameter in LoadConfig. They stay
        /// false when that parameter or its sub-element value is missing or empty.
        /// </summary>
        private bool _bNodeguardingSupported;
        private bool _bEmcySupported;
        private bool _bHeartBeatProducingSupported;
        private bool _bHeartBeatConsumingSupported;
        /// <summary>
        /// One HeartbeatProperties per heartbeat-consumer parameter. Entry i corresponds to
        /// parameter ID CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16, and the heartbeat dialog replaces
        /// the whole list on OK.
        /// </summary>
        private ArrayList _heartbeatConsumer = new ArrayList();
        private bool _bMultipleSDOChannelsSupported;
        private bool _bTIMESupported;
        /// <summary>
        /// Set once the object dictionary holds any sub-index 1 to 254 of object 0x1011. Nothing
        /// here sets it back to false.
        /// </summary>
        private bool _bResetAvailable = false;
        /// <summary>
        /// Save writes to the device only when this flag or _bChanged is set. Its finally block
        /// clears both flags, whether or not the write succeeded.
        /// </summary>
        private bool _bNodeIDChanged = false;
        private CANopenRemoteDeviceConnectorEditor _editor;
        private bool _bChanged = false;
        /// <summary>
        /// Entry 0 is channel 1, built read-only from the node's own ID. The following entries are
        /// channels 2 and up, as allowed by the EDS access rights. The SDO dialog reads this list
        /// and replaces it.
        /// </summary>
        private List<SDOChannelProperties> _lChannelPropertiesList = new List<SDOChannelProperties>();
        /// <summary>
        /// Set when the stored SDO channel array disagrees with the EDS access rights. It forces
        /// SaveSDOChannelConfig to rewrite the array after the SDO dialog closes, even when the
        /// dialog reports no change.
        /// </summary>
        private bool _bSDOChannelPropertiesInvalid = false;
        private uint _uiNodeIDSaved = 0;
        /// <summary>
        /// Last value given to IsOnline. While it is true, showing the page does not trigger the
        /// deferred reload.
        /// </summary>
        private bool _bIsOnline = false;
        /// <summary>
        /// Either flag disables the node-ID field through UpdateControlStates.
        /// </summary>
        private bool _bPlcOnline = false;
        private bool _bDtmOnline = false;
        /// <summary>
        /// Starts true, so a page counts as hidden until the host sets IsHidden to false. That
        /// assignment is what runs a pending reload.
        /// </summary>
        private bool _bIsHidden = true;

        /// <summary>
        /// Settings checker. CheckData runs after most edits, and it also supplies the free node
        /// IDs and the duplicate node-ID table shown in the SDO channel dialog.
        /// </summary>
        private CheckCANbusSettings _check = new CheckCANbusSettings();

        #endregion

        /// <summary>
        /// Builds only the controls. No connector data is read until the frame, ConnectorId and
        /// Editor are set and Reload runs.
        /// </summary>
        public RemoteDeviceEditorPage()
        {
            InitializeComponent();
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
        /// Assigning null through the property detaches the handlers from the frame, the online
        /// manager and the FDT integration, so later online or DTM events no longer reach a page
        /// whose handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            this.ConnectorEditorFrame = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Re-queries the PLC connection and refreshes whether the node ID may be edited.
        /// </summary>
        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            _bPlcOnline = this.IsPlcOnline();
            this.UpdateControlStates();
        }

        /// <summary>
        /// Events for other objects are ignored by comparing the event's object guid with the
        /// editor's guid. The DTM state string is compared with the ToString names of the two
        /// online states, and the resulting flags are applied through UpdateControlStates. One
        /// branch also re-queries the PLC connection.
        /// </summary>
        private void OnDtmStateChanged(object sender, FdtEventArgs e)
        {
            if (e.ObjectGuid == this.ConnectorEditorFrame.Editor.ObjectGuid)
            {
                string s = APEnvironment.FdtIntegrationOrNull.GetDtmStateString(e.ProjectHandle, e.ObjectGuid);
                if (s != DtmState.DtmStateOnLine.ToString()
                    && s != DtmState.DtmStateOnLineSingleChannel.ToString())
                {
                    _bDtmOnline = true;
                }
                else
                {
                    _bDtmOnline = false;
                    _bPlcOnline = this.IsPlcOnline();
                }
                this.UpdateControlStates();
            }
        }

        /// <summary>
        /// Only the node-ID field depends on the online state here. The other groups are enabled
        /// through IsOnline and LoadConfig.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_bDtmOnline || _bPlcOnline)
                _numNodeId.Enabled = false;
            else
                _numNodeId.Enabled = true;
        }

        /// <summary>
        /// Wired both to the frame's OnlineStateChanged event and to the online manager's
        /// AfterApplicationLogout event in the ConnectorEditorFrame setter. It recomputes the PLC
        /// flag and the node-ID field state.
        /// </summary>
        private void OnOnlineStateChanged(object sender, EventArgs e)
        {
            _bPlcOnline = this.IsPlcOnline();
            this.UpdateControlStates();
        }

        #region Properties

        /// <summary>
        /// Setting this property moves all event subscriptions from the old frame to the new one. A
        /// null frame leaves the page subscribed to nothing.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // Detaching runs when the new value is null or differs from the current frame. At
                // this point ConnectorEditorFrame still returns the old frame, so the DTM-enabled
                // lookup uses the old frame's project handle and object guid.
                if (value == null || _ParentFrame != value)
                {
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                        this.ConnectorEditorFrame.OnlineStateChanged -= new EventHandler(OnOnlineStateChanged);
                        APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(this.OnOnlineStateChanged);

                        var fdt = APEnvironment.FdtIntegrationOrNull;
                        if (fdt != null && fdt.IsObjectDtmEnabled(this.ConnectorEditorFrame.Editor.ProjectHandle, this.ConnectorEditorFrame.Editor.ObjectGuid))
                            fdt.DtmStateChanged -= new DtmStateChangedEventHandler(OnDtmStateChanged);
                    }
                }
                // The FDT state handler is added only when FDT integration is present and the
                // object is DTM-enabled. The other three subscriptions are added for every
                // non-null frame.
                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(this.OnOnlineStateChanged);
                    _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    this.ConnectorEditorFrame.OnlineStateChanged += new EventHandler(OnOnlineStateChanged);

                    var fdt = APEnvironment.FdtIntegrationOrNull;
                    if (fdt != null && fdt.IsObjectDtmEnabled(this.ConnectorEditorFrame.Editor.ProjectHandle, this.ConnectorEditorFrame.Editor.ObjectGuid))
                        fdt.DtmStateChanged += new DtmStateChangedEventHandler(OnDtmStateChanged);
                }
            }
        }

        public System.Version ConfigVersion
        {
            get
            {
                return CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(this.ConnectorEditorFrame.GetAssociatedDeviceObject(false)));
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

        /// <summary>
        /// Supplies EDSHelper, OD and ExpertPDOSettings. LoadConfig dereferences it without a null
        /// check, so it must be set before Reload runs.
        /// </summary>
        public CANopenRemoteDeviceConnectorEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        #endregion

        /// <summary>
        /// Only marks the page stale. The reload itself happens in the IsHidden setter the next
        /// time the page is shown while offline.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// Ranges are set before LoadConfig. Otherwise loaded values outside the designer limits
        /// would throw inside LoadConfig and be replaced by its error fallbacks.
        /// </summary>
        public void Reload()
        {
            _numNodeId.Minimum = 1;
            _numNodeId.Maximum = 127;
            _numNodeId.Increment = 1;

            // set the minimum and maxiumum values of the value fields
            _numGuardTime.Minimum = 0;
            _numGuardTime.Maximum = 65535;
            _numGuardTime.Increment = 10;

            // The lifetime-factor minimum depends on the checkbox state from before this load, so
            // 0 is allowed only while guarding was off. The nodeguard CheckedChanged handler
            // changes it again once LoadConfig sets the checkbox.
            _numLifeTimeFactor.Minimum = _ckbEnableNodeguard.Checked ? 1 : 0;
            _numLifeTimeFactor.Maximum = 255;
            _numLifeTimeFactor.Increment = 1;

            _numHeartbeatProducerTime.Minimum = 0;
            _numHeartbeatProducerTime.Maximum = 65535;
            _numHeartbeatProducerTime.Increment = 10;

            // Set before any control is filled and cleared at the end. Handlers fired by
            // LoadConfig's assignments therefore skip their connector writes and change flags.
            _bReloadActive = true;
            LoadConfig();
            ShowExpertSettings();
            var fdt = APEnvironment.FdtIntegrationOrNull;

            // The PLC connection is checked first. The DTM state is read only when the PLC is not
            // connected and the object is DTM-enabled. Neither branch clears flags that are
            // already set.
            if (IsPlcOnline())
            {
                _bPlcOnline = true;
                UpdateControlStates();
            }
            else if (fdt != null && fdt.IsObjectDtmEnabled(this.ConnectorEditorFrame.Editor.ProjectHandle, this.ConnectorEditorFrame.Editor.ObjectGuid))
            {
                string s = fdt.GetDtmStateString(this.ConnectorEditorFrame.Editor.ProjectHandle, this.ConnectorEditorFrame.Editor.ObjectGuid);
                if (s != DtmState.DtmStateOnLine.ToString()
                    && s != DtmState.DtmStateOnLineSingleChannel.ToString())
                {
                    _bDtmOnline = true;
                    UpdateControlStates();
                }
            }
            _bReloadActive = false;
        }

        /// <summary>
        /// Walks from this device's meta-object stub up to the topmost parent and caches that guid.
        /// It then reports whether the online device for that guid is connected. Any exception, a
        /// missing stub or a missing online device yields false.
        /// </summary>
        private bool IsPlcOnline()
        {
            try
            {
                if (_guidPlc == Guid.Empty)
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ConnectorEditorFrame.Editor.ProjectHandle, ConnectorEditorFrame.Editor.ObjectGuid);
                    if (stub != null)
                    {
                        // Stops at the stub whose ParentObjectGuid is empty. For example, device →
                        // parent → root leaves stub at root, and root's guid is cached.
                        while (stub != null && stub.ParentObjectGuid != Guid.Empty)
                        {
                            stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ConnectorEditorFrame.Editor.ProjectHandle, stub.ParentObjectGuid);
                        }
                        _guidPlc = stub.ObjectGuid;
                    }
                }

                if (_guidPlc != Guid.Empty)
                {
                    var dev = APEnvironment.OnlineMgr.GetOnlineDevice(_guidPlc);
                    if (dev != null)
                    {
                        _bPlcOnline = dev.IsConnected;
                        return _bPlcOnline;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Copies each parameter group from the connector's host parameter set into the controls. A
        /// missing parameter leaves the related controls as they were, and each group has its own
        /// try/catch, so one unreadable group reports ErrorReadingParams while the rest still load.
        /// Connector parameters are bound to controls with ConnectToControl as they are read.
        /// </summary>
        private void LoadConfig()
        {
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass type = default(TypeClass);
            string st;
            object val = null;

            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            // Without a connector nothing is loaded, and the controls keep their previous values.
            if (con == null)
                return;

            // read parameters and set controls
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
                st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
                if (!string.IsNullOrEmpty(st))
                {
                    try
                    {
                        // convert IEC value to usable string
                        conv.GetInteger(st, out val, out type);
                        // A stored node ID outside 1 to 127 makes the NumericUpDown assignment
                        // throw. The catch then shows 1 and reports a read error.
                        _numNodeId.Value = Convert.ToUInt32(val);
                    }
                    catch
                    {
                        _numNodeId.Value = 1;
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
            {
                st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEIDSAVED).Value;
                if (!string.IsNullOrEmpty(st))
                {
                    try
                    {
                        // convert IEC value to usable string
                        conv.GetInteger(st, out val, out type);
                        _uiNodeIDSaved = Convert.ToUInt32(val);
                    }
                    catch
                    {

                    }
                }
            }

            // supported functions parameters
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
            {
                IParameter supportedFunctions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                if (supportedFunctions != null)
                {
                    // Each capability value is compared in upper case with bool.TrueString, so
                    // "true", "True" and "TRUE" all enable the feature. An empty value leaves both
                    // the flag and the control's enabled state unchanged.
                    st = supportedFunctions.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _bNodeguardingSupported = ((st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false);
                        _grNodeGuard.Enabled = this._bNodeguardingSupported;
                    }
                    st = supportedFunctions.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _bEmcySupported = ((st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false);
                        if (this._bEmcySupported)
                        {
                            _ckbEnableEmergency.Enabled = true;
                            _tbEmergency.Enabled = true;
                        }
                        else
                        {
                            _ckbEnableEmergency.Enabled = false;
                            _tbEmergency.Enabled = false;
                        }
                    }
                    st = supportedFunctions.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _bHeartBeatProducingSupported = ((st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false);
                        _pnlHeartbeat.Enabled = _bHeartBeatProducingSupported;
                    }
                    st = supportedFunctions.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        _bHeartBeatConsumingSupported = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                        if (_bHeartBeatConsumingSupported)
                            _btHeartbeatProperties.Enabled = true;
                        else
                            _btHeartbeatProperties.Enabled = false;
                    }
                    _btSDOChannelProperties.Enabled = false;
                    // The multiple-SDO-channel flag is read only when its sub-element exists.
                    // Otherwise it keeps its previous value, which starts as false and makes
                    // UpdateSDOChannel show a 1-of-1 count.
                    if (supportedFunctions.SubElements.Contains(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS))
                    {
                        st = supportedFunctions.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            _bMultipleSDOChannelsSupported = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                        }
                    }
                    _btSDOChannelProperties.Enabled = true;
                    // Runs inside the supported-functions block, so the SDO channel list is
                    // rebuilt only when that parameter exists. Otherwise the list keeps its
                    // previous contents.
                    LoadSDOChannelConfig(con, conv);
                    if (supportedFunctions.SubElements.Contains(CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED))
                    {
                        st = supportedFunctions.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value;
                        if (!string.IsNullOrWhiteSpace(st))
                        {
                            _bTIMESupported = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                            _ckbTIMEProducing.Enabled = _bTIMESupported;
                            _ckbTIMEConsuming.Enabled = _bTIMESupported;
                        }
                    }
                }
            }

            // general options parameters
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
            {
                IParameter generalOptions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                if (generalOptions != null)
                {
                    try
                    {
                        st = generalOptions.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            this._ckbOptionalDevice.Checked = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                        }

                        st = generalOptions.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            this._ckkNoInit.Checked = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                        }

                        st = generalOptions.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            this._ckbResetNode.Checked = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                            this._cbResetSubIndex.Enabled = this._ckbResetNode.Checked;
                        }

                        // Whether the reset-node checkbox is enabled comes from the flag's default
                        // value, not its current value. When the editor has an object dictionary,
                        // the reset sub-index block further down overwrites Enabled with
                        // _bResetAvailable.
                        st = generalOptions.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].DefaultValue;
                        if (!string.IsNullOrEmpty(st))
                        {
                            this._ckbResetNode.Enabled = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                        }
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }

            // Time Stamp
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                IParameter TIMEstamping = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                if (TIMEstamping != null)
                {
                    try
                    {
                        // time producing enable
                        TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].ConnectToControl(this._ckbTIMEProducing);
                        TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].ConnectToControl(this._ckbTIMEConsuming);
                        TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].ConnectToControl(this._numTIMECOBID);
                        st = TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value;
                        this._ckbTIMEProducing.Checked = conv.GetBoolean(st);
                        this._ckbTIMEConsuming.Tag = TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE];
                        this._ckbTIMEConsuming.Enabled = !_ckbTIMEProducing.Checked;
                        st = TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value;
                        this._ckbTIMEConsuming.Checked = conv.GetBoolean(st);
                        this._ckbTIMEProducing.Enabled = !_ckbTIMEConsuming.Checked;
                        // time producing cobid
                        st = TIMEstamping.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value;
                        if (!string.IsNullOrWhiteSpace(st))
                        {
                            // convert IEC value to usable string
                            conv.GetInteger(st, out val, out type);
                            // Only the low 29 bits are kept, so a stored 0x80000100 loads as
                            // 0x100. A masked value above the control's maximum of 2047 makes the
                            // assignment throw, which lands in the catch and reports the read
                            // error.
                            this._numTIMECOBID.Value = 0x1FFFFFFF & Convert.ToUInt32(val);
                        }
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }

            // nodeguarding parameters
            bool zeroLifetime = true;
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
            {
                IParameter nodeGuarding = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                if (nodeGuarding != null)
                {
                    try
                    {
                        nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].ConnectToControl(this._numGuardTime);

                        // guardtime
                        st = nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            // convert IEC value to usable string
                            conv.GetInteger(st, out val, out type);
                            this._numGuardTime.Value = Convert.ToUInt32(val);
                        }
                        nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].ConnectToControl(this._numLifeTimeFactor);

                        // lifetimefactor
                        st = nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            // convert IEC value to usable string
                            conv.GetInteger(st, out val, out type);
                            var value = Convert.ToUInt16(val);
                            if (value > 0)
                            {
                                this._numLifeTimeFactor.Value = value;
                                zeroLifetime = false;
                            }
                        }
                        new List<IDataElement>() { nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME], nodeGuarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR] }.ConnectToControl(this._pnlNodeguarding);
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            // For example, a guard time of 100 with a factor of 0 loads unchecked. Setting Checked
            // fires the nodeguard handler, which is not gated by _bReloadActive, so it also
            // adjusts the minimums and may write defaults or zeros into the two numeric fields.
            this._ckbEnableNodeguard.Checked = (this._numLifeTimeFactor.Value > 0) && (this._numGuardTime.Value > 0) && _bNodeguardingSupported && (!zeroLifetime);
            // emergency parameters
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
            {
                IParameter emergency = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                if (emergency != null)
                {
                    try
                    {
                        emergency.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].ConnectToControl(this._pnlHeartbeat);
                        st = emergency.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            this._ckbEnableEmergency.Checked = (st.ToUpperInvariant() == bool.TrueString.ToUpperInvariant()) ? true : false;
                        }
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            // The emergency text box is usable only when the emergency checkbox is set and the
            // device supports EMCY.
            if (this._ckbEnableEmergency.Checked && this._bEmcySupported)
                this._tbEmergency.Enabled = true;
            else
                this._tbEmergency.Enabled = false;

            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
            {
                IParameter emcycobid = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
                emcycobid.ConnectToControl(this._tbEmergency);
                st = emcycobid.Value;
                if (!string.IsNullOrEmpty(st))
                {
                    // The stored value is shown in IEC form. The text '0x80' becomes 16#80 after
                    // the quotes are stripped, the text is upper-cased and 0X is replaced. Save
                    // puts the quotes back around the text.
                    st = st.Replace("'", "");
                    st = st.ToUpperInvariant();
                    if (st.Contains("0X"))
                    {
                        st = st.Replace("0X", "16#");
                    }
                    this._tbEmergency.Text = st;
                }
            }

            // heartbeat parameters
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
            {
                IParameter heartbeatProducer = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                heartbeatProducer.ConnectToControl(this._numHeartbeatProducerTime);
                heartbeatProducer.ConnectToControl(this._pnlHeartbeat);
                st = heartbeatProducer.Value;
                if (!string.IsNullOrEmpty(st))
                {
                    try
                    {
                        // convert IEC value to usable string
                        conv.GetInteger(st, out val, out type);
                        this._numHeartbeatProducerTime.Value = Convert.ToUInt32(val);
                    }
                    catch
                    {
                        this._numHeartbeatProducerTime.Value = 0;
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }
            // Heartbeat generation loads as on only for a nonzero producer time on a device that
            // supports it. The CheckedChanged handler that fires here may also change the field's
            // minimum.
            this._ckbEnableHeartbeatGeneration.Checked = (this._numHeartbeatProducerTime.Value != 0) && this._bHeartBeatProducingSupported;

            // all heartbeats
            _heartbeatConsumer.Clear();
            // Consumers are stored at IDs 16 apart: base, base+16, base+32 and so on. The loop
            // stops at the first ID that is missing, so one gap hides every later consumer.
            for (int i = 0; con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16); i++)
            {
                IParameter hbConsumer = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
                if (hbConsumer != null)
                {
                    try
                    {
                        HeartbeatProperties hbProperty = new HeartbeatProperties();

                        st = hbConsumer.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            // convert IEC value to usable string
                            conv.GetInteger(st, out val, out type);
                            hbProperty.usNodeID = Convert.ToUInt16(val);
                        }
                        st = hbConsumer.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
                        if (!string.IsNullOrEmpty(st))
                        {
                            // convert IEC value to usable string
                            conv.GetInteger(st, out val, out type);
                            hbProperty.usHeartbeatTime = Convert.ToUInt16(val);
                        }
                        // An entry counts as enabled only when its heartbeat time is nonzero. A
                        // node ID without a time stays disabled.
                        if (hbProperty.usHeartbeatTime != 0)
                            hbProperty.bEnabled = true;
                        // The entry is read-only when the consumer parameter is not writable. The
                        // heartbeat dialog receives this flag with the list.
                        hbProperty.bReadOnly = !hbConsumer.IsWritable();

                        _heartbeatConsumer.Add(hbProperty);
                    }
                    catch
                    {
                        APEnvironment.Engine.MessageService.Error(Strings.ErrorReadingParams);
                    }
                }
            }

            // PDO AutoConfig parameter
            if (_editor.EDSHelper != null && _editor.EDSHelper.HasModules())
            {
                this._cbAutoConfig.Visible = true;
                this._cbAutoConfig.Enabled = true;

                if (con.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                {
                    st = con.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG).Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        // convert IEC value to bool
                        this._cbAutoConfig.Checked = conv.GetBoolean(st);
                    }
                }
                else
                {
                    this._cbAutoConfig.Checked = true;
                }
            }
            else
            {
                this._cbAutoConfig.Visible = false;
            }

            if (_editor.OD != null)
            {
                // SYNC producing can be edited only when the object dictionary has objects 0x1005
                // and 0x1006 at sub-index 0. The checkbox mirrors bit 30 of the SYNC COB-ID:
                // 0x40000080 loads as checked and 0x80 as unchecked. A conversion failure reads as
                // 0.
                if (_editor.OD.GetObject(0x1005, 0) != null && _editor.OD.GetObject(0x1006, 0) != null)
                {
                    IParameter sync = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
                    if (sync != null)
                    {
                        sync.ConnectToControl(_ckbSyncProducer);
                        _ckbSyncProducer.Enabled = true;

                        uint dwCob = 0;
                        try
                        {
                            conv.GetInteger(sync.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out val, out type);
                            dwCob = Convert.ToUInt32(val);
                        }
                        catch { }
                        _ckbSyncProducer.Checked = ((dwCob & 0x40000000) != 0) ? true : false;
                    }
                }
                else
                {
                    _ckbSyncProducer.Enabled = false;
                }
            }

            UpdateStartupChecks(con);

            if (_editor.OD != null)
            {
                _cbResetSubIndex.Items.Clear();
                int nSelectedSubIndex = -1;
                bool bSelectedFound = false;
                if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                {
                    Int32.TryParse(con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX).Value, out nSelectedSubIndex);
                }
                // Lists every sub-index 1 to 254 of object 0x1011 found in the object dictionary.
                // The stored selection is chosen when it appears; otherwise the first item is
                // selected.
                for (int i = 1; i < 0xFF; i++)
                {
                    if (_editor.OD.GetObject(0x1011, (byte)i) != null)
                    {
                        this._bResetAvailable = true;
                        // Sub-indices are zero-padded to three digits, such as prefix+"002". The
                        // combo box is sorted by text, so the padding keeps the items in numeric
                        // order. The selection handler and the tooltip parse the number back after
                        // the prefix.
                        var index = _cbResetSubIndex.Items.Add(Strings.CheckboxResetSubIndex + i.ToString("000"));
                        if (nSelectedSubIndex == i)
                        {
                            this._cbResetSubIndex.SelectedIndex = index;
                            bSelectedFound = true;
                        }
                    }
                }
                if (!bSelectedFound && this._bResetAvailable)
                    this._cbResetSubIndex.SelectedIndex = 0;
                this._ckbResetNode.Enabled = this._bResetAvailable;
                this._cbResetSubIndex.Enabled = this._bResetAvailable;
            }
            UpdateHeartbeatNodeguarding();
            UpdateSDOChannel();

            // Parsed with bool.TryParse, which matches the bool.ToString text written by the
            // expert handler. An unparsable value yields false and also switches the editor's
            // ExpertPDOSettings off.
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
            {
                st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS).Value;
                if (!string.IsNullOrEmpty(st))
                {
                    bool bExpert;
                    bool.TryParse(st, out bExpert);
                    this._ckbExpert.Checked = bExpert;
                    _editor.ExpertPDOSettings = bExpert;
                }
            }
        }

        /// <summary>
        /// Each checkbox mirrors the Download flag of its identity-check parameter, and the
        /// handlers toggle that flag. A parameter that is missing disables its checkbox instead.
        /// </summary>
        private void UpdateStartupChecks(IConnector con)
        {
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CHECKVENDORDID))
            {
                var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKVENDORDID);
                this._ckbVendor.Checked = param.Download;
                param.ConnectToControl(this._ckbVendor);
            }
            else
                this._ckbVendor.Enabled = false;

            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER))
            {
                var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER);
                this._ckbProductNumber.Checked = param.Download;
                param.ConnectToControl(this._ckbProductNumber);
            }
            else
                this._ckbProductNumber.Enabled = false;

            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER))
            {
                var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER);
                this._ckbRevisionNumber.Checked = param.Download;
                param.ConnectToControl(this._ckbRevisionNumber);
            }
            else
                this._ckbRevisionNumber.Enabled = false;
        }

        /// <summary>
        /// Rebuilds the SDO channel list. Channel 1 always holds the current node ID and cannot be
        /// edited. Channels 2 and up are added only when the EDS file provides server-channel
        /// access rights, filled from the stored configuration array when both of its parameters
        /// exist.
        /// </summary>
        private void LoadSDOChannelConfig(IConnector con, IConverterFromIEC conv)
        {
            this._lChannelPropertiesList = new List<SDOChannelProperties>();
            object val = null;
            SDOChannelProperties channelProperites = new SDOChannelProperties();
            channelProperites.bEnabled = true;
            channelProperites.bReadOnly = true;
            channelProperites.byChannel = 1;
            channelProperites.usNodeID = (ushort)_numNodeId.Value;
            this._lChannelPropertiesList.Add(channelProperites);
            _bSDOChannelPropertiesInvalid = false;
            if (this._editor.EDSHelper != null && this._editor.EDSHelper.EDSFile != null && this._editor.EDSHelper.EDSFile is ICanEdsFile3)
            {
                ICanEdsFile3 emdsFile = _editor.EDSHelper.EDSFile as ICanEdsFile3;
                int nServerChannelCount = 0;
                bool bConfigValid = false;
                // Entry 0 of the access-right list is skipped. Entry i describes channel i+1,
                // whose node ID sits at array element i-1 of the stored configuration.
                List<int> filteredAccessRightList = emdsFile.GetSDOServerChannelAccessRights();
                byte[] bytArray = null;
                if (con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH)
                    && con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                {
                    IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                    TypeClass type = default(TypeClass);
                    if (param != null)
                    {
                        conv.GetInteger(param.Value, out val, out type);
                        nServerChannelCount = Convert.ToInt32(val);
                        bConfigValid = true;
                    }
                    if (bConfigValid)
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                        if (param != null)
                        {
                            // The array is converted using the stored configuration length as its
                            // element count.
                            bytArray = ConvertHelper.ConvertStringToArray(param.Value, nServerChannelCount);
                        }
                    }
                }
                // Config entry exists
                if (bConfigValid && bytArray != null)
                {
                    // With access rights [x,3,3,3] and stored bytes [5,0,9], the loop adds channel
                    // 2 with node 5 enabled, channel 3 with node 0 disabled, and channel 4 with
                    // node 9 enabled. Entries equal to 0 or 5 add no channel, and a nonzero byte
                    // stored for them marks the configuration invalid.
                    for (int i = 1; i < filteredAccessRightList.Count; i++)
                    {
                        if (filteredAccessRightList[i] == 0 || filteredAccessRightList[i] == 5)
                        {
                            // expected server channel must not exis!
                            if (i <= bytArray.Length && bytArray[i - 1] != 0)
                                this._bSDOChannelPropertiesInvalid = true;
                        }
                        else
                        {
                            channelProperites = new SDOChannelProperties();
                            channelProperites.byChannel = (byte)(i + 1);
                            channelProperites.bReadOnly = false;
                            if (i <= bytArray.Length)
                            {
                                channelProperites.usNodeID = bytArray[i - 1];
                            }
                            else
                            {
                                channelProperites.usNodeID = 0;
                            }
                            channelProperites.bEnabled = channelProperites.usNodeID != 0;
                            this._lChannelPropertiesList.Add(channelProperites);
                        }
                    }
                    // A stored array at least as long as the access-right list also counts as
                    // invalid. With four access entries, four or more stored bytes set the flag.
                    if (filteredAccessRightList.Count <= bytArray.Length)
                        this._bSDOChannelPropertiesInvalid = true;
                }
                else // no config entry exists
                {
                    // Without a stored configuration, every permitted channel is offered disabled
                    // with node 0.
                    for (int i = 1; i < filteredAccessRightList.Count; i++)
                    {
                        if ((filteredAccessRightList[i] != 0) && (filteredAccessRightList[i] != 5))
                        {
                            channelProperites = new SDOChannelProperties();
                            channelProperites.byChannel = (byte)(i + 1);
                            channelProperites.bReadOnly = false;
                            channelProperites.usNodeID = 0;
                            channelProperites.bEnabled = false;
                            this._lChannelPropertiesList.Add(channelProperites);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the page changed and requests the connector with the flag set to true, as the
        /// handlers that write to the connector do. Changes made while Reload runs are ignored.
        /// </summary>
        private void SetProjectChange(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                this._bChanged = true;
                this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
            }
        }

        /// <summary>
        /// Save the device editor
        /// </summary>
        public void Save(bool bCommit)
        {
            // Before committing a stale page with no pending edits, the node ID stored in the
            // connector is compared with the control. If they differ, the control is set to the
            // stored value and the page is marked changed, so the write below still runs.
            if (bCommit && _bReload && !this._bChanged)
            {
                // retrieve the IConnector according to the ConnectorId
                var con = ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
                var conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                TypeClass type = default(TypeClass);
                string st;
                object val = null;
                uint uiNodeID = 0;
                if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                {
                    st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
                    if (!string.IsNullOrEmpty(st))
                    {
                        try
                        {
                            // convert IEC value to usable uint
                            conv.GetInteger(st, out val, out type);
                            uiNodeID = Convert.ToUInt32(val);
                        }
                        catch
                        {
                            uiNodeID = 1;
                        }
                    }
                }
                if (uiNodeID != _numNodeId.Value)
                {
                    try
                    {
                        // Assigning the value fires the node-ID handler, which writes the
                        // connector and rechecks COB-IDs. A value outside 1 to 127 throws, but the
                        // finally block still marks the page changed.
                        _numNodeId.Value = uiNodeID;
                    }
                    finally
                    {
                        _bChanged = true;
                    }
                }
            }

            if (bCommit)
            {
                if (this._bChanged || this._bNodeIDChanged)
                {
                    try
                    {
                        // The IEC converter is created with hexadecimal display, so booleans
                        // written through it use IEC text. converterFromIEC is cast to
                        // IConverterFromIEC2 and may be null.
                        var currentVersion = this.ConfigVersion;
                        var converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                        var converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;

                        var devobject = this.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                        IConnector con = null;
                        // An early return still runs the outer finally block, so the change flags
                        // are cleared even though nothing was written.
                        if (devobject == null)
                        {
                            return;
                        }

                        con = CANHelper.GetRemoteDeviceConnector(devobject);
                        if (con == null)
                        {
                            return;
                        }

                        // set node id 
                        try
                        {
                            // A copy of the node ID is kept under NODEIDSAVED. If that parameter
                            // is missing, it is created with no access and with download switched
                            // off.
                            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
                            {
                                con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEIDSAVED).Value = _numNodeId.Value.ToString();
                            }
                            else
                            {
                                var param = con.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_NODEIDSAVED, CANConstants.CAN_PARAMETER_NODEIDSAVED, AccessRight.NoAccess, AccessRight.NoAccess, ChannelType.NoChannel, "std:uint") as IParameter4;
                                if (param != null)
                                {
                                    param.SetDownload(false);
                                    param.Value = _numNodeId.Value.ToString();
                                }
                            }
                            con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = _numNodeId.Value.ToString();

                            IParameter paramnodeOption = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                            if (paramnodeOption != null)
                            {
                                // The DCF-write flag is always reset to FALSE on save. The three
                                // option flags are written as TRUE or FALSE, matching the
                                // upper-case comparison LoadConfig uses.
                                paramnodeOption.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE].Value = "FALSE";
                                paramnodeOption.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value = this._ckbOptionalDevice.Checked.ToString().ToUpperInvariant();
                                paramnodeOption.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value = this._ckkNoInit.Checked.ToString().ToUpperInvariant();
                                paramnodeOption.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value = this._ckbResetNode.Checked.ToString().ToUpperInvariant();

                            }
                            // set parameter for node guarding
                            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                            {
                                IParameter cobParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                                if (cobParam != null)
                                {
                                    cobParam.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = _numGuardTime.Value.ToString();
                                    cobParam.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = _numLifeTimeFactor.Value.ToString();

                                    if (currentVersion >= new Version(3, 5, 1, 0))
                                    {
                                        if (cobParam is IParameter4)
                                            (cobParam as IParameter4).SetDownload(this._ckbEnableNodeguard.Checked);
                                    }
                                }
                            }

                            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                            {
                                IParameter cobParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                                if (currentVersion >= new Version(3, 5, 1, 0))
                                {
                                    if (cobParam != null && cobParam is IParameter4)
                                        (cobParam as IParameter4).SetDownload(this._ckbEnableHeartbeatGeneration.Checked);
                                }
                            }

                            // set parameter for node emcy
                            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
                            {
                                IParameter cobParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                                if (cobParam != null)
                                {
                                    cobParam.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = this._ckbEnableEmergency.Checked.ToString().ToUpperInvariant();
                                }
                                // The emergency COB-ID is written only when the text box shows no
                                // validation error, wrapped in single quotes. Text such as 16#80
                                // is stored as '16#80'.
                                if (this._errorProvider.GetError(this._tbEmergency) == "")
                                {
                                    con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID).Value = "'" + _tbEmergency.Text + "'";
                                }
                            }
                        }
                        catch
                        {
                            APEnvironment.Engine.MessageService.Error(Strings.ErrorSavingParams);
                        }

                        // save Pdo AutoConfig
                        bool bAutoConfigNow = false;
                        if (con.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                        {
                            IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG);
                            bAutoConfigNow = !converterFromIEC.GetBoolean(param.Value) && this._cbAutoConfig.Checked;
                            param.Value = converterToIEC.GetBoolean(this._cbAutoConfig.Checked);
                        }
                        else
                        {
                            bAutoConfigNow = this._cbAutoConfig.Checked;
                            IParameter param = con.HostParameterSet.AddParameter(CANConstants.CAN_PDO_AUTOCONFIG,
                                                                        "PDO_Autoconfig",
                                                                        AccessRight.NoAccess,
                                                                        AccessRight.NoAccess,
                                                                        ChannelType.NoChannel,
                                                                        "std:BOOL");
                            if (param != null)
                            {
                                param.Value = converterToIEC.GetBoolean(this._cbAutoConfig.Checked);
                            }
                        }

                        // Both the receive (false) and transmit (true) PDO mappings are
                        // regenerated through separate helpers on the device object that is being
                        // modified.
                        if (bAutoConfigNow)
                        {
                            PDOHelper pdoHelperRx = new PDOHelper(false, devobject, this._editor.EDSHelper);
                            pdoHelperRx.CreateAutoConfig(true, false);
                            PDOHelper pdoHelperTx = new PDOHelper(true, devobject, this._editor.EDSHelper);
                            pdoHelperTx.CreateAutoConfig(true, false);
                        }
                        // Reached only if nothing above threw. The empty catch swallows failures
                        // in the PDO or parameter code, so a failed commit leaves _bReload set
                        // while the finally block still clears the change flags.
                        _bReload = false;
                    }
                    catch
                    {

                    }
                    finally
                    {
                        this._bChanged = false;
                        this._bNodeIDChanged = false;
                    }

                }
            }

        }

        /// <summary>
        /// Writes the SDO channel list as a configuration array and its length. Channel 2 goes into
        /// element 0, channel 3 into element 1, and so on. When no channel above 1 is enabled, both
        /// parameters are removed.
        /// </summary>
        private void SaveSDOChannelConfig(IConnector conToModify)
        {
            // find highest used server channel
            int nHighestChannel = 0;
            int nServerChannels = 0;
            IParameterSection configSect = null;

            List<SDOChannelProperties> lUsedChannels = new List<SDOChannelProperties>(_lChannelPropertiesList);
            // Drops disabled channels from the end only. A disabled channel between enabled ones
            // stays, so that it keeps its slot in the array.
            for (int i = lUsedChannels.Count - 1; i >= 0; i--)
            {
                if (lUsedChannels[i].bEnabled)
                    break;
                lUsedChannels.RemoveAt(i);
            }

            // Removes entry 0, the fixed channel 1, which is never stored in the array. This
            // expects the list to still hold at least one entry after trimming.
            lUsedChannels.RemoveAt(0);
            foreach (SDOChannelProperties curProperty in lUsedChannels)
            {
                if (curProperty.byChannel > nHighestChannel)
                    nHighestChannel = curProperty.byChannel;
            }
            // Converts the highest channel number into the array length. A highest channel of 4
            // gives 3 elements, covering channels 2, 3 and 4.
            nHighestChannel--;

            if (nHighestChannel > 0)
            {
                IParameter param = null;
                IParameterSet2 parameterSet2 = conToModify.HostParameterSet as IParameterSet2;

                // remove channel config if present when server channel count changed
                if (nHighestChannel != nServerChannels && conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                {
                    conToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                }

                if (!conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
                {
                    // Looks for the top-level section named CAN-Parameter and adds the length
                    // parameter there. When no string table or no section is found, the parameter
                    // is added through the plain AddParameter overload instead.
                    if (parameterSet2 != null && parameterSet2.StringTable != null)
                    {
                        foreach (IParameterSection parSec in parameterSet2.GetTopLevelSections())
                        {
                            if (String.Equals(parSec.Name, "CAN-Parameter"))
                            {
                                configSect = parSec as IParameterSection2;
                                break;
                            }
                        }

                        IStringRef isectionName = parameterSet2.StringTable.CreateStringRef("", "", "");
                        IStringRef istrName = parameterSet2.StringTable.CreateStringRef("", "", "SDOChannelConfigLength");
                        if (configSect != null)
                            param = parameterSet2.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, istrName, isectionName,
                                                                                                                    AccessRight.Read, AccessRight.Read,
                                                                                                                    ChannelType.NoChannel, "std:USINT", configSect);
                    }
                    if (configSect == null)
                        param = conToModify.HostParameterSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH,
                                                                    "SDOChannelConfigLength",
                                                                    AccessRight.Read,
                                                                    AccessRight.Read,
                                                                    ChannelType.NoChannel,
                                                                    "std:USINT");
                }
                else
                {
                    param = conToModify.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                }

                if (param != null)
                {
                    param.Value = nHighestChannel.ToString();
                }

                if (!conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                {
                    // The array type is sized from the length; three channels give std:ARRAY[0..2]
                    // OF USINT.
                    String stType = "std:ARRAY[0.." + (nHighestChannel - 1).ToString() + "] OF USINT";

                    if (parameterSet2 != null && parameterSet2.StringTable != null)
                    {
                        if (configSect == null)
                        {
                            foreach (IParameterSection parSec in parameterSet2.GetTopLevelSections())
                            {
                                if (String.Equals(parSec.Name, "CAN-Parameter"))
                                {
                                    configSect = parSec as IParameterSection2;
                                    break;
                                }
                            }
                        }
                        IStringRef isectionName = parameterSet2.StringTable.CreateStringRef("", "", "");
                        IStringRef istrName = parameterSet2.StringTable.CreateStringRef("", "", "SDOChannelConfig");
                        if (configSect != null)
                            param = parameterSet2.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, istrName, isectionName,
                                                                                                                    AccessRight.Read, AccessRight.Read,
                                                                                                                    ChannelType.NoChannel, stType, configSect);
                    }
                    if (configSect == null)
                        param = conToModify.HostParameterSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG,
                                                                    "SDOChannelConfig",
                                                                    AccessRight.Read,
                                                                    AccessRight.Read,
                                                                    ChannelType.NoChannel,
                                                                    stType);
                }
                else
                {
                    param = conToModify.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                }

                if (param != null)
                {
                    // The trimmed list [ch2 node 5, ch3 disabled, ch4 node 9] fills the bytes [5,
                    // 0, 9]. A channel number that is missing from the list leaves its byte at 0,
                    // and a disabled channel also writes 0.
                    byte[] bTableData = new byte[nHighestChannel];
                    int nEnabledIndex = 0;
                    for (int i = 0; i < nHighestChannel; i++)
                    {
                        if (nEnabledIndex < lUsedChannels.Count && lUsedChannels[nEnabledIndex].byChannel == i + 2)
                        {
                            bTableData[i] = lUsedChannels[nEnabledIndex].bEnabled ? (byte)lUsedChannels[nEnabledIndex].usNodeID : (byte)0;
                            nEnabledIndex++;
                        }
                        else
                        {
                            bTableData[i] = 0;
                        }
                    }
                    string stData = ConvertHelper.ConvertArrayToString(bTableData);
                    param.Value = stData;
                }
            }
            else
            {
                if (conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH))
                    conToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                if (conToModify.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                    conToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
            }
        }

        /// <summary>
        /// Returns the first section whose name matches exactly, or null if there is none.
        /// </summary>
        private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                    return section;
            }
            return null;
        }

        /// <summary>
        /// Looks up stName among the top-level sections when subsection is null, otherwise among
        /// the sub-sections of subsection, and creates it there if missing. Creation needs the
        /// parameter set's string table; without one the result is null. param must not be null.
        /// </summary>
        private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2 section = null;
            IParameterSection2[] sections;
            if (subsection == null)
                sections = param.GetTopLevelSections();
            else
                sections = subsection.SubSections;
            section = FindSection(sections, stName);
            if (section == null)
            {
                IStringTable it = param.StringTable;
                if (it != null)
                {
                    if (subsection == null)
                        section = param.AddParameterSection(it.CreateStringRef("", "", stName),
                                                                    it.CreateStringRef("", "", ""), -1);
                    else
                        section = subsection.AddSubSection(it.CreateStringRef("", "", stName),
                                                                    it.CreateStringRef("", "", ""), -1);
                }

            }
            return section;
        }


        /// <summary>
        /// Designer layout. It also wires every control event used on this page, sets the node-ID
        /// range 1 to 127, and gives the TIME COB-ID field hexadecimal display, a maximum of 2047
        /// and a start value of 256, shown as 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceEditorPage));
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._grNodeGuard = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._pnlNodeguarding = new System.Windows.Forms.Panel();
            this._numLifeTimeFactor = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._numGuardTime = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._ckbEnableNodeguard = new System.Windows.Forms.CheckBox();
            this._pnlHeartbeat = new System.Windows.Forms.Panel();
            this._numHeartbeatProducerTime = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._ckbEnableHeartbeatGeneration = new System.Windows.Forms.CheckBox();
            this._btHeartbeatProperties = new System.Windows.Forms.Button();
            this._grCheckStartup = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbRevisionNumber = new System.Windows.Forms.CheckBox();
            this._ckbProductNumber = new System.Windows.Forms.CheckBox();
            this._ckbVendor = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._grEmergency = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._ckbEnableEmergency = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this._tbEmergency = new System.Windows.Forms.TextBox();
            this._grpTIME = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this._ckbTIMEConsuming = new System.Windows.Forms.CheckBox();
            this._numTIMECOBID = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this._ckbTIMEProducing = new System.Windows.Forms.CheckBox();
            this._grGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._btSDOChannelProperties = new System.Windows.Forms.Button();
            this._cbResetSubIndex = new System.Windows.Forms.ComboBox();
            this._ckbSyncProducer = new System.Windows.Forms.CheckBox();
            this._ckbExpert = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.HighQualitySmoothPictureBox();
            this._numNodeId = new System.Windows.Forms.NumericUpDown();
            this._ckbResetNode = new System.Windows.Forms.CheckBox();
            this._ckbOptionalDevice = new System.Windows.Forms.CheckBox();
            this._ckkNoInit = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this._cbAutoConfig = new System.Windows.Forms.CheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this._grNodeGuard.SuspendLayout();
            this._pnlNodeguarding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).BeginInit();
            this._pnlHeartbeat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).BeginInit();
            this._grCheckStartup.SuspendLayout();
            this.panel1.SuspendLayout();
            this._grEmergency.SuspendLayout();
            this._grpTIME.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).BeginInit();
            this._grGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeId)).BeginInit();
            this.SuspendLayout();
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._grNodeGuard, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._grCheckStartup, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _grNodeGuard
            // 
            this._grNodeGuard.BackColor = System.Drawing.Color.Transparent;
            this._grNodeGuard.Collapsible = true;
            this._grNodeGuard.Controls.Add(this._pnlNodeguarding);
            this._grNodeGuard.Controls.Add(this._pnlHeartbeat);
            this._grNodeGuard.Controls.Add(this._btHeartbeatProperties);
            this._grNodeGuard.ExpandedHeight = 115;
            resources.ApplyResources(this._grNodeGuard, "_grNodeGuard");
            this._grNodeGuard.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grNodeGuard.HeaderTooltip = null;
            this._grNodeGuard.Name = "_grNodeGuard";
            this._grNodeGuard.TabStop = true;
            // 
            // _pnlNodeguarding
            // 
            this._pnlNodeguarding.Controls.Add(this._numLifeTimeFactor);
            this._pnlNodeguarding.Controls.Add(this.label3);
            this._pnlNodeguarding.Controls.Add(this._numGuardTime);
            this._pnlNodeguarding.Controls.Add(this.label2);
            this._pnlNodeguarding.Controls.Add(this._ckbEnableNodeguard);
            resources.ApplyResources(this._pnlNodeguarding, "_pnlNodeguarding");
            this._pnlNodeguarding.Name = "_pnlNodeguarding";
            this._pnlNodeguarding.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _numLifeTimeFactor
            // 
            resources.ApplyResources(this._numLifeTimeFactor, "_numLifeTimeFactor");
            this._numLifeTimeFactor.Name = "_numLifeTimeFactor";
            this._numLifeTimeFactor.ValueChanged += new System.EventHandler(this.SetProjectChange);
            this._numLifeTimeFactor.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _numGuardTime
            // 
            resources.ApplyResources(this._numGuardTime, "_numGuardTime");
            this._numGuardTime.Name = "_numGuardTime";
            this._numGuardTime.ValueChanged += new System.EventHandler(this._numGuardTime_ValueChanged);
            this._numGuardTime.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _ckbEnableNodeguard
            // 
            resources.ApplyResources(this._ckbEnableNodeguard, "_ckbEnableNodeguard");
            this._ckbEnableNodeguard.Name = "_ckbEnableNodeguard";
            this._ckbEnableNodeguard.CheckedChanged += new System.EventHandler(this._ckbEnableNodeguard_CheckedChanged);
            this._ckbEnableNodeguard.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _pnlHeartbeat
            // 
            this._pnlHeartbeat.Controls.Add(this._numHeartbeatProducerTime);
            this._pnlHeartbeat.Controls.Add(this.label6);
            this._pnlHeartbeat.Controls.Add(this._ckbEnableHeartbeatGeneration);
            resources.ApplyResources(this._pnlHeartbeat, "_pnlHeartbeat");
            this._pnlHeartbeat.Name = "_pnlHeartbeat";
            this._pnlHeartbeat.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _numHeartbeatProducerTime
            // 
            resources.ApplyResources(this._numHeartbeatProducerTime, "_numHeartbeatProducerTime");
            this._numHeartbeatProducerTime.Name = "_numHeartbeatProducerTime";
            this._numHeartbeatProducerTime.ValueChanged += new System.EventHandler(this._numHeartbeatProducerTime_ValueChanged);
            this._numHeartbeatProducerTime.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _ckbEnableHeartbeatGeneration
            // 
            resources.ApplyResources(this._ckbEnableHeartbeatGeneration, "_ckbEnableHeartbeatGeneration");
            this._ckbEnableHeartbeatGeneration.Name = "_ckbEnableHeartbeatGeneration";
            this._ckbEnableHeartbeatGeneration.CheckedChanged += new System.EventHandler(this._ckbEnableHeartbeatGeneration_CheckedChanged);
            this._ckbEnableHeartbeatGeneration.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _btHeartbeatProperties
            // 
            resources.ApplyResources(this._btHeartbeatProperties, "_btHeartbeatProperties");
            this._btHeartbeatProperties.Name = "_btHeartbeatProperties";
            this._btHeartbeatProperties.Click += new System.EventHandler(this._btHeartbeatProperties_Click);
            // 
            // _grCheckStartup
            // 
            this._grCheckStartup.BackColor = System.Drawing.Color.Transparent;
            this._grCheckStartup.Collapsible = true;
            this._grCheckStartup.Controls.Add(this._ckbRevisionNumber);
            this._grCheckStartup.Controls.Add(this._ckbProductNumber);
            this._grCheckStartup.Controls.Add(this._ckbVendor);
            this._grCheckStartup.ExpandedHeight = 48;
            resources.ApplyResources(this._grCheckStartup, "_grCheckStartup");
            this._grCheckStartup.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grCheckStartup.HeaderTooltip = null;
            this._grCheckStartup.Name = "_grCheckStartup";
            this._grCheckStartup.TabStop = true;
            // 
            // _ckbRevisionNumber
            // 
            resources.ApplyResources(this._ckbRevisionNumber, "_ckbRevisionNumber");
            this._ckbRevisionNumber.Name = "_ckbRevisionNumber";
            this._ckbRevisionNumber.UseVisualStyleBackColor = true;
            this._ckbRevisionNumber.CheckedChanged += new System.EventHandler(this._ckbRevisionNumber_CheckedChanged);
            // 
            // _ckbProductNumber
            // 
            resources.ApplyResources(this._ckbProductNumber, "_ckbProductNumber");
            this._ckbProductNumber.Name = "_ckbProductNumber";
            this._ckbProductNumber.UseVisualStyleBackColor = true;
            this._ckbProductNumber.CheckedChanged += new System.EventHandler(this._ckbProductNumber_CheckedChanged);
            // 
            // _ckbVendor
            // 
            resources.ApplyResources(this._ckbVendor, "_ckbVendor");
            this._ckbVendor.Name = "_ckbVendor";
            this._ckbVendor.UseVisualStyleBackColor = true;
            this._ckbVendor.CheckedChanged += new System.EventHandler(this._ckbVendor_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._grEmergency);
            this.panel1.Controls.Add(this._grpTIME);
            this.panel1.Name = "panel1";
            // 
            // _grEmergency
            // 
            this._grEmergency.BackColor = System.Drawing.Color.Transparent;
            this._grEmergency.Collapsible = true;
            this._grEmergency.Controls.Add(this._ckbEnableEmergency);
            this._grEmergency.Controls.Add(this.label5);
            this._grEmergency.Controls.Add(this._tbEmergency);
            this._grEmergency.ExpandedHeight = 88;
            resources.ApplyResources(this._grEmergency, "_grEmergency");
            this._grEmergency.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grEmergency.HeaderTooltip = null;
            this._grEmergency.Name = "_grEmergency";
            this._grEmergency.TabStop = true;
            // 
            // _ckbEnableEmergency
            // 
            resources.ApplyResources(this._ckbEnableEmergency, "_ckbEnableEmergency");
            this._ckbEnableEmergency.Name = "_ckbEnableEmergency";
            this._ckbEnableEmergency.CheckedChanged += new System.EventHandler(this._ckbEnableEmergency_CheckedChanged);
            this._ckbEnableEmergency.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _tbEmergency
            // 
            resources.ApplyResources(this._tbEmergency, "_tbEmergency");
            this._tbEmergency.Name = "_tbEmergency";
            this._tbEmergency.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            this._tbEmergency.TextChanged += new System.EventHandler(this.Emergency_TextChanged);
            // 
            // _grpTIME
            // 
            this._grpTIME.BackColor = System.Drawing.Color.Transparent;
            this._grpTIME.Collapsible = true;
            this._grpTIME.Controls.Add(this.label4);
            this._grpTIME.Controls.Add(this._ckbTIMEConsuming);
            this._grpTIME.Controls.Add(this._numTIMECOBID);
            this._grpTIME.Controls.Add(this.label7);
            this._grpTIME.Controls.Add(this._ckbTIMEProducing);
            this._grpTIME.ExpandedHeight = 110;
            resources.ApplyResources(this._grpTIME, "_grpTIME");
            this._grpTIME.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grpTIME.HeaderTooltip = null;
            this._grpTIME.Name = "_grpTIME";
            this._grpTIME.TabStop = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _ckbTIMEConsuming
            // 
            resources.ApplyResources(this._ckbTIMEConsuming, "_ckbTIMEConsuming");
            this._ckbTIMEConsuming.Name = "_ckbTIMEConsuming";
            this._ckbTIMEConsuming.UseVisualStyleBackColor = true;
            this._ckbTIMEConsuming.CheckedChanged += new System.EventHandler(this._chkTIMECONSUMING_CheckedChanged);
            this._ckbTIMEConsuming.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _numTIMECOBID
            // 
            resources.ApplyResources(this._numTIMECOBID, "_numTIMECOBID");
            this._numTIMECOBID.Hexadecimal = true;
            this._numTIMECOBID.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numTIMECOBID.Name = "_numTIMECOBID";
            this._numTIMECOBID.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this._numTIMECOBID.ValueChanged += new System.EventHandler(this._numTIMECOBID_ValueChanged);
            this._numTIMECOBID.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _ckbTIMEProducing
            // 
            resources.ApplyResources(this._ckbTIMEProducing, "_ckbTIMEProducing");
            this._ckbTIMEProducing.Name = "_ckbTIMEProducing";
            this._ckbTIMEProducing.UseVisualStyleBackColor = true;
            this._ckbTIMEProducing.CheckedChanged += new System.EventHandler(this._chkTIMEProducing_CheckedChanged);
            this._ckbTIMEProducing.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _grGeneral
            // 
            this._grGeneral.BackColor = System.Drawing.Color.Transparent;
            this._grGeneral.Controls.Add(this._btSDOChannelProperties);
            this._grGeneral.Controls.Add(this._cbResetSubIndex);
            this._grGeneral.Controls.Add(this._ckbSyncProducer);
            this._grGeneral.Controls.Add(this._ckbExpert);
            this._grGeneral.Controls.Add(this.pictureBox1);
            this._grGeneral.Controls.Add(this._numNodeId);
            this._grGeneral.Controls.Add(this._ckbResetNode);
            this._grGeneral.Controls.Add(this._ckbOptionalDevice);
            this._grGeneral.Controls.Add(this._ckkNoInit);
            this._grGeneral.Controls.Add(this.label1);
            this._grGeneral.Controls.Add(this._cbAutoConfig);
            this._grGeneral.ExpandedHeight = 115;
            resources.ApplyResources(this._grGeneral, "_grGeneral");
            this._grGeneral.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grGeneral.HeaderTooltip = null;
            this._grGeneral.Name = "_grGeneral";
            // 
            // _btSDOChannelProperties
            // 
            resources.ApplyResources(this._btSDOChannelProperties, "_btSDOChannelProperties");
            this._btSDOChannelProperties.Name = "_btSDOChannelProperties";
            this._btSDOChannelProperties.UseVisualStyleBackColor = true;
            this._btSDOChannelProperties.Click += new System.EventHandler(this._btSDOChannelProperties_Click);
            // 
            // _cbResetSubIndex
            // 
            this._cbResetSubIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbResetSubIndex.FormattingEnabled = true;
            resources.ApplyResources(this._cbResetSubIndex, "_cbResetSubIndex");
            this._cbResetSubIndex.Name = "_cbResetSubIndex";
            this._cbResetSubIndex.Sorted = true;
            this._cbResetSubIndex.SelectedIndexChanged += new System.EventHandler(this._cbResetIndex_SelectedIndexChanged);
            this._cbResetSubIndex.DropDownClosed += new System.EventHandler(this._cbResetSubIndex_DropDownClosed);
            this._cbResetSubIndex.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            this._cbResetSubIndex.Leave += new System.EventHandler(this._cbResetSubIndex_Leave);
            this._cbResetSubIndex.MouseLeave += new System.EventHandler(this._cbResetSubIndex_MouseLeave);
            this._cbResetSubIndex.MouseHover += new System.EventHandler(this._cbResetSubIndex_MouseHover);
            // 
            // _ckbSyncProducer
            // 
            resources.ApplyResources(this._ckbSyncProducer, "_ckbSyncProducer");
            this._ckbSyncProducer.Name = "_ckbSyncProducer";
            this._ckbSyncProducer.CheckedChanged += new System.EventHandler(this._ckbSyncProducer_CheckedChanged);
            this._ckbSyncProducer.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _ckbExpert
            // 
            resources.ApplyResources(this._ckbExpert, "_ckbExpert");
            this._ckbExpert.Name = "_ckbExpert";
            this._ckbExpert.CheckedChanged += new System.EventHandler(this._ckbExpert_CheckedChanged);
            this._ckbExpert.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.logo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _numNodeId
            // 
            resources.ApplyResources(this._numNodeId, "_numNodeId");
            this._numNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numNodeId.Name = "_numNodeId";
            this._numNodeId.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numNodeId.ValueChanged += new System.EventHandler(this._numNodeId_ValueChanged);
            // 
            // _ckbResetNode
            // 
            resources.ApplyResources(this._ckbResetNode, "_ckbResetNode");
            this._ckbResetNode.Name = "_ckbResetNode";
            this._ckbResetNode.CheckedChanged += new System.EventHandler(this._ckbResetNode_CheckedChanged);
            this._ckbResetNode.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _ckbOptionalDevice
            // 
            resources.ApplyResources(this._ckbOptionalDevice, "_ckbOptionalDevice");
            this._ckbOptionalDevice.Name = "_ckbOptionalDevice";
            this._ckbOptionalDevice.CheckedChanged += new System.EventHandler(this.SetProjectChange);
            this._ckbOptionalDevice.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _ckkNoInit
            // 
            resources.ApplyResources(this._ckkNoInit, "_ckkNoInit");
            this._ckkNoInit.Name = "_ckkNoInit";
            this._ckkNoInit.CheckedChanged += new System.EventHandler(this.SetProjectChange);
            this._ckkNoInit.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbAutoConfig
            // 
            resources.ApplyResources(this._cbAutoConfig, "_cbAutoConfig");
            this._cbAutoConfig.Name = "_cbAutoConfig";
            this._cbAutoConfig.CheckedChanged += new System.EventHandler(this._cbAutoConfig_CheckedChanged);
            this._cbAutoConfig.EnabledChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 32766;
            this._toolTip.InitialDelay = 500;
            this._toolTip.ReshowDelay = 100;
            // 
            // RemoteDeviceEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._grGeneral);
            this.Name = "RemoteDeviceEditorPage";
            this.Load += new System.EventHandler(this.RemoteDeviceEditorPage_Load);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._grNodeGuard.ResumeLayout(false);
            this._pnlNodeguarding.ResumeLayout(false);
            this._pnlNodeguarding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numLifeTimeFactor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numGuardTime)).EndInit();
            this._pnlHeartbeat.ResumeLayout(false);
            this._pnlHeartbeat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatProducerTime)).EndInit();
            this._grCheckStartup.ResumeLayout(false);
            this._grCheckStartup.PerformLayout();
            this.panel1.ResumeLayout(false);
            this._grEmergency.ResumeLayout(false);
            this._grEmergency.PerformLayout();
            this._grpTIME.ResumeLayout(false);
            this._grpTIME.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).EndInit();
            this._grGeneral.ResumeLayout(false);
            this._grGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IEditorPageAppearance Members

        /// <summary>
        /// The page itself is the control the host displays.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Localized tab title taken from the string resources.
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.RemoteDeviceEditorPageName;
            }
        }

        /// <summary>
        /// The button text shows used and available SDO channels. Without multiple-channel support
        /// it is fixed at 1 of 1. With four list entries of which two are enabled, it is formatted
        /// with 2 and 4.
        /// </summary>
        private void UpdateSDOChannel()
        {
            int usedChannelCnt = 1;
            int maxChannelCnt = 1;
            if (_bMultipleSDOChannelsSupported && this._lChannelPropertiesList != null)
            {
                usedChannelCnt = 0;
                foreach (SDOChannelProperties prop in this._lChannelPropertiesList)
                {
                    if (prop.bEnabled)
                        usedChannelCnt++;
                }
                maxChannelCnt = this._lChannelPropertiesList.Count;
            }
            this._btSDOChannelProperties.Text = String.Format(Strings.SDOChannelBtnName, usedChannelCnt, maxChannelCnt);
        }

        /// <summary>
        /// Keeps node guarding and heartbeat producing mutually exclusive and refreshes the
        /// consumer button's text and icon from the consumer list.
        /// </summary>
        private void UpdateHeartbeatNodeguarding()
        {
            bool nodeguardingEnabled = true;
            bool heartbeatEnabled = true;
            int iEnabled = 0;
            int maxCount = 0;

            // With guarding checked, the heartbeat panel is disabled. With only heartbeat checked,
            // the guarding panel is disabled. With neither checked, both stay enabled, so the user
            // can pick either one.
            if (this._ckbEnableNodeguard.Checked)
                heartbeatEnabled = false;
            else if (this._ckbEnableHeartbeatGeneration.Checked)
                nodeguardingEnabled = false;

            if (_bHeartBeatConsumingSupported)
            {
                foreach (object obj in _heartbeatConsumer)
                {
                    HeartbeatProperties props = (HeartbeatProperties)obj;
                    if (props.bEnabled)
                        iEnabled++;
                }
                // The button gets the enabled icon when any consumer is enabled. When consuming is
                // unsupported, the icon is removed and the counts are shown as 0 of 0.
                if (iEnabled > 0)
                    _btHeartbeatProperties.Image = IconHelper.sEnabledBmpSmall;
                else
                    _btHeartbeatProperties.Image = null;

                maxCount = _heartbeatConsumer.Count;
            }
            else
                _btHeartbeatProperties.Image = null;
            _btHeartbeatProperties.Text = String.Format(Strings.HeartbeatConsumingBtnName, iEnabled, maxCount);

            _pnlHeartbeat.Enabled = heartbeatEnabled;
            _pnlNodeguarding.Enabled = nodeguardingEnabled;

            // Each numeric field is enabled by its own checkbox, independent of the panel states
            // set just above.
            _numHeartbeatProducerTime.Enabled = _ckbEnableHeartbeatGeneration.Checked;
            _numLifeTimeFactor.Enabled = _ckbEnableNodeguard.Checked;
            _numGuardTime.Enabled = _ckbEnableNodeguard.Checked;
        }

        /// <summary>
        /// Validates the emergency COB-ID text on every edit and shows any problem on the error
        /// provider. Save writes the text only when no error is shown. Edits made while Reload runs
        /// are neither validated nor counted as changes.
        /// </summary>
        private void Emergency_TextChanged(object sender, EventArgs e)
        {
            string error = string.Empty;
            if (!_bReloadActive)
            {
                try
                {
                    uint cob;
                    // The formula is tried with node ID 1 and the computed COB-ID is discarded.
                    // Only the success of the parse decides whether the text counts as a change or
                    // as an error.
                    if (COBIDFormulaParser.CalculateCOBID(1, _tbEmergency.Text, out cob))
                    {
                        this.SetProjectChange(sender, e);
                    }
                    else
                        error = Strings.InvalidCOBIDFormula;
                }
                catch
                {
                    error = Strings.Error_Value;
                }
            }
            if (!String.IsNullOrEmpty(error))
            {
                // An error also marks the page stale, so the stored value is loaded again the next
                // time the page is shown.
                _errorProvider.SetError(_tbEmergency, error);
                _bReload = true;
            }
            else
                _errorProvider.SetError(_tbEmergency, null);
        }


        /// <summary>
        /// Enables the COB-ID text box to match the checkbox and records a project change. Save
        /// then writes the enable flag as TRUE or FALSE.
        /// </summary>
        private void _ckbEnableEmergency_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbEnableEmergency.Checked == true)
                this._tbEmergency.Enabled = true;
            else
                this._tbEmergency.Enabled = false;
            this.SetProjectChange(sender, e);
        }

        /// <summary>
        /// Turning guarding on fills zero fields with defaults and raises their minimums to 1.
        /// Turning it off lowers the minimums and zeroes the writable fields, then refreshes the
        /// panel states and records the change.
        /// </summary>
        private void _ckbEnableNodeguard_CheckedChanged(object sender, EventArgs e)
        {
            var defaultLifeTime = CANConstants.CAN_NODEGUARDING_LIFETIME_DEFAULT;
            var defaultGuardTime = CANConstants.CAN_NODEGUARDING_GUARDTIME_DEFAULT;

            //set default life time/guard time if still 0
            if (_ckbEnableNodeguard.Checked)
            {
                // Defaults are tried in order: the control's own default value, then the CAN
                // constant if the field still reads 0. Read-only fields are left unchanged.
                if (this._numLifeTimeFactor.IsWritable() && this._numLifeTimeFactor.Value == 0)
                {
                    this._numLifeTimeFactor.SetDefaultValue();
                    if (this._numLifeTimeFactor.Value == 0)
                        this._numLifeTimeFactor.Value = defaultLifeTime;
                }
                if (this._numGuardTime.IsWritable() && this._numGuardTime.Value == 0)
                {
                    this._numGuardTime.SetDefaultValue();
                    if (this._numGuardTime.Value == 0)
                        this._numGuardTime.Value = defaultGuardTime;
                }

                // The minimums are raised only after the defaults are written. Raising them first
                // would push a zero value up to 1, and the zero checks above would no longer fire.
                this._numGuardTime.Minimum = 1;
                this._numLifeTimeFactor.Minimum = 1;
            }
            else
            {
                // The minimum is lowered before zeroing, because assigning 0 while the minimum is
                // 1 would throw.
                this._numLifeTimeFactor.Minimum = 0;
                if (this._numLifeTimeFactor.IsWritable())
                    this._numLifeTimeFactor.Value = 0;
                this._numGuardTime.Minimum = 0;
                if (this._numGuardTime.IsWritable())
                    this._numGuardTime.Value = 0;
            }
            this.UpdateHeartbeatNodeguarding();
            this.SetProjectChange(sender, e);
        }

        /// <summary>
        /// Turning producing on picks a start time when the field is 0 and writable, rounds it to
        /// the bus-task cycle, clamps it to the field range and raises the minimum to 1. Turning it
        /// off zeroes the field.
        /// </summary>
        private void _ckbEnableHeartbeatGeneration_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbEnableHeartbeatGeneration.Checked)
            {
                if (_numHeartbeatProducerTime.Value == 0 && _numHeartbeatProducerTime.IsWritable())
                {
                    var devobject = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    // This is the start value when the control has no default. 10 is used unless
                    // the control's default or the CAN manager supplies a nonzero producer time.
                    uint producerTime = 10;
                    if (_numHeartbeatProducerTime.Value == 0)
                    {
                        this._numHeartbeatProducerTime.SetDefaultValue();
                        if (this._numHeartbeatProducerTime.Value != 0)
                            producerTime = (uint)this._numHeartbeatProducerTime.Value;
                        else
                        {
                            //try to get default value from can manager
                            var managerdev = CANHelper.GetCanOpenManagerDevice(devobject);
                            if (managerdev != null)
                            {
                                CANConfigurationManager manager = new CANConfigurationManager();
                                HeartbeatProducingParameter para;
                                if (manager.ReadHeartbeatProducingParameter(managerdev, out para)
                                    && para.uiProducerTime != 0)
                                {
                                    producerTime = para.uiProducerTime;
                                }
                            }
                        }
                    }

                    //check heartbeat = multiple of bus task cycle time (if present)
                    long TaskTimeStamp = 0;
                    // The bus-task value is divided by 1000 before use. A producer time of 25 with
                    // a divided cycle of 10 becomes (25+5)/10*10 = 30, and 24 becomes 20. A cycle
                    // of 0 skips the rounding.
                    if (devobject is IDeviceObject16)
                    {
                        (devobject as IDeviceObject16).GetBusTask(out TaskTimeStamp);
                    }
                    TaskTimeStamp = TaskTimeStamp / 1000;
                    if (TaskTimeStamp != 0 && producerTime % TaskTimeStamp != 0)
                    {
                        producerTime = (uint)((producerTime +
                            TaskTimeStamp / 2) / TaskTimeStamp * TaskTimeStamp);
                    }

                    try
                    {
                        // Clamping keeps the assignment inside the field range; a rounded 70000 is
                        // stored as the maximum of 65535. Any remaining exception is ignored and
                        // the field keeps its value.
                        if (producerTime < this._numHeartbeatProducerTime.Minimum)
                            _numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Minimum;
                        else if (producerTime > _numHeartbeatProducerTime.Maximum)
                            _numHeartbeatProducerTime.Value = _numHeartbeatProducerTime.Maximum;
                        else
                            _numHeartbeatProducerTime.Value = producerTime;
                    }
                    catch { }



                    // The minimum is raised only in this branch, where a start value was just
                    // written. If producing is switched on while the field already has a value,
                    // the minimum stays unchanged.
                    this._numHeartbeatProducerTime.Minimum = 1;
                }
            }
            else
            {
                // The minimum is lowered before zeroing, because assigning 0 below the minimum
                // would throw.
                this._numHeartbeatProducerTime.Minimum = 0;
                if (this._numHeartbeatProducerTime.IsWritable())
                    this._numHeartbeatProducerTime.Value = 0;
            }

            this.SetProjectChange(sender, e);

            this.UpdateHeartbeatNodeguarding();
        }

        /// <summary>
        /// Writes a user-changed node ID straight into the connector, updates channel 1 of the SDO
        /// list, adjusts the dependent COB-IDs for the new ID and emergency state, and reruns the
        /// settings check.
        /// </summary>
        private void _numNodeId_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                this._bNodeIDChanged = true;
                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                    {
                        con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = _numNodeId.Value.ToString();
                    }

                    // Relies on the channel-1 entry that LoadSDOChannelConfig puts at index 0 of
                    // the list.
                    this._lChannelPropertiesList[0].usNodeID = (ushort)_numNodeId.Value;

                    var bdEnableEMCY = _ckbEnableEmergency.Checked;
                    CobIDHelper.CheckAndChangeCobIds((uint)_numNodeId.Value, false, bdEnableEMCY, con);
                    this._check.CheckData();
                }
            }
        }

        /// <summary>
        /// The producer time goes straight into the connector as a decimal string, so Save does not
        /// need to write it again.
        /// </summary>
        private void _numHeartbeatProducerTime_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                    {
                        con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME).Value = _numHeartbeatProducerTime.Value.ToString();
                    }
                    this.SetProjectChange(sender, e);
                    this._check.CheckData();
                }
            }
        }

        /// <summary>
        /// The guard time goes straight into the connector sub-element as a decimal string. Save
        /// writes it again, together with the lifetime factor.
        /// </summary>
        private void _numGuardTime_ValueChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                    {
                        con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING).SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = _numGuardTime.Value.ToString();
                    }
                    this.SetProjectChange(sender, e);
                    this._check.CheckData();
                }
            }
        }

        /// <summary>
        /// SetProjectChange already ignores calls during a reload, so this check only repeats that
        /// condition.
        /// </summary>
        private void _cbAutoConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                this.SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Opens the SDO channel dialog with the current list, the free node IDs and the duplicate
        /// node IDs.
        /// </summary>
        private void _btSDOChannelProperties_Click(object sender, EventArgs e)
        {
            IConnector con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);

            var tempRawAccessRightList = this._editor.EDSHelper.EDSFile;
            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IDeviceObject devCanOpen = CANHelper.GetCanOpenManagerDevice(this.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var freeNodeIDs = _check.GetFreeNodeIDs(devCanOpen);
            SortedList doubleNodeIDs = _check.DoubleNodeIdbyName;

            bool bChanged = false;
            using (SDOChannelForm dlg = new SDOChannelForm())
            {
                // Cancel keeps the existing list. OK replaces it with the dialog's list, which
                // reports whether anything changed.
                dlg.SetFormData(this._lChannelPropertiesList, freeNodeIDs, doubleNodeIDs);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this._lChannelPropertiesList = dlg.GetFormData(out bChanged);
                }
            }
            // The array is rewritten when the dialog reports a change, or when the loaded
            // configuration was marked invalid. The button text is refreshed in every case.
            if (bChanged || this._bSDOChannelPropertiesInvalid)
            {
                con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    this.SaveSDOChannelConfig(con);
                }
                this.SetProjectChange(sender, e);
                this._check.CheckData();
            }
            this.UpdateSDOChannel();
        }

        /// <summary>
        /// Reads the manager's heartbeat settings, shows the consumer dialog, and on OK writes one
        /// consumer parameter per list entry into the connector.
        /// </summary>
        private void _btHeartbeatProperties_Click(object sender, EventArgs e)
        {
            bool bHearbeatConsumerEnabled = false;
            ushort usNodeId = 0;
            ushort usConsumerTimeMin = 0;
            ushort usProducerTimeMax = 0;
            int ProducerTimeMax = 0;
            bool bChanged = false;

            IDeviceObject devCanOpen = CANHelper.GetCanOpenManagerDevice(this.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (devCanOpen != null)
            {
                IConnector conCanOpen = CANHelper.GetCANManagerConnector(devCanOpen);
                if (conCanOpen != null)
                {
                    // Heartspan
                    if (conCanOpen.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                    {
                        IParameter param = conCanOpen.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            bool.TryParse(param.Value, out bHearbeatConsumerEnabled);
                        }
                    }
                    // node id
                    if (conCanOpen.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                    {
                        IParameter param = conCanOpen.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            UInt16.TryParse(param.Value, out usNodeId);
                        }
                    }
                    // consumer time
                    if (conCanOpen.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                    {
                        IParameter param = conCanOpen.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            UInt16.TryParse(param.Value, out usConsumerTimeMin);
                        }
                    }
                    // consumer / producer factor
                    if (conCanOpen.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
                    {
                        IParameter param = conCanOpen.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO);
                        if (!string.IsNullOrEmpty(param.Value))
                        {
                            UInt16.TryParse(param.Value, out usProducerTimeMax);
                        }
                    }
                }
                //get bustask cycle time (if present)
                long TaskTimeStamp = CANHelper.GetBusTaskCycleTime(devCanOpen as IDeviceObject2) / 1000;

                // The consumer time is scaled by the ratio in percent and then rounded to the
                // bus-task cycle. A time of 200 with a ratio of 75 gives 150; with a divided cycle
                // of 40 this becomes (150+20)/40*40 = 160.
                ProducerTimeMax = usConsumerTimeMin * usProducerTimeMax / 100;
                if (TaskTimeStamp != 0 && ProducerTimeMax % TaskTimeStamp != 0)
                {
                    ProducerTimeMax = (int)((ProducerTimeMax + TaskTimeStamp / 2) / TaskTimeStamp * TaskTimeStamp);
                }
            }
            using (HeartbeatPropertiesForm dlg = new HeartbeatPropertiesForm())
            {
                // When the manager's heartbeat is not enabled, the dialog receives 0 for both the
                // node ID and the maximum producer time.
                dlg.SetFormData(_heartbeatConsumer, (bHearbeatConsumerEnabled) ? usNodeId : 0, (bHearbeatConsumerEnabled) ? ProducerTimeMax : 0);

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this._heartbeatConsumer = dlg.GetFormData();
                    bChanged = true;
                    this.SetProjectChange(sender, e);
                }
            }

            this.UpdateHeartbeatNodeguarding();

            if (bChanged)
            {
                IParameter param;
                IConnector con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    IParameterSet2 parSet2 = null;
                    IStringTable iTable = null;
                    try
                    {
                        parSet2 = (IParameterSet2)con.HostParameterSet;
                        iTable = parSet2.StringTable;
                    }
                    catch
                    { }
                    IParameterSection2 canSect = null;
                    IParameterSection2 heartSect = null;
                    IParameterSection2 hearthbeatSect = null;

                    // Builds or finds the section chain CAN-Parameter, Heartbeating,
                    // Heartbeat-Consuming. Missing consumer parameters are created only when the
                    // whole chain exists.
                    canSect = GetOrCreateSection(parSet2, null, "CAN-Parameter");
                    if (canSect != null)
                    {
                        heartSect = GetOrCreateSection(parSet2, canSect, "Heartbeating");
                        if (heartSect != null)
                            hearthbeatSect = GetOrCreateSection(parSet2, heartSect, "Heartbeat-Consuming");
                    }
                    
                    // Entry i writes to ID base + i*16, creating Heartbeat-Consuming0,
                    // Heartbeat-Consuming1 and so on when they are missing. A disabled entry is
                    // stored with node ID 0, which LoadConfig reads back as an entry whose node ID
                    // is 0.
                    for (int i = 0; i < _heartbeatConsumer.Count; i++)
                    {
                        HeartbeatProperties HBproperty = (HeartbeatProperties)_heartbeatConsumer[i];
                        param = null;
                        if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16))
                        {
                            param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
                        }
                        else if (hearthbeatSect != null)
                        {
                            IStringRef stectionName = iTable.CreateStringRef("", "", "");
                            IStringRef stName;
                            string stLabel = "Heartbeat-Consuming" + i.ToString();
                            stName = iTable.CreateStringRef("", "", stLabel);
                            param = parSet2.AddParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16, stName, stectionName,
                                                                AccessRight.Read, AccessRight.Read,
                                                                ChannelType.NoChannel,
                                                                "localTypes:" + CANConstants.CAN_STRUCT_HEARTBEAT,
                                                                hearthbeatSect);
                            
                        }

                        if (param != null)
                        {
                            uint id = HBproperty.usNodeID;
                            if (!HBproperty.bEnabled)
                                id = 0;
                            param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = id.ToString();
                            param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = HBproperty.usHeartbeatTime.ToString();
                        }
                    }
                }
                this._check.CheckData();

            }
            this._bReload = false; // #2439 - no reload necessary
        }

        //Show or hide expert settings by expanding or collapsing the status fields
        private void ShowExpertSettings()
        {
            // Expert mode applies when either the checkbox or the editor's ExpertPDOSettings is
            // set.
            var expert = _ckbExpert.Checked;
            if (_editor != null && !expert)
                expert = _editor.ExpertPDOSettings;

            // Outside expert mode, the four advanced groups are collapsed and the advanced general
            // options are hidden. Only the node ID, auto-config, SYNC and expert options stay
            // visible.
            _grEmergency.Collapsed = !expert;
            _grNodeGuard.Collapsed = !expert;
            _grCheckStartup.Collapsed = !expert;
            _grpTIME.Collapsed = !expert;

            //General
            _ckbOptionalDevice.Visible = expert;
            _ckbResetNode.Visible = expert;
            _cbResetSubIndex.Visible = expert;
            _ckkNoInit.Visible = expert;
            _btSDOChannelProperties.Visible = expert;

            UpdateHeartbeatNodeguarding();
            UpdateSDOChannel();
        }

        /// <summary>
        /// Stores the expert choice on the editor and in a non-downloaded connector parameter, asks
        /// the frame to update its pages, then applies the new visibility.
        /// </summary>
        private void _ckbExpert_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false && _editor != null)
            {
                _editor.ExpertPDOSettings = _ckbExpert.Checked;

                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    IParameter param = null;

                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS);
                    }
                    else
                    {
                        // The parameter is created with no access and with download switched off.
                        // Its value is written with bool.ToString, which LoadConfig's
                        // bool.TryParse reads back.
                        param = con.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, CANConstants.CAN_PARAMETER_EXPERTSETTINGS, AccessRight.NoAccess, AccessRight.NoAccess, ChannelType.NoChannel, "std:BOOL") as IParameter4;
                        if (param != null && param is IParameter4)
                        {
                            (param as IParameter4).SetDownload(false);
                        }
                    }

                    if (param != null)
                    {
                        param.Value = _ckbExpert.Checked.ToString();
                    }
                }

                //Update tabs
                if (this.ConnectorEditorFrame is IParameterSetEditorFrame2)
                {
                    (this.ConnectorEditorFrame as IParameterSetEditorFrame2).UpdatePages(_editor);
                }
            }
            // Runs during a reload too, so expert visibility follows the loaded checkbox state.
            this.ShowExpertSettings();

             this._bReload = false; // #2641 - no reload necessary
        }

        /// <summary>
        /// Sets or clears bit 30 of the device's SYNC COB-ID, then, depending on the manager's
        /// sync-enable value, also sets the SYNC consumer enable on the CAN manager device.
        /// </summary>
        private void _ckbSyncProducer_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive == false)
            {
                _bChanged = true;
                var con = ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNC))
                {
                    IParameter param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
                    if (param != null)
                    {
                        IConverterToIEC conToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                        IConverterFromIEC conFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                        TypeClass type = default(TypeClass);
                        object val = null;
                        uint dwCob = 0;
                        // A COB-ID that cannot be read counts as 0, so checking the box stores
                        // 0x40000000. Otherwise only bit 30 changes: 0x80 becomes 0x40000080 and
                        // is written back through the hexadecimal converter.
                        try
                        {
                            // convert IEC value to usable string 
                            conFromIEC.GetInteger(param.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out val, out type);
                            dwCob = Convert.ToUInt32(val);
                        }
                        catch { }
                        // set bit for producer
                        if (_ckbSyncProducer.Checked == true)
                            dwCob |= 0x40000000u;
                        else                                        
                            dwCob &= ~0x40000000u;

                        // convert cob id to IEC value
                        param.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = conToIEC.GetInteger(dwCob, TypeClass.UDInt);
                    }
                }

                _check.CheckData();

                IDeviceObject devCanOpen = CANHelper.GetCanOpenManagerDevice(con.GetDeviceObject());

                if (devCanOpen != null)
                {
                    IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
                    bool bIsOpen = false;
                    IDeviceEditorFrame CANOpenEditor = null;
                    IDeviceObject devManager = null;
                    // Looks for an open editor of the manager device. An open editor that is not a
                    // device editor frame stops the search, and that case is handled like a closed
                    // editor.
                    foreach (IEditor editor in editors)
                    {
                        if (editor.ObjectGuid == devCanOpen.MetaObject.ObjectGuid)
                        {
                            CANOpenEditor = editor as IDeviceEditorFrame;
                            if (CANOpenEditor == null)
                                break;
                            bIsOpen = true;
                            break;
                        }
                    }
                    string stringValue = string.Empty;
                    bool bEnabled = false;
                    if (!bIsOpen)
                    {
                        if (_ckbSyncProducer.Checked == true)
                        {
                            IMetaObject editorMetaObject = null;
                            try
                            {
                                editorMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(devCanOpen.MetaObject);

                                devManager = CANHelper.GetDeviceObject(editorMetaObject);
                                if (devManager != null)
                                {
                                    IConnector conManager = CANHelper.GetCANManagerConnector(devManager);
                                    if (conManager != null)
                                    {
                                        if (conManager.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
                                        {
                                            stringValue = conManager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value;
                                            // bEnabled becomes true only when the manager's
                                            // sync-enable value equals FALSE, ignoring case. Only
                                            // then is the consumer-enable parameter set to True.
                                            if (!string.IsNullOrEmpty(stringValue))
                                                bEnabled = (String.Compare(stringValue, "FALSE", StringComparison.OrdinalIgnoreCase) == 0);
                                        }
                                        if (bEnabled && conManager.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
                                        {
                                            conManager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value = bool.TrueString;
                                        }
                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                // The manager object fetched for modification is committed in the
                                // finally block, so the change is saved even if a later step
                                // threw.
                                if (editorMetaObject != null && editorMetaObject.IsToModify)
                                    APEnvironment.ObjectMgr.SetObject(editorMetaObject, true, null);
                            }
                        }
                    }
                    else
                    {
                        // With the manager's editor open, the change goes through that editor's
                        // device object, and the editor is reloaded so that it shows the new
                        // value.
                        devManager = CANOpenEditor.GetDeviceObject(true);
                        IConnector conManager = CANHelper.GetCANManagerConnector(devManager);
                        if (conManager != null)
                        {
                            if (conManager.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
                            {
                                stringValue = conManager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value;
                                if (!string.IsNullOrEmpty(stringValue))
                                    bEnabled = (String.Compare(stringValue, "FALSE", StringComparison.OrdinalIgnoreCase) == 0);
                            }
                            if (bEnabled && conManager.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
                            {
                                if (_ckbSyncProducer.Checked == true)
                                {
                                    conManager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value = bool.TrueString;
                                }
                                CANOpenEditor.Editor.Reload();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the checkbox into the Download flag of the vendor-ID check. The parameter is
        /// changed only when it supports IParameter4.
        /// </summary>
        private void _ckbVendor_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKVENDORDID) as IParameter4;
                    if (param != null)
                    {
                        param.SetDownload(_ckbVendor.Checked);
                    }
                }
            }
        }

        private void _ckbProductNumber_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER) as IParameter4;
                    if (param != null)
                    {
                        param.SetDownload(_ckbProductNumber.Checked);
                    }
                }
            }
        }

        private void _ckbRevisionNumber_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                var con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER) as IParameter4;
                    if (param != null)
                    {
                        param.SetDownload(_ckbRevisionNumber.Checked);
                    }
                }
            }
        }

        #region reset node index

        /// <summary>
        /// Tooltip for the reset sub-index combo box, shown beside the item under the pointer or
        /// beside the closed box on hover.
        /// </summary>
        ToolTip _toolTip;

        /// <summary>
        /// Stores the selected reset sub-index, creating a USINT parameter in the CAN-Parameter
        /// section when it is missing.
        /// </summary>
        private void _cbResetIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    IParameter param = null;

                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
                    }
                    else
                    {
                        //create parameter, if not present
                        IParameterSet2 parSet2 = null;
                        IStringTable iTable = null;
                        try
                        {
                            parSet2 = (IParameterSet2)con.HostParameterSet;
                            iTable = parSet2.StringTable;
                        }
                        catch
                        { }
                        IParameterSection2 canSect = null;

                        canSect = GetOrCreateSection(parSet2, null, "CAN-Parameter");
                        if (canSect != null)
                        {
                            IStringRef iName = iTable.CreateStringRef("", "", "SubIndex for reset node");
                            IStringRef iLabel = iTable.CreateStringRef("", "", "ResetSubIndex");
                            try
                            {
                                param = parSet2.AddParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX, iLabel, iName, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.NoChannel, "std:USINT", canSect);
                            }
                            catch { }
                        }
                    }

                    if (param != null)
                    {
                        string name = _cbResetSubIndex.SelectedItem as string;
                        if (name != null)
                        {
                            int iValue;
                            // The number is taken from after the localized prefix, so prefix+"003"
                            // stores 3. A failed parse stores 0.
                            Int32.TryParse(name.Substring(Strings.CheckboxResetSubIndex.Length), out iValue);
                            param.Value = iValue.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a change without writing the flag; Save writes it later. The sub-index list is
        /// enabled only while reset is checked, including during a reload.
        /// </summary>
        private void _ckbResetNode_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                _bChanged = true;
                this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
            }
            this._cbResetSubIndex.Enabled = _ckbResetNode.Checked;
        }

        #endregion
        #region Timestamping
        /// <summary>
        /// Producing greys out consuming, and the COB-ID field is enabled while either one is
        /// checked. The TRUE or FALSE value is written straight into the connector.
        /// </summary>
        private void _chkTIMEProducing_CheckedChanged(object sender, EventArgs e)
        {
            this._ckbTIMEConsuming.Enabled = !_ckbTIMEProducing.Checked;
            this._numTIMECOBID.Enabled = this._ckbTIMEProducing.Checked || this._ckbTIMEConsuming.Checked;
            if (!_bReloadActive)
            {
                IConnector con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
                    {
                        var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                        if (param.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE))
                        {
                            param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value = (_ckbTIMEProducing.Checked) ? "TRUE" : "FALSE";
                        }
                    }
                }
                _bChanged = true;
            }
        }

        /// <summary>
        /// Mirror of the producing handler: consuming greys out producing and writes its own enable
        /// flag.
        /// </summary>
        private void _chkTIMECONSUMING_CheckedChanged(object sender, EventArgs e)
        {
            this._ckbTIMEProducing.Enabled = !_ckbTIMEConsuming.Checked;
            this._numTIMECOBID.Enabled = this._ckbTIMEProducing.Checked || this._ckbTIMEConsuming.Checked;
            if (!_bReloadActive)
            {
                IConnector con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
                    {
                        var param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                        if (param.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE))
                        {
                            param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value = (_ckbTIMEConsuming.Checked) ? "TRUE" : "FALSE";
                        }
                    }
                }
                _bChanged = true;
            }
        }

        /// <summary>
        /// The COB-ID is written as the decimal string of the control value, even though the field
        /// displays it in hexadecimal.
        /// </summary>
        private void _numTIMECOBID_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
                    {
                        IParameter cobParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                        if (cobParam.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID))
                        {
                            cobParam.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value = _numTIMECOBID.Value.ToString();
                        }
                    }
                }
                _bChanged = true;
            }
        }

        #endregion

        #region IEditorPage2 Members

        /// <summary>
        /// Fixed identifier of this page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "CANRemotePage"; }
        }

        /// <summary>
        /// Builds a new list on each call containing only the expert checkbox.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>() { this._ckbExpert };
            }
        }

        /// <summary>
        /// Records the online state and re-enables the four setting groups, whatever the value.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _bIsOnline = value;
                _grpTIME.Enabled = true;
                _grNodeGuard.Enabled = true;
                _grEmergency.Enabled = true;
                _grCheckStartup.Enabled = true;
            }
        }

        /// <summary>
        /// The page reports that it has no online mode of its own.
        /// </summary>
        public bool HasOnlineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Showing the page runs a pending reload, but only while not online, and then clears the
        /// stale flag.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && _bReload && !_bIsOnline)
                {
                    this.Reload();
                    _bReload = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Switches the reset sub-index combo box to owner drawing so that DrawItem can show the
        /// sub-index tooltips.
        /// </summary>
        private void RemoteDeviceEditorPage_Load(object sender, EventArgs e)
        {
            this._cbResetSubIndex.DrawMode = DrawMode.OwnerDrawFixed;
            _cbResetSubIndex.DrawItem += new DrawItemEventHandler(_cbResetSubIndex_DrawItem);
        }

        /// <summary>
        /// Draws each item as plain text. While the list is open, it shows the tooltip for the
        /// highlighted item at that item's lower right corner. A negative index draws nothing.
        /// </summary>
        private void _cbResetSubIndex_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;

            String stText = this._cbResetSubIndex.GetItemText(this._cbResetSubIndex.Items[e.Index]);

            e.DrawBackground();
            using (SolidBrush br = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(stText, e.Font, br, e.Bounds);
            }

            // The tooltip uses the combo box's current text rather than the item being drawn.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && this._cbResetSubIndex.DroppedDown == true)
            {
                string tipText = GetResetSubIndexTooltip(this._cbResetSubIndex.Text);
                if (!string.IsNullOrEmpty(tipText))
                {
                    _toolTip.Show(tipText, this._cbResetSubIndex, e.Bounds.Right, e.Bounds.Bottom);
                }
            }

            e.DrawFocusRectangle();
        }

        private void _cbResetSubIndex_DropDownClosed(object sender, EventArgs e)
        {
            _toolTip.Hide(this._cbResetSubIndex);
        }

        private void _cbResetSubIndex_Leave(object sender, EventArgs e)
        {
            _toolTip.Hide(this._cbResetSubIndex);
        }

        /// <summary>
        /// While the list is closed, hovering shows the tooltip for the selected sub-index to the
        /// right of the box.
        /// </summary>
        private void _cbResetSubIndex_MouseHover(object sender, EventArgs e)
        {
            if (!this._cbResetSubIndex.DroppedDown)
            {
                var rect = this._cbResetSubIndex.Bounds;
                string tipText = GetResetSubIndexTooltip(this._cbResetSubIndex.Text);
                if (!string.IsNullOrEmpty(tipText))
                {
                    _toolTip.Show(tipText, this._cbResetSubIndex, this._cbResetSubIndex.Width, 0);
                }
            }
        }

        private void _cbResetSubIndex_MouseLeave(object sender, EventArgs e)
        {
            _toolTip.Hide(this._cbResetSubIndex);
        }

        /// <summary>
        /// Parses the number after the prefix. Sub-indices 1 to 3 have their own tooltips and every
        /// other number gets the default one. Empty or unparsable text yields an empty string,
        /// which the callers treat as no tooltip.
        /// </summary>
        private string GetResetSubIndexTooltip(string stValue)
        {
            string stTooltip = string.Empty;
            int subindex;
            if (!string.IsNullOrEmpty(stValue) && Int32.TryParse(stValue.Substring(Strings.CheckboxResetSubIndex.Length), out subindex))
            {
                switch (subindex)
                {
                    case 1:
                        stTooltip = Strings.ResetSubTooltip1;
                        break;
                    case 2:
                        stTooltip = Strings.ResetSubTooltip2;
                        break;
                    case 3:
                        stTooltip = Strings.ResetSubTooltip3;
                        break;
                    default:
                        stTooltip = Strings.ResetSubTooltipDefault;
                        break;
                }
            }
            return stTooltip;
        }
        #endregion

        /// <summary>
        /// Passes every Enabled change from the wired controls and panels to the shared control
        /// extension.
        /// </summary>
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            if(sender!=null && sender is Control)
                ControlExtension.UpdateEnableFlag(sender as Control);
        }
    }
}
