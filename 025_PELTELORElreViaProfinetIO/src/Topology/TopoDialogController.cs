/*
 * Runs the online work of the topology dialog. It scans the network below one master and reads a
 * port-data record from each device it finds, one device at a time. It turns the answers into
 * TopoScanItem entries and passes them to the TopologyForm for display. It also serves the form's
 * toolbar commands: it reads I&M data from the selected station and nominates a station with an IP
 * address. A locked flag, set through LockControl, mirrors the form's busy state and gates the
 * button properties. Each command that locks is paired with an unlock, made either directly or in
 * the completion callback of its request.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    #region using
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
    using PELTELOR.ElreVia.ProfinetIO.IM;
    using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
    using PELTELOR.ElreVia.ProfinetIO.PNStructures;
    using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
    using PELTELOR.ElreVia.ProfinetIO.Scan;
    using PELTELOR.ElreVia.ProfinetIO.Config;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.ProfinetIO.Online;
    using PELTELOR.ElreVia.DeviceScan;
    using PELTELOR.ElreVia.Core.Components;
    using static PELTELOR.ElreVia.Core.SystemInstances;
    #endregion

    class TopoDialogController
    {
        private TopologyForm dialog;

        /// <summary>
        /// _service is shared: the record-data reads use it through recordDataService, and SetIP
        /// uses it directly for the nominate request, which NominateFinished then closes.
        /// </summary>
        private ProfinetServices _service = new ProfinetServices();
        private RecordDataService recordDataService;

        private int projectHandle;
        private Guid masterGuid;

        /// <summary>
        /// Devices from the latest Scan; SetIP treats their IP addresses as already occupied.
        /// </summary>
        private List<PNScanSlave> scannedSlaves = new List<PNScanSlave>();

        /// <summary>
        /// Pairs of device and answer, added by the read callbacks in queue order and consumed by
        /// FinishProcessing.
        /// </summary>
        private List<KeyValuePair<PNScanSlave, RecordDataReadResult>> readResult = new List<KeyValuePair<PNScanSlave, RecordDataReadResult>>();
        private ScanData _scanData;
        internal PNIOConfig pnConfig;
        internal ScanData ScanData
        {
            get { return _scanData; }
            set { _scanData = value; }
        }

        /// <summary>
        /// Devices still to read; commandQueueIndex points at the next one and only grows until the
        /// queue is used up.
        /// </summary>
        private List<PNScanSlave> commandQueue = new List<PNScanSlave>();
        private List<RecordDataReadCommand> commandResponses = new List<RecordDataReadCommand>();
        private int commandQueueIndex;
        /// <summary>
        /// Mirrors the form's busy state; the Is...Enabled properties read it.
        /// </summary>
        private bool locked;

        /// <summary>
        /// Station picked in the tree, or null when nothing or a port row is selected; Scan resets
        /// it because new results rebuild the tree.
        /// </summary>
        private StationNode selectedStation;

        /// <summary>
        /// The form must exist first, since the constructor registers this controller on it;
        /// pnConfig may come back null, which FinishProcessing checks before reading the
        /// controller's station name.
        /// </summary>
        internal TopoDialogController(int projectHandle, Guid masterGuid, TopologyForm dialog)
        {
            this.projectHandle = projectHandle;
            this.masterGuid = masterGuid;

            _scanData = new ScanData(projectHandle, masterGuid);
            this.dialog = dialog;

            _service.MasterGuid = masterGuid;
            this.recordDataService = new RecordDataService(_service, _scanData);

            pnConfig = Config.ConfigController.GetInstance().FindPNConfigByDevice(projectHandle, masterGuid);
            dialog.Controller = this;
        }

        /// <summary>
        /// Connects, parses every reachable device from the scan service and converts each entry
        /// with DeviceScanner.GetScanInfo; Disconnect is called once parsing is done, and the using
        /// block disposes the service on both return and throw. A failed Connect raises
        /// OnlineManagerException, which PerformScan in the form reports before closing the dialog.
        /// </summary>
        internal List<PNScanInfo> Scan(IDeviceObject master)
        {
            using (ICustomScanService customSvc = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ICustomScanService).FullName) as ICustomScanService)
            {
                List<PNScanInfo> scanResults = new List<PNScanInfo>();

                if (customSvc.Connect(master) == true)
                {
                    IServiceReader svcReader = customSvc.OpenScanService(DeviceScanner.ServiceGroup);
                    List<IScanConnector> deviceInfos = customSvc.ParseScanResult(svcReader);
                    customSvc.Disconnect();

                    foreach (IScanConnector connector in deviceInfos)
                    {
                        PNScanInfo scanInfo = DeviceScanner.GetScanInfo(connector);
                        scanResults.Add(scanInfo);
                    }

                    return scanResults;
                }
                else
                {
                    throw new OnlineManagerException("Unable to connect");
                }
            }
        }

        /// <summary>
        /// Full refresh: resolves the master device object, scans, wraps the results as PNScanSlave
        /// objects and starts the queued port-data reads.
        /// </summary>
        internal void Scan()
        {
            IDeviceManager manager = ConfigController.GetInstance().DeviceManager;
            
            IDeviceManagerInfo info = manager.CreateInfo(this.projectHandle, this.masterGuid);

            IDeviceObject master = null;

            // The manager may hand back the master wrapped in an explicit connector; either way
            // the scan needs a plain IDeviceObject.
            if (info.IsExplicitConnector == true)
                master = ((IExplicitConnector)info.Object).GetDeviceObject();
            else
                master = (IDeviceObject)info.Object;

            List<PNScanInfo> deviceInfos = this.Scan(master);

            IDeviceRepository objectPool = (IDeviceRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);

            List<PNScanSlave> scanDevices = ScanDevice.CreateScanDevices(deviceInfos, objectPool);

            // Process only starts the chain of reads; results reach the form later through
            // FinishProcessing.
            Process(scanDevices);

            scannedSlaves = scanDevices;

            // A rescan rebuilds the tree, so the old selection no longer applies.
            selectedStation = null;
        }

        /// <summary>
        /// Resets the queue state, locks the UI and starts the first read. With an empty list
        /// nothing is read and neither LockControl nor DisplayData runs here, so the previous tree
        /// stays.
        /// </summary>
        private void Process(List<PNScanSlave> commands)
        {
            // reset
            commandQueueIndex = 0;
            commandQueue = commands;
            commandResponses.Clear();
            readResult.Clear();

            if (commands.Count > 0)
            {
                LockControl(true);

                // first command
                ContinueProcessing();
            }
        }

        internal void LockControl(bool locked)
        {
            this.locked = locked;
            dialog.LockControl(locked);

        }

        /// <summary>
        /// Advances the index before sending, so the callback's recursive call moves to the next
        /// device; reads therefore run strictly one after another. With three devices, the fourth
        /// call finds the index at 3 and finishes. If sending throws, the error is shown and
        /// FinishProcessing displays only the answers gathered so far.
        /// </summary>
        private void ContinueProcessing()
        {
            if (commandQueueIndex < commandQueue.Count)
            {
                PNScanSlave scanSlave = commandQueue[commandQueueIndex++];
                try
                {
                    // Requests record 0xF841 for this device; the anonymous delegate captures this
                    // call's scanSlave, pairing each answer with the device that gave it.
                    recordDataService.ReadRecordData(scanSlave,
                        0xF841,
                        delegate(RecordDataReadResult result)
                        {
                            readResult.Add(new KeyValuePair<PNScanSlave, RecordDataReadResult>(scanSlave, result));
                            ContinueProcessing();
                        });
                }
                catch (Exception e)
                {
                    MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message, "Topo.ReadDataException");
                    FinishProcessing();
                }
            }
            else
            {
                FinishProcessing();
            }
        }

        /// <summary>
        /// Builds one TopoScanItem per stored answer, hands the list and the controller's station
        /// name to the form, and unlocks in finally even if building or displaying throws.
        /// </summary>
        private void FinishProcessing()
        {
            try
            {
                List<TopoScanItem> dialogData = new List<TopoScanItem>();

                foreach (KeyValuePair<PNScanSlave, RecordDataReadResult> pair in readResult)
                {
                    TopoScanItem item = new TopoScanItem();
                    item.slave = pair.Key;

                    RecordDataReadResult result = pair.Value;

                    // Three outcomes: a reported error keeps its message; non-empty data is parsed
                    // into pdData, and a parse failure marks the item invalid; an empty successful
                    // answer leaves valid false with no message and an empty pdData, yet the item
                    // is still listed.
                    if (result.error)
                    {
                        item.valid = false;
                        item.errorMessage = result.errorMessage;
                    }
                    else if (result.recordData.Bytes.Length > 0)
                    {
                        try
                        {
                            item.pdData = PDRealData.Read(result.recordData);
                            item.valid = true;
                        }
                        catch (Exception)
                        {
                            item.valid = false;
                            item.errorMessage = "Invalid Data";
                        }
                    }
                    dialogData.Add(item);
                }

                string stationName = string.Empty;
                if (pnConfig != null)
                {
                    stationName = pnConfig.masterConfig.StationName;
                }
                dialog.DisplayData(stationName, dialogData);
            }
            finally
            {
                LockControl(false);
            }
        }

        #region Commands
        /// <summary>
        /// Called by the form on each selection change; UpdateButtons then re-reads the enabled
        /// properties below.
        /// </summary>
        internal void ChangeSelectedNode(StationNode stationNode)
        {
            selectedStation = stationNode;
            dialog.UpdateButtons();
        }

        internal bool IsRefreshEnabled
        {
            get
            {
                return !locked;
            }
        }

        internal bool IsGetIMButtonEnabled
        {
            get { return !locked && (selectedStation != null);  }
        }

        internal bool IsSetIPEnabled
        {
            get { return !locked && (selectedStation != null);  }
        }

        /// <summary>
        /// With a selection, locks and requests record 0xAFF0 from that station; the lock is
        /// released in GetIMDataFinished, or here if sending throws.
        /// </summary>
        internal void GetIMData()
        {  
            if (selectedStation != null)
            {
                LockControl(true);
                try
                {
                    PNScanSlave scanDevice = selectedStation.TopoScanItem.slave;
                    recordDataService.ReadRecordData(scanDevice,
                        0xAFF0,
                        delegate(RecordDataReadResult readResult)
                        {
                            GetIMDataFinished(readResult, scanDevice);
                        });
                }
                catch (Exception e)
                {
                    MessageService.Error(Strings.ErrorFailedSendingRequest + " !\n" + e.Message, "IMData.ErrorRequestFailed");
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// Completion callback of the I&amp;M read. A header DataLength below 56 is reported as
        /// invalid record data for the header's slot and subslot; otherwise the data is parsed as
        /// IM0 and shown modally in an IMForm titled with the station name, slot and subslot. The
        /// unlock at the end runs after any modal form has closed.
        /// </summary>
        public void GetIMDataFinished(RecordDataReadResult result, IPNScanDevice scanDevice)
        {
            if (result.error)
            {
                MessageService.Error(result.errorMessage, "Topo.ErrorReadIMData");
            }
            else
            {
                RecordDataReadResponseHeader header = result.header;
                if (header.DataLength >= 56)
                {
                    IM0 imObject = IM0.Read(result.recordData);
                    IM0Wrapper dataObject = new IM0Wrapper(imObject);

                    PNScanSlave slave = scanDevice.GetSlave();

                    IMForm imForm = new IMForm();
                    imForm.Text = "I&M Data: " + slave.scanInfo.StationName + String.Format(" [{0}, {1}]", header.Slot, header.SubSlot);
                    imForm.DisplayObject(dataObject);
                    imForm.ShowDialog();
                }
                else
                {
                    MessageService.Error(string.Format(Strings.ErrorInvalidRecordData, header.Slot , header.SubSlot),
                        "Topo.ErrorInvalidIMData");
                }
            }
            LockControl(false);
        }

        /// <summary>
        /// Locks and nominates the selected station; the overload unlocks on its early exits,
        /// NominateFinished unlocks after a sent request, and this method unlocks if an exception
        /// escapes.
        /// </summary>
        internal void SetIP()
        {
            if(selectedStation != null)
            {
                LockControl(true);
                try
                {
                    SetIP(selectedStation.TopoScanItem.slave);
                }
                catch (Exception e)
                {
                    MessageService.Error(Strings.ErrorFailedSendingRequest + " !\n" + e.Message, "Topo.SetIP.ErrorSendFailed");
                    LockControl(false);
                }
            }
        }

        /// <summary>
        /// Chooses an address and sends the nominate request; the caller must already have locked
        /// the UI. Occupied addresses come from the master, all scanned devices and all configured
        /// slaves: one master, three scanned devices and two configured slaves give six entries for
        /// TryGetUnusedIP to avoid.
        /// </summary>
        internal void SetIP(PNScanSlave scanSlave)
        {
            List<byte[]> foundIPAddresses = new List<byte[]>();
            foreach (PNScanSlave slave in this.scannedSlaves)
            {
                foundIPAddresses.Add(slave.scanInfo.IPAddress);
            }

            List<byte[]> addressHistory = new List<byte[]>();

            addressHistory.Add(ScanData.MasterConfig.IPAddress);
            addressHistory.AddRange(foundIPAddresses);
            foreach (SlaveConfig cfg in ScanData.PNConfig.slaveDevices)
            {
                addressHistory.Add(cfg.slaveCom.IPAddress);
            }

            // A station without a valid name cannot be nominated, so the request stops here and
            // unlocks.
            if (!IdentificationModel.CheckStationName(scanSlave.scanInfo.StationName))
            {
                MessageService.Error(Strings.ScanValidStationnameRequired, "Topo.SetIP.ErrorScanValidStationnameRequired");
                LockControl(false);
                return;
            }

            int deviceID = scanSlave.scanInfo.iProductID;
            int vendorID = scanSlave.scanInfo.iVendorId;

            //If same DeviceID and VendorID and Stationname is found we will try the IP address from DeviceConfiguration
            byte[] nominateAddress = null;
            // Looks for a configured slave with the same station name, compared without regard to
            // case, and the same device and vendor IDs.
            SlaveConfig oldConfig = ScanData.PNConfig.slaveDevices.Find(delegate(SlaveConfig match)
            {
                return String.Equals(match.slaveCom.StationName, scanSlave.scanInfo.StationName, StringComparison.InvariantCultureIgnoreCase) &&
                    match.slaveParams.deviceID == deviceID &&
                    match.slaveParams.vendorID == vendorID;
            });
            // The configured address is reused only if CheckMatchIPConfig accepts it and no
            // scanned device already has that address; otherwise nominateAddress stays null and
            // the range search below runs.
            if (oldConfig != null  && ScanData.CheckMatchIPConfig(oldConfig.slaveCom))
            {
                byte[] found = foundIPAddresses.Find(delegate(byte[] match) { return ScanData.IsEqual(match, oldConfig.slaveCom.IPAddress); });
                if (found == null)
                {
                    nominateAddress = oldConfig.slaveCom.IPAddress;
                }
            }

            // Falls back to an address that TryGetUnusedIP reports as unused between the master's
            // FirstIPAddress and LastIPAddress, excluding addressHistory; if it finds none, the
            // user is told and the lock released.
            if (nominateAddress == null && !IPTool.TryGetUnusedIP(ScanData.MasterConfig.FirstIPAddress, ScanData.MasterConfig.LastIPAddress, addressHistory, out nominateAddress))
            {
                nominateAddress = null;
                MessageService.Error(string.Format(Strings.ScanNoFreeIPAddresse, scanSlave.scanInfo.StationName), "Topo.SetIP.ErrorNoFreeIPAddress");
                LockControl(false);
                return;
            }

            if (nominateAddress != null)
            {
                // Station name and MAC identify the target; the subnet mask is the master's
                // default for slaves.
                DeviceNominateCommand cmd = new DeviceNominateCommand();
                cmd.StationName = scanSlave.scanInfo.StationName;
                cmd.IPAddress = nominateAddress;
                cmd.SubnetMask = ScanData.MasterConfig.DefaultSlaveSubnetMask;
                cmd.MAC = scanSlave.scanInfo.Mac;

                this._service.SendNominateService(cmd, NominateFinished);
            }
        }

        /// <summary>
        /// Completion callback of the nominate request: closes the service, unlocks and starts a
        /// full rescan so the tree is rebuilt from fresh scan data.
        /// </summary>
        public void NominateFinished(IAsyncResult result)
        {
            if (this._service != null)
            {
                this._service.CloseService();
            }

            LockControl(false);
            dialog.PerformScan();
        }

        #endregion
    }

    /// <summary>
    /// One device's port-data result as shown in the tree. pdData starts as an empty list, so
    /// invalid or empty items can be walked without a null check and simply get no port rows.
    /// </summary>
    class TopoScanItem
    {
        internal PNScanSlave slave;

        internal bool valid;
        internal string errorMessage;

        internal List<PDRealData> pdData = new List<PDRealData>();
    }
}
