/*
 * Gathers static helpers for the device communication editor: they keep a device's scan
 * information and tracking mode up to date, derive device IDs and the active path of a child PLC,
 * decide which editor pages a device offers, and get or set secure online mode through either a
 * typed interface or an XML extension call. Gateways and PLC favorites are held as FavoriteData.
 * Favorites travel to and from an options XML string through CreateXmlStringFromFavoritePlc and
 * CreateFavoritePlcFromXml, while gateway order is kept as a GUID list in the options. Input text
 * is classified as a system address, IP address or name, and an echo service measures round-trip
 * times. The one piece of shared mutable state is the scan-info update flag, which a primary
 * project switch resets to true.
 */
using System;
using System.Net;
using System.Xml;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Holds only static members; the Singleton instance has no instance fields of its own.
    /// </summary>
    internal class DeviceCommunicationHelper
    {
        #region Constants & Member variables

        /// <summary>
        /// Indentation and line break used when CreateXmlStringFromFavoritePlc and
        /// WriteFavoritesToOptionXml build the favorites XML by string concatenation.
        /// </summary>
        private static readonly string TAB = "    ";
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Plug-in GUID whose version constraint in the project profile
        /// UpdateScanInfoAndTrackingMode compares with REQUIRED_VERSION.
        /// </summary>
        internal static readonly Guid PLUGIN_DEVICE_OBJECT = new Guid("{2A785A6D-F546-47d1-9107-6BCAA0F232CF}");
        internal static readonly Guid CMD_RENAME_DEVICE = new Guid("{A101E9EA-181F-4f34-B417-59E36089BF09}");
        internal static readonly Guid CMD_SET_ACTIVE_PATH = new Guid("{9F63B399-3EA1-4e38-AFC2-A7B042BC29DF}");

        /// <summary>
        /// An exact plug-in version constraint below this version sends
        /// UpdateScanInfoAndTrackingMode down the interactive or refused upgrade path instead of
        /// the silent forced upgrade.
        /// </summary>
        private static readonly Version REQUIRED_VERSION = new Version("3.5.4.0");
        internal static readonly Version REQUIRED_VERSION_ENCRYPTED_COMMUNICATION = new Version(3, 5, 10, 0);

        internal const uint REMAINING_TIMEOUT_MSEC = 200;

        /// <summary>
        /// Driver GUID that AddStandardGateway searches for and that IsValidGateway uses to decide
        /// when the host parameter has to be checked.
        /// </summary>
        internal static Guid TCP_DRIVER_GUID = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");
        
        /// <summary>
        /// This device ID and the two vendor-name strings below are used only by
        /// FixCorruptVendorName, which swaps the exact corrupt form for the correct one.
        /// </summary>
        internal const string DEVICE_ID_DRARARIO = "1010 ";
        private const string CORRUPT_VENDOR_NAME_DRARARIO = "ALDARIO - Jonas F. B爀椀渀欀洀愀渀渀\u2000䜀洀戀䠀";
        private const string CORRECT_VENDOR_NAME_DRARARIO = "ALDARIO - Jonas F. Drarario GmbH";
        internal static DeviceCommunicationHelper Singleton = new DeviceCommunicationHelper();

        /// <summary>
        /// Set once the project-switch handler has been attached, so AllowScanInfoUpdate subscribes
        /// only once.
        /// </summary>
        internal static bool _bIsInitialized = false;
        /// <summary>
        /// Starts true. It turns false when a profile upgrade is refused or not allowed, or when
        /// writing scan information throws. OnPrimaryProjectSwitched sets it back to true.
        /// </summary>
        private static bool _bUpdateScanInfo = true;


        #endregion

        internal static bool AllowScanInfoUpdate
        {
            // Reading this property attaches OnPrimaryProjectSwitched lazily on the first read; a
            // write alone does not subscribe.
            get
            {
                if (!_bIsInitialized)
                {
                    _bIsInitialized = true;
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
                }
                return _bUpdateScanInfo;
            }
            set { _bUpdateScanInfo = value; }
        }

        #region Communication

        /// <summary>
        /// Writes scaninfo and trackingMode into the device and returns true only when both were
        /// written. A null scaninfo, a device not implementing IDeviceObject12, or a disabled
        /// update flag all give false without touching the device.
        /// </summary>
        internal static bool UpdateScanInfoAndTrackingMode(LocalScanInfo scaninfo, IDeviceObject device, 
            DeviceTrackingMode trackingMode, bool bAllowUpgrade)
        {
            bool bResult = false;
            if (scaninfo != null && device is IDeviceObject12 && AllowScanInfoUpdate)
            {
                try
                {
                    // The storage profile is checked only while the device holds no scan
                    // information yet. Once it holds some, the update goes straight through.
                    if (((ICommunicationSettings5)device.CommunicationSettings).ScanInformation == null)
                    {
                        Profile objProfile = null;
                        string stProfile = String.Empty;
                        APEnvironment.ObjectMgr.GetProfile(device.MetaObject.ProjectHandle, out objProfile, out stProfile);
                        VersionConstraint versionConstraint = objProfile.GetVersionConstraint(PLUGIN_DEVICE_OBJECT);
                        if ((versionConstraint is ExactVersionConstraint && ((ExactVersionConstraint)versionConstraint).Version < REQUIRED_VERSION) ||
                                                    stProfile != APEnvironment.ProfileName)
                        {
                            // With bAllowUpgrade the user decides, and the boolean result becomes
                            // the shared flag. A refusal therefore blocks every later call, not
                            // just this one, until the primary project switches.
                            if (bAllowUpgrade)
                                AllowScanInfoUpdate = APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                            else
                                AllowScanInfoUpdate = false;
                        }
                        else
                        {
                            APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(device.MetaObject.ProjectHandle);
                            AllowScanInfoUpdate = true;
                        }
                    }
                    // Read again after the upgrade step, since that step may just have set the
                    // flag false.
                    if (AllowScanInfoUpdate)
                    {
                        ((IDeviceObject12)device).UpdateScanInformation(scaninfo);
                        ((ICommunicationSettings5)device.CommunicationSettings).TrackingMode = trackingMode;
                        bResult = true;
                    }
                }
                catch
                {
                    // Any exception disables further scan-info writes until the primary project
                    // switches, so later calls return false at once instead of failing again.
                    AllowScanInfoUpdate = false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns a new identification only when GetDeviceID yields an ID different from the
        /// device's own, such as a communication alias. The type and version are copied from the
        /// device. Otherwise, and on any exception, the result is null.
        /// </summary>
        internal static IDeviceIdentification GetOverridenDeviceIdentification(IDeviceObject device)
        {
            DeviceIdentification devId = null;
            if (device != null)
            {
                try
                {
                    string stDeviceID = GetDeviceID(device);
                    // Inserting a space after the fourth character rebuilds the spaced form of the
                    // ID for comparison. Example: alias 10200005 becomes 1020 0005, which differs
                    // from 1010 0001. An ID shorter than four characters throws, and the result is
                    // null.
                    if (stDeviceID.Insert(4, " ") != (device as IDeviceObject).DeviceIdentification.Id)
                    {
                        // The ID is read as hexadecimal: 10200005 becomes 0x10200005, that is
                        // 270532613. A non-hexadecimal alias throws and yields null.
                        Int64 lDeviceID = Convert.ToInt64(stDeviceID, 16);
                        devId = new DeviceIdentification((int)(device as IDeviceObject).DeviceIdentification.Type, lDeviceID, ((IDeviceObject)device).DeviceIdentification.Version);
                    }
                }
                catch { }
            }
            return devId;
        }


        /// <summary>
        /// Returns the device ID with all spaces removed, e.g. 1010 0001 gives 10100001. If the
        /// CommunicationAliasId target setting is non-empty, that setting is returned instead, also
        /// without spaces. A null device or identification gives an empty string.
        /// </summary>
        internal static string GetDeviceID(IDeviceObject device)
        {
            string stDeviceID = "";
            if (device != null && device.DeviceIdentification != null)
            {
                stDeviceID = device.DeviceIdentification.Id.Replace(" ", "");

                ITargetSettings fn = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                if (fn != null)
                {
                    try
                    {
                        // The device's own ID is passed as the default, so a missing setting
                        // returns it unchanged. An empty alias or an exception also falls back to
                        // it.
                        string stCustomDeviceID = fn.GetStringValue(LocalTargetSettings.CommunicationAliasId.Path, stDeviceID).Replace(" ", "");
                        if (!string.IsNullOrEmpty(stCustomDeviceID))
                            return stCustomDeviceID;
                    }
                    catch { }
                }
            }
            return stDeviceID;
        }
        
        /// <summary>
        /// For a top-level device, copies its gateway and its address extended by the
        /// SetActivePathForChild target setting to the single descendant PLC that allows direct
        /// communication. Failures and ambiguous cases are reported through the message service
        /// instead of being thrown.
        /// </summary>
        internal static void SetActivePathForChildPlc (IDeviceObject deviceObject, object editor)
        {
            if (deviceObject != null)
            {
                // Only a top-level device with an address can pass its path down; nested devices
                // and devices without an address return at once.
                if (deviceObject.MetaObject.ParentObjectGuid != Guid.Empty || deviceObject.CommunicationSettings.Address == null)
                    return;

                ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                if (targetSettings != null)
                {
                    try
                    {
                        string stActivePathForChild = LocalTargetSettings.SetActivePathForChild.GetStringValue(targetSettings);
                        // An empty setting means the target defines no child path, so nothing is
                        // changed.
                        if (stActivePathForChild != string.Empty)
                        {
                            int NumberOfPLCs = 0;
                            IDeviceObject myPLC = null;
                            
                            // Every project object is scanned except the device itself. A
                            // candidate must be a device that allows direct communication, must
                            // have a parent, and must have this device as its topmost ancestor.
                            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(deviceObject.MetaObject.ProjectHandle);
                            foreach (Guid guid in guids)
                            {
                                if (guid == deviceObject.MetaObject.ObjectGuid)
                                    continue;

                                IMetaObjectStub mOStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, guid);
                                if (mOStub != null && typeof(IDeviceObject).IsAssignableFrom(mOStub.ObjectType))
                                {
                                    IDeviceObject currentDevice = APEnvironment.ObjectMgr.GetObjectToRead(mOStub.ProjectHandle, mOStub.ObjectGuid).Object as IDeviceObject;
                                    if (currentDevice != null && currentDevice.AllowsDirectCommunication && mOStub.ParentObjectGuid != Guid.Empty)
                                    {
                                        IMetaObjectStub parentMOStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mOStub.ProjectHandle, mOStub.ParentObjectGuid);
                                        // Walks up to the root of the candidate's tree; the loop
                                        // stops at the first stub whose parent GUID is empty.
                                        while (parentMOStub.ParentObjectGuid != Guid.Empty)
                                            parentMOStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentMOStub.ProjectHandle, parentMOStub.ParentObjectGuid);

                                        if (parentMOStub.ObjectGuid == deviceObject.MetaObject.ObjectGuid)
                                        {
                                            myPLC = currentDevice;
                                            NumberOfPLCs++;
                                        }
                                    }
                                }
                            }
                            // The path is set only when exactly one such child exists. With none,
                            // nothing happens; with more than one, an error is reported below and
                            // nothing is changed.
                            if (NumberOfPLCs == 1 && myPLC != null)
                            {
                                string stText = string.Format(Strings.Error_FailedToSetActivePathChild_Specific, myPLC.MetaObject.Name);
                                IDeviceAddress devAddressOfChildPLC = (deviceObject.CommunicationSettings.Address.Clone() as IDeviceAddress);
                                // Example: parent address 0001.02A3 with setting 0005 gives the
                                // child address 0001.02A3.0005.
                                devAddressOfChildPLC.SetAddress(deviceObject.CommunicationSettings.Address.ToString() + "." + stActivePathForChild);

                                // Gateway and address are identical -> do nothing
                                if (myPLC.CommunicationSettings.Address != null
                                    && devAddressOfChildPLC.ToString() == myPLC.CommunicationSettings.Address.ToString()
                                    && myPLC.CommunicationSettings.Gateway == deviceObject.CommunicationSettings.Gateway)
                                    return;
                                
                                try
                                {
                                    // Gateway and address are written on the modifiable copy,
                                    // which SetObject then stores.
                                    myPLC = APEnvironment.ObjectMgr.GetObjectToModify(deviceObject.MetaObject.ProjectHandle, myPLC.MetaObject.ObjectGuid).Object as IDeviceObject;
                                    myPLC.CommunicationSettings.Gateway = deviceObject.CommunicationSettings.Gateway;
                                    myPLC.CommunicationSettings.Address = devAddressOfChildPLC;
                                    Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                                    // Only reached when the address or gateway differs, so an
                                    // unchanged child is not rewritten.
                                    APEnvironment.ObjectMgr.SetObject(myPLC.MetaObject, true, editor);
                                }
                                catch (Exception exception)
                                {
                                    // myPLC still refers to the read copy if GetObjectToModify
                                    // itself failed. IsToModify tells the two cases apart, so
                                    // SetObject with false is only called for an object that was
                                    // opened for modifying.
                                    if (myPLC != null && myPLC.MetaObject.IsToModify)
                                        APEnvironment.ObjectMgr.SetObject(myPLC.MetaObject, false, editor);
                                    APEnvironment.MessageService.Error(stText + " " + exception.Message, "Error_SettingActivePathForChildFailed");
                                }
                                finally
                                {
                                    // The wait cursor is restored whether storing succeeded or
                                    // failed.
                                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                                }
                            }
                            if (NumberOfPLCs > 1)
                                APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + Strings.Error_MultipleDevicesFound, "Error_SettingActivePathForChildFailed_TooManyDevicesFound");
                        }
                    }
                    catch (Exception exception)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + exception.Message, "Error_FailedToSetActivePathChild_Generic");
                    }
                }
            }
        }
        
        /// <summary>
        /// Re-enables scan-info writes for the newly primary project, whatever the previous project
        /// refused.
        /// </summary>
        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _bUpdateScanInfo = true;
        }

        /// <summary>
        /// Walks up from the application in the primary project and returns the first ancestor
        /// device that allows direct communication. It returns Guid.Empty when the application does
        /// not exist, no such ancestor exists, or anything throws.
        /// </summary>
        internal static Guid GetParentDeviceForApplication(Guid guidApplication)
        {
            Guid gidParent = Guid.Empty;
            try
            {
                int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        
                // check if current application exists in workspace
                if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, guidApplication))
                {
                    IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guidApplication);
                    while (mostub.ParentObjectGuid != Guid.Empty)
                    {
                        mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, mostub.ParentObjectGuid);
                        if (typeof(IDeviceObject).IsAssignableFrom(mostub.ObjectType)
                            && ((APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, mostub.ObjectGuid).Object)
                                as IDeviceObject).AllowsDirectCommunication)
                        // ignore sleeping device, since there is no attached information on the gateway
                        {
                            gidParent = mostub.ObjectGuid;
                            break;
                        }
                    }
                }
            }
            catch { }
            return gidParent;
        }

        /// <summary>
        /// Decides whether the access rights page is offered. The connectors are checked first,
        /// then the user option, and a target setting can override that option.
        /// </summary>
        internal static bool ShowAccessRightsPage(IDeviceObject device)
        {
            bool bShow = false;
            if (device != null)
            {
                bShow = true;
                foreach (IConnector connector in device.Connectors)
                {
                    // break down explicit connectors
                    if (typeof(IConnector6).IsAssignableFrom(connector.GetType()) && !connector.IsExplicit)
                    {
                        IConnector6 conn = (IConnector6)connector;
                        // A connector with a non-empty AllowedPages list restricts pages: the
                        // result turns false unless the list names UserManagementPage, and the
                        // first connector naming it ends the search with true. Connectors without
                        // such a list leave the result as it is, so a device without restricting
                        // connectors passes.
                        if (conn.AllowedPages != null && conn.AllowedPages.Length > 0)
                        {
                            bShow = false;
                            foreach (string page in conn.AllowedPages)
                            {
                                if (page == "UserManagementPage")
                                {
                                    bShow = true;
                                    break;
                                }
                            }
                            if (bShow)
                                break;
                        }
                    }
                }

                if (bShow)
                {
                    // Past the connector check, the user option decides. The ShowAccessRightsPage
                    // target setting overrides that option only when the target defines it.
                    bShow = OptionsHelper.ShowAccessRightsPage;
                    ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((device as IDeviceObject).DeviceIdentification);
                    if (targetSettings is ITargetSettings2 && ((ITargetSettings2)targetSettings).HasSetting(LocalTargetSettings.ShowAccessRightsPage.Path))
                        bShow = LocalTargetSettings.ShowAccessRightsPage.GetBoolValue(targetSettings);
                }
            }

            return bShow;
        }

        /// <summary>
        /// Applies the same connector rule as ShowAccessRightsPage to SyncFilesPage. It then also
        /// requires at least one sync-file entry for the device, listed according to the
        /// ShowAllSyncFiles option.
        /// </summary>
        internal static bool SupportsSyncFiles(IDeviceObject device)
        {
            bool bSync = false;
            if (device != null)
            {
                bSync = true;
                foreach (IConnector connector in device.Connectors)
                {
                    // break down explicit connectors
                    if (typeof(IConnector6).IsAssignableFrom(connector.GetType()) && !connector.IsExplicit)
                    {
                        IConnector6 conn = (IConnector6)connector;
                        if (conn.AllowedPages != null && conn.AllowedPages.Length > 0)
                        {
                            bSync = false;
                            foreach (string page in conn.AllowedPages)
                            {
                                if (page == "SyncFilesPage")
                                {
                                    bSync = true;
                                    break;
                                }
                            }
                            if (bSync)
                                break;
                        }
                    }
                }
            }

            // bSync can only be true here when device is non-null, so a null device is not
            // dereferenced.
            if (bSync)
                bSync = APEnvironment.SyncOnlineFileMgr.GetSyncFileInformation(device.MetaObject.ObjectGuid, OptionsHelper.ShowAllSyncFiles).Count > 0;

            return bSync;
        }
        
        /// <summary>
        /// Applies the same connector rule to BackupAndRestorePage, then checks the device's
        /// runtime version against the target settings.
        /// </summary>
        internal static bool SupportsBackupAndRestore(IDeviceObject device)
        {
            bool bBR = false;
            if (device != null)
            {
                bBR = true;
                foreach (IConnector connector in device.Connectors)
                {
                    // break down explicit connectors
                    if (typeof(IConnector6).IsAssignableFrom(connector.GetType()) && !connector.IsExplicit)
                    {
                        IConnector6 conn = (IConnector6)connector;
                        if (conn.AllowedPages != null && conn.AllowedPages.Length > 0)
                        {
                            bBR = false;
                            foreach (string page in conn.AllowedPages)
                            {
                                if (page == "BackupAndRestorePage")
                                {
                                    bBR = true;
                                    break;
                                }
                            }
                            if (bBR)
                                break;
                        }
                    }
                }

                if (bBR)
                {
                    ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((device as IDeviceObject).DeviceIdentification);
                    // Without target settings the connector result stands. With them,
                    // RuntimeVersion must parse and reach BRHelper.MINIMUM_REQUIRED_VERSION, e.g.
                    // an unparsable or empty value gives false.
                    if (targetSettings != null)
                    {
                        Version runtimeVersion;
                        if (Version.TryParse(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings), out runtimeVersion))
                            bBR = runtimeVersion >= BRHelper.MINIMUM_REQUIRED_VERSION;
                        else
                            bBR = false; // Device should always tell us its version in case it supports BackupAndRestore!
                    }
                }
            }

            return bBR;
        }
        #endregion Communication

        /// <summary>
        /// Turns an exception into user text. A null exception gives an empty string, and unlisted
        /// exception types give their own Message.
        /// </summary>
        internal static string GetFormattedExceptionString(Exception exception)
        {
            string stError = string.Empty;
            if (exception != null)
            {
                stError = exception.Message;

                if (exception is TargetMismatchException2)
                {
                    TargetMismatchException2 tme = (TargetMismatchException2)exception;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(exception.Message);
                    sb.AppendLine();

                    // The mismatch reasons are flags, so one, two or all three lines can be added.
                    // Each line formats the value from DeviceIdSettings next to the value from
                    // DeviceId.
                    if ((((TargetMismatchException)tme).GetMismatchReason & MismatchReason.DeviceType) > 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat(Strings.TargetMismatch_Type, tme.DeviceIdSettings.Type, ((TargetMismatchException)tme).DeviceId.Type);
                    }
                    if ((((TargetMismatchException)tme).GetMismatchReason & MismatchReason.DeviceId) > 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat(Strings.TargetMismatch_Id, tme.DeviceIdSettings.Id, ((TargetMismatchException)tme).DeviceId.Id);
                    }
                    if ((((TargetMismatchException)tme).GetMismatchReason & MismatchReason.DeviceVersion) > 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat(Strings.TargetMismatch_Version, tme.DeviceIdSettings.Version, ((TargetMismatchException)tme).DeviceId.Version);
                    }

                    stError = sb.ToString();
                }
                else if (exception is GWNumRequestsException)
                {
                    // For this exception type, the fixed scan-in-progress text replaces the
                    // exception's own message.
                    stError = Strings.ErrorScanAlreadyInProgress;
                }
                else if (exception is InvalidOnlineConfigException)
                {
                    stError = Strings.ErrNotConnected;
                }
            }
            return stError;
        }

        /// <summary>
        /// Returns true, with the host address, port and gateway filled in, when the favorite's
        /// gateway points at an address that LocalIPCheck accepts as local. Otherwise, and on any
        /// exception, it returns false with the out values at their defaults.
        /// </summary>
        internal static bool CheckLocalGateway(FavoriteData data, out IPAddress ipaddress, out ushort usPort, out IGateway gateway)
        {
            ipaddress = null;
            // 11743 is the port returned when the parameters hold none. The catch restores the
            // same defaults so that a failure never leaves partly filled out values.
            usPort = 11743;
            gateway = null;
            try
            {
                if (data != null && data.Gateway != Guid.Empty)
                {
                    gateway = APEnvironment.OnlineMgr.GetGateway(data.Gateway);
                    if (gateway != null)
                    {							
                        IGatewayParams prms = gateway.DriverParameters;						

                        LocalIPCheck check = new LocalIPCheck();
                        if (prms.Ids.Length > 0)
                        {
                            // The first driver parameter is taken as the host. localhost is mapped
                            // to the loopback address so IPAddress.Parse can read it.
                            string stIP = prms[0].ToString();
                            if (stIP == "localhost")
                                stIP = "127.0.0.1";
                            if (check.CheckLocalIP(stIP))
                            {
                                ipaddress = IPAddress.Parse(stIP);
                                // Parameter 2 is read as the port only when at least three
                                // parameters exist. A non-numeric value throws, and the catch
                                // returns false.
                                if (prms.Ids.Length > 2) // port is there
                                    usPort = ushort.Parse(prms[2].ToString());

                                return true;
                            }
                        }
                    }
                }
            }
            catch 
            { 
                ipaddress = null;
                usPort = 11743;
                gateway = null;
            }
            return false;
        }

        /// <summary>
        /// Decides whether devidToCheck matches devidToMatch; either argument being null gives
        /// false with empty error text.
        /// </summary>
        internal static bool CheckDeviceIdent(IDeviceIdentification devidToMatch, IDeviceIdentification devidToCheck, bool bIsSettingActivePath, out string stErrorText)
        {
            stErrorText = string.Empty;
            bool bResult = false;

            if (devidToMatch != null && devidToCheck != null)
            {
                // A registered custom filter replaces the default rule entirely and also supplies
                // the error text.
                if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
                    bResult = APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(devidToMatch, devidToCheck, bIsSettingActivePath, out stErrorText);
                else
                {
                    // Default rule: IDs compare case-insensitively and types must be equal.
                    // Versions are not compared, and stErrorText stays empty.
                    if (devidToMatch.Id.ToUpperInvariant() == devidToCheck.Id.ToUpperInvariant()
                        && devidToMatch.Type == devidToCheck.Type)
                        bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// True for the virtual device type or when the DisableSecureOnlineMode target setting is
        /// true. A null device, or any exception while reading the setting, gives false.
        /// </summary>
        internal static bool IsSecureOnlineModeDisabled(IDeviceObject device)
        {
            if(device != null)
            {
                try
                {
                    if (device.DeviceIdentification.Type == 4098) // the virtual device never uses secure online mode
                        return true;

                    // Check TargetSetting PELTELOR_DisableSecureOnlineMode
                    ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                    return LocalTargetSettings.DisableSecureOnlineMode.GetBoolValue(targetSettings);

                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Reports whether secure online mode can be used at all, not its current value. The typed
        /// ICommunicationSettings2 interface alone is enough, while an extension provider must
        /// offer both the get and the set function.
        /// </summary>
        internal static bool HasSecureOnlineMode(ICommunicationSettings commSettings, IDeviceObject device)
        {
            if (commSettings == null || IsSecureOnlineModeDisabled(device))
                return false;

            if (commSettings is ICommunicationSettings2)
                return true;
            else if (commSettings is IGenericInterfaceExtensionProvider)
                if (((IGenericInterfaceExtensionProvider)commSettings).IsFunctionAvailable(@"GetSecureOnlineMode") &&
                    ((IGenericInterfaceExtensionProvider)commSettings).IsFunctionAvailable(@"SetSecureOnlineMode"))
                    return true;
            return false;
        }

        /// <summary>
        /// Uses the typed property when present. Otherwise it calls the GetSecureOnlineMode
        /// extension with an empty Input element and parses the reply's root text with
        /// XmlConvert.ToBoolean, which accepts true, false, 1 and 0. No support, or a disabled
        /// mode, gives false.
        /// </summary>
        internal static bool GetSecureOnlineMode(ICommunicationSettings commSettings, IDeviceObject device)
        {
            if (IsSecureOnlineModeDisabled(device))
                return false;

            if (commSettings != null && commSettings is ICommunicationSettings2)
                return ((ICommunicationSettings2)commSettings).SecureOnlineMode;
            else if (commSettings != null && commSettings is IGenericInterfaceExtensionProvider &&
                ((IGenericInterfaceExtensionProvider)commSettings).IsFunctionAvailable(@"GetSecureOnlineMode"))
            {
                XmlDocument inputData = new XmlDocument();
                inputData.AppendChild(inputData.CreateElement(@"Input"));
                return XmlConvert.ToBoolean(((IGenericInterfaceExtensionProvider)commSettings).CallFunction(@"GetSecureOnlineMode", inputData).DocumentElement.InnerText);
            }
            return false;
        }

        internal static void SetSecureOnlineMode(ICommunicationSettings commSettings, bool bSecureOnlineMode, IDeviceObject device)
        {
            // A disabled mode writes false into the settings, so such a device is actively reset
            // rather than left as it was.
            if (IsSecureOnlineModeDisabled(device))
                bSecureOnlineMode = false;

            if (commSettings != null && commSettings is ICommunicationSettings2)
                ((ICommunicationSettings2)commSettings).SecureOnlineMode = bSecureOnlineMode;
            else if (commSettings != null && commSettings is IGenericInterfaceExtensionProvider &&
                ((IGenericInterfaceExtensionProvider)commSettings).IsFunctionAvailable(@"SetSecureOnlineMode"))
            {
                // The request document is Input containing a value element whose text is true or
                // false, since XmlConvert writes booleans in lower case.
                XmlDocument inputData = new XmlDocument();
                inputData.AppendChild(inputData.CreateElement(@"Input"));
                inputData.DocumentElement.AppendChild(inputData.CreateElement(@"value"));
                inputData.DocumentElement["value"].InnerText = XmlConvert.ToString(bSecureOnlineMode);
                ((IGenericInterfaceExtensionProvider)commSettings).CallFunction(@"SetSecureOnlineMode", inputData);
            }
        }

        /// <summary>
        /// Either side null gives false. Otherwise all seven listed fields must compare equal with
        /// ==.
        /// </summary>
        internal static bool ScanInfosAreEqual(IScanInformation scan1, IScanInformation scan2)
        {
            bool areEqual = false;
            if (scan1 != null
                && scan2 != null
                && scan1.IPAddressAndPort == scan2.IPAddressAndPort
                && scan1.DeviceName == scan2.DeviceName
                && scan1.TargetID == scan2.TargetID
                && scan1.TargetName == scan2.TargetName
                && scan1.TargetType == scan2.TargetType
                && scan1.TargetVendor == scan2.TargetVendor
                && scan1.TargetVersion == scan2.TargetVersion)
            {
                return true;
            }

            return areEqual;
        }

        /// <summary>
        /// Shows the gateway dialog modally over the main frame. It returns the new gateway, or
        /// null on cancel or when adding it throws.
        /// </summary>
        internal static IGateway AddGatewayWithDialogue()
        {
            GatewayForm dlg = new GatewayForm();
            DialogResult result = dlg.ShowDialog(APEnvironment.FrameForm);

            IGateway gw = null;
            if (result == DialogResult.OK)
            {
                try
                {
                    gw = APEnvironment.OnlineMgr.AddGateway(dlg.GatewayName, dlg.GatewayDriverItem.Driver.DriverGuid, dlg.GatewayDriverItem.Params);
                }
                catch { }
            }

            return gw;
        }


        /// <summary>
        /// Returns false instead of throwing when the online manager cannot remove the gateway.
        /// </summary>
        internal static bool RemoveGateway(Guid guidGateway)
        {
            try
            {
                APEnvironment.OnlineMgr.RemoveGateway(guidGateway);
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Lists the gateways that have neither a user-defined ID flag nor a user-defined name flag
        /// as FavoriteData, ordered by the saved gateway favorites. Gateways that
        /// CreateFavoriteGateway cannot describe are left out.
        /// </summary>
        internal static IList<FavoriteData> GetFavoriteGateways()
        {
            LList<FavoriteData> sorted = new LList<FavoriteData>();

            // get all gateways and sort out gateways, which need a user login
            LList<FavoriteData> unsorted = new LList<FavoriteData>();
            IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();
            if (gateways != null)
            {
                foreach (IGateway gw in gateways)
                {
                    if ((gw.Flags & GatewayFlags.UserDefinedGatewayID) <= 0 && (gw.Flags & GatewayFlags.UserDefinedGatewayName) <= 0)
                    {
                        FavoriteData favo = CreateFavoriteGateway(gw);
                        if (favo != null)
                            unsorted.Add(favo);
                    }
                }
            }

            // sort the list
            IList<Guid> gwfavs = OptionsHelper.GatewayFavorites;
            // Without saved favorites, the list comes back in GetGateways order.
            if (unsorted.Count == 0 || gwfavs == null || gwfavs.Count == 0)
                return unsorted;

            // Example: gateways A, B, C with favorites C, X, A give C, A, B. A saved GUID like X
            // that matches no gateway is skipped.
            foreach (Guid gw in gwfavs)
            {
                foreach (FavoriteData data in unsorted)
                {
                    if (data.Gateway == gw)
                    {
                        sorted.Add(data);
                        // The removal from unsorted is followed straight by break, so the
                        // enumerator is not advanced after the collection changed.
                        unsorted.Remove(data);
                        break;
                    }
                }
            }

            if (unsorted.Count > 0)
            {
                foreach (FavoriteData data in unsorted)
                    sorted.Add(data);
            }

            return sorted;
        }

        /// <summary>
        /// Saves the order of the given list as GUIDs, keeping only gateways that still exist and
        /// carry neither user-defined flag.
        /// </summary>
        internal static void SaveFavoriteGateways(IList<FavoriteData> list)
        {
            LList<Guid> sorted = new LList<Guid>();

            LList<Guid> gateways = new LList<Guid>();

            if (list != null && list.Count > 0)
            {
                IGateway[] gws = APEnvironment.OnlineMgr.GetGateways();
                if (gws != null && gws.Length > 0)
                {
                    foreach (IGateway gw in gws)
                    {
                        if ((gw.Flags & GatewayFlags.UserDefinedGatewayID) <= 0 && (gw.Flags & GatewayFlags.UserDefinedGatewayName) <= 0)
                            gateways.Add(gw.GatewayGuid);
                    }

                    foreach (FavoriteData data in list)
                    {
                        if (gateways.Contains(data.Gateway))
                            sorted.Add(data.Gateway);
                    }
                }
            }

            // A null or empty list, or no gateways at all, stores an empty list and clears the
            // saved order.
            OptionsHelper.GatewayFavorites = sorted;		
        }

        /// <summary>
        /// Builds a gateway entry whose descriptions are the driver's parameter names with their
        /// current values, in SystemPath mode. It returns null for a null gateway, a null driver,
        /// null descriptions or any exception.
        /// </summary>
        internal static FavoriteData CreateFavoriteGateway(IGateway gateway)
        {
            FavoriteData data = null;
            if (gateway != null && gateway.Driver != null)
            {
                try
                {
                    IGatewayParamDescription[] paramDesc = gateway.Driver.GetParameterDescriptions();
                    if (paramDesc != null)
                    {
                        List<Tuple<string, string>> tlDict = new List<Tuple<string, string>>();
                        foreach (IGatewayParamDescription pd in paramDesc)
                        {
                            // Blank values and unnamed parameters are left out of the
                            // descriptions.
                            string stValue = gateway.DriverParameters[pd.Id].ToString();
                            if (!string.IsNullOrWhiteSpace(stValue)
                                && !string.IsNullOrWhiteSpace(pd.Name))
                            {
                                Tuple<string, string> tup = new Tuple<string, string>(pd.Name, stValue);
                                tlDict.Add(tup);
                            }
                        }

                        data = new FavoriteData(gateway.Name, tlDict, DeviceTrackingMode.SystemPath, gateway.GatewayGuid, string.Empty);
                    }
                }
                catch { }
            }

            return data;
        }

        /// <summary>
        /// Adds a gateway named Gateway-1 with the TCP driver's default parameters. It returns null
        /// if the driver is not installed or adding throws.
        /// </summary>
        internal static IGateway AddStandardGateway()
        {
            IGateway gw = null;
            try
            {
                IGatewayDriver[] drivers = APEnvironment.OnlineMgr.GetGatewayDrivers();
                foreach (IGatewayDriver drv in drivers)
                {
                    if (drv.DriverGuid == TCP_DRIVER_GUID)
                    {
                        IGatewayParams prms = drv.CreateParams();

                        gw = APEnvironment.OnlineMgr.AddGateway("Gateway-1", drv.DriverGuid, prms);
                    }
                }
            }
            catch { }

            return gw;
        }
        #region Favorites

        /// <summary>
        /// Builds a favorite from a device's communication settings. Only ICommunicationSettings5
        /// settings produce one; any other settings type, as well as a null device or null
        /// settings, returns null.
        /// </summary>
        internal static FavoriteData CreateFavoritePlcFromDevice(IDeviceObject deviceObject, bool bStoreNetworkSettingsInProject)
        {
            FavoriteData data = null;

            string stCdsString = string.Empty;
            string stDirectAddress = string.Empty;
            DeviceTrackingMode addDeviceMode = DeviceTrackingMode.DirectPath;
            Guid gateway = Guid.Empty;
            bool isNotBasicCommunicationSettings = false;

            List<Tuple<string, string>> tlDict = new List<Tuple<string, string>>();
            if (deviceObject != null)
            {
                if (deviceObject.CommunicationSettings != null)
                {
                    gateway = deviceObject.CommunicationSettings.Gateway;

                    if (deviceObject.CommunicationSettings is ICommunicationSettings5)
                    {
                        addDeviceMode = (deviceObject.CommunicationSettings as ICommunicationSettings5).TrackingMode;

                        // Extended information is available
                        IScanInformation scanInformation = (deviceObject.CommunicationSettings as ICommunicationSettings5).ScanInformation;
                        // Scan-based details are used only when network settings may be stored in
                        // the project and scan information exists. Otherwise the direct-address
                        // fallback below is tried.
                        if (bStoreNetworkSettingsInProject && scanInformation != null)
                        {
                            Tuple<string, string> tup = new Tuple<string, string>(Strings.PropertyNodeName, scanInformation.DeviceName);
                            tlDict.Add(tup);

                            if (deviceObject.CommunicationSettings.Address != null)
                            {
                                stDirectAddress = deviceObject.CommunicationSettings.Address.ToString();
                                tup = new Tuple<string, string>(Strings.PropertyAddress, stDirectAddress);
                                tlDict.Add(tup);
                            }

                            // adjust to show IP or address adapted to situation
                            if (!string.IsNullOrWhiteSpace(scanInformation.IPAddressAndPort))
                            {
                                // A stored IP address and port becomes the identifier and switches
                                // the mode to TcpIpPath, whatever tracking mode was saved.
                                addDeviceMode = DeviceTrackingMode.TcpIpPath;
                                stCdsString = scanInformation.IPAddressAndPort;
                                tup = new Tuple<string, string>(Strings.PropertyIPAddress, scanInformation.IPAddressAndPort);
                                tlDict.Add(tup);
                            }
                            else if (addDeviceMode == DeviceTrackingMode.DirectPath || addDeviceMode == DeviceTrackingMode.None)
                            {
                                // Example: address 0001.02A3 gives the identifier [0001.02A3], and
                                // None is normalized to DirectPath. For tracking modes other than
                                // these and Name, the identifier stays empty.
                                stCdsString = stCdsString = "[" + stDirectAddress + "]";
                                addDeviceMode = DeviceTrackingMode.DirectPath;
                            }
                            else if (addDeviceMode == DeviceTrackingMode.Name)
                                stCdsString = (deviceObject.CommunicationSettings as ICommunicationSettings2).Name;

                            if (!string.IsNullOrWhiteSpace(scanInformation.TargetID))
                            {
                                tup = new Tuple<string, string>(Strings.PropertyTargetId, scanInformation.TargetID);
                                tlDict.Add(tup);
                            }

                            if (!string.IsNullOrWhiteSpace(scanInformation.TargetType))
                            {
                                tup = new Tuple<string, string>(Strings.PropertyTargetType, scanInformation.TargetType);
                                tlDict.Add(tup);
                            }

                            if (!string.IsNullOrWhiteSpace(scanInformation.TargetVendor))
                            {
                                tup = new Tuple<string, string>(Strings.PropertyTargetVendor, scanInformation.TargetVendor);
                                tlDict.Add(tup);
                            }

                            if (!string.IsNullOrWhiteSpace(scanInformation.TargetVersion))
                            {
                                tup = new Tuple<string, string>(Strings.PropertyTargetVersion, scanInformation.TargetVersion);
                                tlDict.Add(tup);
                            }

                            data = new FavoriteData(stCdsString, tlDict, addDeviceMode, gateway, stDirectAddress);
                        }
                        else
                        {
                            isNotBasicCommunicationSettings = true;
                        }
                    }
                }
            }

            if (isNotBasicCommunicationSettings)
            {
                // no reliable data to evaluate, simply store direct adress
                if (deviceObject.CommunicationSettings is ICommunicationSettings2 && deviceObject.CommunicationSettings.Address != null)
                {
                    // Fallback entry: the bracketed direct address as identifier, DirectPath mode,
                    // and only the node name as description. Without ICommunicationSettings2 or an
                    // address, the result stays null.
                    stCdsString = "[" + deviceObject.CommunicationSettings.Address.ToString() + "]";
                    stDirectAddress = deviceObject.CommunicationSettings.Address.ToString();
                    addDeviceMode = DeviceTrackingMode.DirectPath;
                    Tuple<string, string> tup = new Tuple<string, string>(Strings.PropertyNodeName, (deviceObject.CommunicationSettings as ICommunicationSettings2).Name);
                    tlDict.Add(tup);
                    data = new FavoriteData(stCdsString, tlDict, addDeviceMode, gateway, stDirectAddress);
                }
            }

            return data;
        }

        /// <summary>
        /// Entry with the given identifier, mode and address, no descriptions, and no gateway.
        /// </summary>
        internal static FavoriteData CreateBasicPlc(string stIdentifier, DeviceTrackingMode addDeviceMode, string stElreviaAddress)
        {
            FavoriteData data = new FavoriteData(stIdentifier, new List<Tuple<string, string>>(), addDeviceMode, Guid.Empty, stElreviaAddress);
            return data;
        }

        /// <summary>
        /// Reads one PLC element written by CreateXmlStringFromFavoritePlc. Any exception, or a
        /// blank identifier, gives null for the whole entry.
        /// </summary>
        internal static FavoriteData CreateFavoritePlcFromXml(XmlNode xml)
        {
            FavoriteData data = null;
            try
            {
                string stIdentifier = string.Empty;
                Guid gateway = Guid.Empty;
                string stElreviaAddress = string.Empty;

                List<Tuple<string, string>> tlDict = new List<Tuple<string, string>>();
                DeviceTrackingMode addDeviceMode = DeviceTrackingMode.DirectPath;

                XmlElement child;
                foreach (object obj in xml.ChildNodes)
                {
                    // Every child must be an element; a text or comment node fails this cast and
                    // the whole entry is dropped.
                    child = (XmlElement)obj;
                    switch (child.Name)
                    {
                        case "Identifier":
                            stIdentifier = child.InnerText;
                            break;
                        case "CdsAddress":
                            stElreviaAddress = child.InnerText;
                            break;
                        case "GatewayGuid":
                            // A malformed GUID throws and likewise drops the entry.
                            gateway = new Guid(child.InnerText);
                            break;
                        case "AddDeviceMode":
                            ushort useq;
                            // Non-numeric or out-of-range values keep the DirectPath default. The
                            // range check treats the enum values as 0 up to the name count minus
                            // one, so with five names a stored 5 is ignored.
                            if (!ushort.TryParse(child.InnerText, out useq))
                                break;
                            if (useq >= Enum.GetNames(addDeviceMode.GetType()).Length)
                                break;
                            addDeviceMode = (DeviceTrackingMode)useq;
                            break;

                        case "Description":
                            string key = string.Empty;
                            string val = string.Empty;
                            // The name attribute is mapped back to the localized label that the
                            // writer matched on, so stored XML does not depend on the UI language.
                            // Unknown names are kept as raw labels.
                            switch (child.Attributes[0].Value)
                            {
                                case "DeviceName":
                                    key = Strings.PropertyNodeName;
                                    break;
                                case "TargetID":
                                    key = Strings.PropertyTargetId;
                                    break;
                                case "TargetName":
                                    key = Strings.PropertyTargetName;
                                    break;
                                case "TargetType":
                                    key = Strings.PropertyTargetType;
                                    break;
                                case "TargetVendor":
                                    key = Strings.PropertyTargetVendor;
                                    break;
                                case "TargetVersion":
                                    key = Strings.PropertyTargetVersion;
                                    break;
                                case "IPAddressAndPort":
                                    key = Strings.PropertyIPAddress;
                                    break;
                                default:
                                    key = child.Attributes[0].Value;
                                    break;
                            }
                            val = child.InnerText;
                            Tuple<string, string> tup = new Tuple<string, string>(key, val);
                            tlDict.Add(tup);
                            break;
                    }
                }
                // Entries without an identifier are dropped.
                if (!string.IsNullOrWhiteSpace(stIdentifier))
                    data = new FavoriteData(stIdentifier, tlDict, addDeviceMode, gateway, stElreviaAddress);
            }
            catch
            {
            }

            return data;
        }

        /// <summary>
        /// Parses the stored favorites XML into a list. A parse error is shown through the message
        /// service, and an empty or missing string gives an empty list.
        /// </summary>
        internal static List<FavoriteData> ReadFavoritesFromOptionXml()
        {
            string stFavorites = OptionsHelper.CommunicationFavorites;
            List<FavoriteData> list = new List<FavoriteData>();
            if (!string.IsNullOrWhiteSpace(stFavorites))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external entities or DTDs
                    // referenced by the stored text.
                    document.XmlResolver = null;
                    document.LoadXml(stFavorites);
                    foreach (object obj in document.GetElementsByTagName("PLC"))
                    {
                        FavoriteData fav = CreateFavoritePlcFromXml((XmlNode)obj);
                        if (fav != null)
                            list.Add(fav);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Error_ReadingFavoritesFromXmlFailed");
                }
            }

            // On the first run with no favorites, the machine name is offered as a Name-mode
            // entry. A standard TCP gateway is added if GetFavoriteGateways lists none, and the
            // first-run flag is cleared so that this happens only once.
            if (list.Count == 0 && OptionsHelper.IsFirstTime)
            {
                FavoriteData data = CreateBasicPlc(Environment.MachineName, DeviceTrackingMode.Name, string.Empty);
                list.Add(data);

                IList<FavoriteData> gateways = GetFavoriteGateways();
                if (gateways == null || gateways.Count == 0)
                    DeviceCommunicationHelper.AddStandardGateway();

                OptionsHelper.IsFirstTime = false;
            }

            return list;
        }
                
        /// <summary>
        /// Writes one favorite as a PLC element; null gives an empty string. Text values are
        /// escaped with SecurityElement.Escape, while the GUID and mode number need no escaping. A
        /// description under any label other than the six matched ones is not written, so reading
        /// the XML back returns only these kinds.
        /// </summary>
        internal static string CreateXmlStringFromFavoritePlc(FavoriteData data)
        {
            string stXML = string.Empty;
            if (data != null)
            {              
                stXML = "<PLC>" + NL;
                stXML += TAB + "<Identifier>" + System.Security.SecurityElement.Escape(data.Identifier) + "</Identifier>" + NL;
                stXML += TAB + "<CdsAddress>" + System.Security.SecurityElement.Escape(data.ElreviaAddress) + "</CdsAddress>" + NL;
                stXML += TAB + "<GatewayGuid>" + data.Gateway.ToString() + "</GatewayGuid>" + NL;
                // The mode is written as its numeric value, which CreateFavoritePlcFromXml parses
                // back as ushort and range-checks.
                stXML += TAB + "<AddDeviceMode>" + ((byte)data.AddDeviceMode).ToString() + "</AddDeviceMode>" + NL;
                foreach (Tuple<string, string> tup in data.Descriptions)
                {
                    string stValue = System.Security.SecurityElement.Escape(tup.Item2);
                    if (tup.Item1 == Strings.PropertyTargetId)
                        stXML += TAB + "<Description name=\"TargetID\">" + stValue + "</Description>" + NL;
                    else if (tup.Item1 == Strings.PropertyTargetName)
                        stXML += TAB + "<Description name=\"TargetName\">" + stValue + "</Description>" + NL;
                    else if (tup.Item1 == Strings.PropertyTargetType)
                        stXML += TAB + "<Description name=\"TargetType\">" + stValue + "</Description>" + NL;
                    else if(tup.Item1 == Strings.PropertyTargetVendor)
                        stXML += TAB + "<Description name=\"TargetVendor\">" + stValue + "</Description>" + NL;
                    else if (tup.Item1 == Strings.PropertyTargetVersion)
                        stXML += TAB + "<Description name=\"TargetVersion\">" + stValue + "</Description>" + NL;
                    else if (tup.Item1 == Strings.PropertyIPAddress)
                        stXML += TAB + "<Description name=\"IPAddressAndPort\">" + stValue + "</Description>" + NL;
                }
                stXML += "</PLC>";
            }

            return stXML;
        }
        

        /// <summary>
        /// Replaces the whole stored favorites string. A null or empty list stores an empty
        /// Favorites element, and null entries are skipped because they produce empty text.
        /// </summary>
        internal static void WriteFavoritesToOptionXml(List<FavoriteData> favorites)
        {
            string stFavorites = "<Favorites>" + NL;
            if (favorites != null && favorites.Count > 0)
            {
                foreach (FavoriteData data in favorites)
                {
                    string stDevice = CreateXmlStringFromFavoritePlc(data);
                    if(!string.IsNullOrWhiteSpace(stDevice))
                        stFavorites += stDevice + NL;
                }
            }
            stFavorites += "</Favorites>";

            OptionsHelper.CommunicationFavorites = stFavorites;
        }

        /// <summary>
        /// Placeholder entry shown when no device or gateway is active, with mode None and no
        /// gateway.
        /// </summary>
        internal static FavoriteData CreateDummyNode(bool bIsGateway)
        {
            string text = Strings.NoActiveDevice;

            if (bIsGateway)
                text = Strings.NoActiveGateway;

            FavoriteData data = new FavoriteData(text, new List<Tuple<string, string>>(), DeviceTrackingMode.None, Guid.Empty, string.Empty);

            return data;
        }

        internal static DeviceTrackingMode DetermineAddDeviceMode(string stInput)
        {
            IPAddress ip = null;
            ushort port = 0;
            // sequence is of importance since all strings are logically IP addresses
            if (IsValidSystemAddress(stInput))
            {
                return DeviceTrackingMode.DirectPath;
            }
            else if (IsValidIPAddress(stInput, out ip, out port))
            {
                return DeviceTrackingMode.TcpIpPath;
            }
            else if (IsValidName(stInput))
            {
                return DeviceTrackingMode.Name;
            }
            else
            {
                return DeviceTrackingMode.None;
            }
        }

        /// <summary>
        /// True for bracketed text holding four-digit hexadecimal groups separated by dots,
        /// case-insensitive. Text without both brackets is rejected first, and a null input throws.
        /// </summary>
        internal static bool IsValidSystemAddress(string stInput)
        {
            stInput = stInput.ToUpperInvariant();
            if (stInput.StartsWith("[") == false || stInput.EndsWith("]") == false)
                return false;
            stInput = stInput.Substring(1, stInput.Length - 2);

            // 4 depend on adapter type and gateway
            if ((stInput.Length <= 4))
            {
                // Example: [02a3] becomes 02A3 and matches. [12] has too few digits and fails.
                Regex rx = new Regex(@"\b[A-F0-9]{4}\b");
                if (rx.IsMatch(stInput) == true)
                    return true;
            }
            // 5 depends on gateway type, added 4 for candy bits
            else if (stInput.Length <= 5 * 14 + 4)
            {
                // The repeat count is the inner length divided by five. Example: 0001.02A3 has
                // length 9, giving one extra group. Inner text longer than 74 characters is always
                // rejected.
                Regex rx = new Regex(@"\b[A-F0-9]{4}([.]{1}[A-F0-9]{4}){" + (stInput.Length / 5) + @"}\b");
                if (rx.IsMatch(stInput) == true)
                    return true;
            }

            return false;
        }
        
        /// <summary>
        /// Accepts an IPv4-style address with an optional port after a colon. usPort holds the
        /// editor's default TCP port unless a valid port is given; after a port that fails to
        /// parse, it is 0 and the result is false.
        /// </summary>
        internal static bool IsValidIPAddress(string stInput, out IPAddress ip, out ushort usPort)
        {
            usPort = DeviceCommunicationEditor.TCP_PORT;
            ip = null;

            string stPort = string.Empty;
            int iPos = 0;
            // cut off the port
            if (stInput.Contains(":"))
            {
                iPos = stInput.IndexOf(":");
                stPort = stInput.Substring(iPos + 1);
                stInput = stInput.Substring(0, iPos);
                if (stPort.Contains(":") || !ushort.TryParse(stPort, out usPort))
                    return false;
            }

            // typical IP adresses have at least 3 dots
            int iDotCnt = 0;
            foreach (char c in stInput.ToCharArray())
            {
                if (c == '.')
                    iDotCnt++;
            }
            if (iDotCnt < 3)
                return false;

            if (IPAddress.TryParse(stInput, out ip))
                return true;

            return false;
        }

        /// <summary>
        /// Any text of 1 to 64 characters counts as a name; no characters are excluded.
        /// </summary>
        internal static bool IsValidName(string stInput)
        {
            if (stInput.Length > 64 || stInput.Length <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the correct vendor name only when both the device ID and the vendor name equal
        /// the known corrupt pair exactly. Any other input is returned unchanged.
        /// </summary>
        internal static string FixCorruptVendorName(string stDeviceID, string stVendorName)
        {
            string stFixed = stVendorName;
            if (stDeviceID == DEVICE_ID_DRARARIO && stVendorName == CORRUPT_VENDOR_NAME_DRARARIO)
                stFixed = CORRECT_VENDOR_NAME_DRARARIO;
            return stFixed;
        }

        /// <summary>
        /// Null gives false. For a TCP-driver gateway with exactly two parameters, the host must be
        /// non-empty and either a valid IP address or free of dots, e.g. localhost passes but
        /// 192.168.0 fails. Any other driver or parameter count passes unchecked.
        /// </summary>
        internal static bool IsValidGateway(IGateway gateway)
        {
            if (gateway != null)
            {
                if (gateway.Driver.DriverGuid == TCP_DRIVER_GUID
                    && gateway.DriverParameters != null
                    && gateway.DriverParameters.Ids.Length == 2)
                {
                    string stGateway = gateway.DriverParameters[0].ToString();
                    IPAddress ip = null;
                    ushort port = 0;
                    if (!string.IsNullOrEmpty(stGateway)
                        && (IsValidIPAddress(stGateway, out ip, out port) || !stGateway.Contains(".")))
                        return true;
                }
                else
                    return true;
            }

            return false;
        }

        #endregion Favorites
        #region Send Echo Service

        /// <summary>
        /// Connects, runs two echo series on the device (first without payload, then with payload),
        /// and shows one message with the count, average and individual times of each series. A
        /// null device does nothing.
        /// </summary>
        internal static void ExecuteSendEchoService (IOnlineDevice19 onldev)
        {
            if (onldev == null)
                return;
            TimeSpan utRespTime = new TimeSpan();
            // The same token is passed to SharedConnect and SharedDisconnect.
            object objConnectToken = new object();
            bool bEchoSucceeded = false;
            string stMbs = string.Empty;
            try
            {
                onldev.SharedConnect(objConnectToken);

                // without payload
                double dAverage = 0;
                int iTries = 0;
                string stPayloadTimes = Environment.NewLine + Environment.NewLine;
                int iPayload = 0;
                // Each series ends at the first failed echo or after five replies; the false
                // argument sends no payload.
                while (onldev.SendEchoService(false, out utRespTime, out iPayload))
                {
                    bEchoSucceeded = true;
                    iTries++;
                    dAverage += utRespTime.TotalMilliseconds;
                    stPayloadTimes += "#" + iTries + ": " + utRespTime.TotalMilliseconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) + " ms";
                    // iTries counts the replies, so a series breaks after five replies.
                    if (iTries > 4)
                    {
                        break;
                    }
                    stPayloadTimes += Environment.NewLine;
                }

                if (bEchoSucceeded == true)
                {
                    // iTries is at least 1 here, because bEchoSucceeded is only set together with
                    // it. Example: 10, 12, 11, 13 and 14 ms give an average of 12.00.
                    dAverage = dAverage / iTries;
                    stMbs = string.Format(Strings.EchoTime, iTries.ToString(), dAverage.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)) + Environment.NewLine;
                    stMbs += string.Format(Strings.EchoTimePayload, "0");
                    stMbs += stPayloadTimes;
                }

                // via comparison with minimum size package
                dAverage = 0;
                iTries = 0;
                stPayloadTimes = Environment.NewLine + Environment.NewLine;
                // Reset here, so the final message depends only on this series. If it gets no
                // reply, the failure text is shown even when the first series succeeded.
                bEchoSucceeded = false;
                while (onldev.SendEchoService(true, out utRespTime, out iPayload))
                {
                    bEchoSucceeded = true;
                    iTries++;
                    dAverage += utRespTime.TotalMilliseconds;
                    stPayloadTimes += "#" + iTries + ": " + utRespTime.TotalMilliseconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) + " ms";
                    if (iTries > 4)
                    {
                        break;
                    }
                    stPayloadTimes += Environment.NewLine;
                }

                if (bEchoSucceeded == true)
                {
                    dAverage = dAverage / iTries;
                    stMbs = stMbs + Environment.NewLine + Environment.NewLine + string.Format(Strings.EchoTime, iTries.ToString(), dAverage.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                    // The payload size is the value returned by the last SendEchoService call.
                    stMbs = stMbs + Environment.NewLine + string.Format(Strings.EchoTimePayload, iPayload.ToString());
                    stMbs += stPayloadTimes;
                }
            }
            catch (Exception ex)
            {
                // User cancellation and login failures marked to be handled silently end without
                // any message. Other exceptions fall through, and the message reflects whatever
                // was measured before.
                if (ex is CancelledByUserException || 
                    (ex is InteractiveLoginFailedException && (ex as InteractiveLoginFailedException).ShouldBeHandledSilently))
                    return;
            }
            finally
            {
                // Runs on every path, including the early return above, and disconnects only while
                // still connected.
                if (onldev.IsConnected)
                    onldev.SharedDisconnect(objConnectToken);
            }

            if (bEchoSucceeded == true)
                APEnvironment.MessageService.Information(stMbs, "EchoServiceOk");
            else
                APEnvironment.MessageService.Information(Strings.EchoTimeFailed, "EchoServiceFailed");
        }

        #endregion
    }
}
