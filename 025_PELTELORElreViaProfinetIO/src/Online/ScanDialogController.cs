/*
 * Drives the slave-scan dialog: it scans the network below a master device, attaches a device
 * description to each scanned device, filters the results and can copy one chosen result onto a
 * configured slave in the project. Init must run before Scan, CopyToProject, CheckIPConfig or any
 * node rendering, because it loads the master configuration, the existing slaves and the vendor
 * and device IDs used for filtering. ScanDialog must be assigned before Scan, HideUsedSlaves or
 * SelectedNodes are set, since each of them calls back into the form. Scanned results are kept in
 * full, and only the filtered subset is passed to the form.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.Core.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Controller for slave- and module-scan dialog
    /// </summary>
    internal class ScanDialogController
    {
        // module type of head modules
        private const int HeadModuleType = 81;

        /// <summary>
        /// Device that is scanned from; it is resolved once in the constructor from the master
        /// info.
        /// </summary>
        private IDeviceObject _rootDevice;

        private IDeviceManager deviceManager;

        /// <summary>
        /// Master whose slaves are loaded as existing slaves and whose configuration supplies the
        /// IP and ident-number settings.
        /// </summary>
        private IDeviceManagerInfo masterInfo;

        // slaves, which are found in online-mode
        private List<PNScanInfo> scannedSlaves = new List<PNScanInfo>();

        // this list contains the scaninfo of all selected nodes
        private List<PNScanInfo> selectedNodes = new List<PNScanInfo>();
        /// <summary>
        /// Whenever the selection changes, copying is enabled only for exactly one node that has a
        /// device description; a null or empty list disables it.
        /// </summary>
        internal List<PNScanInfo> SelectedNodes
        {
            get
            {
                return this.selectedNodes;
            }
            set
            {
                this.selectedNodes = value;
                bool copyEnabled = (this.selectedNodes != null) && (this.selectedNodes.Count == 1);
                // Indexing the first element is reached only after the count check above has
                // passed.
                copyEnabled = copyEnabled && (this.selectedNodes[0].Devdesc != null);
                this.ScanDialog.EnableCopy(copyEnabled);
            }
        }

        // slaves, which exist already in project
        private List<SlaveConfig> existingSlaves = new List<SlaveConfig>();

        public IDeviceManager DeviceManager
        {
            get { return this.deviceManager; }
            set { this.deviceManager = value; }
        }

        /// <summary>
        /// One scanner instance is reused for every Scan call.
        /// </summary>
        private DeviceScanner scanner = new DeviceScanner();

        private MasterConfig masterConfig;
        internal MasterConfig MasterConfig
        {
            get
            {
                return this.masterConfig;
            }
            private set
            {
                this.masterConfig = value;
            }
        }

        /// <summary>
        /// An explicit connector is unwrapped to its device object; any other master object is cast
        /// straight to a device object.
        /// </summary>
        public ScanDialogController(IDeviceManagerInfo masterInfo)
        {
            this.masterInfo = masterInfo;
            if (masterInfo.IsExplicitConnector)
            {
                this._rootDevice = ((IExplicitConnector)masterInfo.Object).GetDeviceObject();
            }
            else
            {
                this._rootDevice = (IDeviceObject)masterInfo.Object;
            }
        }

        internal void ReloadExistingSlaves()
        {
            this.ReloadExistingSlaves(this._rootDevice);
        }

        /// <summary>
        /// Replaces the cached list of project slaves; Match compares station names against this
        /// list when used slaves are hidden.
        /// </summary>
        private void ReloadExistingSlaves(IDeviceObject rootDevice)
        {
            ConfigManager manager = ConfigController.GetInstance().ConfigManager;
            List<SlaveConfig> slaveConfigs = manager.LoadSlaves(this.masterInfo);
            this.existingSlaves = slaveConfigs;
        }

        /// <summary>
        /// Scan for Slaves
        /// </summary>
        internal void Scan()
        {
            // Stays empty if the scan or the filtering throws, so the finally block then clears
            // the dialog's list instead of showing stale rows.
            List<PNScanInfo> scannedResult = new List<PNScanInfo>();
            try
            {
                this.scannedSlaves = this.scanner.Scan(_rootDevice);
                this.UpdateDeviceDescriptions();
                // Filtering runs after descriptions are attached, so displayed nodes already carry
                // Devdesc.
                scannedResult = this.scannedSlaves.FindAll(Match);
            }
            catch (OnlineManagerException e)
            {
                SystemInstances.MessageService.Error(String.Format(ScanRes.ErrorDeviceConnection, e.Message), "ScanDialog.ErrorDeviceConnection");
                // The error is reported to the user and then rethrown, so the caller still sees
                // the failure.
                throw;
            }
            catch (Exception e)
            {
                SystemInstances.MessageService.Error(String.Format(ScanRes.UnexpectedError, e.Message), "ScanDialog.UnexpectedError");
                throw;
            }
            finally
            {
                this.scanDialog.DisplaySlaves(scannedResult);
            }
        }

        /// <summary>
        /// If no repository instance is available, every scanned entry keeps the Devdesc it already
        /// had.
        /// </summary>
        private void UpdateDeviceDescriptions()
        {
            // load possible slave-types from device repository
            IDeviceRepository repos = (IDeviceRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);
            if (repos != null)
            {
                foreach (PNScanInfo scanInfo in this.scannedSlaves)
                {
                    // Reads MasterConfig, which is only set by Init.
                    scanInfo.Devdesc = FindSlaveDevdesc(this.MasterConfig.ScanModuleIdentNrSupported, repos, scanInfo);
                }
            }
        }

        /// <summary>
        /// Picks the best-matching description among the head-module descriptions for the scanned
        /// vendor and product. With ident-number support, the scanned device must report an ident
        /// number, otherwise the result is null. Only descriptions whose head ident number equals
        /// it are considered. Without support, every match is a candidate. Among the candidates,
        /// the highest Version by String.Compare wins, so of "V2.1" and "V2.3" the later one is
        /// chosen. No candidates gives null.
        /// </summary>
        internal static IDeviceDescription FindSlaveDevdesc(bool scanModuleIdentNrSupported, IDeviceRepository repos, PNScanInfo scanInfo)
        {
            string gsdId = DevicePNIOScanFactory.CreateDeviceID(scanInfo.iVendorId, scanInfo.iProductID);
            List<IDeviceDescription> devdesc = GetMatchingDevdescs(repos, scanInfo.iVendorId, scanInfo.iProductID);
            if (scanModuleIdentNrSupported)
            {
                if (scanInfo.hasIdentNr)
                {
                    IDeviceDescription selectedDevdesc = null;
                    foreach (IDeviceDescription item in devdesc)
                    {
                        uint currentIdentNr = GetIdentNr(item);
                        if (currentIdentNr == scanInfo.IdentNr)
                        {
                            // A tie in version keeps the first description found.
                            if (selectedDevdesc == null || String.Compare(selectedDevdesc.DeviceIdentification.Version, item.DeviceIdentification.Version) < 0)
                            {
                                selectedDevdesc = item;
                            }
                        }
                    }
                    return selectedDevdesc;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                IDeviceDescription selectedDevdesc = null;
                PELTELOR.ElreVia.Core.Device.IDeviceIdentification selectedIdent = null;
                foreach (IDeviceDescription item in devdesc)
                {
                    if (selectedIdent == null || String.Compare(selectedIdent.Version, item.DeviceIdentification.Version) < 0)
                    {
                        selectedIdent = item.DeviceIdentification;
                        selectedDevdesc = item;
                    }
                }
                return selectedDevdesc;
            }
        }

        /// <summary>
        /// Returns ModuleIdentNumber from the first head-module connector whose module-parameter
        /// struct exists. Head connectors without that struct are skipped, and 0 is returned when
        /// none qualifies.
        /// </summary>
        internal static uint GetIdentNr(IDeviceDescription dev)
        {
            foreach (IConnector c in dev.Connectors)
            {
                if (c.ModuleType == HeadModuleType)
                {
                    ParameterSetAdapter parameters = new ParameterSetAdapter(c.HostParameterSet as IParameterSet2);
                    StructParameter moduleData = parameters.ReadStruct(Parameters.ModuleParameters.Id);
                    if (moduleData.Exists)
                    {
                        return (uint)moduleData.ReadNumber<uint>("ModuleIdentNumber");
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Collects every repository description whose Id starts with the built ID, compared
        /// case-insensitively, and whose identification type is the head module type. The list may
        /// be empty but is never null.
        /// </summary>
        internal static List<IDeviceDescription> GetMatchingDevdescs(IDeviceRepository repos, int iVendorID, int iProductID)
        {
            IDeviceDescription goodDevdesc = null;
            IDeviceCollection list = repos.GetAllDevices();
            List<IDeviceDescription> devdescs = new List<IDeviceDescription>();
            string gsdId = DevicePNIOScanFactory.CreateDeviceID(iVendorID, iProductID).ToUpperInvariant();
            foreach (IDeviceDescription dev in list)
            {
                if (dev.DeviceIdentification.Id.ToUpperInvariant().StartsWith(gsdId)
                    && dev.DeviceIdentification.Type == HeadModuleType)
                {
                    goodDevdesc = dev;
                    devdescs.Add(goodDevdesc);
                }
            }
            return devdescs;
        }


        /// <summary>
        /// Splits on the first two underscores, for example "A_B_C_D" gives vendor "A", device "B"
        /// and DAP item "C_D", and returns true. A leading underscore or a missing second
        /// underscore returns false. For "A_B", vendorID is already set to "A" when false is
        /// returned.
        /// </summary>
        internal static bool SplitDevdescID(string devdescID, ref string vendorID, ref string deviceID, ref string dapItemID)
        {
            int firstUnderscoreIdx = devdescID.IndexOf('_');
            if (firstUnderscoreIdx > 0)
            {
                vendorID = devdescID.Substring(0, firstUnderscoreIdx);
                int secondUnderscoreIdx = devdescID.IndexOf('_', firstUnderscoreIdx + 1);
                if (secondUnderscoreIdx > 0)
                {
                    deviceID = devdescID.Substring(firstUnderscoreIdx + 1, secondUnderscoreIdx - (firstUnderscoreIdx + 1));
                    dapItemID = devdescID.Substring(secondUnderscoreIdx + 1);
                    return true;
                }
            }

            return false;
        }


        private DeviceScanForm scanDialog;

        public DeviceScanForm ScanDialog
        {
            get { return this.scanDialog; }
            set { this.scanDialog = value; }
        }

        private bool hideUsedSlaves = false;
        /// <summary>
        /// Setting this re-filters the full scan result and redisplays it at once, with no new
        /// scan.
        /// </summary>
        public bool HideUsedSlaves
        {
            get
            {
                return this.hideUsedSlaves;
            }
            set
            {
                this.hideUsedSlaves = value;
                List<PNScanInfo> scannedResult = this.scannedSlaves.FindAll(Match);
                this.scanDialog.DisplaySlaves(scannedResult);
            }
        }


        /// <summary>
        /// Match-function used to filter the slaves.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        private bool Match(PNScanInfo match)
        {
            // Only devices with exactly the vendor and device IDs passed to Init are shown.
            bool correctDeviceType = (match.iProductID == this.deviceID) && (match.iVendorId == this.vendorID);
            if (correctDeviceType)
            {
                if (this.HideUsedSlaves)
                {
                    // also filter already used slaves
                    SlaveConfig slaveConfig = this.existingSlaves.Find(delegate(SlaveConfig existingSlave)
                    {
                        // A scanned device counts as used when its station name equals that of any
                        // slave already in the project.
                        return (match.StationName == existingSlave.slaveCom.StationName);
                    }
                    );
                    return (slaveConfig == null);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        private uint deviceID;
        private uint vendorID;

        /// <summary>
        /// Order matters here: it stores the slave and the ID filter, reloads the existing slaves,
        /// then loads the master configuration that the scan and IP checks read.
        /// </summary>
        internal void Init(IDeviceManagerInfo slaveInfo, uint deviceID, uint vendorID)
        {
            this.slaveInfo = slaveInfo;
            this.deviceID = deviceID;
            this.vendorID = vendorID;
            this.ReloadExistingSlaves();

            // initialize the masterConfig used for validations
            ConfigManager manager = ConfigController.GetInstance().ConfigManager;
            this.masterConfig = manager.LoadMasterConfig(this.masterInfo);
        }

        private IDeviceManagerInfo slaveInfo;

        /// <summary>
        /// Copy the selected slave to the project-tree
        /// </summary>
        /// <returns></returns>
        internal bool CopyToProject()
        {
            bool singleSelection = ((this.selectedNodes != null) && (this.selectedNodes.Count == 1));
            if (singleSelection)
            {
                PNScanInfo selectedNode = this.selectedNodes[0];

                // check ip-configuration
                uint masterIP = IPTool.ConvertIPBytes(this.masterConfig.IPAddress);
                uint masterSubnetMask = IPTool.ConvertIPBytes(this.masterConfig.DefaultSlaveSubnetMask);
                uint masterNetworkID = masterIP & masterSubnetMask;

                uint slaveIP = IPTool.ConvertIPBytes(selectedNode.IPAddress);
                uint slaveSubnetMask = IPTool.ConvertIPBytes(selectedNode.SubnetMask);
                uint slaveNetworkID = slaveIP & slaveSubnetMask;

                if (masterNetworkID != slaveNetworkID)
                {
                    SystemInstances.MessageService.Error(ScanRes.ErrorSubnetMismatch, "ScanDialog.ErrorSubnetMismatch");
                    return false;
                }

                // Writes into the slave chosen in Init, not into the scanned device.
                UpdateSlave(this.slaveInfo.ProjectHandle, this.slaveInfo.ObjectGuid, selectedNode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same network comparison as CopyToProject, and also rejects a slave IP that
        /// converts to 0.
        /// </summary>
        internal bool CheckIPConfig(PNScanInfo scanInfo)
        {
            // check ip-configuration
            uint masterIP = IPTool.ConvertIPBytes(this.masterConfig.IPAddress);
            uint masterSubnetMask = IPTool.ConvertIPBytes(this.masterConfig.DefaultSlaveSubnetMask);
            uint masterNetworkID = masterIP & masterSubnetMask;

            uint slaveIP = IPTool.ConvertIPBytes(scanInfo.IPAddress);
            uint slaveSubnetMask = IPTool.ConvertIPBytes(scanInfo.SubnetMask);
            uint slaveNetworkID = slaveIP & slaveSubnetMask;

            bool isSlaveConfigValid = (slaveIP != 0) && (masterNetworkID == slaveNetworkID);
            return isSlaveConfigValid;
        }

        /// <summary>
        /// Update the device description and the identification parameters of the slave.
        /// </summary>
        /// <param name="scanInfo"></param>
        internal void UpdateSlave(int projectHandle, Guid guid, PNScanInfo scanInfo)
        {
            //update devdesc variant
            UpdateManager2.UpdateDevdesc(projectHandle, guid, scanInfo.Devdesc.DeviceIdentification);

            //update identification parameters
            ConfigManager manager = ConfigController.GetInstance().ConfigManager;
            manager.InitSlaveIdentification(projectHandle, guid, scanInfo);
        }
    }
}
