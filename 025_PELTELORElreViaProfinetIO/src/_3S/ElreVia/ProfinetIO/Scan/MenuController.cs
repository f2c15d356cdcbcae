/*
 * Runs the toolbar of a device scan dialog. It tracks the scanned and configured devices the user
 * has selected, works out which buttons are enabled, and runs the toolbar commands: read I&M0, set
 * IP, nominate, assign in either direction, factory reset and blink signal. Selection events from
 * the dialog's view model rebuild the cached set-IP candidates and the info text, then ask the
 * toolbar to refresh. Each command sets executingCommand through LockControls and clears it
 * through UnlockControls. The I&M read and the factory reset finish in callbacks, and those
 * callbacks do the unlock. DialogService and ScanFactory must be assigned before any
 * selection-based query can return results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;

using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>
    /// Holds the state shared by the toolbar and the scan dialog: the selection caches, the command
    /// lock flag and the device that is currently blinking. Every command and every button-state
    /// query reads this state through the dialog model and the scan factory result.
    /// </summary>
    internal class MenuController
    {
        /// <summary>
        /// Parameter IDs used to look up entries in a scanned item's AdditionalParams list through
        /// FindAdditionalParam. CreateNominateData copies exactly these four parameters.
        /// </summary>
        private const long paramStationNameID = 10;
        private const long paramMacAddressID = 11;
        private const long paramTargetIpAddrID = 12;
        private const long paramTargetIpSubnetMaskID = 13;

        /// <summary>
        /// One service object serves both the record reads (through recordDataReadService) and the
        /// factory reset. Its SlaveAddress is overwritten before each request, so it addresses one
        /// target at a time.
        /// </summary>
        private ProfinetServices _service = new ProfinetServices();
        /// <summary>
        /// Read once when the controller is created. It gates only the I&amp;M read and the factory
        /// reset buttons. Setting IP, nominating, assigning and signalling do not depend on it.
        /// </summary>
        private bool servicesEnabled = ProfinetCustomization.IsRuntimeServicesSupported;

        public bool IsServicesEnabled
        {
            get { return servicesEnabled; }
        }

        private int projectHandle;
        private Guid rootGuid;
        private RecordDataReadService recordDataReadService;
        private bool showUnnnamedOnly;
        private ScanToolBarControl toolBar;

        /// <summary>
        /// Project-side view of the configured master and slaves. It is reloaded after
        /// AssignConfigured writes new identification data.
        /// </summary>
        private ScanData scanData;
        private DevicePNIOScanFactory scanFactory;
        private IScanDialogService dialogService;
        private IScanViewModel dialogModel;

        /// <summary>
        /// True between LockControls and UnlockControls. The button-state properties further down
        /// all return false while it is set, so a second command cannot start from the toolbar.
        /// </summary>
        private bool executingCommand = false;

        /// <summary>
        /// Remember the single device that is currently blinking through IdentifyDevice, so
        /// ResetSignal and Dispose can build an item to switch it off again.
        /// </summary>
        private bool isDCPSignalRunning = false;
        private PNScanInfo signalSlave;

        /// <summary>
        /// Selected slaves whose scanned IP settings fail CheckMatchIPConfig, rebuilt on each
        /// selection change. Only its count is read, by IsSetIPEnabled. SetIP recomputes the list
        /// itself.
        /// </summary>
        private List<ScannerDeviceItem> nominateDevices = new List<ScannerDeviceItem>();

        /// <summary>
        /// At this point dialogModel and ScanFactory are still unset. Until DialogService is
        /// assigned, each selection-based state property evaluates to false or to an empty
        /// selection.
        /// </summary>
        internal MenuController(int projectHandle, Guid rootGuid)
        {
            this.projectHandle = projectHandle;
            this.rootGuid = rootGuid;
            this.ScanData = new ScanData(projectHandle, rootGuid);
            this.toolBar = new ScanToolBarControl();
            this.toolBar.Controller = this;
            this.toolBar.UpdateButtons();

            // The record-read service wraps this same _service instance, so the MasterGuid set
            // here applies to the reads as well as to the direct reset calls.
            _service.MasterGuid = rootGuid;
            recordDataReadService = new RecordDataReadService(_service);
        }

        public bool ShowUnnnamedOnly
        {
            get { return showUnnnamedOnly; }
            set 
            { 
                showUnnnamedOnly = value;
            }
        }

        public ScanToolBarControl ToolBar
        {
            get { return toolBar; }
        }

        internal ScanData ScanData
        {
            get { return scanData; }
            set { scanData = value; }
        }

        internal DevicePNIOScanFactory ScanFactory
        {
            get { return scanFactory; }
            set { scanFactory = value; }
        }

        /// <summary>
        /// Setting the service caches its ViewModel in dialogModel, which every selection query
        /// reads. It also subscribes the handlers. The configured-device handler is attached only
        /// when the model implements IScanViewModel2.
        /// </summary>
        public IScanDialogService DialogService
        {
            get { return dialogService; }
            set
            {
                dialogService = value;
                dialogModel = dialogService.ViewModel;

                dialogModel.ScannedDevicesChanged += new ScanViewEventHandler(ScannedDevicesChanged);
                dialogModel.SelectedScannedDevicesChanged += new ScanViewEventHandler(SelectedScannedDevicesChanged);
                if (dialogModel is IScanViewModel2)
                {
                    ((IScanViewModel2)dialogModel).SelectedConfiguredDeviceChanged += new ScanViewEventHandler(SelectedConfiguredDeviceChanged);
                }
            }
        }

        /// <summary>
        /// A new scan list makes the remembered blinking device stale. Only the local state and the
        /// toolbar are reset here; no identify request is sent to the device.
        /// </summary>
        private void ScannedDevicesChanged(object sender, EventArgs e)
        {
            signalSlave = null;
            isDCPSignalRunning = false;
            ToolBar.StopSignal();
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Recomputes the set-IP candidates and the info text for the new selection. Any exception
        /// is discarded so that the button refresh below still runs.
        /// </summary>
        private void SelectedScannedDevicesChanged(object sender, EventArgs e)
        {
            try
            {
                nominateDevices = GetDevicesForNominate();
                UpdateInfoText();
            }
            catch (Exception)
            {
            }
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Builds the info text from the first selected item only. With no selection, or when the
        /// first selected item is not a slave, the info text is set to an empty string.
        /// </summary>
        private void UpdateInfoText()
        {
            PNScanInfo scanInfo = GetFirstSelectedScannedSlave();
            String s = String.Empty;
            if (scanInfo != null)
            {
                String companyName = String.Empty;
                try
                {
                    // A failed vendor lookup, such as an empty name list, leaves companyName empty
                    // while the product and vendor lines are still shown.
                    companyName = GetCompanyName(scanInfo);
                }
                catch (Exception)
                {
                }
                // The X8 format pads the ID to eight hex digits, so a product ID of 0x102 is shown
                // as 0x00000102.
                s = String.Format("Product:\t{0}   ( 0x{1:X8} )", scanInfo.StationType, scanInfo.iProductID);
                s += String.Format("\nVendor:\t{0}   ( 0x{1:X8} )", companyName, scanInfo.iVendorId);

                // The hint lines appear only when no device description was matched. If the ident
                // number could not be read, the text says so and adds a second line when the
                // scanned IP is not valid. If the ident number is known, the text says that no
                // description is installed.
                if (scanInfo.Devdesc == null)
                {
                    if (!scanInfo.hasIdentNr)
                    {
                        s += "\n" + Strings.ScanReadIdentNrFailed;
                        if (!IPTool.CheckValid(scanInfo.IPAddress))
                        {
                            s += "\n" + Strings.ScanIdentNrValidIP;
                        }
                    }
                    else
                    {
                        s += "\n" + Strings.ScanNoDevdescInstalled;
                    }
                }
            }
            ToolBar.SetInfoText(s);
        }

        /// <summary>
        /// Looks up the vendor ID in the manufacturer ID table and returns the first text of the
        /// first name entry. It returns an empty string when there is no table, no match or no name
        /// list.
        /// </summary>
        private string GetCompanyName(PNScanInfo scanInfo)
        {
            IM.Man_ID_Table table = ConfigController.GetInstance().ManufacturerID.GetManIDTable();
            if (table != null)
            {
                IM.ManufacturerID man = new IM.ManufacturerID(table);
                IM.ManufacturerT manView = man.FindManufacturer(scanInfo.iVendorId);
                if (manView != null && manView.ManufacturerInfo != null && manView.ManufacturerInfo.ManufacturerName != null)
                {
                    string clrManufacturer = manView.ManufacturerInfo.ManufacturerName[0].Text[0];
                    return clrManufacturer;
                }
            }
            return string.Empty;
        }

        private void SelectedConfiguredDeviceChanged(object sender, EventArgs e)
        {
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Returns the UUID instance of the first child connector whose module type is 81, or 0
        /// when no connector matches. ReadRecordData uses the result as the command's InstanceID.
        /// </summary>
        internal static ushort GetUUIDInstance(IDeviceDescription dev)
        {
            foreach (IConnector connector in dev.Connectors)
            {
                if (connector.ModuleType == 81 && connector.ConnectorRole == ConnectorRole.Child)
                {
                    return SlaveData.GetUUIDInstance(connector);
                }
            }
            return 0;
        }

        /// <summary>
        /// Collects the selected slaves whose scanned IP configuration fails
        /// ScanFactory.ScanData.CheckMatchIPConfig; SetIP assigns these devices new addresses.
        /// Items that are not slaves are skipped, and a null or missing selection gives an empty
        /// list.
        /// </summary>
        private List<ScannerDeviceItem> GetDevicesForNominate()
        {
            List<ScannerDeviceItem> result = new List<ScannerDeviceItem>();

            if (dialogModel != null && dialogModel.SelectedScannedDevices != null)
            {
                foreach (ScannerDeviceItem item in dialogModel.SelectedScannedDevices)
                {
                    if (CheckIsSlave(item))
                    {
                        SlaveIdentification ipConfig = new SlaveIdentification();
                        ScanData.InitSlaveData(ipConfig, item.AdditionalParams);
                        if (!ScanFactory.ScanData.CheckMatchIPConfig(ipConfig))
                        {
                            result.Add(item);
                        }
                    }
                }
            }

            return result;
        }

        internal static bool CheckIsSlave(ScannerDeviceItem item)
        {
            return DevicePNIOScanFactory.CheckIsSlave(item);
        }

        /// <summary>
        /// Tells whether a configured device GUID belongs to one of the configured slaves in
        /// PNConfig. It does a linear search and returns false when there is no match.
        /// </summary>
        internal bool CheckIsSlave(Guid configGuid)
        {
            foreach (SlaveConfig slave in this.ScanData.PNConfig.slaveDevices)
            {
                if (slave.guid == configGuid)
                {
                    return true;
                }
            }
            return false;
        }


        public bool IsExecutingCommand 
        {
            get { return executingCommand; }
        }

        /// <summary>
        /// Enabled for any non-empty selection, whether or not the selected items are slaves,
        /// provided services are supported and no command is running.
        /// </summary>
        internal bool IsGetIMButtonEnabled
        {
            get
            {
                return servicesEnabled && !executingCommand && dialogModel != null && dialogModel.SelectedScannedDevices != null && dialogModel.SelectedScannedDevices.Count > 0;
            }
        }

        /// <summary>
        /// Uses the list cached at the last selection change, so it reflects that selection rather
        /// than a fresh check.
        /// </summary>
        internal bool IsSetIPEnabled
        {
            get { return !executingCommand && nominateDevices.Count > 0; }
        }

        /// <summary>
        /// Needs a model that implements IScanViewModel2, a selected configured device, and exactly
        /// one selected scanned device. Both devices must be slaves. For example, two scanned
        /// devices selected gives false even when a configured slave is selected.
        /// </summary>
        internal bool IsAssignOnlineEnabled
        {
            get
            {
                bool available = false;

                IScanViewModel2 viewModel = dialogModel as IScanViewModel2;
                if (viewModel != null)
                {
                    available = viewModel.SelectedConfiguredDevice != Guid.Empty && 
                                viewModel.SelectedScannedDevices.Count == 1 && CheckIsSlave(viewModel.SelectedScannedDevices[0]) &&
                                CheckIsSlave(viewModel.SelectedConfiguredDevice);
                }
                
                return executingCommand ? false : available;
            }
        }

        /// <summary>
        /// Uses the same conditions as IsAssignOnlineEnabled, because both commands pair one
        /// scanned slave with one configured slave.
        /// </summary>
        internal bool IsAssignConfiguredEnabled
        {
            get { return !executingCommand && IsAssignOnlineEnabled; }
        }


        /// <summary>
        /// Checks only the first selected item. A selection that starts with a slave enables the
        /// reset even when the later items are not slaves.
        /// </summary>
        internal bool IsResetEnabled
        {
            get
            {
                if (dialogModel != null && dialogModel.SelectedScannedDevices != null && dialogModel.SelectedScannedDevices.Count > 0)
                {
                    ScannerDeviceItem item = dialogModel.SelectedScannedDevices[0];
                    return servicesEnabled && !executingCommand && CheckIsSlave(item);   
                }
                return false;
            }
        }

        /// <summary>
        /// True when at least one selected item resolves to a scanned slave through
        /// GetScannedSlave.
        /// </summary>
        internal bool IsNominateEnabled
        {
            get
            {
                if (!executingCommand)
                {
                    var list = GetSelectedScannedSlaves();
                    return (list.Count > 0 );
                }
                return false;
            }
        }

        /// <summary>
        /// Reads I&amp;M0 (record index 0xAFF0) from the first selected device only; each branch
        /// breaks after one attempt. Controls stay locked until GetIMDataFinished unlocks them. If
        /// no device is found, or if the read throws, they are unlocked here.
        /// </summary>
        internal void GetIMData()
        {
            LockControls();

            if (dialogModel != null && dialogModel.SelectedScannedDevices != null)
            {
                foreach (ScannerDeviceItem item in dialogModel.SelectedScannedDevices)
                {
                    {
                        // FindDevice maps the dialog item back to the scan result. No read is sent
                        // when it returns null, so the controls are unlocked here.
                        IPNScanDevice scanDevice = ScanFactory.ScanResult.FindDevice(item);
                        if (scanDevice == null)
                        {
                            UnlockControls();
                            break;
                        }
                        try
                        {
                            // On success, unlocking is left to GetIMDataFinished. The anonymous
                            // delegate captures scanDevice so that the result dialog can title
                            // itself with the station name.
                            ReadRecordData(scanDevice, 0xAFF0, delegate(RecordDataReadResult readResult) { GetIMDataFinished(readResult, scanDevice); });
                            break;
                        }
                        catch (Exception ex)
                        {
                            SystemInstances.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + ex.Message, "IMData.ErrorRequestFailed");
                            UnlockControls();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a record read addressed to the slave's IP and sends it through the shared
        /// service. When the IP config does not match, or the slave has no slot identity, the
        /// callback is instead called at once with a failed result.
        /// </summary>
        private void ReadRecordData(IPNScanDevice scanDevice, ushort index, RecordDataReadCallback callback)
        {
            if (scanDevice != null)
            {
                PNScanSlave slave = scanDevice.GetSlave();
                PNScanModule module = scanDevice.GetModule();
                PNScanSubmodule submodule = scanDevice.GetSubmodule();
                PNScanInfo scanInfo = slave.scanInfo;
                if (scanInfo != null)
                {
                    // Reading needs an IP configuration that passes CheckMatchIPConfig and a known
                    // head slot. Otherwise control falls through to the synchronous failure below.
                    if (this.ScanData.CheckMatchIPConfig(scanInfo) && slave.slotIdent != null)
                    {
                        uint ipAddress = IPTool.ConvertIPBytes(scanInfo.IPAddress);
                        RecordDataReadCommand comm = new RecordDataReadCommand();
                        ushort slot = 0;
                        ushort subslot = 0;
                        // The target is chosen from the most specific level available: a submodule
                        // gives its module's slot and its own subslot. A module alone gives its
                        // slot and its first subslot, for example slot 1 and subslots [1, 2] give
                        // 1/1. Otherwise the head module's slot and first subslot are used, and
                        // subslot stays 0 when there are no subslots.
                        if (submodule != null)
                        {  //find record data on submodule
                            slot = module.slotIdent.slot;
                            subslot = submodule.subslotIdent.subslot;
                        }
                        else if (module != null)
                        {   //find record data on module
                            slot = module.slotIdent.slot;
                            if (module.slotIdent.subslots.Count > 0)
                            {
                                subslot = module.slotIdent.subslots[0].subslot;
                            }
                        }
                        else { //find record data on headmodule
                            slot = slave.slotIdent.slot;
                            if (slave.slotIdent.subslots.Count > 0)
                            {
                                subslot = slave.slotIdent.subslots[0].subslot;
                            }
                        }
                        comm.API = 0;
                        comm.Slot = slot;
                        comm.Subslot = subslot;
                        comm.Index = index;
                        // The casts keep the low 16 bits, so a vendor ID of 0x1002A would be sent
                        // as 0x002A.
                        comm.DeviceID = (ushort)scanInfo.iProductID;
                        comm.VendorID = (ushort)scanInfo.iVendorId;
                        // InstanceID starts at 1 and is replaced by the description's UUID
                        // instance, which can be 0, when a device description exists. Without one,
                        // the retry flag is set instead.
                        comm.InstanceID = 1;
                        if (scanInfo.Devdesc != null)
                        {
                            comm.InstanceID = GetUUIDInstance(scanInfo.Devdesc);
                        }
                        else
                        {
                            comm.retry = true;
                        }

                        // The read service sends through this same _service, so the target address
                        // must be set on it before the read is issued.
                        _service.SlaveAddress = ipAddress;
                        recordDataReadService.ReadRecordData(comm, callback);
                        return;
                    }

                    // The generic text stays in use when the IP config is valid but the slot
                    // identity is missing.
                    string errorText = "Unable to read data";
                    if (!this.ScanData.CheckMatchIPConfig(slave.scanInfo))
                    {
                        errorText = Strings.ScanValidIPRequired;
                    }
                    RecordDataReadResult errorResult = RecordDataReadResult.CreateFailed(errorText);
                    callback(errorResult);
                }
            }

        }
        /// <summary>
        /// Callback end of GetIMData. It reports a failed read, or parses I&amp;M0 and shows it
        /// modally. Because ShowDialog blocks, the controls are unlocked only after the user closes
        /// the I&amp;M window.
        /// </summary>
        public void GetIMDataFinished(RecordDataReadResult result, IPNScanDevice scanDevice)
        {
            if (result.error)
            {
                SystemInstances.MessageService.Error(result.errorMessage, "ScanDialog.ErrorReadIMData");
            }
            else
            {
                RecordDataReadResponseHeader header = result.header;
                // Responses shorter than 0x38 bytes are reported as invalid record data for that
                // slot and subslot instead of being parsed.
                if (header.DataLength >= 0x38)
                {
                    PNStructures.IM0 im0 = PNStructures.IM0.Read(result.recordData);
                    IM.IM0Wrapper im0Wrapper = new IM.IM0Wrapper(im0);
                    PNScanSlave slave = scanDevice.GetSlave();

                    IM.IMForm form = new IM.IMForm();
                    // For a station named dev1 at slot 0, subslot 1, the title reads "I&M Data:
                    // dev1 [0, 1]".
                    form.Text = "I&M Data: " + slave.scanInfo.StationName + String.Format(" [{0}, {1}]", header.Slot, header.SubSlot);
                    form.DisplayObject(im0Wrapper);
                    form.ShowDialog();
                }
                else
                {
                    SystemInstances.MessageService.Error(String.Format(Strings.ErrorInvalidRecordData, header.Slot, header.SubSlot), "ScanDialog.ErrorInvalidIMData");
                }
            }
            UnlockControls();
        }

        /// <summary>
        /// Reports a nonzero event error from the reset callback with the generic unknown-service
        /// message.
        /// </summary>
        private static void ShowServiceError(ushort error)
        {
            SystemInstances.MessageService.Error(Strings.ErrorServiceUnknown, "ErrorServiceUnknown");
        }

        /// <summary>
        /// Sets the lock flag and has the toolbar refresh its buttons at once, so they are disabled
        /// before the command does any work.
        /// </summary>
        internal void LockControls()
        {
            executingCommand = true;
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Clears the lock flag and refreshes the buttons. Several paths call it more than once,
        /// and each call has the same effect.
        /// </summary>
        internal void UnlockControls()
        {
            executingCommand = false;
            ToolBar.UpdateButtons();
        }

        /// <summary>
        /// Gives each selected slave that has an unmatched IP config a usable address. It reuses
        /// the configured address when possible and otherwise takes a free one from the master's
        /// range, then nominates the device and rescans. The finally block unlocks the controls on
        /// every path.
        /// </summary>
        internal void SetIP()
        {
            LockControls();
            ResetSignal();

            try
            {
                // Holds the IPs of scanned slaves whose IP config already passes the check. A
                // configured address is reused only when no scanned device already holds it.
                List<byte[]> ipList = new List<byte[]>();

                // check if slave already configured
                foreach (ScannerDeviceItem scannerItem in dialogModel.ScannedDevices)
                {
                    if (CheckIsSlave(scannerItem))
                    {
                        SlaveIdentification ipConfig = new SlaveIdentification();
                        ScanData.InitSlaveData(ipConfig, scannerItem.AdditionalParams);
                        if (this.ScanData.CheckMatchIPConfig(ipConfig)) ipList.Add(ipConfig.IPAddress);
                    }
                }
                // The addresses excluded from the free-address search: the master's own IP, the
                // valid scanned IPs and every configured slave's IP.
                List<byte[]> unavailableList = new List<byte[]>();
                unavailableList.Add(this.ScanData.MasterConfig.IPAddress);
                unavailableList.AddRange(ipList);
                foreach (SlaveConfig device in this.ScanData.PNConfig.slaveDevices)
                {
                    unavailableList.Add(device.slaveCom.IPAddress);
                }

                List<ScannerDeviceItem> devices = GetDevicesForNominate();

                // All candidates are validated before any device is changed. One missing or
                // invalid station name aborts the whole operation with nothing nominated.
                foreach (ScannerDeviceItem item in devices)
                {
                    DeviceScanAdditionalParameters addParam = FindAdditionalParam(item.AdditionalParams, paramStationNameID);
                    if (addParam == null || string.IsNullOrEmpty(addParam.stValue) || !IdentificationModel.CheckStationName(addParam.stValue))
                    {
                        SystemInstances.MessageService.Error(Strings.ScanValidStationnameRequired, "ScanDialog.ErrorValidStationnameRequired");
                        UnlockControls();
                        return;
                    }
                }

                foreach (ScannerDeviceItem scannerItem in devices)
                {
                    SlaveIdentification ipConfig = new SlaveIdentification();
                    ScanData.InitSlaveData(ipConfig, scannerItem.AdditionalParams);
                    int deviceID = scannerItem.iProductID;
                    int vendorID = scannerItem.iVendorId;

                    byte[] ip = null;
                    // Matches a configured slave by station name, ignoring case, and by the same
                    // device and vendor IDs. For example, a scanned "io-dev1" matches a configured
                    // "IO-DEV1" that has the same IDs.
                    SlaveConfig config = this.ScanData.PNConfig.slaveDevices.Find(
                        delegate(SlaveConfig match) { return String.Equals(match.slaveCom.StationName, ipConfig.StationName, StringComparison.InvariantCultureIgnoreCase) && 
                                                           match.slaveParams.deviceID == deviceID && match.slaveParams.vendorID == vendorID; }
                    );
                    if (config != null && this.ScanData.CheckMatchIPConfig(config.slaveCom))
                    {
                        if (ipList.Find(delegate(byte[] match) { return ScanData.IsEqual(match, config.slaveCom.IPAddress); }) == null)
                        {
                            ip = config.slaveCom.IPAddress;
                        }
                    }

                    // When there is no reusable configured address, the first unused address
                    // between the master's first and last IP is taken. If none is free, the loop
                    // stops with an error, and devices already nominated in earlier passes stay
                    // nominated.
                    if (ip == null && !IPTool.TryGetUnusedIP(this.ScanData.MasterConfig.FirstIPAddress, this.ScanData.MasterConfig.LastIPAddress,
                                                        unavailableList, out ip))
                    {
                        ip = null;
                        SystemInstances.MessageService.Error(String.Format(Strings.ScanNoFreeIPAddresse, ipConfig.StationName), "ScanDialog.ErrorNoFreeIPAddresse");
                        break;
                    }

                    if (ip != null) 
                    {
                        DeviceScanAdditionalParameters pTargetIpAddr = FindAdditionalParam(scannerItem.AdditionalParams, paramTargetIpAddrID);
                        DeviceScanAdditionalParameters pTargetIpSubnetMask = FindAdditionalParam(scannerItem.AdditionalParams, paramTargetIpSubnetMaskID);

                        // Writes the chosen address and the master's default slave subnet mask
                        // into the scanned item's own parameters, which CreateNominateData then
                        // copies into the request.
                        pTargetIpAddr.stValue = FormatUtil.CreateIP(ip);
                        pTargetIpSubnetMask.stValue = FormatUtil.CreateIP(this.ScanData.MasterConfig.DefaultSlaveSubnetMask);

                        CreateNominateData(scannerItem);

                        // Adding the new address to both lists keeps later devices in this same
                        // loop from being given it again.
                        ipList.Add(ip);
                        unavailableList.Add(ip);
                        dialogService.NominateDevice(scannerItem);
                    }
                }

                // Waits briefly while pumping UI messages, then rescans so that the dialog shows
                // the newly assigned settings.
                if (devices.Count > 0)
                {
                    Sleep(10);
                    dialogService.Scan();
                }
            }
            finally
            {
                UnlockControls();
            }
        }

        /// <summary>
        /// Busy-waits while processing Windows messages so the UI stays responsive. For 10 ms it
        /// waits until 10 × 10,000 = 100,000 ticks have passed and sleeps 1 ms between each
        /// DoEvents call.
        /// </summary>
        private void Sleep(int millisec)
        {
            long waitTime = millisec * TimeSpan.TicksPerMillisecond;
            long waitFor = DateTime.Now.Ticks + waitTime;
            while (DateTime.Now.Ticks < waitFor)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Linear search that returns the first parameter with the given ID, or null when the list
        /// has none.
        /// </summary>
        internal DeviceScanAdditionalParameters FindAdditionalParam(List<DeviceScanAdditionalParameters> paramlist, long paramID)
        {
            foreach (DeviceScanAdditionalParameters item in paramlist)
            {
                if (item.lParameterID == paramID) return item;
            }
            return null;
        }

        /// <summary>
        /// Pushes the configured slave's station name, IP, mask, gateway and MAC onto the first
        /// selected scanned slave. It refuses when the vendor or device ID differs, when nothing
        /// would change, or when another scanned slave already uses the configured IP.
        /// </summary>
        internal void AssignOnline()
        {
            LockControls();
            ResetSignal();
            try
            {
                PNScanInfo scannedSlave = GetFirstSelectedScannedSlave();
                if (scannedSlave != null)
                {
                    SlaveConfig configuredSlave = GetSelectedConfiguredSlave();
                    if (configuredSlave.slaveParams.deviceID == scannedSlave.iProductID && configuredSlave.slaveParams.vendorID == scannedSlave.iVendorId)
                    {
                        SlaveIdentification config = configuredSlave.slaveCom;
                        // When the name, IP and mask already equal the configured values, there is
                        // nothing to send; the finally block unlocks.
                        if (config.StationName == scannedSlave.StationName && ScanData.IsEqual(config.IPAddress, scannedSlave.IPAddress) && ScanData.IsEqual(config.SubnetMask, scannedSlave.SubnetMask))
                        {
                            SystemInstances.MessageService.Error(Strings.IPSettingAreEqual, "ScanDialog.ErrorIPSettingAreEqual");
                            return;
                        }

                        // The loop compares by reference, so the selected slave's own entry is
                        // skipped and only other scanned slaves can cause an address conflict.
                        foreach (PNScanInfo slave in ScanFactory.ScanResult.ScannedSlaves)
                        {
                            if (slave != scannedSlave && ScanData.IsEqual(slave.IPAddress, config.IPAddress))
                            {
                                SystemInstances.MessageService.Error(Strings.IPAddressInUse, "ScanDialog.ErrorIPAddressInUse");
                                UnlockControls();
                                return;
                            }
                        }

                        // The request keeps the scanned device's identity fields, such as the IDs,
                        // revision, ident data and description, but takes its address, name and
                        // MAC from the configuration.
                        PNScanInfo nominateInfo = new PNScanInfo();
                        nominateInfo.deviceType = scannedSlave.deviceType;
                        nominateInfo.hasIdentNr = scannedSlave.hasIdentNr;
                        nominateInfo.identDataBytes = scannedSlave.identDataBytes;
                        nominateInfo.IdentData = scannedSlave.IdentData;
                        nominateInfo.IdentNr = scannedSlave.IdentNr;
                        nominateInfo.Devdesc = scannedSlave.Devdesc;
                        nominateInfo.iProductID = scannedSlave.iProductID;
                        nominateInfo.iRevision = scannedSlave.iRevision;
                        nominateInfo.iSlotnumber = scannedSlave.iSlotnumber;
                        nominateInfo.iVendorId = scannedSlave.iVendorId;

                        nominateInfo.DefaultGateway = config.DefaultGateway;
                        nominateInfo.IPAddress = config.IPAddress;
                        nominateInfo.Mac = config.Mac;
                        nominateInfo.StationName = config.StationName;
                        nominateInfo.SubnetMask = config.SubnetMask;

                        ScannerDeviceItem item = ScanFactory.ScanResult.CreateSlaveScannerItem(nominateInfo, 0);

                        // The nominate request carries only the four additional parameters that
                        // CreateNominateData copies; the following scan shows the result.
                        ScannerDeviceItem pItem = CreateNominateData(item);
                        DialogService.NominateDevice(pItem);

                        Sleep(10);
                        DialogService.Scan();
                        RefreshScanDialog();
                    }
                    else
                    { //vendorID or deviceID values are not equal -> conflict
                        SystemInstances.MessageService.Error(Strings.ScanVendorAndDeviceIDMismatch, "ScanDialog.ErrorVendorAndDeviceIDMismatch"); 
                    }
                }
            }
            finally
            {
                UnlockControls();
            }
        }

        /// <summary>
        /// Works in the opposite direction to AssignOnline. It copies the scanned slave's IP, mask,
        /// station name and MAC into the selected configured slave, then reloads PNConfig. Invalid
        /// scanned fields keep their configured values and are listed in one error message
        /// afterwards.
        /// </summary>
        internal void AssignConfigured()
        {
            LockControls();
            try
            {
                PNScanInfo scannedSlave = GetFirstSelectedScannedSlave();
                if (scannedSlave != null)
                {
                    SlaveConfig configuredSlave = GetSelectedConfiguredSlave();
                    if (configuredSlave.slaveParams.deviceID == scannedSlave.iProductID && configuredSlave.slaveParams.vendorID == scannedSlave.iVendorId)
                    {
                        uint ipAddress = IPTool.ConvertIPBytes(scannedSlave.IPAddress);
                        uint subnetMask = IPTool.ConvertIPBytes(scannedSlave.SubnetMask);
                        SlaveConfig slaveConfig = GetSelectedConfiguredSlave();
                        SlaveIdentification config = slaveConfig.slaveCom.Copy();

                        String skippedDataText = String.Empty;
                        if (ipAddress == 0)
                        {
                            skippedDataText += String.Format(Strings.ScanInvalidIP, FormatUtil.CreateIP(scannedSlave.IPAddress));
                        }
                        else
                        {
                            config.IPAddress = scannedSlave.IPAddress;
                        }

                        if (subnetMask == 0)
                        {
                            if (!String.IsNullOrEmpty(skippedDataText)) skippedDataText += "\n";
                            skippedDataText += String.Format(Strings.ScanInvalidSubnetMask, FormatUtil.CreateIP(scannedSlave.SubnetMask));
                        }
                        else
                        {
                            config.SubnetMask = scannedSlave.SubnetMask;
                        }

                        if (String.IsNullOrEmpty(scannedSlave.StationName))
                        {
                            if (!String.IsNullOrEmpty(skippedDataText)) skippedDataText += "\n";
                            skippedDataText += String.Format(Strings.ScanInvalidStationname, scannedSlave.StationName);
                        }
                        else
                        {
                            config.StationName = scannedSlave.StationName;
                        }
                        // The MAC address is taken as scanned, without the validity check that the
                        // other fields get.
                        config.Mac = scannedSlave.Mac;

                        ConfigManager configs = ConfigController.GetInstance().ConfigManager;
                        // Writes the edited identification to the project through ConfigManager.
                        // ReloadPNConfig then makes later lookups in ScanData see the new values.
                        configs.InitSlaveIdentification(projectHandle, configuredSlave.Guid, config);
                        this.ScanData.ReloadPNConfig();

                        if (!String.IsNullOrEmpty(skippedDataText))
                        {
                            SystemInstances.MessageService.Error(String.Format("Skipped invalid data:\n{0}", skippedDataText), "ScanDialog.ErrorInvalidData");
                        }
                        RefreshScanDialog();
                    }
                    else
                    {   //vendorID or deviceID values are not equal -> conflict
                        SystemInstances.MessageService.Error(Strings.ScanVendorAndDeviceIDMismatch, "ScanDialog.ErrorVendorAndDeviceIDMismatch"); 
                    }
                }
            }
            finally
            {
                UnlockControls();
            }
        }

        private void RefreshScanDialog()
        {
            ToolBar.RefreshDisplayedData();
        }


        /// <summary>
        /// Returns the configured slave whose GUID is selected. It returns null when the model
        /// lacks IScanViewModel2, when nothing is selected or when the GUID is not a configured
        /// slave.
        /// </summary>
        private SlaveConfig GetSelectedConfiguredSlave()
        {
            IScanViewModel2 viewModel = dialogModel as IScanViewModel2;
            if (viewModel != null && viewModel.SelectedConfiguredDevice != Guid.Empty)
            {
                foreach (SlaveConfig slave in this.ScanData.PNConfig.slaveDevices)
                {
                    if (slave.guid == viewModel.SelectedConfiguredDevice) return slave;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at the first selected item and returns its scan info. For a selection of
        /// [non-slave, slave], the result is null, because the loop returns on its first pass.
        /// </summary>
        private PNScanInfo GetFirstSelectedScannedSlave()
        {
            if (dialogModel != null && dialogModel.SelectedScannedDevices != null)
            {
                foreach (ScannerDeviceItem item in dialogModel.SelectedScannedDevices)
                {
                    return GetScannedSlave(item);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns scan info for every selected item that resolves to a slave, in selection order.
        /// Items that do not resolve are skipped.
        /// </summary>
        private List<PNScanInfo> GetSelectedScannedSlaves()
        {
            List<PNScanInfo> result = new List<PNScanInfo>();

            if (dialogModel != null && dialogModel.SelectedScannedDevices != null)
            {
                foreach (ScannerDeviceItem item in dialogModel.SelectedScannedDevices)
                {
                    PNScanInfo i = GetScannedSlave(item);
                    if (i != null)
                    {
                        result.Add(i);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a dialog item to the slave's scan info through ScanFactory.ScanResult. It
        /// returns null when the device is not found or has no slave.
        /// </summary>
        private PNScanInfo GetScannedSlave(ScannerDeviceItem item)
        {
            IPNScanDevice scanDevice = ScanFactory.ScanResult.FindDevice(item);
            if (scanDevice != null)
            {
                PNScanSlave slave = scanDevice.GetSlave();
                if (slave != null)
                {
                    return slave.scanInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same filter as GetSelectedScannedSlaves but returns the dialog items
        /// themselves, which Nominate needs for their AdditionalParams.
        /// </summary>
        private List<ScannerDeviceItem> GetSelectedSlaveItems()
        {
            List<ScannerDeviceItem> result = new List<ScannerDeviceItem>();

            if (dialogModel != null && dialogModel.SelectedScannedDevices != null)
            {
                foreach (ScannerDeviceItem item in dialogModel.SelectedScannedDevices)
                {
                    PNScanInfo scanInfo = GetScannedSlave(item);
                    if (scanInfo != null)
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends a factory reset, addressed by MAC, to the first selected slave's IP. The controls
        /// stay locked until ResetFactorySettingsServiceFinished runs. If sending returns false or
        /// throws, the service is closed and the controls are unlocked here.
        /// </summary>
        internal void ResetToFactoryDefaults()
        {
            LockControls();
            ResetSignal();

            PNScanInfo scannedSlave = GetFirstSelectedScannedSlave();
            if (scannedSlave != null)
            {
                uint ipAddress = IPTool.ConvertIPBytes(scannedSlave.IPAddress);
                
                _service.SlaveAddress = ipAddress;

                try
                {
                    IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                    if (project != null)
                    {
                        _service.SlaveAddress = ipAddress;

                        ResetFactorySettingsCommand comm = new ResetFactorySettingsCommand();
                        comm.Mac = scannedSlave.Mac;

                        if (!_service.SendResetFactorySettingsService(comm, ResetFactorySettingsServiceFinished))
                        {
                            _service.CloseService();
                            UnlockControls();
                        }
                    }
                }
                catch
                {
                    _service.CloseService();
                    UnlockControls();
                }
            }
        }


        /// <summary>
        /// Completion callback for the reset. It always closes the shared service and unlocks the
        /// controls, then reports the outcome: a service event error, a command error, a PNIO
        /// status message, or success followed by a rescan.
        /// </summary>
        public void ResetFactorySettingsServiceFinished(IAsyncResult result)
        {
            ResetFactorySettingsCommand service = null;
            ushort eventError = 0;

            if (result != null)
            {
                ProfinetOnlineService ops = result.AsyncState as ProfinetOnlineService;
                if (ops != null)
                {
                    eventError = ops.Error;
                    service = ops.service as ResetFactorySettingsCommand;
                }
            }
            if (_service != null)
            {
                _service.CloseService(); 
            }
            if (eventError != 0)
            {
                ShowServiceError(eventError);
            }
            else if (service != null)
            {
                // An error code counts only when pnioStatus is 0. For example, errorCode 5 with
                // pnioStatus 0 goes to DisplayCifxError, while any nonzero pnioStatus shows the
                // decoded PNIO status whatever the errorCode is.
                if (service.errorCode != 0 && service.pnioStatus == 0)
                {
                    UserParameterController.DisplayCifxError(service.errorCode);
                }
                else if (service.pnioStatus != 0)
                {
                    PNStructures.PNIOStatus pnioStatus = new PNStructures.PNIOStatus(service.pnioStatus);
                    string sErrText = PNStructures.PNIOStatus.CreateErrorMessage(pnioStatus);
                    sErrText = Strings.ErrorExecResetFactory + " \n" + sErrText;
                  
                    SystemInstances.MessageService.Error(sErrText, "ScanDialog.ErrorResetFactory");
                }
                else
                {
                    DialogService.Scan();
                }
            }
            else
            {
                SystemInstances.MessageService.Error(Strings.ScanGetIMData_InvalidDataError, "ScanDialog.ErrorResetFactoryUnknown");
            }
            UnlockControls();
        }

        
        /// <summary>
        /// While a signal is running, the button stays enabled so that it can be stopped. Otherwise
        /// it needs exactly one selected scanned slave.
        /// </summary>
        internal bool IsSignalEnabled
        {
            get 
            {
                if (!executingCommand)
                {
                    if (isDCPSignalRunning)
                    {
                        return true;
                    }

                    var list = GetSelectedScannedSlaves();
                    return (list.Count == 1);
                }
                return false;
            }
        }

        /// <summary>
        /// Starts or stops the blink identification synchronously, locking and unlocking around the
        /// call. A start stops any running signal first, so only one device blinks at a time. A
        /// start needs a dialog service that implements IScanDialogService2.
        /// </summary>
        internal void Signal(bool startSignal)
        {
            LockControls();

            if (startSignal)
            {
                PNScanInfo scannedSlave = GetFirstSelectedScannedSlave();
                if (scannedSlave != null && dialogService is IScanDialogService2)
                {
                    IScanDialogService2 service = dialogService as IScanDialogService2;
                    ResetSignal();
                    ScannerDeviceItem item = ScanFactory.ScanResult.CreateSlaveScannerItem(scannedSlave, 0);

                    service.IdentifyDevice(true, item);
                    signalSlave = scannedSlave;
                    isDCPSignalRunning = true;
                    ToolBar.StartSignal(scannedSlave);
                }
            }
            else
            {
                ResetSignal();
            }

            UnlockControls();
        }

        /// <summary>
        /// Does nothing unless a signal is running. Otherwise it rebuilds an item from the
        /// remembered slave, sends IdentifyDevice(false), and clears the state and the toolbar
        /// indicator.
        /// </summary>
        private void ResetSignal()
        {
            if (isDCPSignalRunning && dialogService is IScanDialogService2)
            {
                IScanDialogService2 service = dialogService as IScanDialogService2;
                ScannerDeviceItem item = ScanFactory.ScanResult.CreateSlaveScannerItem(signalSlave, 0);

                service.IdentifyDevice(false, item);
                signalSlave = null;
                isDCPSignalRunning = false;
                ToolBar.StopSignal();
            }
        }

        /// <summary>
        /// Detaches the view-model handlers, switches off a running signal and closes the shared
        /// service.
        /// </summary>
        internal void Dispose()
        {
            if (dialogModel != null)
            {
                // Removing with a new delegate instance works because delegates with the same
                // target and method compare equal.
                dialogModel.ScannedDevicesChanged -= new ScanViewEventHandler(ScannedDevicesChanged);
                dialogModel.SelectedScannedDevicesChanged -= new ScanViewEventHandler(SelectedScannedDevicesChanged);
            }

            if (dialogService is IScanDialogService2)
            {
                IScanDialogService2 service = dialogService as IScanDialogService2;

                if (isDCPSignalRunning)
                {
                    ScannerDeviceItem item = ScanFactory.ScanResult.CreateSlaveScannerItem(signalSlave, 0);
                    service.IdentifyDevice(false, item);
                }
            }

            if (_service != null) _service.CloseService();
        }

        /// <summary>
        /// Nominates each selected slave with its current parameters, then runs one rescan if any
        /// device was nominated. A slave in data exchange needs confirmation, with No as the
        /// default. A missing station name is replaced by a default name from the device
        /// description after a prompt, with Yes as the default.
        /// </summary>
        internal void Nominate()
        {
            LockControls();

            ResetSignal();

            List<ScannerDeviceItem> devices = GetSelectedSlaveItems();

            bool assignDevices = false;
            foreach (ScannerDeviceItem item in devices)
            {
                SlaveIdentification config = new SlaveIdentification();
                ScanData.InitSlaveData(config, item.AdditionalParams);

                PNScanInfo scanInfo = GetScannedSlave(item);
                // A slave that is exchanging data is skipped unless the user answers Yes.
                if (scanInfo != null && scanInfo.dataExchange)
                {
                    PromptResult result = SystemInstances.MessageService.Prompt(Strings.ScanNominateSlaveActive, PromptChoice.YesNo, PromptResult.No, "DeviceScan.PromptSlaveInDataExchange");
                    if (result == PromptResult.No)
                    {
                        continue;
                    }
                }

                string stationName = config.StationName;
                if (String.IsNullOrEmpty(stationName))
                {
                    // Without a station name and without a device description, no default name can
                    // be made, so the item is skipped without a message.
                    if (scanInfo == null || scanInfo.Devdesc == null)
                    {
                        continue;
                    }
                    
                    stationName = ScanData.GetDefaultStationname(scanInfo.Devdesc);
                    PromptResult result = SystemInstances.MessageService.Prompt(Strings.MessageStationNameDefault, PromptChoice.YesNo, PromptResult.Yes, "DeviceScan.PromptDefaultStationName");
                    if (result == PromptResult.Yes)
                    {
                        // Writes the default name into the item's own station-name parameter, so
                        // CreateNominateData carries it into the request.
                        DeviceScanAdditionalParameters addParam = FindAdditionalParam(item.AdditionalParams, paramStationNameID);
                        if (addParam != null)
                            addParam.stValue = stationName;
                    }
                    else
                    {
                        continue;
                    }
                }

                ScannerDeviceItem pItem = CreateNominateData(item);
                dialogService.NominateDevice(pItem);
                assignDevices = true;
            }

            // Unlocks before the rescan, so the buttons are refreshed even when no device was
            // nominated.
            UnlockControls();

            if (assignDevices)
            {
                dialogService.Scan();
            }
        }



        /// <summary>
        /// Builds a new item with the scanned identity fields and a fresh list holding only the
        /// target IP, subnet mask, MAC and station name parameters, in that order. A parameter
        /// missing from the source item is added as a null entry.
        /// </summary>
        internal ScannerDeviceItem CreateNominateData(ScannerDeviceItem item)
        {
            ScannerDeviceItem nominateItem = new ScannerDeviceItem();
            nominateItem.iVendorId = item.iVendorId;
            nominateItem.iProductID = item.iProductID;
            nominateItem.iRevision = item.iRevision;
            nominateItem.iDeviceType = item.iDeviceType;
            nominateItem.DeviceType = item.DeviceType;
            nominateItem.iSlotnumber = item.iSlotnumber;
            nominateItem.ConverterType = item.ConverterType;

            List<DeviceScanAdditionalParameters> paramsList = new List<DeviceScanAdditionalParameters>();
            nominateItem.AdditionalParams = paramsList;

            DeviceScanAdditionalParameters pTargetIpAddr = FindAdditionalParam(item.AdditionalParams, paramTargetIpAddrID);
            paramsList.Add(pTargetIpAddr);
            DeviceScanAdditionalParameters pTargetIpSubnetMask = FindAdditionalParam(item.AdditionalParams, paramTargetIpSubnetMaskID);
            paramsList.Add(pTargetIpSubnetMask);
            DeviceScanAdditionalParameters pMacAddress = FindAdditionalParam(item.AdditionalParams, paramMacAddressID);
            paramsList.Add(pMacAddress);
            DeviceScanAdditionalParameters pStationName = FindAdditionalParam(item.AdditionalParams, paramStationNameID);
            paramsList.Add(pStationName);

            return nominateItem;
        }
    }
}
