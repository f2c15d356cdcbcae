/*
 * Shows and edits the safety parameters of one connector in a device editor and runs online
 * operations on the safety module through an EL69xxProject helper: project download, upload and
 * deletion, version history, diagnosis, user management and the restore-mode setup. Reload builds
 * the helper and both list models, decides whether the download panel is shown, picks the device
 * variant from the product code and loads the address and user-version boxes; the button handlers
 * and EnableGroups all use the helper, so Reload has to run first. A ParameterChanged event from
 * the frame only sets a flag, and the next Paint turns it into a Reload. Login, logout,
 * application-state and device-update events from the online managers all end in EnableGroups,
 * which switches between the online action buttons and the offline parameter editors. Asynchronous
 * reads return through callbacks that decode raw byte records, with a different layout for each
 * variant, into tree nodes or a history dialog.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Ethercat.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Ethercat.Safety;
using PELTELOR.ElreVia.Core.Validation;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.Ethercat
{
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA_Safety_for_EtherCAT_Safety_Module.chm::/EL6900_OLH_ethercat_slave_safetyparameter.htm")]
    public partial class EtherCATSafetyParameterPage : UserControl, PELTELOR.ElreVia.DeviceEditor.IEditorPage3
    {
        /// <summary>
        /// Name used for user index 0: download and project deletion send it when no user is
        /// selected, EL6900 history entries with user byte 0 show it, and the EL6910/EK1960 user
        /// upload adds it as the first list node.
        /// </summary>
        public static readonly string stAdmin = "Administrator";

        /// <summary>
        /// Only builds the controls. Editor, ConnectorEditorFrame and ConnectorId must be assigned
        /// before Reload, because Reload reads all three.
        /// </summary>
        public EtherCATSafetyParameterPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Connector id inside the frame; every GetConnector call on this page passes it.
        /// </summary>
        private int _ConnectorId;
        /// <summary>
        /// Frame set through ConnectorEditorFrame; it supplies the connectors, the associated
        /// device object and the ParameterChanged event that triggers deferred reloads.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Editor that supplies the XmlHelper, the master connector used for addressing, and the
        /// online state that EnableGroups reads when no legacy online manager exists.
        /// </summary>
        private EthercatBaseEditor _editor;
        /// <summary>
        /// Set by _ehParameterChanged and cleared by the Paint handler just before it calls Reload.
        /// </summary>
        private bool _bReload = false;
        /// <summary>
        /// True only while Reload runs. Both ValueChanged handlers check it, so values that Reload
        /// puts into the numeric boxes are not written back to the connector parameters.
        /// </summary>
        private bool _bReloadActive = false;
        /// <summary>
        /// Model behind the diagnosis tree. Reload creates a new one, and every diagnosis callback
        /// clears it before adding nodes.
        /// </summary>
        private DiagnosisModel _diagmodel;
        /// <summary>
        /// Model behind the user list. The row index of a node is sent as the user index by the
        /// download, deletion, delete-user and change-password handlers, so the row order has to
        /// match the device's user slots.
        /// </summary>
        private DiagnosisModel _usermodel;
        /// <summary>
        /// Helper that carries out every online operation and supplies the command GUIDs that
        /// EnableGroups checks. Reload creates it, and OnHandleDestroyed calls its CloseService.
        /// </summary>
        private EL69xxProject _el69xxupdown;
        /// <summary>
        /// Only OnDeviceUpdated sets or clears this. The subscription made in OnHandleCreated does
        /// not change it.
        /// </summary>
        private bool _attachedToLegacyOnlineMgr = false;
        /// <summary>
        /// Device variant that selects the object indexes and the byte layouts in every read and
        /// decode below. Reload sets it from the product code; other codes leave it unchanged.
        /// </summary>
        private EL69xx _EL69xxtype;

        /// <summary>
        /// Assigning a frame subscribes _ehParameterChanged to it. The setter's own comment covers
        /// how null is handled.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return this._ParentFrame;
            }
            set
            {
                // Passing null detaches the handler from the current frame and clears the
                // reference. Passing a new frame without null first leaves the handler attached to
                // the previous frame too.
                if (value == null)
                {
                    if (this._ParentFrame != null)
                        this._ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(this._ehParameterChanged);
                    this._ParentFrame = null;
                    return;
                }
                this._ParentFrame = value;
                this._ParentFrame.ParameterChanged += new ParameterChangedEventHandler(this._ehParameterChanged);
            }
        }

        /// <summary>
        /// Setting the id does not reload the page; the new id takes effect at the next Reload,
        /// GetHost or handler call.
        /// </summary>
        public int ConnectorId
        {
            get
            {
                return this._ConnectorId;
            }
            set
            {
                this._ConnectorId = value;
            }
        }

        /// <summary>
        /// Must be set before Reload, which reads XmlHelper and GetConnectorMaster from it without
        /// a null check.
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
        /// Only sets a flag. The Paint handler does the reload later, so several parameter changes
        /// between two paints lead to a single Reload.
        /// </summary>
        private void _ehParameterChanged(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            this._bReload = true;
        }

        /// <summary>
        /// Rebuilds the page from the project data: a new helper, new list models, panel
        /// visibility, master and slave addressing, the variant and the two numeric values, then
        /// the enable states. Afterwards the user buttons are disabled and the lists are empty
        /// until the next upload or diagnosis read.
        /// </summary>
        public void Reload()
        {
            // Set before anything touches the numeric boxes, so their ValueChanged handlers skip
            // writing. The finally block clears it even when an exception leaves Reload.
            this._bReloadActive = true;
            // Host device of this page's connector, found through GetHost and passed to the new
            // helper.
            IDeviceObject devObj = this.GetHost().Object as IDeviceObject;
            // The helper gets the current _EL69xxtype. On the first Reload that is still the
            // field's initial value; the product-code check further down assigns the real variant
            // to both the field and the helper.
            _el69xxupdown = new EL69xxProject(this, ConnectorEditorFrame.Editor.ObjectGuid, devObj, _EL69xxtype);
            // The helper shares the editor's XML helper rather than creating its own.
            _el69xxupdown.xmlhelper = _editor.XmlHelper;
            // There is no catch block, so exceptions still reach the caller; the try only makes
            // sure the reload flag is reset.
            try
            {
                // Binding fresh models discards any earlier diagnosis and user rows, so the page
                // shows empty lists after each reload.
                this._diagmodel = new DiagnosisModel(this._diagnosisListView);
                this._diagnosisListView.Model = this._diagmodel;
                this._usermodel = new DiagnosisModel(this._userListView);
                this._userListView.Model = this._usermodel;
                // The download panel starts hidden and is shown only if one of the associated
                // device's connectors has ModuleType 1067. Without such a connector the addressing
                // block below is skipped.
                if (_panelDownload != null)
                    _panelDownload.Visible = false;

                IDeviceObject deviceObject = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                if (deviceObject != null)
                {
                    foreach (IConnector con in deviceObject.Connectors)
                    {
                        if (con.ModuleType == 1067)
                        {
                            if (_panelDownload != null)
                                _panelDownload.Visible = true;
                            break;
                        }
                    }
                }

                // Master GUID and slave address for the helper's services are set only when the
                // download panel is visible.
                if (_panelDownload != null && _panelDownload.Visible)
                {
                    // With no master connector, MasterGuid and SlaveAddress keep whatever the new
                    // helper's services start with.
                    IConnector ConMaster = _editor.GetConnectorMaster();
                    if (ConMaster != null)
                    {
                        IMetaObject mo = ConMaster.GetDeviceObject().MetaObject;
                        if (mo != null)
                        {
                            _el69xxupdown.Services.MasterGuid = mo.ObjectGuid;
                        }

                        // Autoconfig is bit 0 of the master's ETC_AUTOCONFIG value. For example
                        // "3" gives 3 & 1 = 1, so it is on; "2" gives 0, so it is off. Text that
                        // does not parse leaves LowWord at 0, so it is off. If the master has no
                        // such parameter, neither addressing branch below runs.
                        bool Autoconfig = false;
                        if (ConMaster.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                        {
                            IParameter paraAutoconfig = ConMaster.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                            if (string.IsNullOrEmpty(paraAutoconfig.Value) == false)
                            {
                                int LowWord;
                                int.TryParse(paraAutoconfig.Value, out LowWord);
                                Autoconfig = (LowWord & 0x01) == 0 ? false : true;
                            }

                            // With autoconfig, the slave address is the computed auto address plus
                            // 1001; for example, a computed 5 gives 1006. The cast to ushort keeps
                            // only the low 16 bits of the sum.
                            if (Autoconfig)
                            {
                                IMetaObject moDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
                                if (moDevice != null)
                                {
                                    _el69xxupdown.Services.SlaveAddress = (ushort)(ETCHelper.CalculateAutoAddress(moDevice.ObjectGuid, moDevice.ProjectHandle) + 1001);
                                }
                            }
                            else
                            {
                                // Without autoconfig, the address comes from this connector's
                                // ETC_PHYSADRPARAADR text. Text that does not parse as a ushort,
                                // including values above 65535, gives address 0.
                                IConnector con = ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
                                if (con.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                                {
                                    string stAddress = con.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
                                    if (string.IsNullOrEmpty(stAddress) == false)
                                    {
                                        ushort tempUshort = 0;
                                        ushort.TryParse(stAddress, out tempUshort);
                                        _el69xxupdown.Services.SlaveAddress = tempUshort;
                                    }
                                }
                            }
                        }
                    }
                }
                // The limits are set before any value is assigned, so the range checks below use 1
                // to 0xFFFE (65534). Assigning a Value outside the limits would throw, which is
                // why both loads check the range first.
                this._numFQuameVikAddress.Minimum = 1;
                this._numFQuameVikAddress.Maximum = 0xFFFE;
                this._numVersion.Minimum = 1;
                this._numVersion.Maximum = 0xFFFE;

                IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
                if (connector != null)
                {
                    // Product code is parsed as unsigned decimal text; a missing, empty or
                    // unparsable value leaves the variant unchanged.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
                    {
                        IParameter paramProductCode = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE);
                        UInt32 ProductCode;
                        if (paramProductCode != null && String.IsNullOrEmpty(paramProductCode.Value) == false && UInt32.TryParse(paramProductCode.Value, out ProductCode))
                        {
                            // Only the upper 16 bits of the product code choose the variant. For
                            // example, 0x1AFE1234 >> 16 is 0x1AFE, which selects EL6910, and
                            // 0x07A80001 >> 16 is 0x7A8, which selects EK1960. Any other code
                            // keeps the previous variant.
                            if (ProductCode >> 16 == 0x1AFE)
                            {
                                _EL69xxtype = EL69xx.EL6910;
                                _el69xxupdown.EL69xxtype = _EL69xxtype;
                            }
                            if (ProductCode >> 16 == 0x7a8)
                            {
                                _EL69xxtype = EL69xx.EK1960;
                                _el69xxupdown.EL69xxtype = _EL69xxtype;
                            }
                        }
                    }

                    // The user version is read only inside this block, so a connector without the
                    // address parameter leaves both boxes at their current values.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
                    {
                        IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_ADDRESS);
                        if (param != null && String.IsNullOrEmpty(param.Value) == false)
                        {
                            UInt32 addr;
                            // A failed parse leaves addr at 0, which is below the minimum of 1, so
                            // the box keeps its value; "70000" is above 0xFFFE and is ignored as
                            // well.
                            UInt32.TryParse(param.Value, out addr);
                            if (addr >= this._numFQuameVikAddress.Minimum && addr <= this._numFQuameVikAddress.Maximum)
                            {
                                this._numFQuameVikAddress.Value = addr;
                            }
                        }
                        // GetParameter can return null here, and that case is checked, since only
                        // the address parameter was tested with Contains.
                        param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_USERVERSION);
                        if (param != null && String.IsNullOrEmpty(param.Value) == false)
                        {
                            UInt32 vers;
                            UInt32.TryParse(param.Value, out vers);
                            if (vers >= this._numVersion.Minimum && vers <= this._numVersion.Maximum)
                            {
                                this._numVersion.Value = vers;
                            }
                        }
                    }
                }
                // Runs after the helper exists, because EnableGroups asks the command manager
                // about the helper's command GUIDs.
                EnableGroups();
                // The user actions stay disabled until a user list has been uploaded; the upload
                // callback and the selection handler enable them.
                this._btAddUser.Enabled = false;
                this._btDeleteUser.Enabled = false;
                this._btChangePassword.Enabled = false;
            }
            finally
            {
                this._bReloadActive = false;
            }
        }

        /// <summary>
        /// Does nothing. The two ValueChanged handlers write their values straight into the
        /// connector parameters, so nothing is left to store on save.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Subscribes to the online manager's state, login and logout events, and to the device
        /// manager's update event; each handler recomputes the enable states. The legacy manager's
        /// device login and logout events are subscribed only when the host device has customized
        /// online functionality.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLogout);

            // Without a host, such as when no frame or connector is set yet, the legacy
            // subscription is skipped and only the remaining events are attached.
            IMetaObject host = this.GetHost();
            if (host != null)
            {
                IDeviceObject devObj = host.Object as IDeviceObject;

                if (CustomizedOnlineHelper.HasCustomizedOnlineFunctionality(devObj))
                {
                    ILegacyOnlineManager manager = APEnvironment.LegacyOnlineMgrOrNull;
                    if (manager != null)
                    {
                        manager.AfterDeviceLogin += new AfterLoginEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogin);
                        manager.AfterDeviceLogout += new AfterLogoutEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogout);

                        // If the device is already online when the handle is created, the enable
                        // states are refreshed at once instead of waiting for the next event.
                        if (manager.IsOnline(devObj.MetaObject.ObjectGuid))
                        {
                            EnableGroups();
                        }
                    }
                }
            }

            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(this.OnDeviceUpdated);

            // The base call comes after all subscriptions.
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Calls the base first, then closes the helper's service, then detaches every handler
        /// attached in OnHandleCreated and OnDeviceUpdated. Removal works with new delegate
        /// instances because delegates compare equal by target and method.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _el69xxupdown.CloseService();

            APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
            APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(this.OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(this.OnlineMgr_AfterApplicationLogout);

            // The legacy handlers are removed whether or not they were attached.
            ILegacyOnlineManager legOnlMgr = APEnvironment.LegacyOnlineMgrOrNull;
            if (legOnlMgr != null)
            {
                legOnlMgr.AfterDeviceLogin -= new AfterLoginEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogin);
                legOnlMgr.AfterDeviceLogout -= new AfterLogoutEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogout);
            }

            APEnvironment.DeviceMgr.DeviceUpdated -= new DeviceEventHandler(this.OnDeviceUpdated);
        }

        /// <summary>
        /// Reacts to a state change of any application the online manager can resolve, not only
        /// this device's; events with an unknown GUID are ignored.
        /// </summary>
        void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (app == null)
            {
                return;
            }

            this.EnableGroups();
        }

        /// <summary>
        /// Login changes the online state, so the button and editor enables are recomputed.
        /// </summary>
        private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            this.EnableGroups();
        }

        /// <summary>
        /// Logout makes the offline editors usable again through EnableGroups.
        /// </summary>
        private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            this.EnableGroups();
        }

        /// <summary>
        /// Legacy device login; the same recomputation as for application login.
        /// </summary>
        private void OnCustomizedOnlineManagerAfterDeviceLogin(object sender, LegacyOnlineEventArgs e)
        {
            EnableGroups();
        }

        /// <summary>
        /// Legacy device logout; the same recomputation as for application logout.
        /// </summary>
        private void OnCustomizedOnlineManagerAfterDeviceLogout(object sender, LegacyOnlineEventArgs e)
        {
            EnableGroups();
        }

        /// <summary>
        /// Acts only when the updated object is this page's host. It reconciles the legacy login
        /// and logout subscriptions with whether the device now has customized online
        /// functionality; the flag keeps a second subscription from being added.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            IMetaObject host = this.GetHost();
            if (host != null && host.ObjectGuid == e.ObjectGuid)
            {
                IDeviceObject devObj = host.Object as IDeviceObject;
                ILegacyOnlineManager legOnlMgr = APEnvironment.LegacyOnlineMgrOrNull;

                if (CustomizedOnlineHelper.HasCustomizedOnlineFunctionality(devObj))
                {
                    if (!this._attachedToLegacyOnlineMgr && legOnlMgr != null)
                    {
                        legOnlMgr.AfterDeviceLogin += new AfterLoginEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogin);
                        legOnlMgr.AfterDeviceLogout += new AfterLogoutEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogout);
                        this._attachedToLegacyOnlineMgr = true;
                    }
                }
                else
                {
                    if (_attachedToLegacyOnlineMgr)
                    {
                        legOnlMgr.AfterDeviceLogin -= new AfterLoginEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogin);
                        legOnlMgr.AfterDeviceLogout -= new AfterLogoutEventHandler(this.OnCustomizedOnlineManagerAfterDeviceLogout);
                        this._attachedToLegacyOnlineMgr = false;
                    }
                }

                // Runs after the subscriptions are reconciled, so the enables match the new device
                // state.
                this.EnableGroups();
            }
        }

        /// <summary>
        /// Computes two flags. enable means "online", which disables the offline editors;
        /// onlineEditable allows the online actions. With a legacy manager both equal its IsOnline
        /// result. Otherwise enable means the editor has an online application, and onlineEditable
        /// additionally needs that application to be in run state. For example, when logged in but
        /// stopped, enable is true and onlineEditable is false, so every control on the page is
        /// disabled.
        /// </summary>
        private void EnableGroups()
        {
            bool enable = false;
            bool onlineEditable = false;
            if (APEnvironment.LegacyOnlineMgrOrNull != null)
            {
                IMetaObject metaObject = this.GetHost();
                // Both flags take the same value, so in this path the online actions are enabled
                // exactly when the offline editors are disabled.
                enable = onlineEditable = APEnvironment.LegacyOnlineMgrOrNull.IsOnline(metaObject.ObjectGuid);
            }
            else
            {
                Guid app = Guid.Empty;
                // Any exception in the block leaves the flags as they were set so far. For
                // instance, if GetApplication fails after enable was set, the result is "online
                // but not editable".
                try
                {
                    if (_editor != null)
                    {
                        app = _editor.OnlineState.OnlineApplication;
                    }
                    if (app != Guid.Empty)
                    {
                        enable = true;
                        if (APEnvironment.OnlineMgr.GetApplication(app).ApplicationState == ApplicationState.run)
                        {
                            onlineEditable = true;
                        }
                    }
                }
                catch { }
            }

            // Both helper commands must be registered with the command manager; if either is
            // missing, the online actions stay disabled even in run state.
            if (APEnvironment.Engine.CommandManager.GetCommand(_el69xxupdown.GUIDGENERATEEL6900) == null
                || APEnvironment.Engine.CommandManager.GetCommand(_el69xxupdown.GUIDCOMPAREEL6900) == null)
            {
                onlineEditable = false;
            }

            // Online actions and the diagnosis and user-administration groups follow
            // onlineEditable.
            this._btDownload.Enabled = onlineEditable;
            this._btUpload.Enabled = onlineEditable;
            this._btDelete.Enabled = onlineEditable;
            this._btHistory.Enabled = onlineEditable;
            this._grpDiagnosis.Enabled = onlineEditable;
            this._grpUserAdmin.Enabled = onlineEditable;
            // Restore mode and the two numeric parameters can be edited only while offline,
            // because they change project parameters.
            this._btRestoreMode.Enabled = !enable;
            this._numFQuameVikAddress.Enabled = !enable;
            this._numVersion.Enabled = !enable;
        }

        /// <summary>
        /// Resolves the meta object of the connector's host device. It returns null when no frame
        /// is set, when the connector is missing or is not an IConnector3, or when the host or its
        /// meta object is missing.
        /// </summary>
        private IMetaObject GetHost()
        {
            if (this.ConnectorEditorFrame == null)
            {
                return null;
            }
            IConnector3 connector = this.ConnectorEditorFrame.GetConnector(ConnectorId, false) as IConnector3;
            if (connector == null)
            {
                return null;
            }
            IDeviceObject host = connector.GetHost();
            if (host == null || host.MetaObject == null)
            {
                return null;
            }
            return host.MetaObject;
        }

        #region IEditorPage3 Members

        /// <summary>
        /// Fixed identifier of this page type for the editor host.
        /// </summary>
        public string PageIdentifier
        {
            get { return "EthercatSafetyPage"; }
        }

        /// <summary>
        /// The page itself is the control the editor hosts.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Returns no icon.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Localized page title.
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.SafetyParameterPageName;
            }
        }
        #endregion


        /// <summary>
        /// Writes the new address as decimal text, for example 1234 as "1234", to the connector
        /// fetched with true. Nothing is written while Reload runs or when the connector has no
        /// address parameter; unlike the version handler, this one does not create the parameter.
        /// </summary>
        private void _numFQuameVikAddress_ValueChanged(object sender, EventArgs e)
        {
            if (this._bReloadActive == false)
            {
                IConnector conn = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (conn != null && conn.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS))
                {
                    conn.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_ADDRESS).Value = this._numFQuameVikAddress.Value.ToString();
                }
            }
        }

        /// <summary>
        /// The flag is cleared before Reload, so a parameter change raised during the reload sets
        /// it again and leads to one more Reload at the next paint.
        /// </summary>
        private void SafetyParameterPage_Paint(object sender, PaintEventArgs e)
        {
            if (_bReload)
            {
                _bReload = false;
                this.Reload();
            }
        }

        /// <summary>
        /// Starts a project download as the selected user, or as the administrator with index 0
        /// when nothing is selected. The row index is cast to a byte. NumberOfCRC stays 0 when the
        /// connector has no CRC-slave count or its text does not parse as a byte. Both numeric
        /// values fit in a ushort because of the 0xFFFE limit.
        /// </summary>
        private void _btDownload_Click(object sender, EventArgs e)
        {
            string stUserName = EtherCATSafetyParameterPage.stAdmin;
            Byte UserIndex = 0;
            if (this._userListView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = this._userListView.SelectedNodes[0];
                stUserName = (this._userListView.GetModelNode(node) as DiagnosisNode).Text;
                UserIndex = (Byte)this._userListView.SelectedNodes[0].Index;
            }
            byte NumberOfCRC = 0;
            IConnector conn = ConnectorEditorFrame.GetConnector(_ConnectorId, false);
            if (conn.HostParameterSet.Contains(ETCConstants.ETC_FSOE_NUMBEROFCRCSLAVES))
            {
                byte.TryParse(conn.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_NUMBEROFCRCSLAVES).Value, out NumberOfCRC);
            }
            _el69xxupdown.StartDownload(ConnectorEditorFrame, _ConnectorId, stUserName, UserIndex, (ushort)_numFQuameVikAddress.Value, (ushort)_numVersion.Value, NumberOfCRC);
        }

        /// <summary>
        /// Starts a project upload for the associated device object; its result handling lies
        /// inside the helper.
        /// </summary>
        private void _btUpload_Click(object sender, EventArgs e)
        {
            _el69xxupdown.StartUpload(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
        }

        #region IEditorPage3 Members
        /// <summary>
        /// The page handles no standard editor commands.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>
        /// Does nothing, since CanExecuteStandardCommand never accepts a command.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #region IMarkableSelectable Members
        /// <summary>
        /// Marking is not supported; the call has no effect.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Only the position ETCConstants.SAFETYPOSITIONID does anything here: it moves focus to
        /// the address box. Any other position is ignored.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            if (nPosition == ETCConstants.SAFETYPOSITIONID)
            {
                this._numFQuameVikAddress.Focus();
            }
        }

        /// <summary>
        /// Does nothing, since Mark never sets marks.
        /// </summary>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Reports no selection: position and offset -1, length 0.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = -1;
            nLength = 0;
        }
        #endregion

        #region HasOnlineMode
        /// <summary>
        /// Tells the editor that this page also has an online mode.
        /// </summary>
        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Reads the version-history object, 0x2009 for EL6900 and 0xFE21 for EL6910 and EK1960,
        /// and passes the records to HistoryUploadFinished. For any other variant the list is empty
        /// but the read is still started.
        /// </summary>
        private void _btHistory_Click(object sender, EventArgs e)
        {
            List<UInt32> listIndex = new List<UInt32>();
            switch (_EL69xxtype)
            {
                case EL69xx.EL6900:
                    listIndex.Add(0x2009);
                    break;
                case EL69xx.EL6910:
                case EL69xx.EK1960:
                    listIndex.Add(0xFE21);
                    break;
            }
            _el69xxupdown.StartReadCompleteIndex(ConnectorEditorFrame.GetAssociatedDeviceObject(false), HistoryUploadFinished, listIndex);
        }

        /// <summary>
        /// Decodes the history records into entries keyed by a slot byte, kept sorted by key, and
        /// opens the dialog only if at least one entry was found. Timestamps are seconds after
        /// 1970-01-01 00:00:00; BitConverter reads the multi-byte fields in the machine's byte
        /// order.
        /// </summary>
        private void HistoryUploadFinished(IAsyncResult result)
        {
            SortedList<Byte, VersionHistoryData> list = new SortedList<byte, VersionHistoryData>();
            if (result.AsyncState != null)
            {
                List<TwinCATSafetyData> listResult = result.AsyncState as List<TwinCATSafetyData>;
                if (listResult != null)
                {
                    foreach (TwinCATSafetyData tcsData in listResult)
                    {
                        switch (_EL69xxtype)
                        {
                            case EL69xx.EL6900:
                                // EL6900 record of at least 10 bytes: byte 0 is the user index,
                                // byte 1 the entry key, bytes 2 to 5 the seconds, bytes 6 and 7
                                // the version and bytes 8 and 9 the CRC. For example, on a
                                // little-endian machine the seconds bytes 10 0E 00 00 give 3600,
                                // which is 01:00:00 on 1970-01-01.
                                if (tcsData.byData.Length >= 10)
                                {
                                    VersionHistoryData data = new VersionHistoryData();
                                    if (tcsData.byData[0] == 0)
                                    {
                                        data.stUserName = EtherCATSafetyParameterPage.stAdmin;
                                    }
                                    else
                                    {
                                        // User indexes other than 0 are named from the uploaded
                                        // user list when that list has a node at the index;
                                        // otherwise SafetyStrings.Username is formatted with the
                                        // index number.
                                        if (_userListView.Nodes.Count > tcsData.byData[0])
                                        {
                                            TreeTableViewNode node = _userListView.Nodes[tcsData.byData[0]];
                                            data.stUserName = (_userListView.GetModelNode(node) as DiagnosisNode).Text;
                                        }
                                        else
                                        {
                                            data.stUserName = string.Format(SafetyStrings.Username, tcsData.byData[0]);
                                        }
                                    }
                                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                    data.Timestamp = time.AddSeconds(BitConverter.ToUInt32(tcsData.byData, 2));
                                    data.uiVersion = BitConverter.ToUInt16(tcsData.byData, 6);
                                    data.uiCRC = BitConverter.ToUInt16(tcsData.byData, 8);
                                    // Entries with key 0 are dropped, and for a repeated key only
                                    // the first record is kept.
                                    if (tcsData.byData[1] != 0 && list.ContainsKey(tcsData.byData[1]) == false)
                                    { list.Add(tcsData.byData[1], data); }
                                }
                                break;
                            case EL69xx.EL6910:
                            case EL69xx.EK1960:
                                // An EL6910/EK1960 history object must be exactly 992 bytes, which
                                // is 31 slots of 32 bytes. Each slot holds a name of up to 16
                                // ASCII bytes ending at the first zero, the seconds at +16, the
                                // CRC at +24 and the version at +26. The key is the slot number;
                                // for example, i = 64 gives key 2. Slots with an empty name are
                                // skipped.
                                if (tcsData.byData.Length == 992)
                                {
                                    for (int i = 0; i < 992; i += 32)
                                    {
                                        VersionHistoryData data = new VersionHistoryData();
                                        int j = 0;
                                        // j ends at the first zero byte, or at 16 when the name
                                        // fills the whole field, and becomes the name length.
                                        for (; j < 16; j++)
                                        {
                                            if (tcsData.byData[i + j] == 0)
                                            {
                                                break;
                                            }
                                        }
                                        data.stUserName = Encoding.ASCII.GetString(tcsData.byData, i, j);
                                        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                        data.Timestamp = time.AddSeconds(BitConverter.ToUInt32(tcsData.byData, i + 16));
                                        data.uiVersion = BitConverter.ToUInt16(tcsData.byData, i + 26);
                                        data.uiCRC = BitConverter.ToUInt16(tcsData.byData, i + 24);
                                        if (string.IsNullOrEmpty(data.stUserName) == false)
                                        {
                                            list.Add((byte)(i / 32), data);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            // An empty result, including null AsyncState, opens no dialog.
            if (list.Count > 0)
            {
                VersionHistoryForm form = new VersionHistoryForm(list);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Writes the user version as decimal text. If the parameter is missing, it is created as a
        /// read-write std:WORD first. When the parameter supports IParameter5, SetDownload(false)
        /// is called on it before the value is set. Nothing is written while Reload runs.
        /// </summary>
        private void _numVersion_ValueChanged(object sender, EventArgs e)
        {
            if (this._bReloadActive == false)
            {
                IConnector conn = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                if (conn != null)
                {
                    IParameter param = conn.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_USERVERSION);
                    if (param == null)
                    {
                        param = conn.HostParameterSet.AddParameter(ETCConstants.ETC_FSOE_USERVERSION, "FQuameVik User Version",
                        AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD");
                    }
                    if (param != null)
                    {
                        if (param is PELTELOR.ElreVia.DeviceObject.IParameter5)
                        {
                            (param as PELTELOR.ElreVia.DeviceObject.IParameter5).SetDownload(false);
                        }
                        param.Value = this._numVersion.Value.ToString();
                    }
                }
            }
        }

        // diagnosis

        private void _btReadDiagnosis_Click(object sender, EventArgs e)
        {
            // Picks the diagnosis objects for each variant. EL6900 requests 0x2010 before 0x2110,
            // and EL6910/EK1960 request 0xFE10 before 0xFAA8; the decoder relies on that order.
            // For any other variant no read is started.
            List<UInt32> listIndex = new List<UInt32>();
            switch (_EL69xxtype)
            {
                case EL69xx.EL6900:
                    listIndex.Add(0x2010);
                    listIndex.Add(0x2110);
                    listIndex.Add(0x2120);
                    listIndex.Add(0x2130);
                    listIndex.Add(0xF100);
                    break;
                case EL69xx.EL6910:
                case EL69xx.EK1960:
                    listIndex.Add(0xFE10);
                    listIndex.Add(0xFAA8);
                    listIndex.Add(0xF100);
                    break;
            }
            if (listIndex.Count > 0)
            {
                _el69xxupdown.StartReadCompleteIndex(ConnectorEditorFrame.GetAssociatedDeviceObject(false), DiagnosisDataCallback, listIndex);
            }
        }

        /// <summary>
        /// Rebuilds the diagnosis tree from the read records. The model is cleared first, so stale
        /// rows disappear even when no data came back. hasError collects every error found while
        /// decoding, and the final OK node is added only when data was present and nothing set it.
        /// </summary>
        private void DiagnosisDataCallback(IAsyncResult result)
        {
            this._diagmodel.Clear();
            if (result.AsyncState != null)
            {
                bool hasError = false;
                // The result list is used without a null check once AsyncState is non-null.
                List<TwinCATSafetyData> listResults = result.AsyncState as List<TwinCATSafetyData>;
                switch (_EL69xxtype)
                {
                    case EL69xx.EL6900:
                        // Maps each connection's subindex to its address, taken from 0x2010
                        // records. A 0x2110 record is shown only if its subindex was mapped
                        // earlier in the loop.
                        Dictionary<byte, UInt16> dictAddresses = new Dictionary<byte, ushort>();
                        foreach (TwinCATSafetyData data in listResults)
                        {
                            switch (data.usIndex)
                            {
                                case 0x2010:
                                    // At least 22 bytes are needed to read bytes 20 and 21.
                                    if (data.byData.Length > 21)
                                    {
                                        // The connection's FQuameVik address is a little-endian word at
                                        // bytes 20–21. For example, 0x34 and 0x12 give 0x1234.
                                        UInt16 addr = (UInt16)(data.byData[20] + (data.byData[21] << 8));
                                        dictAddresses.Add(data.bySubIndex, addr);
                                    }
                                    break;
                                case 0x2110:
                                    // Byte 1 holds the connection flags. The low nibble is the
                                    // error code, bit 0x10 chooses the slave or master error node,
                                    // and bits 0x20, 0x40 and 0x80 each add a status child. Any
                                    // nonzero value counts as an error. For example, 0x94 adds the
                                    // master-no-process-data child, then a slave error node (0x10
                                    // set) with the wrong-CRC child (code 4).
                                    if (data.byData.Length > 1)
                                    {
                                        Byte flags = data.byData[1];
                                        if (flags != 0 && dictAddresses.ContainsKey(data.bySubIndex))
                                        {
                                            DiagnosisNode root = this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagFQuameVikConnection, dictAddresses[data.bySubIndex]));
                                            hasError = true;
                                            Byte error = (Byte)(flags & 0x0f);
                                            if ((flags & 0x20) != 0)
                                            {
                                                this._diagmodel.AddChildNode(SafetyStrings.DiagSlaveNoProcessData, root);
                                            }
                                            if ((flags & 0x40) != 0)
                                            {
                                                this._diagmodel.AddChildNode(SafetyStrings.DiagConnectionInStartup, root);
                                            }
                                            if ((flags & 0x80) != 0)
                                            {
                                                this._diagmodel.AddChildNode(SafetyStrings.DiagMasterNoProcessData, root);
                                            }
                                            if (error != 0)
                                            {
                                                DiagnosisNode errNode = null;
                                                if ((flags & 0x10) == 0)
                                                {
                                                    errNode = this._diagmodel.AddChildNode(SafetyStrings.DiagMasterError, root);
                                                }
                                                else
                                                {
                                                    errNode = this._diagmodel.AddChildNode(SafetyStrings.DiagSlaveError, root);
                                                }

                                                // Codes 1 to 12 get a child with their text; codes
                                                // 13 to 15 leave the error node without a child.
                                                switch (error)
                                                {
                                                    case 0x01: this._diagmodel.AddChildNode(SafetyStrings.DiagNotAllowedCommand, errNode); break;
                                                    case 0x02: this._diagmodel.AddChildNode(SafetyStrings.DiagUnknownCommand, errNode); break;
                                                    case 0x03: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongConnectionID, errNode); break;
                                                    case 0x04: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongCRC, errNode); break;
                                                    case 0x05: this._diagmodel.AddChildNode(SafetyStrings.DiagWachdogExpired, errNode); break;
                                                    case 0x06: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongFQuameVikAddress, errNode); break;
                                                    case 0x07: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongData, errNode); break;
                                                    case 0x08: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongLengthCommParam, errNode); break;
                                                    case 0x09: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongCommParam, errNode); break;
                                                    case 0x0a: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongLengthUserParam, errNode); break;
                                                    case 0x0b: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongUserParam, errNode); break;
                                                    case 0x0c: this._diagmodel.AddChildNode(SafetyStrings.DiagUnexpectedSessionCommand, errNode); break;
                                                    default: break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 0x2120:
                                    {
                                        // States 1 to 5 get a status node, and only 4 (error) sets
                                        // hasError; any other value adds nothing.
                                        Byte state = data.byData[0];
                                        string stState = string.Empty;
                                        switch (state)
                                        {
                                            case 1: stState = SafetyStrings.DiagRun; break;
                                            case 2: stState = SafetyStrings.DiagStop; break;
                                            case 3: stState = SafetyStrings.DiagSafe; break;
                                            case 4: stState = SafetyStrings.DiagError; hasError = true; break;
                                            case 5: stState = SafetyStrings.DiagReset; break;
                                        }
                                        if (string.IsNullOrEmpty(stState) == false)
                                        {
                                            DiagnosisNode root = this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagSafePOUStatus, data.bySubIndex, stState, state));
                                        }
                                    }
                                    break;
                                case 0x2130:
                                    {
                                        // Byte 0 is the function block type, byte 1 its state and
                                        // bytes 2 and 3 its address. A node is added only if both
                                        // the type and the state are known.
                                        Byte FBtype = data.byData[0];
                                        Byte state = data.byData[1];
                                        string stFBtype = string.Empty;
                                        switch (FBtype)
                                        {
                                            case 0x0B: stFBtype = SafetyStrings.DiagFBEStop; break;
                                            case 0x0C: stFBtype = SafetyStrings.DiagFBMon; break;
                                            case 0x0D: stFBtype = SafetyStrings.DiagFBAnd; break;
                                            case 0x0E: stFBtype = SafetyStrings.DiagFBOr; break;
                                            case 0x0F: stFBtype = SafetyStrings.DiagFBDecoupler; break;
                                            case 0x10: stFBtype = SafetyStrings.DiagFBMode; break;
                                            case 0x14: stFBtype = SafetyStrings.DiagFBTwoHand; break;
                                            case 0x15: stFBtype = SafetyStrings.DiagFBEDM; break;
                                            case 0x16: stFBtype = SafetyStrings.DiagFBMuting; break;
                                            case 0x17: stFBtype = SafetyStrings.DiagFBRS; break;
                                            case 0x18: stFBtype = SafetyStrings.DiagFBSR; break;
                                            case 0x19: stFBtype = SafetyStrings.DiagFBTof; break;
                                            case 0x1A: stFBtype = SafetyStrings.DiagFBTon; break;
                                            case 0x1B: stFBtype = SafetyStrings.DiagFBCS; break;
                                        }

                                        string stState = string.Empty;
                                        switch (state)
                                        {
                                            case 1: stState = SafetyStrings.DiagRun; break;
                                            case 2: stState = SafetyStrings.DiagStop; break;
                                            case 3: stState = SafetyStrings.DiagSafe; break;
                                            case 4: stState = SafetyStrings.DiagError; hasError = true; break;
                                            case 5: stState = SafetyStrings.DiagReset; break;
                                        }

                                        UInt16 addr = BitConverter.ToUInt16(data.byData, 2);
                                        if (string.IsNullOrEmpty(stFBtype) == false && string.IsNullOrEmpty(stState) == false)
                                        {
                                            DiagnosisNode root = this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagFunctionBlock, data.bySubIndex, stFBtype, stState, state, addr));
                                        }
                                    }
                                    break;
                                // Subindex 1 is the project state, where only 7 (fault) counts as
                                // an error. Subindexes 9 and 10 flag input and output size
                                // mismatches, and any nonzero byte is an error.
                                case 0xf100:
                                    switch (data.bySubIndex)
                                    {
                                        case 0x01:
                                            {
                                                string stState = string.Empty;
                                                Byte state = data.byData[0];
                                                switch (state)
                                                {
                                                    case 0: stState = SafetyStrings.DiagOffline; break;
                                                    case 1: stState = SafetyStrings.DiagRun; break;
                                                    case 2: stState = SafetyStrings.DiagStop; break;
                                                    case 3: stState = SafetyStrings.DiagStart; break;
                                                    case 4: stState = SafetyStrings.DiagRestore; break;
                                                    case 7: stState = SafetyStrings.DiagFault; hasError = true; break;
                                                }
                                                if (string.IsNullOrEmpty(stState))
                                                {
                                                    // An unknown project state adds no node; continue
                                                    // moves straight to the next record.
                                                    continue;
                                                }
                                                this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagProjectState, stState, state));
                                            }
                                            break;
                                        case 0x09:
                                            {
                                                Byte mismatch = data.byData[0];
                                                if (mismatch != 0)
                                                {
                                                    this._diagmodel.AdRootNode(SafetyStrings.DiagInputSizeMismatch);
                                                    hasError = true;
                                                }
                                            }
                                            break;
                                        case 0x0A:
                                            {
                                                Byte mismatch = data.byData[0];
                                                if (mismatch != 0)
                                                {
                                                    this._diagmodel.AdRootNode(SafetyStrings.DiagOutputSizeMismatch);
                                                    hasError = true;
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                        break;
                    case EL69xx.EL6910:
                    case EL69xx.EK1960:
                        // Counts, sizes and offsets from the 0xFE10 header. They default to 0, so
                        // without a usable header the group, connection and function loops below
                        // run no iterations.
                        UInt16 NumberOfSafeGroups = 0;
                        UInt16 NumberOfSafeFunctions = 0;
                        UInt16 NumberOfFSoEconnections = 0;
                        UInt16 NumberSafeGroupBytes = 0;
                        UInt16 NumberSafeFunctionBytes = 0;
                        UInt16 NumberSafeConnectionBytes = 0;
                        UInt16 OffsetTerminalCRC = 0;
                        UInt16 OffsetDeviceCRC = 0;
                        UInt16 OffsetNumberSafeProcessVars = 0;
                        UInt16 OffsetNumberSafeDatalog = 0;
                        UInt16 OffsetProjectCRC = 0;
                        UInt16 OffsetProjectSignature = 0;
                        UInt16 SizeOfProcessData = 0;
                        UInt16 OffsetList = 0;
                        UInt16 OffsetFunctionList = 0;
                        UInt16 OffsetNumberSafeInterConnectionData = 0;
                        UInt16 OffsetTerminalCoE1F50 = 0;
                        UInt16 OffsetTerminalCoE1F52 = 0;
                        List<TwinCATSafetyData> newResultList = new List<TwinCATSafetyData>();
                        // The 0xFAA8 table can arrive as several records. All their bytes are
                        // gathered here, and only the first record stays in the list, later
                        // holding the whole table. For example, parts of 100, 100 and 50 bytes
                        // become one 250-byte record at the first part's position.
                        LList<byte> AllData = new LList<byte>();
                        TwinCATSafetyData firstData = null;
                        //Concatenate continuous table data (0xFAA8)
                        foreach (TwinCATSafetyData data in listResults)
                        {
                            if (data.usIndex == 0xfaa8)
                            {
                                if (AllData.Count == 0)
                                {
                                    firstData = data;
                                    newResultList.Add(data);
                                }
                                AllData.AddRange(data.byData);
                                continue;
                            }
                            newResultList.Add(data);
                        }

                        if (firstData != null)
                        {
                            // This replaces the byte array of the first record object, which
                            // listResults refers to as well.
                            firstData.byData = AllData.ToArray();
                        }
                        foreach (TwinCATSafetyData data in newResultList)
                        {
                            switch (data.usIndex)
                            {
                                case 0xfe10:
                                    // The header has to be longer than 64 bytes. It has to be
                                    // decoded before the table, which is why 0xFE10 is requested
                                    // before 0xFAA8.
                                    if (data.byData.Length > 64)
                                    {
                                        NumberOfSafeGroups = BitConverter.ToUInt16(data.byData, 2);
                                        NumberOfSafeFunctions = BitConverter.ToUInt16(data.byData, 4);
                                        NumberOfFSoEconnections = BitConverter.ToUInt16(data.byData, 6);
                                        OffsetDeviceCRC = BitConverter.ToUInt16(data.byData, 10);
                                        OffsetTerminalCRC = BitConverter.ToUInt16(data.byData, 12);
                                        OffsetNumberSafeProcessVars = BitConverter.ToUInt16(data.byData, 14);
                                        OffsetNumberSafeDatalog = BitConverter.ToUInt16(data.byData, 16);
                                        OffsetProjectCRC = BitConverter.ToUInt16(data.byData, 18);
                                        OffsetProjectSignature = BitConverter.ToUInt16(data.byData, 30);
                                        NumberSafeGroupBytes = BitConverter.ToUInt16(data.byData, 20);
                                        NumberSafeFunctionBytes = BitConverter.ToUInt16(data.byData, 32);
                                        OffsetFunctionList = BitConverter.ToUInt16(data.byData, 26);
                                        OffsetList = BitConverter.ToUInt16(data.byData, 28);
                                        // Bytes 48 and 49 are combined explicitly as a
                                        // little-endian word; for example, 0x10 and 0x02 give
                                        // 0x0210.
                                        OffsetNumberSafeInterConnectionData = (UInt16)(data.byData[48] + (data.byData[49] << 8));
                                        SizeOfProcessData = BitConverter.ToUInt16(data.byData, 50);
                                        NumberSafeConnectionBytes = BitConverter.ToUInt16(data.byData, 42);
                                        OffsetTerminalCoE1F50 = BitConverter.ToUInt16(data.byData, 34);
                                        OffsetTerminalCoE1F52 = BitConverter.ToUInt16(data.byData, 36);
                                    }
                                    break;
                                case 0xfaa8:
                                    // Skips every area that comes before the group states: CRCs,
                                    // signature, two bytes per safe group, four words per
                                    // function, process and datalog areas, and one bit per
                                    // connection rounded up to whole bytes, so 9 connections take
                                    // (9 + 7) / 8 = 2 bytes. Two more areas are skipped for EK1960
                                    // only.
                                    int dataOffset = 0;
                                    dataOffset += OffsetProjectCRC;
                                    dataOffset += OffsetProjectSignature;
                                    dataOffset += OffsetTerminalCRC;
                                    dataOffset += OffsetDeviceCRC;
                                    dataOffset += NumberOfSafeGroups;
                                    dataOffset += NumberOfSafeGroups;
                                    dataOffset += 2 * NumberOfSafeFunctions;
                                    dataOffset += 2 * NumberOfSafeFunctions;
                                    dataOffset += OffsetNumberSafeProcessVars;
                                    dataOffset += OffsetNumberSafeDatalog;
                                    dataOffset += (NumberOfFSoEconnections + 7) / 8;
                                    if (_EL69xxtype == EL69xx.EK1960)
                                    {
                                        dataOffset += OffsetTerminalCoE1F50;
                                        dataOffset += OffsetTerminalCoE1F52;
                                    }
                                    dataOffset += NumberSafeFunctionBytes;
                                    dataOffset += NumberSafeGroupBytes;
                                    // Rounds the offset up to an even value, for example 13
                                    // becomes 14 and 14 stays 14, before the remaining lists, the
                                    // interconnection data and the process data are added.
                                    dataOffset = ((dataOffset + 1) & 0xFFFE);
                                    dataOffset += OffsetFunctionList;
                                    dataOffset += OffsetList;
                                    dataOffset += OffsetNumberSafeInterConnectionData;
                                    dataOffset += SizeOfProcessData;

                                    // Each group takes 4 bytes, with its status in the first byte.
                                    // Groups are numbered from 1. Only status 4 sets hasError, and
                                    // unlisted values add no node.
                                    for (var i = 0; i < NumberOfSafeGroups; i++)
                                    {
                                        var indexGroup = dataOffset + (i * 4);
                                        var GroupStatus = data.byData[indexGroup];
                                        string stGroupState = string.Empty;
                                        switch (GroupStatus)
                                        {
                                            case 0: stGroupState = SafetyStrings.DiagUnknownGroupState; break;
                                            case 1: stGroupState = SafetyStrings.DiagRun; break;
                                            case 2: stGroupState = SafetyStrings.DiagStop; break;
                                            case 4: stGroupState = SafetyStrings.DiagError; hasError = true; break;
                                            case 5: stGroupState = SafetyStrings.DiagReset; break;
                                            case 6: stGroupState = SafetyStrings.DiagStart; break;
                                            case 7: stGroupState = SafetyStrings.DiagStopError; break;
                                            case 0x10: stGroupState = SafetyStrings.DiagDeactive; break;
                                            case 0x11: stGroupState = SafetyStrings.DiagWaitComError; break;
                                        }
                                        if (string.IsNullOrEmpty(stGroupState) == false)
                                        {
                                            this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagSafePOUStatus, i + 1, stGroupState, GroupStatus));
                                        }
                                    }
                                    // The connection states start right after the group block.
                                    dataOffset = dataOffset + (NumberOfSafeGroups * 4);
                                    for (var i = 0; i < NumberOfFSoEconnections; i++)
                                    {
                                        // Connection i starts at i * NumberSafeConnectionBytes /
                                        // NumberOfFSoEconnections, and its state is the byte after
                                        // that. For example, 24 bytes for 3 connections give
                                        // starts 0, 8 and 16, so the states are read at 1, 9 and
                                        // 17 past the block start. The flags are decoded as in the
                                        // EL6900 branch, but the node is numbered i + 1 instead of
                                        // showing an address.
                                        var indexConnection = dataOffset + (i * NumberSafeConnectionBytes) / NumberOfFSoEconnections;
                                        var FSoEstate = data.byData[indexConnection + 1];
                                        if (FSoEstate != 0)
                                        {
                                            DiagnosisNode root = this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagFQuameVikConnection, i + 1));
                                            hasError = true;
                                            Byte error = (Byte)(FSoEstate & 0x0f);
                                            if ((FSoEstate & 0x20) != 0)
                                            {
                                                this._diagmodel.AddChildNode(SafetyStrings.DiagFailSafeSlaveMessageActive, root);
                                            }
                                            if ((FSoEstate & 0x40) != 0)
                                            {
                                                this._diagmodel.AddChildNode(SafetyStrings.DiagConnectionInStartup, root);
                                            }
                                            if ((FSoEstate & 0x80) != 0)
                                            {
                                                this._diagmodel.AddChildNode(SafetyStrings.DiagFailSafeMasterMessageActive, root);
                                            }
                                            if (error != 0)
                                            {
                                                DiagnosisNode errNode = null;
                                                if ((FSoEstate & 0x10) == 0)
                                                {
                                                    errNode = this._diagmodel.AddChildNode(SafetyStrings.DiagMasterError, root);
                                                }
                                                else
                                                {
                                                    errNode = this._diagmodel.AddChildNode(SafetyStrings.DiagSlaveError, root);
                                                }

                                                switch (error)
                                                {
                                                    case 0x01: this._diagmodel.AddChildNode(SafetyStrings.DiagNotAllowedCommand, errNode); break;
                                                    case 0x02: this._diagmodel.AddChildNode(SafetyStrings.DiagUnknownCommand, errNode); break;
                                                    case 0x03: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongConnectionID, errNode); break;
                                                    case 0x04: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongCRC, errNode); break;
                                                    case 0x05: this._diagmodel.AddChildNode(SafetyStrings.DiagWachdogExpired, errNode); break;
                                                    case 0x06: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongFQuameVikAddress, errNode); break;
                                                    case 0x07: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongData, errNode); break;
                                                    case 0x08: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongLengthCommParam, errNode); break;
                                                    case 0x09: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongCommParam, errNode); break;
                                                    case 0x0a: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongLengthUserParam, errNode); break;
                                                    case 0x0b: this._diagmodel.AddChildNode(SafetyStrings.DiagWrongUserParam, errNode); break;
                                                    case 0x0c: this._diagmodel.AddChildNode(SafetyStrings.DiagUnexpectedSessionCommand, errNode); break;
                                                    default: break;
                                                }
                                            }
                                        }
                                    }
                                    // Function entries follow the whole connection block.
                                    dataOffset += NumberSafeConnectionBytes;
                                    // Function entries have different lengths. Each one has its
                                    // type at the current offset and its state at offset + 1, and
                                    // each known type moves dataOffset past its own entry size.
                                    // The address shown comes from a word at +2, a byte at +2,
                                    // bits 4 and 5 of the state, or is 0, depending on the type.
                                    for (int i = 0; i < NumberOfSafeFunctions; ++i)
                                    {
                                        // Type and state are read before any type handling, so
                                        // they come from the start of the current entry.
                                        Byte FBtype = data.byData[dataOffset];
                                        Byte state = data.byData[dataOffset + 1];
                                        UInt16 addr = 0;
                                        string stFBtype = string.Empty;
                                        string stState = string.Empty;
                                        switch (FBtype)
                                        {
                                            case 0x00: stFBtype = SafetyStrings.DiagFBUnknown; break;
                                            case 0x20:
                                                stFBtype = SafetyStrings.DiagFBEStop;
                                                addr = BitConverter.ToUInt16(data.byData, dataOffset + 2);
                                                dataOffset += 20;
                                                break;
                                            case 0x21:
                                                stFBtype = SafetyStrings.DiagFBMon;
                                                addr = BitConverter.ToUInt16(data.byData, dataOffset + 2);
                                                dataOffset += 18;
                                                if (state == 9) { stState = SafetyStrings.DiagFuncTest; }
                                                break;
                                            case 0x22:
                                                stFBtype = SafetyStrings.DiagFBAnd;
                                                addr = 0;
                                                dataOffset += 2;
                                                break;
                                            case 0x23:
                                                stFBtype = SafetyStrings.DiagFBOr;
                                                addr = 0;
                                                dataOffset += 2;
                                                break;
                                            case 0x24:
                                                stFBtype = SafetyStrings.DiagFBDecoupler;
                                                addr = 0;
                                                dataOffset += 2;
                                                break;
                                            case 0x25:
                                                stFBtype = SafetyStrings.DiagFBMode;
                                                addr = data.byData[dataOffset + 2];
                                                dataOffset += 8;
                                                break;
                                            case 0x26:
                                                stFBtype = SafetyStrings.DiagFBTwoHand;
                                                addr = BitConverter.ToUInt16(data.byData, dataOffset + 2);
                                                dataOffset += 12;
                                                switch (state)
                                                {
                                                    case 0x0b: stState = SafetyStrings.Diag1Button; break;
                                                    case 0x0c: stState = SafetyStrings.Diag2Button; break;
                                                    case 0x0d: stState = SafetyStrings.DiagRelease; break;
                                                }
                                                break;
                                            case 0x27:
                                                stFBtype = SafetyStrings.DiagFBEDM;
                                                // For EDM, bits 4 and 5 of the state byte become the
                                                // number shown and the low nibble is the real state.
                                                // For example, 0x2E gives number 2 and state 0x0E,
                                                // which is monitoring off.
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 6;
                                                switch (state)
                                                {
                                                    case 0x0e: stState = SafetyStrings.DiagMonOff; break;
                                                    case 0x0f: stState = SafetyStrings.DiagMonOn; break;
                                                }
                                                break;
                                            case 0x28:
                                                stFBtype = SafetyStrings.DiagFBMuting;
                                                addr = BitConverter.ToUInt16(data.byData, dataOffset + 2);
                                                dataOffset += 30;
                                                switch (state)
                                                {
                                                    case 0x09: stState = SafetyStrings.DiagMuting1; break;
                                                    case 0x0A: stState = SafetyStrings.DiagMuting2; break;
                                                    case 0x0B: stState = SafetyStrings.DiagMuting3; break;
                                                    case 0x0C: stState = SafetyStrings.DiagMuting4; break;
                                                    case 0x0D: stState = SafetyStrings.DiagMuting5; break;
                                                    case 0x0E: stState = SafetyStrings.DiagMuting6; break;
                                                    case 0x0F: stState = SafetyStrings.DiagMuting7; break;
                                                    case 0x10: stState = SafetyStrings.DiagMuting8; break;
                                                    case 0x11: stState = SafetyStrings.DiagMuting9; break;
                                                }
                                                break;
                                            case 0x29:
                                                stFBtype = SafetyStrings.DiagFBRS;
                                                addr = 0;
                                                dataOffset += 2;
                                                if (state == 9) { stState = SafetyStrings.DiagSet; }
                                                break;
                                            case 0x2A:
                                                stFBtype = SafetyStrings.DiagFBSR;
                                                addr = 0;
                                                dataOffset += 2;
                                                if (state == 9) { stState = SafetyStrings.DiagSet; }
                                                break;
                                            case 0x2B:
                                                stFBtype = SafetyStrings.DiagFBTof;
                                                addr = 0;
                                                dataOffset += 4;
                                                break;
                                            case 0x2C:
                                                stFBtype = SafetyStrings.DiagFBTon;
                                                addr = 0;
                                                dataOffset += 4;
                                                if (state == 0x08) { stState = SafetyStrings.DiagDelayIn; }
                                                break;
                                            case 0x2D:
                                                stFBtype = SafetyStrings.DiagFBCS;
                                                addr = BitConverter.ToUInt16(data.byData, dataOffset + 2);
                                                dataOffset += 8;
                                                break;
                                            case 0x40:
                                                stFBtype = SafetyStrings.DiagFBCompare;
                                                addr = 0;
                                                dataOffset += 4;
                                                break;
                                            case 0x41:
                                                stFBtype = SafetyStrings.DiagFBAdd;
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 2;
                                                break;
                                            case 0x42:
                                                stFBtype = SafetyStrings.DiagFBSub;
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 2;
                                                break;
                                            case 0x43:
                                                stFBtype = SafetyStrings.DiagFBMul;
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 2;
                                                break;
                                            case 0x44:
                                                stFBtype = SafetyStrings.DiagFBDiv;
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 2;
                                                break;
                                            case 0x45:
                                                stFBtype = SafetyStrings.DiagFBCounter;
                                                addr = data.byData[dataOffset + 2];
                                                dataOffset += 4;
                                                break;
                                            case 0x46:
                                                stFBtype = SafetyStrings.DiagFBLimit;
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 2;
                                                break;
                                            case 0x47:
                                                stFBtype = SafetyStrings.DiagFBScaling;
                                                addr = data.byData[dataOffset + 2];
                                                dataOffset += 10;
                                                break;
                                            case 0x48:
                                                stFBtype = SafetyStrings.DiagFBCamMonitor;
                                                addr = BitConverter.ToUInt16(data.byData, dataOffset + 2);
                                                dataOffset += 22;
                                                switch (state)
                                                {
                                                    case 0x0F: stState = SafetyStrings.DiagWaitForReset; break;
                                                    case 0x10: stState = SafetyStrings.DiagMoveStop; break;
                                                    case 0x11: stState = SafetyStrings.DiagMoveStart; break;
                                                    case 0x12: stState = SafetyStrings.DiagMoveDown; break;
                                                    case 0x13: stState = SafetyStrings.DiagMoveUp; break;
                                                    case 0x14: stState = SafetyStrings.DiagMoveTDC; break;
                                                    case 0x20: stState = SafetyStrings.DiagMoveDownClockwise; break;
                                                    case 0x21: stState = SafetyStrings.DiagMoveUpClockwise; break;
                                                    case 0x22: stState = SafetyStrings.DiagMoveUpTDC1; break;
                                                    case 0x23: stState = SafetyStrings.DiagMoveStopTDC1; break;
                                                    case 0x24: stState = SafetyStrings.DiagMoveStartTDC1; break;
                                                    case 0x25: stState = SafetyStrings.DiagMoveDownContraClockwise; break;
                                                    case 0x26: stState = SafetyStrings.DiagMoveUpContraClockwise; break;
                                                    case 0x27: stState = SafetyStrings.DiagMoveUpTDC2; break;
                                                    case 0x28: stState = SafetyStrings.DiagMoveStopTDC2; break;
                                                    case 0x29: stState = SafetyStrings.DiagMoveStartTDC2; break;
                                                }
                                                break;
                                            case 0x49:
                                                stFBtype = SafetyStrings.DiagFBSpeed;
                                                addr = data.byData[dataOffset + 2];
                                                dataOffset += 10;
                                                break;
                                            case 0x4A:
                                                stFBtype = SafetyStrings.DiagFBLoadSensing;
                                                addr = 0;
                                                dataOffset += 2;
                                                switch (state)
                                                {
                                                    case 0x10: stState = SafetyStrings.DiagInactive; break;
                                                    case 0x11: stState = SafetyStrings.DiagWarning; break;
                                                }
                                                break;
                                            case 0x4B:
                                                stFBtype = SafetyStrings.DiagFBViolCnt;
                                                addr = 0;
                                                dataOffset += 2;
                                                break;
                                            case 0x4C:
                                                stFBtype = SafetyStrings.DiagFBSli;
                                                addr = data.byData[dataOffset + 2];
                                                dataOffset += 8;
                                                break;
                                            case 0x4D:
                                                stFBtype = SafetyStrings.DiagFBEnvelope;
                                                addr = (Byte)((state >> 4) & 0x03);
                                                state &= 0x0F;
                                                dataOffset += 14;
                                                if (state == 9) { stState = SafetyStrings.DiagMonitor; }
                                                break;
                                            default:
                                                // An unknown type ends the loop, because its entry
                                                // length cannot be known, and adds an unknown-type
                                                // node. No function node follows because stFBtype
                                                // stays empty.
                                                i = NumberOfSafeFunctions;
                                                this._diagmodel.AdRootNode(SafetyStrings.DiagUnknownFBType);
                                                break;
                                        }

                                        // The generic state texts apply only when the
                                        // type-specific switch set none; state 4 is the only one
                                        // here that marks an error.
                                        if (string.IsNullOrEmpty(stState))
                                        {
                                            switch (state)
                                            {
                                                case 0: stState = SafetyStrings.DiagUnknown; break;
                                                case 1: stState = SafetyStrings.DiagRun; break;
                                                case 2: stState = SafetyStrings.DiagStop; break;
                                                case 3: stState = SafetyStrings.DiagSafe; break;
                                                case 4: stState = SafetyStrings.DiagError; hasError = true; break;
                                                case 5: stState = SafetyStrings.DiagReset; break;
                                                case 6: stState = SafetyStrings.DiagStart; break;
                                                case 8: stState = SafetyStrings.DiagDelayOut; break;
                                                default: break;
                                            }
                                        }

                                        if (string.IsNullOrEmpty(stFBtype) == false && string.IsNullOrEmpty(stState) == false)
                                        {
                                            // Functions are numbered from 1 in the order they
                                            // appear in the table.
                                            DiagnosisNode root = this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagFunctionBlock, i + 1, stFBtype, stState, state, addr));
                                        }

                                    }
                                    break;
                                // Unlike EL6900, every recognised project state except run (1)
                                // sets hasError, so the OK node appears only while the project
                                // runs and nothing else failed. Unknown states add no node.
                                case 0xf100:
                                    switch (data.bySubIndex)
                                    {
                                        case 0x01:
                                            {
                                                string stState = string.Empty;
                                                Byte state = data.byData[0];
                                                switch (state)
                                                {
                                                    case 0x0: stState = SafetyStrings.DiagOffline; hasError = true; break;
                                                    case 0x1: stState = SafetyStrings.DiagRun; break;
                                                    case 0x2: stState = SafetyStrings.DiagStop; hasError = true; break;
                                                    case 0x3: stState = SafetyStrings.DiagSafe; hasError = true; break;
                                                    case 0x6: stState = SafetyStrings.DiagStart; hasError = true; break;
                                                    case 0x7: stState = SafetyStrings.DiagFault; hasError = true; break;
                                                    case 0x8: stState = SafetyStrings.DiagPrepare; hasError = true; break;
                                                    case 0xa: stState = SafetyStrings.DiagRestore; hasError = true; break;
                                                    case 0xb: stState = SafetyStrings.DiagProjectCRCOK; hasError = true; break;
                                                }
                                                if (string.IsNullOrEmpty(stState) == false)
                                                {
                                                    this._diagmodel.AdRootNode(string.Format(SafetyStrings.DiagProjectState, stState, state));
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                        break;
                }
                // Reached only when AsyncState was non-null, so a failed read shows an empty tree
                // rather than OK.
                if (hasError == false)
                {
                    this._diagmodel.AdRootNode(SafetyStrings.DiagOK);
                }
            }
        }

        // user management

        private void _btUploadUser_Click(object sender, EventArgs e)
        {
            // Reads the user object, 0x2008 for EL6900 and 0xFE09 for EL6910 and EK1960.
            // UploadUseCallback also receives the results of adding and deleting users, so the
            // list refreshes after those operations too.
            List<UInt32> listIndex = new List<UInt32>();
            switch (this._EL69xxtype)
            {
                case EL69xx.EL6900:
                    listIndex.Add(0x2008);
                    break;
                case EL69xx.EL6910:
                case EL69xx.EK1960:
                    listIndex.Add(0xFE09);
                    break;
            }
            _el69xxupdown.StartReadCompleteIndex(ConnectorEditorFrame.GetAssociatedDeviceObject(false), UploadUseCallback, listIndex);
        }

        /// <summary>
        /// Rebuilds the user list and then resets the user buttons. Node order matters, because a
        /// node's index is later sent as the user index.
        /// </summary>
        private void UploadUseCallback(IAsyncResult result)
        {
            this._usermodel.Clear();
            if (result.AsyncState != null)
            {
                List<TwinCATSafetyData> listResults = result.AsyncState as List<TwinCATSafetyData>;
                foreach (TwinCATSafetyData data in listResults)
                {
                    switch (this._EL69xxtype)
                    {
                        case EL69xx.EL6900:
                            // EL6900: each record holds one name of up to 16 bytes, ending at the
                            // first zero byte and cast byte by byte to char. Reading past the
                            // record's end is caught, and a space is appended instead, so a short
                            // record without a zero gives a name padded with spaces to 16
                            // characters.
                            string stName = string.Empty;
                            for (int i = 0; i < 16; i++)
                            {
                                char ch = ' ';
                                try
                                {
                                    if (data.byData[i] == 0)
                                    {
                                        break;
                                    }
                                    ch = (char)data.byData[i];
                                }
                                catch
                                {
                                }
                                stName += ch.ToString();
                            }
                            if (string.IsNullOrEmpty(stName) == false)
                            {
                                this._usermodel.AdRootNode(stName);
                            }
                            break;
                        case EL69xx.EL6910:
                        case EL69xx.EK1960:
                            // EL6910/EK1960: byte 0 is the user count and the administrator is
                            // always the first node. User i sits at (i + 1) * 48 with a name of up
                            // to 16 ASCII bytes; for example, a count of 2 reads names at 48 and
                            // 96. Empty names are skipped, which shifts the following node
                            // indexes.
                            Byte NrOfUsers = data.byData[0];
                            this._usermodel.AdRootNode(stAdmin);
                            for (int i = 0; i < NrOfUsers; ++i)
                            {
                                int Offset = ((i + 1) * 48);
                                int j = 0;
                                for (; j < 16; j++)
                                {
                                    if (data.byData[Offset + j] == 0)
                                    {
                                        break;
                                    }
                                }
                                stName = Encoding.ASCII.GetString(data.byData, Offset, j);
                                if (string.IsNullOrEmpty(stName) == false)
                                {
                                    this._usermodel.AdRootNode(stName);
                                }
                            }
                            break;
                    }
                }
                // Adding stays possible below 8 nodes for EL6900 and below 40 for the other
                // variants.
                switch (this._EL69xxtype)
                {
                    case EL69xx.EL6900:
                        if (this._userListView.Nodes.Count < 8)
                        {
                            this._btAddUser.Enabled = true;
                        }
                        break;
                    case EL69xx.EL6910:
                    case EL69xx.EK1960:
                        if (this._userListView.Nodes.Count < 40)
                        {
                            this._btAddUser.Enabled = true;
                        }
                        break;
                }
                // Rebuilding the list leaves nothing selected, so delete and change-password are
                // switched off until a new selection is made.
                this._btDeleteUser.Enabled = false;
                this._btChangePassword.Enabled = false;
            }
        }

        private void _btAddUser_Click(object sender, EventArgs e)
        {
            // The helper refreshes the list through UploadUseCallback when it finishes. The
            // node-count check below uses the list as shown before that refresh.
            _el69xxupdown.AddUser(ConnectorEditorFrame, ConnectorId, UploadUseCallback, (ushort)_numFQuameVikAddress.Value);

            switch (this._EL69xxtype)
            {
                case EL69xx.EL6900:
                    if (this._userListView.Nodes.Count >= 8)
                    {
                        this._btAddUser.Enabled = false;
                    }
                    break;
                case EL69xx.EL6910:
                case EL69xx.EK1960:
                    if (this._userListView.Nodes.Count >= 40)
                    {
                        this._btAddUser.Enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the selected row index as the user index; with no selection nothing happens.
        /// </summary>
        private void _btDeleteUser_Click(object sender, EventArgs e)
        {
            if (this._userListView.SelectedNodes.Count > 0)
            {
                _el69xxupdown.DeleteUser(ConnectorEditorFrame, ConnectorId, UploadUseCallback, (ushort)_numFQuameVikAddress.Value, (Byte)this._userListView.SelectedNodes[0].Index);
            }
        }

        /// <summary>
        /// Sends both the name shown in the selected row and its index; with no selection nothing
        /// happens.
        /// </summary>
        private void _btChangePassword_Click(object sender, EventArgs e)
        {
            if (this._userListView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = this._userListView.SelectedNodes[0];
                string stUsername = (this._userListView.GetModelNode(node) as DiagnosisNode).Text;
                _el69xxupdown.ChangePassword(ConnectorEditorFrame, ConnectorId, (ushort)_numFQuameVikAddress.Value, stUsername, (Byte)this._userListView.SelectedNodes[0].Index);
            }
        }

        /// <summary>
        /// Row 0 cannot be deleted, while its password can be changed. With no selection both
        /// buttons are off.
        /// </summary>
        private void _userListView_SelectionChanged(object sender, EventArgs e)
        {
            if (this._userListView.SelectedNodes.Count > 0)
            {
                this._btDeleteUser.Enabled = this._userListView.SelectedNodes[0].Index == 0 ? false : true;
                this._btChangePassword.Enabled = true;
            }
            else
            {
                this._btChangePassword.Enabled = false;
                this._btDeleteUser.Enabled = false;
            }
        }

        /// <summary>
        /// Fills the restore-mode dialog with the logical I/O devices of the safety application
        /// that carry ETC_FSOE_SAVECRCVALUE, checking those whose value parses as true, and with
        /// the connector's CRC-slave count. On OK it stores the count on this connector and each
        /// item's checked state on the matching logical device.
        /// </summary>
        private void _btRestoreMode_Click(object sender, EventArgs e)
        {

            RestoreMode form = new RestoreMode();
            IConnector con = ConnectorEditorFrame.GetConnector(_ConnectorId, false);
            IDeviceObject devObj = con.GetDeviceObject();
            // The safety application is looked up from a stub of this device's meta object;
            // without one, the dialog opens with an empty list.
            IMetaObject SafetyApp = EL69xxProject.FindSafetyApplication(APEnvironment.ObjectMgr.GetMetaObjectStub(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid));
            if (SafetyApp != null)
            {
                foreach (Guid LogicalDevGuids in (SafetyApp.Object as IEtherCATSafetyApplication).GetLogicalIOs())
                {
                    IMetaObject LogicalIO = APEnvironment.ObjectMgr.GetObjectToRead(devObj.MetaObject.ProjectHandle, LogicalDevGuids);
                    if (LogicalIO.Object is IDeviceObject)
                    {
                        IDeviceObject LogicalDev = LogicalIO.Object as IDeviceObject;
                        // Only devices of ETCConstants.LOGICAL_TYPE are offered.
                        if (LogicalDev.DeviceIdentification.Type == ETCConstants.LOGICAL_TYPE)
                        {
                            foreach (IConnector con2 in LogicalDev.Connectors)
                            {
                                if (con2.HostParameterSet.Contains(ETCConstants.ETC_FSOE_SAVECRCVALUE))//Is a Safety Device
                                {
                                    //Items
                                    string stName = LogicalIO.Name + " (" + LogicalDev.DeviceInfo.Name + ")";
                                    form.AddListItem(stName, LogicalDevGuids);

                                    //Checkbox
                                    bool bSelected = false;
                                    // Values that do not parse as a boolean leave the item
                                    // unchecked.
                                    bool.TryParse(con2.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_SAVECRCVALUE).Value, out bSelected);
                                    if (bSelected)
                                    {
                                        form.CheckItem(LogicalDevGuids);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Parameter of connector
            if (con.HostParameterSet.Contains(ETCConstants.ETC_FSOE_NUMBEROFCRCSLAVES))
            {
                // A count that does not parse leaves the dialog's own default in place.
                uint CRC;
                if (uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_NUMBEROFCRCSLAVES).Value, out CRC))
                {
                    form.NumberOfCRCSlaves = CRC;
                }
            }

            if (form.ShowDialog() == DialogResult.OK)
            {
                // The connector is fetched again with true before its parameters are changed; if
                // that fails, nothing is stored.
                con = ConnectorEditorFrame.GetConnector(_ConnectorId, true);
                if (con == null)
                {
                    return;
                }

                IParameterSection2 paraSecMember = null;
                IParameterSet2 paraSet = null;
                IStringTable stringTable = null;

                // If the parameter set is not an IParameterSet2, paraSet and stringTable stay null
                // and the exception is swallowed.
                try
                {
                    paraSet = (IParameterSet2)con.HostParameterSet;
                    stringTable = paraSet.StringTable;
                }
                catch
                { }

                // try to get section with the same name
                paraSecMember = SectionHelper.GetOrCreateSection(paraSet, null, "FQuameVik");

                // The count parameter is created only when missing, as a read-only std:USINT
                // inside the section found or created above, and its value is then written as
                // decimal text.
                if (paraSecMember != null)
                {
                    IParameter pDataNumberOfCRCSlaves = con.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_NUMBEROFCRCSLAVES);
                    if (pDataNumberOfCRCSlaves == null)
                    {
                        IStringRef defaultUnitDesc = stringTable.CreateStringRef("", "", "");
                        IStringRef strDesignation = stringTable.CreateStringRef("", "", "NumberOfCRCSlaves");

                        pDataNumberOfCRCSlaves = paraSet.AddParameter(
                        ETCConstants.ETC_FSOE_NUMBEROFCRCSLAVES,
                        strDesignation, defaultUnitDesc,
                        AccessRight.ReadOnly, AccessRight.ReadOnly,
                        ChannelType.None, "std:USINT", paraSecMember);
                    }

                    pDataNumberOfCRCSlaves.Value = form.NumberOfCRCSlaves.ToString();

                    // Each item from the dialog maps a logical device GUID to its checked state.
                    // The device is opened for modification and the value is written on every
                    // connector that has ETC_FSOE_SAFETYPARAM, creating ETC_FSOE_SAVECRCVALUE as a
                    // read-only std:BOOL when it is absent.
                    foreach (KeyValuePair<Guid, bool> pair in form.GetCheckedItems)
                    {
                        IMetaObject metaObject = null;
                        try
                        {
                            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(devObj.MetaObject.ProjectHandle, pair.Key);

                            IDeviceObject devObject = metaObject.Object as IDeviceObject;
                            if (devObject != null)
                            {
                                foreach (IConnector SafetyDevicecon in devObject.Connectors)
                                {
                                    if (SafetyDevicecon.HostParameterSet.Contains(ETCConstants.ETC_FSOE_SAFETYPARAM))//Is a Safety Device
                                    {
                                        IParameter Para = SafetyDevicecon.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_SAVECRCVALUE);
                                        if (Para == null)
                                        {
                                            Para = SafetyDevicecon.HostParameterSet.AddParameter(ETCConstants.ETC_FSOE_SAVECRCVALUE, "SafeCRC",
                                            AccessRight.ReadOnly, AccessRight.ReadOnly, ChannelType.None, "std:BOOL");
                                        }
                                        // Convert.ToString of a bool gives "True" or "False",
                                        // which the bool.TryParse above reads back the next time
                                        // the dialog opens.
                                        Para.Value = Convert.ToString(pair.Value);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The finally block stores every object that was opened for
                            // modification, even after an exception; the empty catch swallows such
                            // exceptions, so the loop goes on with the next device.
                            if (metaObject != null && metaObject.IsToModify)
                            {
                                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts deleting the project on the module, with the same user choice as download: the
        /// selected row's name and index, or the administrator with index 0.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            string stUserName = EtherCATSafetyParameterPage.stAdmin;
            Byte UserIndex = 0;
            if (this._userListView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = this._userListView.SelectedNodes[0];
                stUserName = (this._userListView.GetModelNode(node) as DiagnosisNode).Text;
                UserIndex = (Byte)this._userListView.SelectedNodes[0].Index;
            }
            _el69xxupdown.StartDeleteProject(ConnectorEditorFrame, ConnectorId, stUserName, UserIndex, (ushort)_numFQuameVikAddress.Value);
        }

    }
}
