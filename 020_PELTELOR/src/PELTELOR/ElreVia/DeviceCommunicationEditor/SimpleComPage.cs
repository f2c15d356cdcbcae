/*
 * Lets the user pick a gateway and a target device (PLC) for the edited device, shows whether each
 * is reachable as overlay icons on a connection picture, and sets the active communication path.
 * Reload fills both combo boxes from the device object, the stored gateway list and the favorite
 * devices read from the option XML. Enter, a scan result or selecting an unresolved favorite goes
 * through TriggerActivePathCommand, then SetActivePath, then TriggerActivePath, which hands
 * gateway, identifier and tracking mode to the owning DeviceCommunicationEditor. A 200 ms timer
 * runs only while the page is visible; it probes gateway reachability with a throttled background
 * connect and repaints the overlays from _onlineStateGateway and _onlineStatePlc. Shared flags
 * (_bIgnoreEventsComboPlcs, _ownerUI, s_bInUpdate, _bPauseStatusUpdates) stop programmatic changes
 * from re-triggering handlers, and edits to the favorites set _bChanged so the list is written
 * back on Save(true) or when the handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Raised by TriggerActivePath before the path is changed; a handler cancels the change by
    /// setting the Exception property of the arguments to a non-null value.
    /// </summary>
    public delegate void BeforeActivePathChangedEventHandler(object sender, CancelEventArgsEx e);
    /// <summary>
    /// Raised by TriggerActivePath only after _comEditor.SetActivePath reported success and the
    /// device combo box was rebuilt.
    /// </summary>
    public delegate void ActivePathChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Communication settings page of the device
    /// in the device editor
    /// </summary>
    public class SimpleComPage : UserControl, IEditorPage, IEditorPageAppearance3, IDeviceCommunicationEditor2, IHasAssociatedOnlineHelpTopic
    {
        #region members
        /// <summary>
        /// Set to false when assigning a cue text throws in the constructor; empty combo boxes then
        /// show the "no active" strings as their Text instead of a cue.
        /// </summary>
        private bool _bCueSupported = true;
        /// <summary>
        /// Owner token of the caller that disabled the toolstrip and combo boxes first;
        /// UpdateControlStates ignores every other caller until the same token re-enables them.
        /// </summary>
        private object _ownerUI;
        /// <summary>
        /// Set only by SetProjectChanged; when true, the favorites list is written to the option
        /// XML on Save(true) and in OnHandleDestroyed. It is not reset afterwards, so every later
        /// Save(true) writes again.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Set in Reload for simulation devices; IsOnline and OnlineModeExcludeList then return
        /// early and the controls stay disabled.
        /// </summary>
        private bool _bSimulationMode;
        /// <summary>
        /// Built in the constructor as " (" + Strings.Active + ")". It is appended to the active
        /// device's identifier in the PLC combo box and removed again wherever an identifier is
        /// read back from the combo text.
        /// </summary>
        private string ACTIVE_POSTFIX = string.Empty;
        /// <summary>
        /// Set around programmatic rebuilds of the PLC combo box so that
        /// _comboPlcs_SelectedIndexChanged returns at once instead of triggering a new active path.
        /// </summary>
        private bool _bIgnoreEventsComboPlcs;
        /// <summary>
        /// Favorite devices shown below the active entry in the PLC combo box; replaced from the
        /// option XML in Reload and edited by the favorites dialog and the add-to-favorites item.
        /// </summary>
        List<FavoriteData> _favorites = new List<FavoriteData>();
        /// <summary>Pauses the periodic status updates while a scan dialog is open</summary>
        private bool _bPauseStatusUpdates;
        /// <summary>If the Target ID was overriden, there is no scanning and no overlays at all</summary>
        private bool _bDisableOverlays;
        /// <summary>If active(='we actually use wink') we should disable it on expanding the drop down; else we should enable</summary>
        private bool _bWinkSupported;
        /// <summary>Member variable: Stores the volatile node name that should be passed to the SetActivePath function</summary>
        private string _stVolatileNodeName = string.Empty;
        /// <summary>
        /// Assigned in TriggerActivePath so that Escape can end the running resolve operation with
        /// the same tracking mode that started it.
        /// </summary>
        private DeviceTrackingMode _trackingMode = DeviceTrackingMode.System;           // only to be used in ScanFinishedByUser

        /// <summary>Static bool var to lock code part for preventing recursive calls</summary>
        static private bool s_bInUpdate;

        /// <summary>
        /// True when the screen reports exactly 120 dpi; UpdateEncryptionControlStates then chooses
        /// the 120-dpi background pictures.
        /// </summary>
        private bool _bIsDpi120;
        /// <summary>
        /// Owning editor; supplies the device object, the gateway scanning state, the scan
        /// progress, address resolution and the actual SetActivePath call.
        /// </summary>
        private DeviceCommunicationEditor _comEditor;
        /// <summary>
        /// Reachability of the selected gateway as shown by the gateway overlays; written by the
        /// timer probe, by selection changes and by a successful scan dialog.
        /// </summary>
        private OnlineState _onlineStateGateway;
        /// <summary>
        /// Reachability of the selected device as shown by the PLC overlays; it is not polled by
        /// the timer, only set by path changes and by clicking a PLC overlay.
        /// </summary>
        private OnlineState _onlineStatePlc;
        /// <summary>
        /// True while a background connect to the gateway is pending; BeginUpdateOnlineState starts
        /// no second probe while it is set.
        /// </summary>
        private bool _bUpdatingGatewayOnlineState;
        /// <summary>
        /// Guards UpdatePlcOnlineState against starting a second check while one is still running.
        /// </summary>
        private bool _bUpdatingPlcOnlineState;
        /// <summary>
        /// Time of the last finished gateway probe, used for the ping-interval throttle;
        /// DateTime(0) makes the elapsed time huge, so the next timer tick may probe at once.
        /// </summary>
        private DateTime _dtLastGatewayConnect = new DateTime(0);

        #endregion

        #region controls
        private IContainer components;
        private Label _lbGateway;
        private ToolStrip _toolStrip;
        private ToolStripDropDownButton _toolstripDropDownGw;
        private ToolStripMenuItem _btnAddGateway;
        private ToolStripMenuItem _btnManageGateways;
        private ToolStripButton _btnScanNetwork;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton _toolstripDropDownPlc;
        private ToolStripMenuItem _btnAddToFavorites;
        private ToolStripMenuItem _btnManagePlcs;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem _btnConnectToLocalGateway;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem _btnConfirmedOnlineMode;
        private PictureBox _imageConnection;
        private ToolStripMenuItem _btnStoreCommunicationSettingInProject;
        private ToolStripMenuItem _btnRenameCurrentDevice;
        private ToolStripSeparator toolStripSeparator5;
        private PictureBox _pbPlc;
        private PictureBox _pbGateway;
        private PictureBox _pbLaptop;
        private PictureBox _imageOverlayPlc;
        private PictureBox _imageOverlayGateway;
        private PictureBox _imageUnderlayPlc;
        private PictureBox _imageUnderlayGateway;
        /// <summary>
        /// Created with Enabled = true and a 200 ms interval in InitializeComponent; the
        /// constructor stops it and OnVisibleChanged runs it only while the page is visible.
        /// </summary>
        private Timer _updateTimer;
        private Label _lbPlcInfo;
        private Label _lbGwInfo;
        private Label _lbScanning;
        private CueComboBox _comboPlcs;
        private CueComboBox _comboGateway;
        private ToolStripMenuItem _btnFilterNetworkScans;
        private ToolStripMenuItem _btnWink;
        private ToolStripMenuItem _btnEchoService;
        private ToolStripMenuItem _btnEncryptedCommunication;
        #endregion
        

        public SimpleComPage(DeviceCommunicationEditor comEditor)
        {
            InitializeComponent();
            ACTIVE_POSTFIX = " (" + Strings.Active + ")";
            _btnManagePlcs.Text = Strings.ManageFavoriteDevices + "...";
            _btnManageGateways.Text = Strings.ManageGateways + "...";
            _lbGateway.Text = Strings.GenericGateway;
            _lbScanning.Text = string.Empty;
            // Set the cue text for gateway and plc combo boxes, if available
            // default
            try
            {
                // The cue setter may throw; the catch turns _bCueSupported off, and
                // UpdatePlcComboBox and UpdateGatewayComboBox then write the "no active" strings
                // into Text.
                _comboPlcs.Cue = Strings.NoActiveDevice;
                _comboGateway.Cue = Strings.NoActiveGateway;
            }
            catch
            {
                _bCueSupported = false;
            }

            _comEditor = comEditor;
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();

            // Stopped right after InitializeComponent because the designer creates it enabled;
            // ticks must not arrive before the page is shown and _comEditor is set.
            _updateTimer.Stop();
            _updateTimer.Tick += _updateTimer_Tick;

            // do currently not support DPI above 120
            using (Graphics grfx = CreateGraphics())
            {
                // Only exactly 120 dpi gets the larger background picture and stretched device
                // pictures; every other value keeps the designer layout.
                if ((int)grfx.DpiX == 120)
                {
                    _bIsDpi120 = true;
                    _imageConnection.Size = new Size(873, 167);
                    _imageConnection.Image = Properties.Resources.ImageBackground120;
                    _pbGateway.SizeMode = PictureBoxSizeMode.StretchImage;
                    _pbLaptop.SizeMode = PictureBoxSizeMode.StretchImage;
                    _pbPlc.SizeMode = PictureBoxSizeMode.StretchImage;
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The timer runs only while the page is visible, so gateway probes and overlay updates
            // stop as soon as the page is hidden.
            if (Visible)
            {
                _updateTimer.Start();

                // Link for GW may have been updated if the device security settings were changed...
                if (_comEditor != null && _comEditor.DeviceEditorFrame != null)
                {
                    // pass 'true' to get also the state of the 'encrypt' button from primary storage location
                    UpdateEncryptionControlStates(true);
                }
            }
            else
            {
                _updateTimer.Stop();
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Store the plc setting in the settings file
            if (_bChanged)
            {
                // Writes edited favorites when the window handle goes away, so changes persist
                // even if Save(true) was never called.
                DeviceCommunicationHelper.WriteFavoritesToOptionXml(_favorites);
            }

            base.OnHandleDestroyed(e);
        }

        #region IEditorPage Members

        public string PageName
        {
            get { return Strings.PageName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Rebuilds the whole page from the current device object: pictures, simulation handling,
        /// favorites, gateway and PLC combo boxes, menu item states and the encryption state. It
        /// returns at once once either combo box is disposed.
        /// </summary>
        internal void Reload()
        {
            // Disposed? See ELREVIA-31546
            if (_comboPlcs.IsDisposed || _comboGateway.IsDisposed)
            {
                return;
            }

            // Re-parents the device pictures and overlays and applies custom images for the
            // current device identification.
            InitializeImages();
            IDeviceObject dev = _comEditor.GetDeviceObject(false);
            // Clean device description texts
            _lbGwInfo.Text = string.Empty;
            _lbPlcInfo.Text = string.Empty;

            // Is a simulation device
            if ((dev is IDeviceObject4) && ((IDeviceObject4)dev).SimulationMode)
            {
                _bSimulationMode = true;

                _comboGateway.Text = Strings.SimulationMode;
                _comboPlcs.Text = Strings.SimulationMode;

                // A fresh object becomes the owner token and no other caller holds it, so later
                // UpdateControlStates(true, ...) calls return early and the controls stay
                // disabled. If another owner already holds the page, this call changes nothing.
                UpdateControlStates(false, new object());
                return;
            }
            else
            {
                _btnFilterNetworkScans.Checked = OptionsHelper.FilterByTargetID;
            }

            // Replaces the in-memory favorites with the stored list before the combo box is
            // rebuilt from it.
            _favorites = DeviceCommunicationHelper.ReadFavoritesFromOptionXml();

            // Returns the gateway that OnlineMgr resolves from the device's communication
            // settings, or null when there is none; selecting a combo entry also resets both
            // online states.
            IGateway activeGateway = UpdateGatewayComboBox();

            if (dev != null)
            {
                _btnConfirmedOnlineMode.Enabled = DeviceCommunicationHelper.HasSecureOnlineMode(dev.CommunicationSettings, dev);
                _btnConfirmedOnlineMode.Checked = DeviceCommunicationHelper.GetSecureOnlineMode(dev.CommunicationSettings, dev);
                ICommunicationSettingsWithStorageLocation commSettStorageLoc = dev.CommunicationSettings as ICommunicationSettingsWithStorageLocation;
                if (commSettStorageLoc != null)
                {
                    // Always start with enabling in case we might use a new instance so that the event was not attached before
                    _btnStoreCommunicationSettingInProject.Enabled = true;
                    // The menu item shows the opposite of SaveLocally: checked means the
                    // communication settings are stored in the project.
                    _btnStoreCommunicationSettingInProject.Checked = !commSettStorageLoc.SaveLocally;
                }
                else
                {
                    _btnStoreCommunicationSettingInProject.Enabled = false;
                    _btnStoreCommunicationSettingInProject.Checked = false;
                }

                // If the device ident was overriden disable overlays
                if (DeviceCommunicationHelper.GetOverridenDeviceIdentification(dev) != null)
                {
                    // Once the device identification is overridden, overlay clicks and hovers do
                    // nothing for the rest of this page's life; this class never sets the flag
                    // back.
                    _bDisableOverlays = true;
                }

                ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                // The wink item is enabled only when the target settings of the device allow
                // interactive login wink.
                _btnWink.Enabled = LocalTargetSettings.InteractiveLoginWink.GetBoolValue(settings);
            }
            else
            {
                _btnConfirmedOnlineMode.Enabled = false;
                _btnConfirmedOnlineMode.Checked = false;
                _btnStoreCommunicationSettingInProject.Enabled = false;
                _btnStoreCommunicationSettingInProject.Checked = false;
            }

            // Null unless the communication settings implement ICommunicationSettings2 and name a
            // non-empty gateway GUID.
            FavoriteData activeDevice = GetActiveDeviceData();

            // Support devices with CommunicationSettings class and without gateway-guid-property
            if (activeGateway == null && activeDevice != null && dev != null && dev.CommunicationSettings.Address != null)
            {
                string address = dev.CommunicationSettings.Address.ToString();
                activeDevice = DeviceCommunicationHelper.CreateBasicPlc("[" + address + "]", DeviceTrackingMode.System, address);
            }

            // Set the combobox in an non-system-addr order
            _bIgnoreEventsComboPlcs = true;
            UpdatePlcComboBox(activeDevice, _favorites);
            UpdatePlcDescription(activeDevice);
            _bIgnoreEventsComboPlcs = false;
            
            // Echo - Service
            IOnlineDevice onlineDevice = GetOnlineDevice();
            // Echo needs the IOnlineDevice19 interface; without an online device the item is
            // disabled.
            _btnEchoService.Enabled = (onlineDevice as IOnlineDevice19 != null);

            // Snapshot of the wink state from the target settings; _toolstripDropDownPlc_Click
            // first disables the item and restores it from this value only for an active device
            // entry.
            _bWinkSupported = _btnWink.Enabled;      // if this button was active, disable it when we expand the drop down
            // True reads the encrypt state from the device settings instead of keeping the current
            // check mark.
            UpdateEncryptionControlStates(true);
        }
        /// <summary>
        /// Writes the favorites only when committing and when something changed; a non-committing
        /// call keeps edits in memory until the handle is destroyed.
        /// </summary>
        internal void Save(bool bCommit)
        {
            if (bCommit && _bChanged)
            {
                DeviceCommunicationHelper.WriteFavoritesToOptionXml(_favorites);
            }
        }
        #endregion
        #region methods

        /// <summary>
        /// Builds a favorite entry from the device's own settings, passing the store-in-project
        /// check state; the result is null for devices without ICommunicationSettings2 or without a
        /// gateway GUID.
        /// </summary>
        internal FavoriteData GetActiveDeviceData()
        {
            FavoriteData result = null;
            IDeviceObject dev = _comEditor.GetDeviceObject(false);
            if (dev != null && dev.CommunicationSettings as ICommunicationSettings2 != null && dev.CommunicationSettings.Gateway != Guid.Empty)
            {
                result = DeviceCommunicationHelper.CreateFavoritePlcFromDevice(dev, _btnStoreCommunicationSettingInProject.Checked);
            }
            return result;
        }
        /// <summary>
        /// Resolves the online device of the edited object; any exception on the way, such as a
        /// missing frame or editor, is swallowed and null is returned.
        /// </summary>
        internal IOnlineDevice GetOnlineDevice()
        {
            IOnlineDevice onlineDevice = null;
            try
            {
                onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid);
            }
            catch
            {
                // ignore
            }
            return onlineDevice;
        }
        /// <summary>
        /// Loads default pictures, swaps in custom ones from the first custom image provider, then
        /// re-parents the pictures so their transparent backgrounds show the connection picture
        /// instead of the page.
        /// </summary>
        private void InitializeImages()
        {
            // Set picture to default values
            System.Drawing.Image imgPLC = Strings.ImagePlc;
            System.Drawing.Image imgPC = Strings.ImageLaptop;
            System.Drawing.Image imgGW = Strings.ImageGatewayKoscher;

            // Retrieve custom images from engines if available
            ICustomImageProvider customImageProvider = APEnvironment.TryCreateFirstCustomImageProvider();
            IDeviceObject device = this._comEditor.GetDeviceObject(false);
            if (customImageProvider != null && device != null)
            {
                // PLC image
                object obj = customImageProvider.GetCustomImageOrIcon(CustomImageType.Connection_DeviceNodeDevice, device.DeviceIdentification);
                // Only an Image result replaces the default; an icon or any other object keeps the
                // default picture. Custom pictures are stretched to the box size.
                if (obj is System.Drawing.Image)
                {
                    imgPLC = (System.Drawing.Image)obj;
                    _pbPlc.SizeMode = PictureBoxSizeMode.StretchImage;
                }
                // PC image
                obj = customImageProvider.GetCustomImageOrIcon(CustomImageType.Connection_DeviceNodeLaptop, device.DeviceIdentification);
                if (obj is System.Drawing.Image)
                {
                    imgPC = (System.Drawing.Image)obj;
                    _pbLaptop.SizeMode = PictureBoxSizeMode.StretchImage;
                }
                // GW image
                obj = customImageProvider.GetCustomImageOrIcon(CustomImageType.Connection_DeviceNodeGateway, device.DeviceIdentification);
                if (obj is System.Drawing.Image)
                {
                    imgGW = (System.Drawing.Image)obj;
                    _pbGateway.SizeMode = PictureBoxSizeMode.StretchImage;
                }
            }

            // Initially put the images to the (invisible) pictureboxes
            _pbPlc.Image = imgPLC;
            _pbLaptop.Image = imgPC;
            _pbGateway.Image = imgGW;

            // ELREVIA-23187 Put images in right order
            // Laptop first, then the rest 
            // Calculate the desired screen-position of Laptop
            Point pointToConvert = this.PointToScreen(_pbLaptop.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _imageConnection.PointToClient(pointToConvert);
            // Laptop, gateway and PLC pictures go onto _imageConnection first, because the
            // overlays below are then placed inside the gateway and PLC pictures.
            _pbLaptop.Parent = _imageConnection;
            _pbLaptop.Location = pointToConvert;
            _pbLaptop.BackColor = Color.Transparent;

            // Calculate the desired screen-position of Gateway
            pointToConvert = this.PointToScreen(_pbGateway.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _imageConnection.PointToClient(pointToConvert);
            _pbGateway.Parent = _imageConnection;
            _pbGateway.Location = pointToConvert;
            _pbGateway.BackColor = Color.Transparent;

            // Calculate the desired screen-position of Plc
            pointToConvert = this.PointToScreen(_pbPlc.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _imageConnection.PointToClient(pointToConvert);
            _pbPlc.Parent = _imageConnection;
            _pbPlc.Location = pointToConvert;
            _pbPlc.BackColor = Color.Transparent;

            // Calculate the desired screen-position of GW-Overlay
            pointToConvert = this.PointToScreen(_imageUnderlayGateway.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _imageConnection.PointToClient(pointToConvert);
            _imageUnderlayGateway.Parent = _imageConnection;
            _imageUnderlayGateway.Location = pointToConvert;
            _imageUnderlayGateway.BackColor = Color.Transparent;

            // Calculate the desired screen-position of PLC-Overlay
            pointToConvert = this.PointToScreen(_imageUnderlayPlc.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _imageConnection.PointToClient(pointToConvert);
            _imageUnderlayPlc.Parent = _imageConnection;
            _imageUnderlayPlc.Location = pointToConvert;
            _imageUnderlayPlc.BackColor = Color.Transparent;

            // Calculate the desired screen-position of PLC-Overlay related to Picturebox
            pointToConvert = this.PointToScreen(_imageOverlayPlc.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _pbPlc.PointToClient(pointToConvert);
            _imageOverlayPlc.Parent = _pbPlc;
            _imageOverlayPlc.Location = pointToConvert;
            _imageOverlayPlc.BackColor = Color.Transparent;

            // Calculate the desired screen-position of GW-Overlay related to Picturebox
            pointToConvert = this.PointToScreen(_imageOverlayGateway.Location);

            // Convert to Picturebox-Coordinates and set
            pointToConvert = _pbGateway.PointToClient(pointToConvert);
            _imageOverlayGateway.Parent = _pbGateway;
            _imageOverlayGateway.Location = pointToConvert;
            _imageOverlayGateway.BackColor = Color.Transparent;
        }
        /// <summary>
        /// Enables or disables the toolstrip and both combo boxes with owner tracking. Example:
        /// TriggerActivePath disables with token T; while T owns the page, calls with null from
        /// UpdatePlcOnlineState return early without touching the controls, and only
        /// UpdateControlStates(true, T) re-enables them and clears the owner. With no owner, null
        /// callers pass straight through.
        /// </summary>
        private void UpdateControlStates(bool bEnabled, object ownerUI)
        {
            // Disposed? See ELREVIA-31546
            if (_comboPlcs.IsDisposed || _comboGateway.IsDisposed)
            {
                return;
            }

            // Set _ownerUI to the object that was the first to disable the page
            if (_ownerUI == null)
            {
                // The first caller while no owner is set becomes the owner, including a null
                // caller, which leaves _ownerUI null.
                _ownerUI = ownerUI;
            }

            // Prevent multiple hides
            if (_ownerUI != ownerUI)
            {
                return;
            }
            // If the state is reset to enabled, reset the owner as well
            if (bEnabled)
            {
                _ownerUI = null;
            }

            _toolStrip.Enabled = bEnabled;
            _comboGateway.Enabled = bEnabled;
            _comboPlcs.Enabled = bEnabled;
        }
        /// <summary>
        /// Clears and refills the PLC combo box: the active device first with ACTIVE_POSTFIX, then
        /// every favorite whose identifier differs from the active one, and selects the first
        /// entry.
        /// </summary>
        private void UpdatePlcComboBox(FavoriteData activeDevice, List<FavoriteData> favorites)
        {
            // Disposed? See ELREVIA-31546
            if (_comboPlcs.IsDisposed)
            {
                return;
            }
            _comboPlcs.Items.Clear();

            _comboPlcs.Text = string.Empty;
            string activeIdentification = string.Empty;

            // Add the currently active device at the top of the selection
            if (activeDevice != null)
            {
                activeIdentification = activeDevice.Identifier;
                // Changes the passed object itself, so the caller's FavoriteData keeps the postfix
                // afterwards; activeIdentification keeps the plain form for the duplicate check.
                activeDevice.Identifier += ACTIVE_POSTFIX;
                _comboPlcs.Items.Add(activeDevice);
            }

            // Add favorites list
            foreach (FavoriteData favorite in favorites)
            {
                // Skips the favorite that is already shown as the active entry, so the same device
                // never appears twice.
                if (favorite.Identifier == activeIdentification)
                {
                    continue;
                }

                _comboPlcs.Items.Add(favorite);
            }
            // When component was initialized there are no items. What should be selected then?
            if (_comboPlcs.Items.Count > 0)
            {
                // Selecting index 0 raises SelectedIndexChanged, which runs the selection handler
                // unless the caller set _bIgnoreEventsComboPlcs beforehand.
                _comboPlcs.SelectedIndex = 0;
            }
            else
            {
                if (_bCueSupported)
                {
                    _comboPlcs.Text = string.Empty;
                }
                else
                {
                    _comboPlcs.Text = Strings.NoActiveDevice;
                }
            }
        }
        /// <summary>
        /// Clears and refills the gateway combo box from the stored gateway list and selects the
        /// entry matching the device's gateway GUID. It returns the gateway resolved from the
        /// device settings, even when that gateway is not in the list.
        /// </summary>
        private IGateway UpdateGatewayComboBox()
        {
            // Disposed? See ELREVIA-31546
            if (_comboGateway.IsDisposed)
            {
                return null;
            }
            _comboGateway.Items.Clear();

            _comboGateway.Text = string.Empty;
            _lbGwInfo.Text = string.Empty;

            IGateway gateway = null;
            IDeviceObject device = _comEditor.GetDeviceObject(false);
            Guid activeGatewayGuid = Guid.Empty;
            if (device != null && device.CommunicationSettings != null)
            {
                IGateway activeGateway = APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);
                if (activeGateway != null)
                {
                    activeGatewayGuid = activeGateway.GatewayGuid;
                    gateway = activeGateway;
                }
            }

            int activeIndex = 0;
            IList<FavoriteData> favoriteGateways = DeviceCommunicationHelper.GetFavoriteGateways();
            for (int index = 0; index < favoriteGateways.Count; index++)
            {
                _comboGateway.Items.Add(favoriteGateways[index]);
                // Example: list [A, B, C] and device gateway B gives index 1. Without a device
                // gateway, or when the GUID is in no entry, index 0 is kept and the first gateway
                // is selected.
                if (activeGatewayGuid == Guid.Empty)
                {
                    activeIndex = 0;
                }
                else if (favoriteGateways[index].Gateway == activeGatewayGuid)
                {
                    activeIndex = index;
                }
            }

            // activeIndex is never beyond the list, so the else branch runs only for an empty
            // gateway list, which also resets both online states to unknown.
            if (activeIndex < _comboGateway.Items.Count)
            {
                // After Items.Clear the index is -1, so this assignment always raises
                // _comboGateway_SelectedIndexChanged, which resets both online states and forces a
                // new gateway probe.
                _comboGateway.SelectedIndex = activeIndex;
            }
            else
            {
                if (_bCueSupported)
                {
                    _comboGateway.Text = string.Empty;
                }
                else
                {
                    _comboGateway.Text = Strings.NoActiveGateway;
                }
                _lbGwInfo.Text = string.Empty;
                _onlineStateGateway = OnlineState.DontKnow;
                _onlineStatePlc = OnlineState.DontKnow;
            }

            return gateway;
        }
        #endregion
        #region IDeviceCommunicationEditor Members

        public string PageIdentifier
        {
            get { return "CommunicationPage"; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        /// <summary>
        /// Setting true refreshes both combo boxes because the active path may have changed when
        /// going online; setting false only updates Enabled. The page is disabled while the online
        /// device is connected.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                IOnlineDevice onlineDevice = GetOnlineDevice();
                if (onlineDevice != null)
                {
                    Enabled = !onlineDevice.IsConnected;
                }

                // Nothing to do if simulation device is used
                if (_bSimulationMode)
                {
                    return;
                }

                // Refresh the gateway and plc selections because the overlay might have changed
                if (value) //Online
                {
                    UpdateGatewayComboBox();
                    _bIgnoreEventsComboPlcs = true;

                    try
                    {
                        // Any exception while rebuilding the PLC list is swallowed so the online
                        // transition is not interrupted.
                        UpdatePlcComboBox(GetActiveDeviceData(), _favorites);
                    }
                    catch
                    {
                    }

                    _bIgnoreEventsComboPlcs = false;

                    // Do not show selection in combo-boxes
                    _comboPlcs.SelectionLength = 0;
                    _comboGateway.SelectionLength = 0;

                    // Entering online mode implies the device answered, so the PLC overlay turns
                    // to the online state without a separate check.
                    _onlineStatePlc = OnlineState.Online;
                }

            }
        }

        /// <summary>
        /// Returns the two description labels, or null in simulation mode.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // Should not happen, but we better show something other than a frozen window
                if (_bSimulationMode)
                {
                    return null;
                }
            
                return new List<Control>(2) { _lbPlcInfo, _lbGwInfo };
            }
        }

        /// <summary>
        /// Marks the favorites as changed so they are written back later; requesting the device
        /// object for writing sets the editor's dirty flag.
        /// </summary>
        private void SetProjectChanged()
        {
            _bChanged = true;
            _comEditor.GetDeviceObject(true); // this is for rise dirty flag of the editor
        }

        #endregion

        /// <summary>
        /// Opens the favorites dialog and on OK replaces the favorites, rebuilds the combo box and
        /// tries to keep the previous selection.
        /// </summary>
        private void _btnManagePlcs_Click(object sender, EventArgs e)
        {
            SimpleComFavoritesDialog dlg = new SimpleComFavoritesDialog(_favorites, false/*gateway list*/);
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                SetProjectChanged();
                
                // Taken before the rebuild, because UpdatePlcComboBox clears the items and the old
                // selection would be lost.
                FavoriteData saveActiveDevice = _comboPlcs.SelectedItem as FavoriteData;
                _favorites.Clear();
                _favorites.AddRange(dlg.GetFavorites());
                // Update as well, to see changes where user did not select favourite before and got changes...
                // for same favourite itself... 
                
                UpdatePlcComboBox(GetActiveDeviceData(), _favorites);

                // Host name entries are not searched again and fall back to the first entry; other
                // entries match only when identifier and tracking mode are both equal, and an
                // active entry still carries ACTIVE_POSTFIX on both sides, so it matches too.
                if ( (saveActiveDevice  != null) && (saveActiveDevice.AddDeviceMode != DeviceTrackingMode.HostName) )
                {
                    // Search again for previous active device
                    for (int indexItem = 0; indexItem < _comboPlcs.Items.Count; indexItem++) 
                    {
                        if ((((FavoriteData)_comboPlcs.Items[indexItem]).Identifier == saveActiveDevice.Identifier) && (((FavoriteData)_comboPlcs.Items[indexItem]).AddDeviceMode == saveActiveDevice.AddDeviceMode))
                        {
                            _comboPlcs.SelectedIndex = indexItem;
                            break;
                        }
                    }
                }
                else
                {
                    // select first favorite...
                    if (_comboPlcs.Items.Count > 0)
                    {
                        _comboPlcs.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the gateway list dialog, saves the list only on OK, but rebuilds the gateway combo
        /// box in every case and then tries to restore the previously selected gateway.
        /// </summary>
        private void _btnManageGateways_Click(object sender, EventArgs e)
        {
            SimpleComFavoritesDialog dlg = new SimpleComFavoritesDialog(DeviceCommunicationHelper.GetFavoriteGateways(), true /*gateway list*/);
            FavoriteData saveCurrentGateway = _comboGateway.SelectedItem as FavoriteData;
            if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm))
            {
                DeviceCommunicationHelper.SaveFavoriteGateways(dlg.GetFavorites());
                
            }
            UpdateGatewayComboBox();
            // if the deleted gateway is still used by the favorites, it wont be removed and therefore we must
            // check, if our current selection (gateway) is still there!
            bool bFound = false;
            if (_comboGateway.SelectedItem == null)        // if user really delete the current gateway, the selected index is -1 , we must update it!
            {
                if (saveCurrentGateway != null)
                {
                    for (int indexItem = 0; indexItem < _comboGateway.Items.Count; indexItem++)
                    {
                        // Gateways are matched by GUID, not by display text, so a renamed gateway
                        // is still found.
                        if (((FavoriteData)_comboGateway.Items[indexItem]).Gateway == saveCurrentGateway.Gateway)
                        {
                            _comboGateway.SelectedIndex = indexItem;
                            bFound = true;
                            break;
                        }
                    }
                }
                if (!bFound)
                {
                    if (_comboGateway.Items.Count > 0)
                    {
                        _comboGateway.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the description of the selected device; a favorite that was never resolved starts
        /// the active path command at once, as if Enter had been pressed.
        /// </summary>
        private void _comboPlcs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bIgnoreEventsComboPlcs)
            {
                return;
            }

            // Disposed? See ELREVIA-31546
            if (_comboPlcs.IsDisposed)
            {
                return;
            }
            bool _bTriggerDirectlyActivePath = false;

            _lbPlcInfo.Text = string.Empty;

            if (_comboPlcs.SelectedItem != null)
            {
                FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
                if (data != null)
                {
                    UpdatePlcDescription(data);

                    // A favorite without descriptions and without gateway GUID was never resolved
                    // on any gateway; host name entries are excluded because they never show a
                    // description.
                    if ( (data.AddDeviceMode != DeviceTrackingMode.HostName) && data.Descriptions.Count == 0 && data.Gateway == Guid.Empty)
                    {
                        // ELREVIA-51796: No check is performed: Update else the former state stays
                        if (_lbPlcInfo.Text.Length == 0)
                        {
                            _lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
                            _onlineStatePlc = OnlineState.DontKnow;
                            _bTriggerDirectlyActivePath = true;
                        }
                    }
                }
            }

            // Clears the text highlight that a new selection leaves in the editable combo box.
            _comboPlcs.SelectionLength = 0;

            // ELREVIA-20700: As PressEnterToSetActivePath is shown, simulate pressing return so that an online address 
            // can be retrieved as soon as a favorite with no descriptions is selected
            if (_bTriggerDirectlyActivePath)
            {
                TriggerActivePathCommand();
            }
        }
        /// <summary>
        /// Writes each description pair as label and value blocks. Example: [("Name", "X"),
        /// ("Address", "Y")] gives "Name:", "X", blank line, "Address:", "Y", blank line. Host name
        /// entries and null leave the label empty.
        /// </summary>
        private void UpdatePlcDescription(FavoriteData data)
        {
            _lbPlcInfo.Text = string.Empty;

            if (data != null  && (data.AddDeviceMode != DeviceTrackingMode.HostName))
            {
                foreach (Tuple<string, string> desc in data.Descriptions)
                {
                    _lbPlcInfo.Text += desc.Item1 + ":" + Environment.NewLine;
                    _lbPlcInfo.Text += desc.Item2 + Environment.NewLine + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// A gateway change makes both states unknown and adjusts the PLC text: a device bound to
        /// this gateway keeps its active text and description; otherwise the postfix is removed and
        /// the user is asked to press Enter.
        /// </summary>
        private void _comboGateway_SelectedIndexChanged(object sender, EventArgs e)
        {
            _lbGwInfo.Text = string.Empty;
            Guid gwGuid = Guid.Empty;
            if (_comboGateway.SelectedItem != null && _comboGateway.SelectedItem is FavoriteData)
            {
                UpdateGwDescription((FavoriteData)_comboGateway.SelectedItem);
                gwGuid = ((FavoriteData)_comboGateway.SelectedItem).Gateway;
            }

            _comboGateway.SelectionLength = 0;

            _onlineStateGateway = OnlineState.DontKnow;
            _onlineStatePlc = OnlineState.DontKnow;

            if (_comboPlcs.SelectedItem != null)
            {
                FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
                if (data != null && data.Gateway != Guid.Empty)
                {
                    if (data.Gateway == gwGuid)
                    {
                        _comboPlcs.Text = data.Identifier;
                        UpdatePlcDescription(data);
                    }
                    else
                    {
                        // The active path belongs to another gateway, so the entry is shown
                        // without ACTIVE_POSTFIX and is not marked as active for this one.
                        string id = data.Identifier;
                        if (id.EndsWith(ACTIVE_POSTFIX))
                        {
                            id = id.Replace(ACTIVE_POSTFIX, "");
                        }
                        _comboPlcs.Text = id;
                        _lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
                    }
                }
            }

            // To force a state update
            _dtLastGatewayConnect = new DateTime(0);
            _bUpdatingGatewayOnlineState = false;
        }

        /// <summary>
        /// Fills the gateway description and sets the scanning label when the gateway is being
        /// scanned; UpdateGwOnlineState clears that label again on every tick.
        /// </summary>
        private void UpdateGwDescription(FavoriteData data)
        {
            _lbGwInfo.Text = string.Empty;
            if (data != null)
            {
                if (_comEditor.IsGatewayScanning(data.Gateway))
                {
                    _lbScanning.Text = Strings.GWScanningLabel;
                }
                foreach (Tuple<string, string> desc in data.Descriptions)
                {
                    _lbGwInfo.Text += desc.Item1 + ":" + Environment.NewLine;
                    _lbGwInfo.Text += desc.Item2 + Environment.NewLine + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Enter starts the active path command; typing letters, digits, Backspace, Delete or any
        /// Ctrl combination only changes the prompt, because the typed text no longer matches the
        /// active path.
        /// </summary>
        private void _comboPlcs_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                TriggerActivePathCommand();
            }
            else if ((e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) ||
                     (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) ||
                     e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete || e.Control)
            {
                _lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
            }
        }

        /// <summary>
        /// Opens the device scan dialog on the selected gateway and, when a device is picked,
        /// writes its bracketed address into the PLC combo box and sets it as active path. Status
        /// updates are paused for the whole method and the volatile node name is cleared at the
        /// end.
        /// </summary>
        private void _btnScanNetwork_Click(object sender, EventArgs e)
        {
            _bPauseStatusUpdates = true;        // prevent to annoy the user with the "do not stop scanning" message!
            IGateway gateway = null;
            try
            {
                if (_comboGateway.SelectedItem != null)
                {
                    FavoriteData data = _comboGateway.SelectedItem as FavoriteData;
                    if (data != null)
                    {
                        gateway = APEnvironment.OnlineMgr.GetGateway(data.Gateway);
                    }
                }
                // Scanning needs a gateway that the timer probe has already found online; an
                // unknown state counts as not online.
                if ( (_onlineStateGateway != OnlineState.Online) || (gateway == null) )
                {
                    APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
                    return;
                }

                IDeviceObject dev = _comEditor.GetDeviceObject(false);
                if (dev != null && dev.DeviceIdentification != null)
                {
                    // Null token: disables the page only when no other owner holds it, and the
                    // matching call below re-enables only in that case.
                    UpdateControlStates(false, null);

                    // An overridden device identification takes precedence over the device's own
                    // one for the scan dialog.
                    IDeviceIdentification devIdent = DeviceCommunicationHelper.GetOverridenDeviceIdentification(dev);
                    if (devIdent == null)
                    {
                        devIdent = dev.DeviceIdentification;
                    }

                    SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog(devIdent, gateway, true);
                    DialogResult result = dlg.ShowDialog(APEnvironment.FrameForm);
                    UpdateControlStates(true, null);

                    if (result == DialogResult.OK)
                    {
                        Guid selectedGateway = dlg.GetSelectedGatewayGuid;
                        IDeviceAddress deviceAddress = dlg.GetSelectedDeviceAddress;
                        if (selectedGateway != Guid.Empty && deviceAddress != null)
                        {
                            _onlineStateGateway = OnlineState.Online;
  
                            // Brackets mark a system address, the same form
                            // _btnAddToFavorites_Click recognises and strips with Substring.
                            string stAddress = "[" + deviceAddress.ToString() + "]";
                            // ELREVIA-33233: Check whether the combobox still valid; it was disposed on some closed session...
                            if (_comboPlcs.IsDisposed)
                            {
                                return;
                            }
                            _comboPlcs.Text = stAddress;

                            // ELREVIA-32712: Take care of Virtual-Device volatile node name
                            if (deviceAddress is IDeviceAddress2 && ((IDeviceAddress2)deviceAddress).VolatileNodeName != null)
                            {
                                // TriggerActivePath passes _stVolatileNodeName to
                                // _comEditor.SetActivePath; the finally block clears it again
                                // afterwards.
                                _stVolatileNodeName = ((IDeviceAddress2)deviceAddress).VolatileNodeName;
                            }
                            
                            // trigger activepath in case the address was retrieved from scan
                            // if NOT, then Software-UDP address will e.g. trigger only EthernetIP scan and not a UDP scan!
                            TriggerActivePathCommand();
                        }
                    }
                }
            }
            finally
            {
                _stVolatileNodeName = string.Empty;   // just reset to nothing
                _bPauseStatusUpdates = false; // resume scanning!
            }
        }

        /// <summary>
        ///  use of engines which support command manager3 
        /// </summary>
        private void TriggerActivePathCommand()
        {
            if (APEnvironment.Engine.CommandManager as ICommandManager3 != null)
            {
                APEnvironment.Engine.Frame.ActiveView = _comEditor.DeviceEditorFrame;
                ((ICommandManager3)APEnvironment.Engine.CommandManager).ExecuteCommand(DeviceCommunicationHelper.CMD_SET_ACTIVE_PATH);
            }
            else
            {
                SetActivePath();
            }
        }

        /// <summary>
        /// Reads the typed or selected identifier and the selected gateway and starts
        /// TriggerActivePath, unless the gateway is not online or is already being scanned.
        /// </summary>
        internal void SetActivePath()
        {
            // Disposed? See ELREVIA-31546
            // See ELREVIA-26325: We Must be sure that also the selected Gateway is already configured
            if (_comboPlcs.IsDisposed || _comboGateway.IsDisposed)
            {
                return;
            }

            // Needs a non-empty identifier that is not only ACTIVE_POSTFIX and a selected gateway
            // entry.
            if (!string.IsNullOrEmpty(_comboPlcs.Text) && _comboPlcs.Text != ACTIVE_POSTFIX && _comboGateway.SelectedItem != null && _comboGateway.SelectedItem is FavoriteData)
            {
                // ELREVIA-21714: This must be the selected Gateway, and not depending on the active Pairing. This might be a QuickPairing...
                if (_onlineStateGateway != OnlineState.Online)
                {
                    // if gateway-state not known, perhaps because we had pressed Alt-S key!
                    DateTime t0 = DateTime.UtcNow;
                    TimeSpan fGatewayCheckTimeout = new TimeSpan(0, 0, 0, 0, 500); // milliseconds
                    while ((DateTime.UtcNow - t0) < fGatewayCheckTimeout)
                    {
                        Application.DoEvents();
                        if (_onlineStateGateway == OnlineState.Online) 
                            break;
                    }
                    if (_onlineStateGateway != OnlineState.Online)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
                        return;
                    }
                }
                string stIdentifier = _comboPlcs.Text;
                // Example: "PLC1" + ACTIVE_POSTFIX gives "PLC1". Replace removes every occurrence
                // of the postfix, not only the one at the end.
                if (stIdentifier.EndsWith(ACTIVE_POSTFIX))
                {
                    stIdentifier = stIdentifier.Replace(ACTIVE_POSTFIX, "");
                }
                // The tracking mode is derived from the text alone, for example a bracketed system
                // address or an IP address.
                DeviceTrackingMode trackingMode = DeviceCommunicationHelper.DetermineAddDeviceMode(stIdentifier);
                Guid guidGateway = ((FavoriteData)_comboGateway.SelectedItem).Gateway;
                // While the gateway is already scanning nothing happens, so a second scan is never
                // started on top of the first.
                if (!_comEditor.IsGatewayScanning(guidGateway))
                {
                    // Only non-System modes show the scan progress window; a system address is
                    // used directly.
                    if (trackingMode != DeviceTrackingMode.System)
                    {
                        _comEditor.TrackGatewayStartScan(guidGateway, false);   // show progress window
                    }
                    TriggerActivePath(guidGateway, stIdentifier, trackingMode);
                }
            }
        }
        /// <summary>
        /// Disables the page with its own token, asks the editor to set the path and then either
        /// rebuilds the PLC list and raises ActivePathChanged, or reports the failure by exception
        /// type. The page is always re-enabled and the PLC combo focused at the end.
        /// </summary>
        private void TriggerActivePath(Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode)
        {
            CancelEventArgsEx eCancelArgs = new CancelEventArgsEx();

            IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_comEditor.DeviceEditorFrame.Editor.ObjectGuid);
            // The path cannot change while the online device is connected; the page shows an error
            // and leaves everything unchanged.
            if (onlineDevice != null && onlineDevice.IsConnected) // assert
            {
                APEnvironment.MessageService.Error(Strings.ErrActivePathCannotBeChangedWhileOnline, "Error_ActivePathCannotBeChangedWhileOnline");
                return;
            }

            if (BeforeActivePathChanged != null)
            {
                BeforeActivePathChanged(this, eCancelArgs);
                if (eCancelArgs.Exception != null)  // != null means true, canceled by user
                {
                    return;
                }
            }
            // lock-construct
            object ownerUI = new object();
            UpdateControlStates(false, ownerUI);
            _onlineStatePlc = OnlineState.DontKnow;
            _lbPlcInfo.Text = Strings.ScanningForDevice;
            
            _trackingMode = trackingMode;

            try
            {
                Exception exceptionOnSet;
                bool bStoreInProject = _btnStoreCommunicationSettingInProject.Checked;
                _lbPlcInfo.Text = Strings.PressEscToCancelScan;
                // Focus stays on the page so Escape, handled in ProcessDialogKey, can reach
                // ScanFinishedByUser while the label asks for it.
                this.Focus();

                if (_comEditor.SetActivePath(guidGateway, stIdentifier, trackingMode, bStoreInProject, _stVolatileNodeName, out exceptionOnSet))
                {
                    IDeviceObject device = _comEditor.GetDeviceObject(false);
                    FavoriteData activeDevice = null;

                    if (device != null)
                    {
                        activeDevice = DeviceCommunicationHelper.CreateFavoritePlcFromDevice(device, bStoreInProject);
                        _onlineStatePlc = OnlineState.Online;

                        // ELREVIA-17854: Update Communication settings of all child-plcs with the same trackingmode
                        if (trackingMode == DeviceTrackingMode.IP4 || trackingMode == DeviceTrackingMode.System)
                        {
                            DeviceCommunicationHelper.SetActivePathForChildPlc(device, _comEditor.DeviceEditorFrame.Editor);
                        }
                    }

                    // Makes the new path the top entry; without _bIgnoreEventsComboPlcs the
                    // selection handler inside already writes the description.
                    UpdatePlcComboBox(activeDevice, _favorites);

                    // Only when events are suppressed, as in TriggerActivePathWizard, does the
                    // selection handler not run, so the description is written here instead.
                    if (_bIgnoreEventsComboPlcs)
                    {
                        UpdatePlcDescription(activeDevice);
                    }


                    if (ActivePathChanged != null)
                    {
                        ActivePathChanged(this, new System.EventArgs());
                    }
                }
                else
                {
                    // A user cancel and a silent cancel show no message; a login failure is silent
                    // when it asks for it; a target mismatch is the only failure that turns the
                    // PLC overlay to offline, all others leave it unknown.
                    _onlineStatePlc = OnlineState.DontKnow;
                    if (!(exceptionOnSet is CancelledByUserException))
                    {
                        if (exceptionOnSet is InteractiveLoginFailedException)
                        {
                            if (!((InteractiveLoginFailedException)exceptionOnSet).ShouldBeHandledSilently)
                            {
                                APEnvironment.MessageService.Error(exceptionOnSet.Message, "Error_InteractiveLoginException");
                            }
                        }
                        else if (exceptionOnSet is SilentOperationCancelledException)
                        {
                            // Return silently
                        }
                        else if (exceptionOnSet is TargetMismatchException2)
                        {
                            // ELREVIA-8413: Tell user explicitly that this is the reason for not being able to select the device
                            APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exceptionOnSet), "Error_ActivePathFailedWrongTarget");
                            _onlineStatePlc = OnlineState.Offline;
                        }
                        else if (exceptionOnSet is GWNumRequestsException)
                        {
                            // ELREVIA-5576, ELREVIA-32679:
                            APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exceptionOnSet), "Error_ActivePathFailedGatewayBusy");
                        }
                        else if (exceptionOnSet is TlsCommunicationException)
                        {
                            // ELREVIA-54560: Tell user explicitly when security fails
                            APEnvironment.MessageService.Error(exceptionOnSet.Message, "Error_ActivePathFailed_TlsException");
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(Strings.Info_NoDeviceResponding, "Error_NoDeviceResponding");
                        }
                    }
                    _lbPlcInfo.Text = Strings.PressEnterToSetActivePath;
                    // Selects the text so the user can type a corrected identifier straight away.
                    _comboPlcs.SelectAll();
                }
            }
            finally
            {
                // Releases exactly the token taken above, so the page is re-enabled even when
                // SetActivePath throws.
                UpdateControlStates(true, ownerUI);
                _comboPlcs.Focus();
            }
        }

        private void _btnAddGateway_Click(object sender, EventArgs e)
        {
            // The combo box is rebuilt only when the dialog returned a new gateway.
            if (DeviceCommunicationHelper.AddGatewayWithDialogue() != null)
            {
                UpdateGatewayComboBox();
            }
        }

        /// <summary>
        /// Adds the typed identifier as a new favorite with a tracking mode derived from its form;
        /// an identifier already in the favorites is ignored without a message.
        /// </summary>
        private void _btnAddToFavorites_Click(object sender, EventArgs e)
        {
            if (_comboPlcs.Text != string.Empty)
            {
                string id = _comboPlcs.Text;
                if (id.EndsWith(ACTIVE_POSTFIX))
                {
                    id = id.Replace(ACTIVE_POSTFIX, "");
                }

                // Check if identification is already existing
                foreach (FavoriteData plc in _favorites)
                {
                    if (plc.Identifier == id)
                    {
                        return;
                    }
                }

                FavoriteData newPlc = null;
                DeviceTrackingMode mode = DeviceTrackingMode.HostName;
                IPAddress ipaddr;
                ushort shPort;

                // System addresses come in brackets; the brackets are stripped for the stored
                // address, so "[X]" is stored as "X" with the identifier still "[X]".
                if (DeviceCommunicationHelper.IsValidSystemAddress(id))
                {
                    string addr = id.Substring(1, id.Length - 2);
                    mode = DeviceTrackingMode.System;
                    newPlc = new FavoriteData(id, mode, addr);
                }
                else if (DeviceCommunicationHelper.IsValidIPAddress(id, out ipaddr, out shPort))
                {
                    mode = DeviceTrackingMode.IP4;
                    newPlc = new FavoriteData(id, mode, string.Empty);
                }
                else if (DeviceCommunicationHelper.IsValidName(id))
                {
                    mode = DeviceTrackingMode.Name;
                    newPlc = new FavoriteData(id, mode, string.Empty);
                }
                else
                {
                    APEnvironment.MessageService.Error(Strings.InvalidDeviceName, "Error_InvalidDeviceName");
                    return;
                }
                    
                // The combo box is not rebuilt here; the new favorite appears the next time
                // UpdatePlcComboBox runs.
                _favorites.Add(newPlc);
                SetProjectChanged();
            }
        }

        private void _btnfilterNetworkScans_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled the item, so its new state is written straight into
            // the option.
            OptionsHelper.FilterByTargetID = _btnFilterNetworkScans.Checked;
        }

        /// <summary>
        /// Writes the toggled confirmed online mode into the device settings and saves the editor;
        /// when the device does not support it, the check mark is put back.
        /// </summary>
        private void _btnConfirmedOnlineMode_Click(object sender, EventArgs e)
        {
            // Necessary if app has checked it in but does not access gateway
            // ELREVIA-22400
            if (s_bInUpdate)
            {
                return;
            }

            IDeviceObject device = _comEditor.GetDeviceObject(true);
            try
            {
                s_bInUpdate = true;
                if (device != null && DeviceCommunicationHelper.HasSecureOnlineMode(device.CommunicationSettings, device))
                {
                    DeviceCommunicationHelper.SetSecureOnlineMode(device.CommunicationSettings, _btnConfirmedOnlineMode.Checked, device);
                }
                // Reset button
                else
                {
                    // CheckOnClick has already toggled the item; toggling again restores the
                    // previous state for devices without this mode.
                    _btnConfirmedOnlineMode.Checked = !_btnConfirmedOnlineMode.Checked;
                }
            }
            finally
            {
                s_bInUpdate = false;
                if (device != null)
                {
                    // Saves the editor whenever a device object was obtained, even when nothing
                    // was changed.
                    _comEditor.DeviceEditorFrame.Editor.Save(true);
                }
            }
        }

        /// <summary>
        /// Shows the rename dialog for the active device and returns the new name, or an empty
        /// string when no active device entry is selected, the settings lack a gateway or address,
        /// or the dialog is cancelled.
        /// </summary>
        internal string ChangeDeviceName()
        {
            // Open the change device name dialog, retrieve the new name
            // Get current name
            string newName = string.Empty;
            if (_comboPlcs.SelectedItem != null)
            {
                FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
                if (data != null && data.Gateway != Guid.Empty && data.AddDeviceMode != DeviceTrackingMode.HostName)
                {
                    data = GetActiveDeviceData();
                    if (data != null)
                    {
                        IDeviceObject dev = _comEditor.GetDeviceObject(false);
                        if (dev != null && dev.CommunicationSettings as ICommunicationSettings2 != null && dev.CommunicationSettings.Gateway != Guid.Empty && dev.CommunicationSettings.Address != null)
                        {
                            string stOldDeviceName = ((ICommunicationSettings2)dev.CommunicationSettings).Name;
                            ChangeDeviceNameForm dlg = new ChangeDeviceNameForm();
                            dlg.Initialize(stOldDeviceName);
                            if (dlg.ShowDialog(this) == DialogResult.OK)
                            {
                                newName = dlg.NewName;
                            }
                        }
                    }
                }
            }
            return newName;
        }

        /// <summary>
        /// Connects to the device, writes the new node name through the configuration service and
        /// disconnects. On success the name is also set in the project settings when they are
        /// stored in the project. Failures are reported by throwing.
        /// </summary>
        internal void ConnectForChangingDeviceName(string stNewName)
        {
            // We received GW == NULL for selected device! this means we have edit-ed a new Device, but set communication
            // is still disabled, and the device does nopt have a GW assigned yet!
            IDeviceObject device = _comEditor.GetDeviceObject(false);
            // Without a resolvable gateway a DeviceNotConnectedException is thrown from the else
            // branch at the end.
            IGateway gw = APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);
            if (gw != null)
            {
                IOnlineDevice5 onlineDevice5 = APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice5;
                
                if (onlineDevice5 != null)
                {
                    // The address in use is checked before connecting; an invalid one shows an
                    // error and returns without throwing.
                    if (!DeviceAddressHandler.CheckIfValidAddressForConnection(onlineDevice5.GetDeviceAddressInUse()))
                    {
                        APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
                        return;
                    }
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        onlineDevice5.Connect();         
                        Cursor = Cursors.Default;
                    }
                    catch (Exception ex)
                    {
                        Cursor = Cursors.Default;
                        string errMsg = Strings.RenamingDeviceFailed + " " + Strings.PlcShellErr_NotConnected;

                        // A silent login failure returns without exception and without a message;
                        // every other connect failure becomes a DeviceNotConnectedException with
                        // the best available text.
                        if (ex is InteractiveLoginFailedException)
                        {
                            if (((InteractiveLoginFailedException)ex).ShouldBeHandledSilently)
                            {
                                // ignore
                                return;
                            }
                            else
                            {
                                errMsg = ex.Message;
                            }
                        }
                        else if (ex is TargetMismatchException)
                        {
                            errMsg = Strings.RenamingDeviceFailed + " " + DeviceCommunicationHelper.GetFormattedExceptionString(ex);
                        }

                        throw new DeviceNotConnectedException(errMsg);
                    }
                    
                    if (onlineDevice5.IsConnected)
                    {
                        // The connection is closed right after the write; a result of 0 is treated
                        // as success, the two listed codes as not supported, and any other value
                        // as failure.
                        UInt16 subCmd = ConfigHelper.WriteConfigString(onlineDevice5, "SysTarget", "NodeName", stNewName);
                        onlineDevice5.Disconnect();
                        if (subCmd == 0)
                        {
                            // The name in the project is only changed when the settings are stored
                            // in the project, and only after the device accepted the new name.
                            if (_btnStoreCommunicationSettingInProject.Checked)
                            {
                                // The current positions in UpdatePlcComboBox are respected...
                                device = _comEditor.GetDeviceObject(true);

                                // Same procedure as in DeviceNameChanged in RemoveToolDevice
                                // We only change the name locally if we did an online change before
                                if (device.CommunicationSettings as IGenericInterfaceExtensionProvider != null
                                    && ((IGenericInterfaceExtensionProvider)device.CommunicationSettings).IsFunctionAvailable("SetName"))
                                {
                                    // The SetName function receives
                                    // <Input><value>name</value></Input>.
                                    XmlDocument input = new XmlDocument();
                                    input.AppendChild(input.CreateElement("Input"));
                                    input.DocumentElement.AppendChild(input.CreateElement("value"));
                                    input.DocumentElement["value"].InnerText = stNewName;
                                    ((IGenericInterfaceExtensionProvider)device.CommunicationSettings).CallFunction("SetName", input);
                                }
                                // Set the new name in the CommunicationSettings also
                                if (device.CommunicationSettings is ICommunicationSettings5 && ((ICommunicationSettings5)device.CommunicationSettings).ScanInformation != null)
                                {
                                    ((ICommunicationSettings5)device.CommunicationSettings).ScanInformation.DeviceName = stNewName;
                                }
                            }
                            // Rebuilds the PLC list so the active entry shows the new name; the
                            // selection handler runs because events are not suppressed here.
                            FavoriteData activeDevice = GetActiveDeviceData();
                            UpdatePlcComboBox(activeDevice, _favorites);
                        }
                        // 65407: Change of name is not suppoerted in connection's target...
                        // 12: Rename is not supported by the selected target!
                        else if (subCmd == ErrorCode.ERR_GENERIC || subCmd == ErrorCode.ERR_NOTIMPLEMENTED)
                        {
                            throw new System.InvalidOperationException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenamingDeviceNotSupported"));
                        }
                        else
                        {
                            // invalid name or sth.
                            throw new System.InvalidOperationException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenamingDeviceFailed"));
                        }
                    }

                }
            }
            else
            {
                throw new DeviceNotConnectedException(Strings.ErrNotConnected);
            }
        }

        /// <summary>
        /// Runs the rename command and refreshes the description. The cast assumes
        /// ICommandManager3; the menu item is enabled only when that interface is available.
        /// </summary>
        private void _btnRenameCurrentDevice_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateControlStates(false, null);
                string[] stArgs = ((ICommandManager3)APEnvironment.Engine.CommandManager).CreateStandardCommandBatchArguments(DeviceCommunicationHelper.CMD_RENAME_DEVICE, false);
                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(DeviceCommunicationHelper.CMD_RENAME_DEVICE, stArgs);
                UpdatePlcDescription(GetActiveDeviceData());
            }
            finally
            {
                UpdateControlStates(true, null);
            }
        }

        /// <summary>
        /// CheckOnClick has already toggled the item before this runs, so SaveLocally is set to the
        /// opposite of the new check state. Settings without a storage location force the item
        /// checked; without a device the toggle is undone.
        /// </summary>
        private void _btnStoreCommunicationSettingInProject_Click(object sender, EventArgs e)
        {
            if (s_bInUpdate)
            {
                return;
            }

            IDeviceObject device = _comEditor.GetDeviceObject(true);
            s_bInUpdate = true;
            try
            {
                if (device != null)
                {
                    ICommunicationSettingsWithStorageLocation commSettStorageLoc = device.CommunicationSettings as ICommunicationSettingsWithStorageLocation;
                    if (commSettStorageLoc != null)
                    {
                        commSettStorageLoc.SaveLocally = !_btnStoreCommunicationSettingInProject.Checked;
                    }
                    else
                    {
                        _btnStoreCommunicationSettingInProject.Checked = true;
                    }
                }
                // Reset the button
                else
                {
                    _btnStoreCommunicationSettingInProject.Checked = !_btnStoreCommunicationSettingInProject.Checked;
                }
            }
            finally
            {
                s_bInUpdate = false;
            }
        }

        private void _btnConnectToLocalGateway_Click(object sender, EventArgs e)
        {
            IPAddress ip = null;
            ushort port = 0;
            IGateway gateway = null;

            if (_comboGateway.SelectedItem != null)
            {
                FavoriteData data = _comboGateway.SelectedItem as FavoriteData;
                if (data != null && DeviceCommunicationHelper.CheckLocalGateway(data, out ip, out port, out gateway))
                {
                    GatewayConfigFormEx configureForm = new GatewayConfigFormEx();
                    configureForm.Initialize(gateway, ip, port);
                    // The configuration form is opened without blocking this page.
                    configureForm.ShowDialogAsyncronously(APEnvironment.FrameForm);
                }
            }
        }

        /// <summary>
        /// Every key in the gateway combo box is swallowed, so gateways can only be chosen from the
        /// list, without a beep.
        /// </summary>
        private void _comboGws_KeyDown(object sender, KeyEventArgs e)
        {
            // Suppress selection on key-press
            _comboGateway.SelectionLength = 0;
            e.SuppressKeyPress = true;
            e.Handled = true;     // no need to raise beep!
        }

        /// <summary>
        /// Enter and Escape are consumed here: Enter sets the active path, Escape ends a running
        /// scan on the selected gateway.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return || keyData == Keys.Return)
            {
                // re-use code
                TriggerActivePathCommand();
                return true;
            }

            else if (keyData == Keys.Escape)
            {
                ScanFinishedByUser();
                return true; // managed by us finally!
            }

            base.ProcessDialogKey(keyData);
            return false;
        }



        /// <summary>
        /// Recomputes the gateway menu each time it opens: local gateway configuration only for a
        /// local gateway, and no list management while the selected gateway is scanning.
        /// </summary>
        private void _toolstripDropDownGw_Click(object sender, EventArgs e)
        {
            _btnConnectToLocalGateway.Enabled = false;
            _btnManageGateways.Enabled = true;

            IPAddress ip;
            ushort port = 0;
            IGateway gateway = null;

            if (_comboGateway.SelectedItem != null)
            {
                FavoriteData data = _comboGateway.SelectedItem as FavoriteData;
                if (data != null)
                {
                    if (DeviceCommunicationHelper.CheckLocalGateway(data, out ip, out port, out gateway))
                    {
                        _btnConnectToLocalGateway.Enabled = true;
                    }
                    if (_comEditor.IsGatewayScanning(data.Gateway))
                    {
                        _btnManageGateways.Enabled = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Recomputes the device menu each time it opens: adding is blocked for identifiers already
        /// in the favorites, and rename and wink are offered only for the active device entry with
        /// a gateway.
        /// </summary>
        private void _toolstripDropDownPlc_Click(object sender, EventArgs e)
        {
            _btnAddToFavorites.Enabled = true;
            _btnRenameCurrentDevice.Enabled = false;
             _btnWink.Enabled = false;
           
            // Disposed? See ELREVIA-31546
            if (_comboPlcs.IsDisposed)
            {
                return;
            }

            if (_comboPlcs.Text != string.Empty)
            {
                string id = _comboPlcs.Text;
                if (id.EndsWith(ACTIVE_POSTFIX))
                {
                    id = id.Replace(ACTIVE_POSTFIX, "");
                }

                // Check if identification is already existing
                foreach (FavoriteData plc in _favorites)
                {
                    if (plc.Identifier == id)
                    {
                        _btnAddToFavorites.Enabled = false;
                        break;
                    }
                }
            }

            if (_comboPlcs.SelectedItem != null)
            {
                FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
                if (data != null && data.Gateway != Guid.Empty && data.AddDeviceMode != DeviceTrackingMode.HostName)
                {
                    data = GetActiveDeviceData();       // with GW-GUID
                    if (data != null)
                    {
                        // Renaming runs through a command and therefore requires ICommandManager3.
                        _btnRenameCurrentDevice.Enabled = APEnvironment.Engine.CommandManager as ICommandManager3 != null;
                        _btnWink.Enabled = _bWinkSupported; // set only if we are not expanded ...
                    }
                }
            }
            _btnFilterNetworkScans.Checked = OptionsHelper.FilterByTargetID;
            UpdateEncryptionControlStates(true);
        }

        /// <summary>
        ///  timer tick tock
        /// </summary>
        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            if (Disposing || IsDisposed)
            {
                return;
            }
            if ( Visible && !_bPauseStatusUpdates)  // needed, because when the detail dialog is open, the toolstrips are inactive (connection to editor frame is lost / or not initialized properly)
            {
                // The PLC state is not polled here; it changes only through path changes and
                // clicks on a PLC overlay.
                _comEditor.RefreshScanningGateways();
                UpdateGwOnlineState();
                UpdateOverlays();
            }
        }
        /// <summary>
        /// Maps each online state to OK, bad or unknown pictures for both the overlay and the
        /// underlay; any state other than online or offline shows the unknown picture.
        /// </summary>
        private void UpdateOverlays()
        {
            switch (_onlineStateGateway)
            {
                case OnlineState.Online:
                    _imageOverlayGateway.Image = Strings.ImageOverlayOk;
                    _imageUnderlayGateway.Image = Strings.ImageOverlayOk;
                    break;
                case OnlineState.Offline:
                    _imageOverlayGateway.Image = Strings.ImageOverlayBad;
                    _imageUnderlayGateway.Image = Strings.ImageOverlayBad;
                    break;
                default:
                    _imageOverlayGateway.Image = Strings.ImageOverlayUnknown;
                    _imageUnderlayGateway.Image = Strings.ImageOverlayUnknown;
                    break;
            }

            switch (_onlineStatePlc)
            {
                case OnlineState.Online:
                    _imageOverlayPlc.Image = Strings.ImageOverlayOk;
                    _imageUnderlayPlc.Image = Strings.ImageOverlayOk;
                    break;
                case OnlineState.Offline:
                    _imageOverlayPlc.Image = Strings.ImageOverlayBad;
                    _imageUnderlayPlc.Image = Strings.ImageOverlayBad;
                    break;
                default:
                    _imageOverlayPlc.Image = Strings.ImageOverlayUnknown;
                    _imageUnderlayPlc.Image = Strings.ImageOverlayUnknown;
                    break;
            }
        }

        /// <summary>
        /// Sets the gateway state: connected means online without a probe, a valid but unconnected
        /// gateway gets a throttled background connect, and an invalid one is offline. A GUID that
        /// OnlineMgr cannot resolve leaves the state unchanged.
        /// </summary>
        private void UpdateGwOnlineState()
        {
            // Cleared on every tick and set again below only while the selected gateway is
            // scanning.
            _lbScanning.Text = string.Empty;
            if ( !_comboGateway.IsDisposed && _comboGateway.SelectedItem != null )
            {
                FavoriteData data = _comboGateway.SelectedItem as FavoriteData;
                if (data != null && data.Gateway != Guid.Empty)
                {
                    IGateway gateway = APEnvironment.OnlineMgr.GetGateway(data.Gateway);
                    if (gateway != null)
                    {
                        if (_comEditor.IsGatewayScanning(data.Gateway))
                        {
                            _lbScanning.Text = Strings.GWScanningLabel;
                        }
                        if (gateway.IsConnected)
                        {
                            _onlineStateGateway = OnlineState.Online;
                        }
                        else if (DeviceCommunicationHelper.IsValidGateway(gateway))
                        {
                            // ELREVIA-21946: Do not access during a scanning process. There might be running scanning processes and access might cancel them...
                            IAsyncResult result = BeginUpdateOnlineState(EndUpdateOnlineState, gateway);
                            // A synchronously completed probe is finished here; otherwise
                            // EndUpdateOnlineState runs as callback when the connect finishes.
                            if (result != null && result.CompletedSynchronously)
                            {
                                // job already did, callback might come later
                                EndUpdateOnlineState(result);
                            }
                        }
                        else
                        {
                            _onlineStateGateway = OnlineState.Offline;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Start an thread to exercise a connect in the background and update the icons as long as the gateway is comitted for this purpose or not
        /// because we then have an reasonable communication attempt to the current gateway
        /// </summary>
        /// <remarks>
        /// This method is called if the Gateway is inactive or not online
        /// </remarks>
        private IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
        {
            try
            {
                IGateway gw = state as IGateway;
                if (gw != null && !_bUpdatingGatewayOnlineState)
                {
                    int minPingInterval = gw.Driver.MinPingInterval;
                    // only try again when the minimal ping interval of the driver has elapsed
                    if (minPingInterval > 0)
                    {
                        TimeSpan elapsedTime = DateTime.Now.Subtract(_dtLastGatewayConnect);
                        if (elapsedTime.TotalSeconds >= minPingInterval)
                        {
                            _bUpdatingGatewayOnlineState = true;
                            // Do NOT USE gw.Ping() as this might choose a non-gateway pingable address and therefore return TRUE even if the GW in the subnet is gone itself!
                            return gw.BeginConnect(callback, state);
                        }
                    }
                }
                return null;
            }
            catch
            {
                _bUpdatingGatewayOnlineState = false;
                // A failure while starting the connect is returned as ConnectFailedAsyncRes, which
                // EndUpdateOnlineState maps to offline.
                return new ConnectFailedAsyncRes(state);
            }
        }

        /// <summary>
        /// Finishes a probe: ConnectFailedAsyncRes or an exception from EndConnect means offline, a
        /// completed connect means online and is closed again at once. The timestamp is always
        /// updated so the throttle counts from now.
        /// </summary>
        private void EndUpdateOnlineState(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new ArgumentNullException("asyncResult");
            }

            try
            {
                if (asyncResult as ConnectFailedAsyncRes != null)
                {
                    _onlineStateGateway = OnlineState.Offline;
                }
                else
                {
                    // Might throw exception if nobody is responding
                    IGateway gw = asyncResult.AsyncState as IGateway;
                    if (gw != null)
                    {
                        gw.EndConnect(asyncResult);
                        // The connect only proves reachability; the connection is not kept.
                        gw.Disconnect();
                        _onlineStateGateway = OnlineState.Online;
                    }
                }
            }
            catch (Exception)
            {
                _onlineStateGateway = OnlineState.Offline;
            }
            finally
            {
                _bUpdatingGatewayOnlineState = false;
                _dtLastGatewayConnect = DateTime.Now;
            }
        }

        private void _imageOverlayPlc_Click(object sender, EventArgs e)
        {
            if (_bDisableOverlays)
            {
                return;
            }
            if (!_bUpdatingPlcOnlineState)
            {
                UpdatePlcOnlineState();
            }
        }
        private void _imageUnderlayPlc_Click(object sender, EventArgs e)
        {
            if (_bDisableOverlays)
            {
                return;
            }
            if (!_bUpdatingPlcOnlineState)
            {
                UpdatePlcOnlineState();
            }
        }

        /// <summary>
        /// Checks the selected device on demand: it needs an online gateway, a device entry with a
        /// gateway GUID and no running scan on that gateway. It resolves the address, compares the
        /// target identification and updates the entry's address or node name.
        /// </summary>
        private void UpdatePlcOnlineState()
        {
            if (_bUpdatingPlcOnlineState || _bDisableOverlays)
            {
                return;
            }

            // Disposed? See ELREVIA-31546
            if (_comboPlcs.IsDisposed || _comboPlcs.SelectedItem == null)
            {
                return;
            }

            // Needs a online gw
            if (_onlineStateGateway != OnlineState.Online)
            {
                return;
            }

            // Favorite without valid guid
            FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
            if (data == null || data.Gateway == Guid.Empty)
            {
                return;
            }
            if (_comEditor.IsGatewayScanning(data.Gateway))
            {
                return;
            }
            
            // ELREVIA-41545: Disable controls while checking PLC state, so user cannot select
            // something else which interrupts the process and state cannot be updated
            UpdateControlStates(false, null);

            _onlineStatePlc = OnlineState.DontKnow;
            _bUpdatingPlcOnlineState = true;
            // Cursor.Current only changes the cursor until the next message is processed; the
            // finally block sets it back anyway.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (data.AddDeviceMode != DeviceTrackingMode.HostName && data.Gateway != Guid.Empty)
                {
                    IGateway selectedGw = APEnvironment.OnlineMgr.GetGateway(data.Gateway);
                    if (selectedGw != null)
                    {
                        LocalScanInfo scanInfo = null;
                        string stNodeName = string.Empty;
                        IDeviceAddress foundPLC = null;
                        IDeviceIdentification foundPLC_TargetId = null, requiredDeviceIdent = null;
                        Exception exceptionOnRetrieveIdentification = null;
                        IDeviceObject dev = _comEditor.GetDeviceObject(false);
                        if (dev != null)
                        {
                            requiredDeviceIdent = dev.DeviceIdentification;
                        }
                        // Scan in N1-reachable region
                        if (data.AddDeviceMode != DeviceTrackingMode.System)
                        {
                            _comEditor.TrackGatewayStartScan(data.Gateway, false);   // show progress window
                        }
                        string stIdentifierWithoutActive = data.Identifier;
                        if (stIdentifierWithoutActive.EndsWith(ACTIVE_POSTFIX))
                        {
                            stIdentifierWithoutActive = stIdentifierWithoutActive.Replace(ACTIVE_POSTFIX, "");
                        }

                        //
                        // Fix ELREVIA-24654:
                        //  call with noCommunicationSettingsStorage flag, to not override the commsettings.savetoproject optio
                        //

                        string stIgnored;
                        foundPLC = _comEditor.GetDeviceAddress(selectedGw, stIdentifierWithoutActive, data.AddDeviceMode, false, requiredDeviceIdent, string.Empty, out scanInfo, out stNodeName, out foundPLC_TargetId, out exceptionOnRetrieveIdentification, out stIgnored, out stIgnored);

                        // ELREVIA-5576: also accept GWNumRequestsException


                        if (exceptionOnRetrieveIdentification != null)
                        {
                            // special treatment of canceled-by-user exception..silently return
                            if (exceptionOnRetrieveIdentification as CancelledByUserException == null)
                            {
                                if (exceptionOnRetrieveIdentification as InteractiveLoginFailedException != null)
                                {
                                    if (!((InteractiveLoginFailedException)exceptionOnRetrieveIdentification).ShouldBeHandledSilently)
                                    {
                                        APEnvironment.MessageService.Error(exceptionOnRetrieveIdentification.Message, "Error_InteractiveLoginException");
                                    }
                                }
                                else if (exceptionOnRetrieveIdentification as GWNumRequestsException != null)
                                {
                                    // Cannot retrieve the Overlays...probably only temporarily
                                    // ELREVIA-32679
                                    APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exceptionOnRetrieveIdentification), "Error_GettingPlcStateFailedGwBusy");
                                    _onlineStatePlc = OnlineState.DontKnow;
                                    return;
                                }
                                else if (exceptionOnRetrieveIdentification as GWNotConnectedException != null)
                                {
                                    // e.g. when TCP Connection is timed out...
                                   APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exceptionOnRetrieveIdentification), "Error_GettingPlcStateFailedGwNotConnected");

                                    _onlineStatePlc = OnlineState.DontKnow;
                                    return;
                                }
                                else if (exceptionOnRetrieveIdentification as TlsCommunicationException != null)
                                {
                                    // Cannot retrieve the Overlays...probably only temporarily
                                    APEnvironment.MessageService.Error(exceptionOnRetrieveIdentification.Message, "Error_GettingPlcStateFailed_TlsFailed");
                                    _onlineStatePlc = OnlineState.DontKnow;
                                    return;
                                } 
                                else
                                {
                                    APEnvironment.MessageService.Error(DeviceCommunicationHelper.GetFormattedExceptionString(exceptionOnRetrieveIdentification), "Error_GettingPlcStateFailed");
                                }
                            }
                            _onlineStatePlc = OnlineState.Offline;
                            return;
                        }

                        if (foundPLC != null)
                        {
                            // Scanplc-dialog returns new identification
                            string stWrongTargetId = string.Empty;
                            // Fix issue ELREVIA-7831: Explicitly switch off support...remechanic does provide different IDs as well...(ELREVIA 2.3 protocol)
                            if ( requiredDeviceIdent != null && foundPLC_TargetId != null && !DeviceCommunicationHelper.CheckDeviceIdent(requiredDeviceIdent, foundPLC_TargetId, true, out stWrongTargetId))
                            {
                                if (!string.IsNullOrEmpty(stWrongTargetId))
                                {
                                    APEnvironment.MessageService.Error(stWrongTargetId, "PromptWrongTargetID");
                                }
                                else
                                {
                                    APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "PromptWrongTargetID");
                                }
                                _onlineStatePlc = OnlineState.Offline;
                                return;
                            }

                            if (data.AddDeviceMode == DeviceTrackingMode.Name || data.AddDeviceMode == DeviceTrackingMode.IP4)
                            {
                                if (foundPLC.ToString() != data.ElreviaAddress)
                                {
                                    data.ElreviaAddress = foundPLC.ToString();
                                    // Descriptions[1] is replaced only when it is the address
                                    // entry; for an entry with fewer descriptions the index access
                                    // throws and the catch below marks the device offline.
                                    if (data.Descriptions[1].Item1 == Strings.PropertyAddress)
                                    {
                                        data.Descriptions[1] = new Tuple<string, string>(Strings.PropertyAddress, data.ElreviaAddress);
                                    }
                                    _comboPlcs.SelectedItem = data;
                                }
                            }
                            else if (data.AddDeviceMode == DeviceTrackingMode.System)
                            {
                                // For System entries the first description holds the node name and
                                // is refreshed with the name returned by the resolve.
                                if (data.Descriptions[0].Item1 == Strings.PropertyNodeName)
                                {
                                    data.Descriptions[0] = new Tuple<string, string>(Strings.PropertyNodeName, stNodeName);
                                }
                                _comboPlcs.SelectedItem = data;
                            }
                            _onlineStatePlc = OnlineState.Online;
                            UpdatePlcDescription(data);
                        }
                        else
                        {
                            _onlineStatePlc = OnlineState.Offline;
                        }
                    }
                    else
                    {
                        _onlineStatePlc = OnlineState.Offline;
                    }
                }
            }
            catch
            {
                // Any unexpected exception during the check marks the device offline.
                _onlineStatePlc = OnlineState.Offline;
            }
            finally
            {
                // Always re-enables the page and clears the busy flag, including after the early
                // returns in the error handling above.
                UpdateControlStates(true, null);
                _bUpdatingPlcOnlineState = false;
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Picks a gateway, preferring one whose first description is an IP entry with value
        /// "localhost", then sets the first favorite device as active path on it. It shows an error
        /// when no gateway or no favorite exists.
        /// </summary>
        public void TriggerActivePathWizard()
        {
            IList<FavoriteData> favGateways = DeviceCommunicationHelper.GetFavoriteGateways();
            IGateway localGw = null;
            int indexOfGw = 0;

            // Try to find a gateway configured with localhost
            foreach (FavoriteData gw in favGateways)
            {
                if (gw != null && gw.Descriptions.Count > 0 && gw.Descriptions[0].Item1 != null && gw.Descriptions[0].Item1.StartsWith("IP") 
                    && gw.Descriptions[0].Item2 == "localhost" && indexOfGw < favGateways.Count) 
                {
                    // Selecting the local gateway in the combo box runs its selection handler,
                    // which resets both online states.
                    _comboGateway.SelectedIndex = indexOfGw;
                    localGw = APEnvironment.OnlineMgr.GetGateway(gw.Gateway);
                    break;
                }
                indexOfGw++;
            }

            // Use the first one in the list otherwise
            if (localGw == null && favGateways != null && favGateways.Count > 0 && favGateways[0].Gateway != Guid.Empty)
            {
                // The fallback gateway is used for the path but is not selected in the gateway
                // combo box.
                localGw = APEnvironment.OnlineMgr.GetGateway(favGateways[0].Gateway);
            }

            if (localGw == null)
            {
                APEnvironment.MessageService.Error(Strings.ErrorGwNotExisting, "Error_GwNotExisting");
                return;
            }

            if (_favorites != null && _favorites.Count > 0)
            {
                // Suppressing events lets TriggerActivePath write the description itself after
                // rebuilding the PLC list.
                _bIgnoreEventsComboPlcs = true;
                _comboPlcs.Text = _favorites[0].Identifier; // copy Identifier from from known favorites to be used for address
                TriggerActivePath(localGw.GatewayGuid, _favorites[0].Identifier, _favorites[0].AddDeviceMode);
                _bIgnoreEventsComboPlcs = false;
            }
            else
            {
                APEnvironment.MessageService.Error(Strings.ErrNoFavoritePlcsConfigured, "Error_NoFavoritePlcsConfigured");
            }

        }
        #region Variables

        /// <summary>
        /// event for a bootstrap-wizard launch
        /// </summary>
        public event BeforeActivePathChangedEventHandler BeforeActivePathChanged;

        /// <summary>
        /// event to notify application that gateway and/or plc have been changed
        /// </summary>
        public event ActivePathChangedEventHandler ActivePathChanged;

        /// <summary>
        /// Shows a hand cursor only when a click would actually start a check: overlays enabled,
        /// gateway online, and a device entry with a gateway that is not scanning.
        /// </summary>
        private void _imageOverlayPlc_MouseHover(object sender, EventArgs e)
        {
            if (_bDisableOverlays)
            {
                return;
            }
            if (_comboPlcs.IsDisposed)
            {
                return;
            }
            if (this.Cursor == Cursors.Default || this.Cursor == Cursors.Arrow)
            {
                if (_comboPlcs.SelectedItem != null && _onlineStateGateway == OnlineState.Online)
                {
                    FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
                    if (data != null && data.Gateway != Guid.Empty && !_comEditor.IsGatewayScanning(data.Gateway))
                    {
                        this.Cursor = Cursors.Hand;
                    }
                }
            }
        }

        private void _imageUnderlayPlc_MouseHover(object sender, EventArgs e)
        {
            if (_bDisableOverlays)
            {
                return;
            }
            if (_comboPlcs.IsDisposed)
            {
                return;
            }
            if (this.Cursor == Cursors.Default || this.Cursor == Cursors.Arrow)
            {
                if (_comboPlcs.SelectedItem != null && _onlineStateGateway == OnlineState.Online)
                {
                    FavoriteData data = _comboPlcs.SelectedItem as FavoriteData;
                    if (data != null && data.Gateway != Guid.Empty && !_comEditor.IsGatewayScanning(data.Gateway))
                    {
                        this.Cursor = Cursors.Hand;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the cursor only if the hover handler changed it to a hand, so a wait cursor is
        /// not overwritten.
        /// </summary>
        private void _imageOverlayPlc_MouseLeave(object sender, EventArgs e)
        {
            if (_bDisableOverlays)
            {
                return;
            }
            if (this.Cursor == Cursors.Hand)
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void _imageUnderlayPlc_MouseLeave(object sender, EventArgs e)
        {
            if (_bDisableOverlays)
            {
                return;
            }
            if (this.Cursor == Cursors.Hand)
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns the add-gateway topic while that menu item is selected, otherwise the general
        /// page topic.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            if (_btnAddGateway.Selected)
            {
                return "elrevia.chm::/_cds_cmd_add_gateway.htm";
            }
            return "elrevia.chm::/Communication_Settings.htm";
        }

        #endregion

        /// <summary>
        /// Connects with a token object, lets the device wink and disconnects with the same token
        /// when still connected. Errors are shown unless a login failure asks to be handled
        /// silently.
        /// </summary>
        private void _btnWink_Click(object sender, EventArgs e)
        {
            IOnlineDevice17 device = GetOnlineDevice() as IOnlineDevice17;
            object login = new object();
            
            if (device != null)
            {
                try
                {
                    device.SharedConnect(login);
                    device.Wink();
                }
                catch (Exception ex)
                {
                    if (!(ex is InteractiveLoginFailedException) || !((InteractiveLoginFailedException)ex).ShouldBeHandledSilently)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "WinkFailed");
                    }
                }
                finally
                {
                    if (device.IsConnected)
                    {
                        device.SharedDisconnect(login);
                    }
                }
            }
        }

        private void _btnEchoService_Click(object sender, EventArgs e)
        {
            IOnlineDevice19 device = GetOnlineDevice() as IOnlineDevice19;
            DeviceCommunicationHelper.ExecuteSendEchoService(device);
        }

        /// <summary>
        /// The item has no CheckOnClick, so Checked still holds the old state: the opposite is
        /// written to the settings, the editor is saved, and only then is the check mark toggled.
        /// Any exception is swallowed and the check mark stays as it was.
        /// </summary>
        private void _btnEncryptedCommunication_Click(object sender, EventArgs e)
        {
            try
            {
                if (_comEditor.DeviceEditorFrame != null)
                {
                    IDeviceObject dev = _comEditor.DeviceEditorFrame.GetDeviceObject(true);
                    if (dev != null && dev.CommunicationSettings as ICommunicationSettings6 != null)
                    {
                        ((ICommunicationSettings6)dev.CommunicationSettings).IsCommunicationEncrypted = !_btnEncryptedCommunication.Checked;
                        _comEditor.DeviceEditorFrame.Editor.Save(true);

                        _btnEncryptedCommunication.Checked = !_btnEncryptedCommunication.Checked;
                    }
                }
            }
            catch
            {
                // nothing / just to be sure
            }
            // False keeps the check mark just set instead of reading it back from the device.
            UpdateEncryptionControlStates(false /*Only update left side*/);
        }

        /// <summary>
        /// Decides whether the encrypt item is enabled and checked, then picks the matching
        /// background. True reads the check state from the device settings; false keeps the current
        /// check mark. Every early return leaves the item disabled and the background unchanged.
        /// </summary>
        private void UpdateEncryptionControlStates(bool bReadEncryptionSettingFromDeviceObject)
        {
            // Disable button always. No more check needed if no device is selected
            _btnEncryptedCommunication.Enabled = false;

            // always reset button because depending on the way the control state is updated the gateway would remain checked....
            if (bReadEncryptionSettingFromDeviceObject)
            {
                // ELREVIA-3183: if user presses the dialog-button, we must not overwrite the pressed state on mouseover!
                _btnEncryptedCommunication.Checked = false;

            }
            if (_comEditor == null || _comEditor.DeviceEditorFrame == null)
            {
                return;
            }

            // Check if the button can be enabled:
            // The button can only be enabled if the runtime version is high enough
            IDeviceObject dev = _comEditor.DeviceEditorFrame.GetDeviceObject(false);
            if (dev == null)
            {
                return;
            }

            // Get the target settings
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
            if (targetSettings == null)
            {
                return;
            }

            // If version is too low, return before enabling the button 
            try
            {
                // A runtime version text that Version cannot parse, or one below the required
                // version, leaves the item disabled.
                if (new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings)) < DeviceCommunicationHelper.REQUIRED_VERSION_ENCRYPTED_COMMUNICATION)
                {
                    return;
                }
            }
            // Invalid format -> return
            catch
            {
                return;
            }

            // Get the enforced Route that might be set
            // ELREVIA-7391: With enforced route setting, the user must not be able to turn on/off the 'Encrypt' button
            if (APEnvironment.SecurityMgr.GetTlsCommunicationValidator(string.Empty, dev.DeviceIdentification, _comEditor.DeviceEditorFrame.Editor.ObjectGuid).IsTlsCommunicationEnforced(string.Empty, dev.DeviceIdentification, _comEditor.DeviceEditorFrame.Editor.ObjectGuid))
            {
                // Enforced TLS shows encryption as on and locks the item, whatever the settings
                // say.
                _btnEncryptedCommunication.Enabled = false;
                _btnEncryptedCommunication.Checked = true;
            }
            
            else if (bReadEncryptionSettingFromDeviceObject)
            {
                if (dev.CommunicationSettings as ICommunicationSettings6 != null)
                {
                    _btnEncryptedCommunication.Enabled = true;

                    // Toggle the button according to the CommSettings
                    _btnEncryptedCommunication.Checked = ((ICommunicationSettings6)dev.CommunicationSettings).IsCommunicationEncrypted;
                }
                else
                {
                    _btnEncryptedCommunication.Enabled = false;
                    _btnEncryptedCommunication.Checked = false;
                }
            }
            else
            {
                // The check mark set by the click handler is kept; only the item is enabled again.
                _btnEncryptedCommunication.Enabled = true;
            }

            // Update the imageconnection
            if (_bIsDpi120)
            {
                // The secure background is shown exactly when the item ends up checked, with the
                // 120-dpi variant on 120-dpi screens.
                if (_btnEncryptedCommunication.Checked)
                {
                    _imageConnection.Image = Properties.Resources.ImageBackgroundSecure120;
                }
                else
                {
                    _imageConnection.Image = Properties.Resources.ImageBackground120;
                }
            }
            else
            {
                // Update the imageconnection
                if (_btnEncryptedCommunication.Checked)
                {
                    _imageConnection.Image = Properties.Resources.ImageBackgroundSecure;
                }
                else
                {
                    _imageConnection.Image = Properties.Resources.ImageBackground;
                }
            }
        }

        /// <summary>
        /// Ends the running resolve operation on the selected gateway with the mode saved in
        /// _trackingMode; without a gateway GUID or without a running scan nothing happens, and
        /// exceptions are ignored.
        /// </summary>
        private void ScanFinishedByUser()
        {
            try
            {
                FavoriteData data = _comboGateway.SelectedItem as FavoriteData;

                // NULL GUID -> method does nothing anyway...
                if (data == null || data.Gateway == Guid.Empty)
                {
                    return;
                }
                if (_comEditor.IsGatewayScanning(data.Gateway))
                {
                    _comEditor.FinishResolveOperation(data.Gateway, _trackingMode);
                }               
            }
            catch
            {
                // ignore
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The timer is created enabled with a 200 ms interval and stopped again
        /// by the constructor. The store-in-project and confirmed-online items use CheckOnClick, so
        /// their Click handlers see the already toggled state, while the encrypt item toggles its
        /// own check mark in its handler. The filter item starts checked until Reload reads the
        /// option.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleComPage));
            this._lbGateway = new System.Windows.Forms.Label();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btnScanNetwork = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._toolstripDropDownGw = new System.Windows.Forms.ToolStripDropDownButton();
            this._btnAddGateway = new System.Windows.Forms.ToolStripMenuItem();
            this._btnManageGateways = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._btnConnectToLocalGateway = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolstripDropDownPlc = new System.Windows.Forms.ToolStripDropDownButton();
            this._btnAddToFavorites = new System.Windows.Forms.ToolStripMenuItem();
            this._btnManagePlcs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this._btnRenameCurrentDevice = new System.Windows.Forms.ToolStripMenuItem();
            this._btnWink = new System.Windows.Forms.ToolStripMenuItem();
            this._btnEchoService = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._btnStoreCommunicationSettingInProject = new System.Windows.Forms.ToolStripMenuItem();
            this._btnConfirmedOnlineMode = new System.Windows.Forms.ToolStripMenuItem();
            this._btnFilterNetworkScans = new System.Windows.Forms.ToolStripMenuItem();
            this._btnEncryptedCommunication = new System.Windows.Forms.ToolStripMenuItem();
            this._updateTimer = new System.Windows.Forms.Timer(this.components);
            this._lbPlcInfo = new System.Windows.Forms.Label();
            this._lbGwInfo = new System.Windows.Forms.Label();
            this._lbScanning = new System.Windows.Forms.Label();
            this._imageOverlayGateway = new System.Windows.Forms.PictureBox();
            this._imageOverlayPlc = new System.Windows.Forms.PictureBox();
            this._pbLaptop = new System.Windows.Forms.PictureBox();
            this._pbGateway = new System.Windows.Forms.PictureBox();
            this._pbPlc = new System.Windows.Forms.PictureBox();
            this._imageUnderlayPlc = new System.Windows.Forms.PictureBox();
            this._imageUnderlayGateway = new System.Windows.Forms.PictureBox();
            this._imageConnection = new System.Windows.Forms.PictureBox();
            this._comboGateway = new CueComboBox();
            this._comboPlcs = new CueComboBox();
            this._toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._imageOverlayGateway)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbGateway)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbPlc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGateway)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageConnection)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbGateway
            // 
            resources.ApplyResources(this._lbGateway, "_lbGateway");
            this._lbGateway.BackColor = System.Drawing.Color.White;
            this._lbGateway.Name = "_lbGateway";
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnScanNetwork,
            this.toolStripSeparator2,
            this._toolstripDropDownGw,
            this.toolStripSeparator1,
            this._toolstripDropDownPlc});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _btnScanNetwork
            // 
            this._btnScanNetwork.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._btnScanNetwork, "_btnScanNetwork");
            this._btnScanNetwork.Name = "_btnScanNetwork";
            this._btnScanNetwork.Click += new System.EventHandler(this._btnScanNetwork_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _toolstripDropDownGw
            // 
            this._toolstripDropDownGw.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolstripDropDownGw.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnAddGateway,
            this._btnManageGateways,
            this.toolStripSeparator3,
            this._btnConnectToLocalGateway});
            resources.ApplyResources(this._toolstripDropDownGw, "_toolstripDropDownGw");
            this._toolstripDropDownGw.Name = "_toolstripDropDownGw";
            this._toolstripDropDownGw.Click += new System.EventHandler(this._toolstripDropDownGw_Click);
            // 
            // _btnAddGateway
            // 
            this._btnAddGateway.Name = "_btnAddGateway";
            resources.ApplyResources(this._btnAddGateway, "_btnAddGateway");
            this._btnAddGateway.Click += new System.EventHandler(this._btnAddGateway_Click);
            // 
            // _btnManageGateways
            // 
            this._btnManageGateways.Name = "_btnManageGateways";
            resources.ApplyResources(this._btnManageGateways, "_btnManageGateways");
            this._btnManageGateways.Click += new System.EventHandler(this._btnManageGateways_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // _btnConnectToLocalGateway
            // 
            this._btnConnectToLocalGateway.Name = "_btnConnectToLocalGateway";
            resources.ApplyResources(this._btnConnectToLocalGateway, "_btnConnectToLocalGateway");
            this._btnConnectToLocalGateway.Click += new System.EventHandler(this._btnConnectToLocalGateway_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _toolstripDropDownPlc
            // 
            this._toolstripDropDownPlc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolstripDropDownPlc.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnAddToFavorites,
            this._btnManagePlcs,
            this.toolStripSeparator5,
            this._btnRenameCurrentDevice,
            this._btnWink,
            this._btnEchoService,
            this.toolStripSeparator4,
            this._btnStoreCommunicationSettingInProject,
            this._btnConfirmedOnlineMode,
            this._btnFilterNetworkScans,
            this._btnEncryptedCommunication});
            resources.ApplyResources(this._toolstripDropDownPlc, "_toolstripDropDownPlc");
            this._toolstripDropDownPlc.Name = "_toolstripDropDownPlc";
            this._toolstripDropDownPlc.Click += new System.EventHandler(this._toolstripDropDownPlc_Click);
            // 
            // _btnAddToFavorites
            // 
            this._btnAddToFavorites.Name = "_btnAddToFavorites";
            resources.ApplyResources(this._btnAddToFavorites, "_btnAddToFavorites");
            this._btnAddToFavorites.Click += new System.EventHandler(this._btnAddToFavorites_Click);
            // 
            // _btnManagePlcs
            // 
            this._btnManagePlcs.Name = "_btnManagePlcs";
            resources.ApplyResources(this._btnManagePlcs, "_btnManagePlcs");
            this._btnManagePlcs.Click += new System.EventHandler(this._btnManagePlcs_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // _btnRenameCurrentDevice
            // 
            this._btnRenameCurrentDevice.Name = "_btnRenameCurrentDevice";
            resources.ApplyResources(this._btnRenameCurrentDevice, "_btnRenameCurrentDevice");
            this._btnRenameCurrentDevice.Click += new System.EventHandler(this._btnRenameCurrentDevice_Click);
            // 
            // _btnWink
            // 
            this._btnWink.Name = "_btnWink";
            resources.ApplyResources(this._btnWink, "_btnWink");
            this._btnWink.Click += new System.EventHandler(this._btnWink_Click);
            // 
            // _btnEchoService
            // 
            this._btnEchoService.Name = "_btnEchoService";
            resources.ApplyResources(this._btnEchoService, "_btnEchoService");
            this._btnEchoService.Click += new System.EventHandler(this._btnEchoService_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // _btnStoreCommunicationSettingInProject
            // 
            this._btnStoreCommunicationSettingInProject.CheckOnClick = true;
            this._btnStoreCommunicationSettingInProject.Name = "_btnStoreCommunicationSettingInProject";
            resources.ApplyResources(this._btnStoreCommunicationSettingInProject, "_btnStoreCommunicationSettingInProject");
            this._btnStoreCommunicationSettingInProject.Click += new System.EventHandler(this._btnStoreCommunicationSettingInProject_Click);
            // 
            // _btnConfirmedOnlineMode
            // 
            this._btnConfirmedOnlineMode.CheckOnClick = true;
            resources.ApplyResources(this._btnConfirmedOnlineMode, "_btnConfirmedOnlineMode");
            this._btnConfirmedOnlineMode.Name = "_btnConfirmedOnlineMode";
            this._btnConfirmedOnlineMode.Click += new System.EventHandler(this._btnConfirmedOnlineMode_Click);
            // 
            // _btnFilterNetworkScans
            // 
            this._btnFilterNetworkScans.Checked = true;
            this._btnFilterNetworkScans.CheckOnClick = true;
            this._btnFilterNetworkScans.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnFilterNetworkScans.Name = "_btnFilterNetworkScans";
            resources.ApplyResources(this._btnFilterNetworkScans, "_btnFilterNetworkScans");
            this._btnFilterNetworkScans.Click += new System.EventHandler(this._btnfilterNetworkScans_Click);
            // 
            // _btnEncryptedCommunication
            // 
            this._btnEncryptedCommunication.Name = "_btnEncryptedCommunication";
            resources.ApplyResources(this._btnEncryptedCommunication, "_btnEncryptedCommunication");
            this._btnEncryptedCommunication.Click += new System.EventHandler(this._btnEncryptedCommunication_Click);
            // 
            // _updateTimer
            // 
            this._updateTimer.Enabled = true;
            this._updateTimer.Interval = 200;
            // 
            // _lbPlcInfo
            // 
            resources.ApplyResources(this._lbPlcInfo, "_lbPlcInfo");
            this._lbPlcInfo.Name = "_lbPlcInfo";
            // 
            // _lbGwInfo
            // 
            resources.ApplyResources(this._lbGwInfo, "_lbGwInfo");
            this._lbGwInfo.Name = "_lbGwInfo";
            // 
            // _lbScanning
            // 
            resources.ApplyResources(this._lbScanning, "_lbScanning");
            this._lbScanning.BackColor = System.Drawing.Color.White;
            this._lbScanning.Name = "_lbScanning";
            // 
            // _imageOverlayGateway
            // 
            this._imageOverlayGateway.BackColor = System.Drawing.Color.Transparent;
            this._imageOverlayGateway.Image = Properties.Resources.ImageOverlayUnknown;
            resources.ApplyResources(this._imageOverlayGateway, "_imageOverlayGateway");
            this._imageOverlayGateway.InitialImage = Properties.Resources.ImageOverlayUnknown;
            this._imageOverlayGateway.Name = "_imageOverlayGateway";
            this._imageOverlayGateway.TabStop = false;
            // 
            // _imageOverlayPlc
            // 
            this._imageOverlayPlc.BackColor = System.Drawing.Color.Transparent;
            this._imageOverlayPlc.Image = Properties.Resources.ImageOverlayUnknown;
            resources.ApplyResources(this._imageOverlayPlc, "_imageOverlayPlc");
            this._imageOverlayPlc.InitialImage = Properties.Resources.ImageOverlayUnknown;
            this._imageOverlayPlc.Name = "_imageOverlayPlc";
            this._imageOverlayPlc.TabStop = false;
            this._imageOverlayPlc.Click += new System.EventHandler(this._imageOverlayPlc_Click);
            this._imageOverlayPlc.MouseLeave += new System.EventHandler(this._imageOverlayPlc_MouseLeave);
            this._imageOverlayPlc.MouseHover += new System.EventHandler(this._imageOverlayPlc_MouseHover);
            // 
            // _pbLaptop
            // 
            this._pbLaptop.BackColor = System.Drawing.Color.Transparent;
            this._pbLaptop.Image = Strings.ImageLaptop;
            resources.ApplyResources(this._pbLaptop, "_pbLaptop");
            this._pbLaptop.Name = "_pbLaptop";
            this._pbLaptop.TabStop = false;
            // 
            // _pbGateway
            // 
            this._pbGateway.BackColor = System.Drawing.Color.Transparent;
            this._pbGateway.Image = Strings.ImageGatewayKoscher;
            resources.ApplyResources(this._pbGateway, "_pbGateway");
            this._pbGateway.Name = "_pbGateway";
            this._pbGateway.TabStop = false;
            // 
            // _pbPlc
            // 
            this._pbPlc.BackColor = System.Drawing.Color.Transparent;
            this._pbPlc.Image = Strings.ImagePlc;
            resources.ApplyResources(this._pbPlc, "_pbPlc");
            this._pbPlc.Name = "_pbPlc";
            this._pbPlc.TabStop = false;
            // 
            // _imageUnderlayPlc
            // 
            this._imageUnderlayPlc.BackColor = System.Drawing.Color.Transparent;
            this._imageUnderlayPlc.Image = Properties.Resources.ImageOverlayUnknown;
            resources.ApplyResources(this._imageUnderlayPlc, "_imageUnderlayPlc");
            this._imageUnderlayPlc.InitialImage = Properties.Resources.ImageOverlayUnknown;
            this._imageUnderlayPlc.Name = "_imageUnderlayPlc";
            this._imageUnderlayPlc.TabStop = false;
            this._imageUnderlayPlc.Click += new System.EventHandler(this._imageUnderlayPlc_Click);
            this._imageUnderlayPlc.MouseLeave += new System.EventHandler(this._imageUnderlayPlc_MouseLeave);
            this._imageUnderlayPlc.MouseHover += new System.EventHandler(this._imageUnderlayPlc_MouseHover);
            // 
            // _imageUnderlayGateway
            // 
            this._imageUnderlayGateway.BackColor = System.Drawing.Color.Transparent;
            this._imageUnderlayGateway.Image = Properties.Resources.ImageOverlayUnknown;
            resources.ApplyResources(this._imageUnderlayGateway, "_imageUnderlayGateway");
            this._imageUnderlayGateway.InitialImage = Properties.Resources.ImageOverlayUnknown;
            this._imageUnderlayGateway.Name = "_imageUnderlayGateway";
            this._imageUnderlayGateway.TabStop = false;
            // 
            // _imageConnection
            // 
            resources.ApplyResources(this._imageConnection, "_imageConnection");
            this._imageConnection.Image = Properties.Resources.ImageBackground;
            this._imageConnection.InitialImage = Properties.Resources.ImageBackground;
            this._imageConnection.Name = "_imageConnection";
            this._imageConnection.TabStop = false;
            // 
            // _comboGateway
            // 
            this._comboGateway.Cue = null;
            this._comboGateway.FormattingEnabled = true;
            resources.ApplyResources(this._comboGateway, "_comboGateway");
            this._comboGateway.Name = "_comboGateway";
            this._comboGateway.SelectedIndexChanged += new System.EventHandler(this._comboGateway_SelectedIndexChanged);
            this._comboGateway.KeyDown += new System.Windows.Forms.KeyEventHandler(this._comboGws_KeyDown);
            // 
            // _comboPlcs
            // 
            this._comboPlcs.Cue = null;
            resources.ApplyResources(this._comboPlcs, "_comboPlcs");
            this._comboPlcs.FormattingEnabled = true;
            this._comboPlcs.Name = "_comboPlcs";
            this._comboPlcs.SelectedIndexChanged += new System.EventHandler(this._comboPlcs_SelectedIndexChanged);
            this._comboPlcs.KeyDown += new System.Windows.Forms.KeyEventHandler(this._comboPlcs_KeyDown);
            // 
            // SimpleComPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._comboGateway);
            this.Controls.Add(this._comboPlcs);
            this.Controls.Add(this._lbScanning);
            this.Controls.Add(this._lbGwInfo);
            this.Controls.Add(this._lbPlcInfo);
            this.Controls.Add(this._imageOverlayGateway);
            this.Controls.Add(this._imageOverlayPlc);
            this.Controls.Add(this._pbLaptop);
            this.Controls.Add(this._pbGateway);
            this.Controls.Add(this._pbPlc);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._lbGateway);
            this.Controls.Add(this._imageUnderlayPlc);
            this.Controls.Add(this._imageUnderlayGateway);
            this.Controls.Add(this._imageConnection);
            this.Name = "SimpleComPage";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._imageOverlayGateway)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbGateway)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbPlc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGateway)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageConnection)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
