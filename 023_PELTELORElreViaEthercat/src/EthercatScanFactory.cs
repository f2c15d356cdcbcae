/*
 * Provides EtherCAT behaviour to a device scan dialog. It turns scanning on for the master type
 * and, when the selected device allows alias scanning, adds an editable station alias column and
 * an assign button for slaves. It also writes entered aliases into connector parameters and
 * arranges a flat list of scanned devices into a tree. DeviceSelectChanged stores the selected
 * row's alias and auto-increment texts in fields that the button's click handler parses, so a row
 * must be selected before the click sends anything. A send disables the top-level window until
 * ServiceFinished runs, either from the service callback or from a 10-second watchdog.
 * ScanDevicesToTree matches descriptions, attaches modules to the preceding slave, then hands
 * ordering to the recursive AddScanDevice.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// One instance serves both interfaces and keeps dialog state between calls: the button, the
    /// selected addresses, the column descriptors, the service and the watchdog.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{22322356-DEF0-4f19-9298-98C81345039B}")]
    class EthercatScanFactory : IDeviceScannerFactory, IDeviceScannerTree
    {
        /// <summary>
        /// Cached control list returned to the dialog; it is rebuilt only when empty or when its
        /// first control has been disposed.
        /// </summary>
        private List<Control> _controlslist = new List<Control>();
        /// <summary>
        /// Stays null until GetAdditionalControls creates it; the click and completion paths walk
        /// up from it to the top-level control.
        /// </summary>
        private Button _btAssignAddress;

        /// <summary>
        /// Reused for every write; MasterGuid and SlaveAddress are overwritten before each send.
        /// </summary>
        private ETCServices _service = new ETCServices();
        /// <summary>
        /// Alias text from the selected row or from CheckInput; parsed as ushort when the button is
        /// clicked.
        /// </summary>
        private string _stAliasAddr = String.Empty;
        /// <summary>
        /// Auto-increment address text taken from the hidden column of the selected row; it becomes
        /// the service's SlaveAddress.
        /// </summary>
        private string _stAutoIncAddr = String.Empty;

        /// <summary>
        /// Recreated on each GetAdditionalParameters call; DeviceSelectChanged recognizes row
        /// values by comparing against their parameter IDs.
        /// </summary>
        private DeviceScanAdditionalParameters _tableAliasAddr;
        private DeviceScanAdditionalParameters _tableAutoIncAddr;
        private DeviceScanAdditionalParameters _tablePortStatus;

        /// <summary>
        /// A single timer instance; its Tick handler is attached on each successful send and
        /// detached again when the write finishes or times out.
        /// </summary>
        private System.Windows.Forms.Timer _watchdogTimer = new System.Windows.Forms.Timer();

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Returns true only for the master type, while bMatch reports through GetMatch whether the
        /// type is slave, master or module.
        /// </summary>
        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = this.GetMatch(iDeviceType);
            if (iDeviceType == ETCConstants.MASTER_TYPE)
            {
                return true;
            }
            return false;
        }

        public bool GetMatch(int iDeviceType)
        {
            if (iDeviceType == ETCConstants.SLAVE_TYPE || iDeviceType == ETCConstants.MASTER_TYPE || iDeviceType == ETCConstants.MODULE_TYPE)
                return true;
            return false;
        }

        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Stores the text as the alias and returns false only when it parses as a ushort above
        /// zero, that is 1 to 65535. "0", "70000", "-3" or "abc" return true and leave the stored
        /// alias unchanged.
        /// </summary>
        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            ushort uiTemp;

            if (ushort.TryParse(stData, out uiTemp))
            {
                if (uiTemp > 0)
                {
                    _stAliasAddr = stData;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Both stored texts must parse as ushort, and the alias must lie in 1..65534, or nothing
        /// happens. For example, alias "12" with auto-increment "65535" sends alias 12 to slave
        /// address 65535.
        /// </summary>
        private void btAssignAddress_MouseClick(object sender, EventArgs e)
        {
            ushort AliasAddress = 0;
            ushort AutoIncAddress = 0;
            IProject project;

            try
            {
                if (ushort.TryParse(_stAliasAddr, out AliasAddress) && ushort.TryParse(_stAutoIncAddr, out AutoIncAddress))
                {
                    if (AliasAddress > 0 && AliasAddress < 65535)
                    {

                        // Needs a primary project with exactly one selected node; otherwise the
                        // handler returns without sending and without touching the window.
                        project = APEnvironment.Engine.Projects.PrimaryProject;

                        if (project == null)
                            return;

                        ISVNode[] scannodes = project.SelectedSVNodes;

                        if (scannodes == null || scannodes.Length != 1)
                            return;


                        // The selected node's stub supplies the master GUID the service addresses.
                        IMetaObjectStub masterstub = scannodes[0].GetMetaObjectStub();

                        if (masterstub != null)
                        {
                            _service.MasterGuid = masterstub.ObjectGuid;
                            _service.SlaveAddress = AutoIncAddress;
                            ETCAliasAddressCommand AliasAddressCommand = new ETCAliasAddressCommand(AliasAddress, true);
                            // If the send is refused, the service is closed at once and the window
                            // stays enabled. Otherwise ServiceFinished is the completion callback.
                            if (!_service.SendAliasAddressService(AliasAddressCommand, new System.AsyncCallback(this.ServiceFinished)))
                            {
                                _service.CloseService();
                            }
                            else
                            {
                                // Ten seconds for the write; if no completion arrives first,
                                // watchdog_Tick reports an error and runs the same finish path.
                                _watchdogTimer.Interval = 10000;
                                _watchdogTimer.Tick += new EventHandler(watchdog_Tick);
                                _watchdogTimer.Start();
                                // Climbs to the top-level control and disables it so no other
                                // input happens while the write is running; ServiceFinished
                                // enables it again.
                                Control c = _btAssignAddress;
                                while (c.Parent != null) c = c.Parent;
                                c.Enabled = false;
                            }
                        }
                    }
                }
            }
            catch { _service.CloseService(); }
        }

        /// <summary>
        /// Runs when a write takes longer than the interval. It stops and detaches the timer, shows
        /// the expired message, and passes null to ServiceFinished so no success message follows.
        /// </summary>
        void watchdog_Tick(object sender, EventArgs e)
        {
            System.Windows.Forms.Timer watchdog = sender as System.Windows.Forms.Timer;

            if (watchdog != null)
            {
                watchdog.Stop();
                watchdog.Tick -= new EventHandler(watchdog_Tick);
                APEnvironment.MessageService.Error(Strings.MessageWriteEEpromWatchdogExpired, "MessageWriteEEpromWatchdogExpired");
                this.ServiceFinished(null);
            }
        }

        /// <summary>
        /// Shared end of a write from both the async callback and the watchdog. It stops the timer,
        /// detaches its handler and re-enables the top-level window. Removing a handler that is not
        /// attached has no effect on the event.
        /// </summary>
        public void ServiceFinished(IAsyncResult result)
        {
            _watchdogTimer.Stop();
            _watchdogTimer.Tick -= new EventHandler(watchdog_Tick);
            Control c = _btAssignAddress;
            while (c.Parent != null) c = c.Parent;
            c.Enabled = true;

            // The success message appears only for a real completion whose AsyncState is an
            // ETCOnlineService; the watchdog's null result skips it.
            if (result != null && result.AsyncState is ETCOnlineService)
            {
                APEnvironment.MessageService.Information(Strings.MessageWriteEEprom, "MessageWriteEEprom");
            }

            // Closing here pairs with every accepted send, so the service is closed whether the
            // write finished or timed out.
            if (_service != null)
            {
                _service.CloseService();
            }
        }
        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Looks only at the first selected node's object. It returns true as soon as any
        /// connector's host parameter set holds the scan-alias parameter with a value that
        /// Boolean.TryParse reads as true, such as "True". A missing, empty or unparsable value
        /// counts as false.
        /// </summary>
        bool ScanAliasEnabled()
        {
            IProject project;
            ISVNode[] selectednodes;
            IMetaObject selected;

            project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return false;
            selectednodes = project.SelectedSVNodes;
            if (selectednodes == null || selectednodes.Length == 0)
                return false;
            // The object is opened for reading only; a null result or a non-device object gives
            // false.
            selected = APEnvironment.ObjectMgr.GetObjectToRead(selectednodes[0].ProjectHandle, selectednodes[0].ObjectGuid);
            if (selected != null && selected.Object is IDeviceObject)
            {

                foreach (IConnector connector in (selected.Object as IDeviceObject).Connectors)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SCANALIASADDRESS))
                    {
                        bool enableScanAlias = false;
                        IParameter scanaliasaddress = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SCANALIASADDRESS);
                        if (scanaliasaddress != null && !String.IsNullOrEmpty(scanaliasaddress.Value))
                        {
                            // A failed parse leaves enableScanAlias false, so text such as "1"
                            // does not enable alias scanning.
                            Boolean.TryParse(scanaliasaddress.Value, out enableScanAlias);
                        }
                        if (enableScanAlias)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when alias scanning is off for the selection or the type is not a slave.
        /// The same button is returned on later calls and is only rebuilt after the dialog has
        /// disposed it.
        /// </summary>
        public List<System.Windows.Forms.Control> GetAdditionalControls(int iDeviceType)
        {

            if (!ScanAliasEnabled())
            {
                return null;
            }

            if (iDeviceType == ETCConstants.SLAVE_TYPE)
            {
                if (_controlslist.Count == 0 || _controlslist[0].IsDisposed)
                {
                    _controlslist.Clear();
                    _btAssignAddress = new System.Windows.Forms.Button();
                    // 
                    // _btAssignAddress
                    // 
                    this._btAssignAddress.Name = "_btAssignAddress";
                    this._btAssignAddress.Size = new System.Drawing.Size(133, 24);
                    this._btAssignAddress.TabIndex = 2;
                    this._btAssignAddress.Text = Strings.ButtonScanAssignAddress;
                    this._btAssignAddress.UseVisualStyleBackColor = true;
                    _btAssignAddress.MouseClick += new System.Windows.Forms.MouseEventHandler(btAssignAddress_MouseClick);
                    // Starts disabled; DeviceSelectChanged enables it once a non-empty parameter
                    // list for a selected row arrives.
                    _btAssignAddress.Enabled = false;

                    _controlslist.Add(_btAssignAddress);
                }
                return _controlslist;
            }
            return null;
        }
        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Describes three extra columns for slave rows: an editable alias column at index 2, and
        /// hidden auto-increment and port-status columns at 3 and 4. ScanDevicesToTree later reads
        /// the port-status values, and the click handler uses the auto-increment value.
        /// </summary>
        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            if (!ScanAliasEnabled())
            {
                return null;
            }
            if (iDeviceType == ETCConstants.SLAVE_TYPE)
            {
                _tableAliasAddr = new DeviceScanAdditionalParameters();
                _tableAliasAddr.stColumnName = Strings.ColumnScanAliasAddress;
                _tableAliasAddr.bEditable = true;
                _tableAliasAddr.alignment = HorizontalAlignment.Left;
                _tableAliasAddr.nIndex = 0;
                _tableAliasAddr.nColumnIndex = 2;
                // The parameter ID ties each column to the matching value in a scanned device's
                // parameter list and in DeviceSelectChanged.
                _tableAliasAddr.lParameterID = (uint)ETCConstants.ETC_STATIONALIAS;

                _tableAutoIncAddr = new DeviceScanAdditionalParameters();
                _tableAutoIncAddr.stColumnName = string.Empty;
                _tableAutoIncAddr.bEditable = false;
                _tableAutoIncAddr.bHidden = true;
                _tableAutoIncAddr.alignment = HorizontalAlignment.Left;
                _tableAutoIncAddr.nIndex = 0;
                _tableAutoIncAddr.nColumnIndex = 3;
                _tableAutoIncAddr.lParameterID = (uint)ETCConstants.ETC_AUTOINCPARAADR;

                _tablePortStatus = new DeviceScanAdditionalParameters();
                _tablePortStatus.stColumnName = String.Empty;
                _tablePortStatus.bEditable = false;
                _tablePortStatus.bHidden = true;
                _tablePortStatus.alignment = HorizontalAlignment.Left;
                _tablePortStatus.nIndex = 0;
                _tablePortStatus.nColumnIndex = 4;
                _tablePortStatus.lParameterID = (uint)ETCConstants.ETC_PORTSTATUS;

                List<DeviceScanAdditionalParameters> liDS = new List<DeviceScanAdditionalParameters>();
                liDS.Add(_tableAliasAddr);
                liDS.Add(_tableAutoIncAddr);
                liDS.Add(_tablePortStatus);
                // New column descriptors invalidate any earlier selection, so the button is
                // disabled until the next DeviceSelectChanged.
                if (_btAssignAddress != null)
                    _btAssignAddress.Enabled = false;
                return liDS;
            }
            return null;
        }

        #endregion

        # region IDeviceScannerFactory Members

        /// <summary>
        /// For every station-alias entry in the list, writes its text into the alias parameter of
        /// each connector of the device whose role is not Parent. When the parameter is missing, it
        /// is first added as a read/write std:WORD in the "General" section. The method returns
        /// false on every path, including a null device or one with no connectors.
        /// </summary>
        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice)
        {
            if (device == null || device.Connectors.Count == 0)
                return false;

            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                if (param.lParameterID == ETCConstants.ETC_STATIONALIAS)
                {
                    foreach (IConnector con in device.Connectors)
                    {
                        if (con.ConnectorRole != ConnectorRole.Parent)
                        {
                            IParameter aliasparam = null;
                            if (con != null)
                            {
                                if (con.HostParameterSet.Contains(ETCConstants.ETC_STATIONALIAS))
                                {
                                    aliasparam = con.HostParameterSet.GetParameter(ETCConstants.ETC_STATIONALIAS);
                                }
                                else
                                {
                                    IParameterSet2 pset2 = null;
                                    IStringTable ps2strtable = null;

                                    // The cast is guarded; if the host parameter set is not an
                                    // IParameterSet2, pset2 and the string table both stay null.
                                    try
                                    {
                                        pset2 = (IParameterSet2)con.HostParameterSet;
                                        ps2strtable = pset2.StringTable;
                                    }
                                    catch { }

                                    // The section is looked up by name and created when absent, so
                                    // repeated saves reuse one "General" section.
                                    IParameterSection2 section = SectionHelper.GetOrCreateSection(pset2, null, "General");

                                    if (section != null)
                                    {


                                        // Two string references are built, an empty one and one
                                        // holding the alias description constant, and both are
                                        // passed to AddParameter.
                                        IStringRef strempty = ps2strtable.CreateStringRef(String.Empty, String.Empty, String.Empty);
                                        IStringRef strlongdescr = ps2strtable.CreateStringRef(String.Empty, String.Empty, ETCConstants.ETC_DESCR_STATIONALIAS);
                                        aliasparam = pset2.AddParameter(ETCConstants.ETC_STATIONALIAS,
                                                                          strlongdescr,
                                                                          strempty,
                                                                          AccessRight.ReadWrite,
                                                                          AccessRight.ReadWrite,
                                                                          ChannelType.None,
                                                                          "std:WORD",
                                                                          section);
                                    }
                                }
                                if (aliasparam != null)
                                {
                                    // The entered text is stored unchanged, so "12" becomes the
                                    // parameter value "12".
                                    aliasparam.Value = param.stValue;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Accepts every parameter list without filtering.
        /// </summary>
        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            return true;
        }

        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// Copies the alias and auto-increment texts from the selected row by matching parameter
        /// IDs against the current column descriptors. A null list changes nothing. An empty list
        /// disables the button, and any non-empty list enables it.
        /// </summary>
        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {

            if (paramlist != null)
            {
                foreach (DeviceScanAdditionalParameters param in paramlist)
                {
                    // Before GetAdditionalParameters has run, the descriptors are null and no text
                    // is taken.
                    if (_tableAliasAddr != null && _tableAliasAddr.lParameterID == param.lParameterID)
                    {
                        _stAliasAddr = param.stValue;
                    }

                    if (_tableAutoIncAddr != null && _tableAutoIncAddr.lParameterID == param.lParameterID)
                    {
                        _stAutoIncAddr = param.stValue;
                    }
                }
                if (_btAssignAddress != null)
                {
                    _btAssignAddress.Enabled = paramlist.Count > 0;
                }
            }

        }

        #endregion

        #region IDeviceScannerFactory Members

        /// <summary>
        /// The identify, nominate and upload features are reported unavailable for every device
        /// type.
        /// </summary>
        public bool IdentifyButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool NominateButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool UploadDeviceDescriptionAvailable(int iDeviceType)
        {
            return false;
        }

        /// <summary>
        /// Asks the caller to use its default conversion; the returned empty string is not meant as
        /// a value.
        /// </summary>
        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            bUseDefaultConverter = true;
            return string.Empty;
        }

        /// <summary>
        /// Likewise hands parameter-to-bytes conversion back to the default converter.
        /// </summary>
        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            bUseDefaultConverter = true;
            return null;
        }

        /// <summary>
        /// No device type name is derived from vendor, product or revision here.
        /// </summary>
        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            return string.Empty;
        }

        /// <summary>
        /// No description converter is supplied.
        /// </summary>
        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }

        /// <summary>
        /// Reports the nominate click as handled without doing anything, while the identify click
        /// below reports false.
        /// </summary>
        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return true;
        }

        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {

            return false;
        }

        public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {

        }

        #endregion

        #region IDeviceScannerTree Members

        /// <summary>
        /// Returns true when the two connectors share any interface name: equal primary interfaces,
        /// one primary found in the other's additional list, or an overlap of the two additional
        /// lists. The test is symmetric, so argument order does not change the result. Example:
        /// primaries "A" and "C" with additional lists {"B"} and {"B"} fail the first three tests
        /// and match on "B".
        /// </summary>
        internal static bool CheckMatchInterface(IConnector7 parentConnector, IConnector7 childConnector)
        {
            if (parentConnector.Interface == childConnector.Interface)
            {
                return true;
            }

            foreach (String interf in parentConnector.AdditionalInterfaces)
            {
                if (interf == childConnector.Interface)
                {
                    return true;
                }
            }

            // Used as a set of the child's additional interfaces so the last loop can test for
            // overlap by key lookup.
            LDictionary<string, string> childConInterTable = new LDictionary<string, string>();
            foreach (String interf in childConnector.AdditionalInterfaces)
            {
                if (interf == parentConnector.Interface)
                {
                    return true;
                }
                childConInterTable[interf] = string.Empty;
            }

            foreach (String interf in parentConnector.AdditionalInterfaces)
            {
                if (childConInterTable.ContainsKey(interf))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps one scanned device with port information decoded from its port status and with
        /// counters used to index its children.
        /// </summary>
        public class EthercatDevice
        {
            /// <summary>
            /// Raw value of the hidden port-status column; it stays 0 when the value is missing or
            /// unparsable.
            /// </summary>
            public uint uiPortStatus;
            /// <summary>
            /// Number of ports whose two-bit field in the status equals binary 10.
            /// </summary>
            public uint uiMaxPorts;
            /// <summary>
            /// Set to 1 by AddScanDevice and raised once for each port it follows; compared with
            /// uiMaxPorts to decide when to return.
            /// </summary>
            public uint uiActualPort;
            public bool bPort1;
            public bool bPort2;
            public bool bPort3;
            public bool bPort4;

            /// <summary>
            /// Next index for ordinary children; uiFixedDeviceCount does the same for children
            /// under fixed adapters.
            /// </summary>
            public uint uiSubDeviceCount;
            public uint uiFixedDeviceCount;

            public IScannedDevice device;
        }

        /// <summary>
        /// Consumes liEtcDevices from the front to build the tree. Under a connector, a slave that
        /// has a description must have a Child-role connector matching that connector. If it does
        /// not, the call returns and leaves the device for a caller's port. Each accepted device is
        /// removed, attached to its parent, and its ports 4, 2 and 3 are followed in that order by
        /// recursive calls that consume the devices after it. When the ports followed reach
        /// uiMaxPorts the call returns; otherwise the next device is placed under the same
        /// connector.
        /// </summary>
        internal void AddScanDevice(Object parentdevice, List<EthercatDevice> liEtcDevices, IConnector parentCon)
        {
                while (liEtcDevices.Count > 0)
                {
                    var curetcdev = liEtcDevices[0];
                    // No check at the top level, where parentCon is null; every head device is
                    // accepted there, so each top-level call removes at least one device.
                    if(parentCon != null && curetcdev.device.DevDesc != null && curetcdev.device.DevDesc.DeviceIdentification.Type == ETCConstants.SLAVE_TYPE)
                    {
                        bool isMatch = false;
                        foreach (IConnector connector in curetcdev.device.DevDesc.Connectors)
                        {
                            if (connector.ConnectorRole == ConnectorRole.Child)
                            {
                                if (CheckMatchInterface(connector as IConnector7, parentCon as IConnector7))
                                {
                                    isMatch = true;
                                }
                            }
                        }
                        if (!isMatch)
                        {
                            return;
                        }
                    }
                    // Removed before attaching, so recursive calls see the following device at
                    // index 0.
                    liEtcDevices.Remove(curetcdev);
                // Modules and types 162 and 163 were already attached in ScanDevicesToTree, and
                // devices without a description are not attached here.
                if (curetcdev.device.DevDesc != null &&
                    curetcdev.device.DeviceType != ETCConstants.MODULE_TYPE &&
                    curetcdev.device.DeviceType != 162 &&
                    curetcdev.device.DeviceType != 163)
                {
                    if (parentdevice is EthercatDevice)
                    {
                        (parentdevice as EthercatDevice).device.AddSubDevice(curetcdev.device);
                        // Set connector ID (not necessary for ExplicitDevice Groups (fixed order). These ports start with 0-x)
                        if (parentCon != null && parentCon.IsExplicit)
                        { curetcdev.device.ExplicitConnectorID = parentCon.ConnectorId; }

                        // Reached with an EthercatDevice parent only from the recursive calls,
                        // where parentCon is always set.
                        bool IsFixedAdapter = false;
                        foreach (IAdapter adapter in parentCon.Adapters)
                        {
                            if (adapter as IFixedAdapter != null)
                            {
                                int fixedCount = 0;
                                foreach (IConnector connector in (parentdevice as EthercatDevice).device.DevDesc.Connectors)
                                {
                                    if (connector.ConnectorRole != ConnectorRole.Child && connector.IsExplicit)
                                    {
                                        fixedCount++;
                                    }

                                }
                                // Children under a fixed adapter are numbered after the parent's
                                // explicit non-Child connectors. With 2 such connectors, the first
                                // fixed child gets index 2 and the second gets 3.
                                curetcdev.device.Index = fixedCount + (int)(parentdevice as EthercatDevice).uiFixedDeviceCount++;
                                IsFixedAdapter = true;
                            }
                        }
                        if (!IsFixedAdapter)
                        {
                            // Otherwise children are numbered 0, 1, 2 in the order they are
                            // attached.
                            curetcdev.device.Index = (int)(parentdevice as EthercatDevice).uiSubDeviceCount++;
                        }
                    }

                    // At the top level the parent is the result list, and a device's index is its
                    // position in that list.
                    if (parentdevice as List<EthercatDevice> != null)
                    {
                        List<EthercatDevice> lidev = parentdevice as List<EthercatDevice>;
                        curetcdev.device.Index = lidev.Count;
                        lidev.Add(curetcdev);
                    }

                    // Maps port keys to this device's non-Child connectors. A slave-type connector
                    // takes key 2, a port-number parameter gives its own key, and the
                    // parent-module connector with ID 100 takes key 3. A later connector with the
                    // same key replaces an earlier one.
                    Dictionary<int, IConnector> portlist = new Dictionary<int, IConnector>();

                    foreach (IConnector connector in curetcdev.device.DevDesc.Connectors)
                    {
                        if (connector.ConnectorRole != ConnectorRole.Child)
                        {
                            if (connector.ModuleType == ETCConstants.SLAVE_TYPE)
                            {
                                portlist[2] = connector;
                            }

                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_PORTNUMBER))
                            {
                                string strportnumber = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER).Value;
                                if (!String.IsNullOrEmpty(strportnumber))
                                {
                                    int portnumber;
                                    // Unparsable port text leaves 0, a key that is never followed.
                                    Int32.TryParse(strportnumber, out portnumber);
                                    portlist[portnumber] = connector;
                                }
                            }
                            else if (connector.ModuleType == ETCConstants.MODULE_TYPE_PARENT && connector.ConnectorId == 100)
                            {
                                // QuameVik Devices
                                portlist[3] = connector;
                            }
                        }
                    }
                    curetcdev.uiActualPort = 1;
                    // A port is followed only when it is open in the status and a connector exists
                    // for it.
                    if (curetcdev.bPort4 && portlist.ContainsKey(4))
                    {
                        curetcdev.uiActualPort++;
                        AddScanDevice(curetcdev, liEtcDevices, portlist[4]);
                    }
                    if (curetcdev.bPort2 && portlist.ContainsKey(2))
                    {
                        curetcdev.uiActualPort++;
                        AddScanDevice(curetcdev, liEtcDevices, portlist[2]);
                    }
                    if (curetcdev.bPort3 && portlist.ContainsKey(3))
                    {
                        curetcdev.uiActualPort++;
                        AddScanDevice(curetcdev, liEtcDevices, portlist[3]);
                    }
                    // Example: open ports 1 and 2 give uiMaxPorts 2; following port 2 raises
                    // uiActualPort to 2 and the call returns. A device with only port 1 open
                    // returns straight after itself.
                    if (curetcdev.uiActualPort >= curetcdev.uiMaxPorts)
                    {
                        return;
                    }
                }
            }
        }



        /// <summary>
        /// Works in three passes over the scanned devices. The first pass matches each device to
        /// descriptions and renames it, or flags it and puts it in liUnknownDevs; it also drops
        /// some modules. The second pass decodes port status and attaches modules and types 162 and
        /// 163 to the preceding device. The third pass builds the tree with AddScanDevice, using
        /// liUnknownDevs as the root list. The result holds the unknown devices first, followed by
        /// the top-level tree devices.
        /// </summary>
        public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
        {

            LList<IDeviceDescription> alldevices = DevDescFilter.EthercatSlaves;
            List<EthercatDevice> liEtcDevices = new List<EthercatDevice>();
            // Used to turn a description's revision parameter text into a number.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            foreach (IScannedDevice device in scannedDevices)
            {
                EthercatDevice etcdevice = new EthercatDevice();
                etcdevice.device = device;
                liEtcDevices.Add(etcdevice);
            }

            EthercatDevice parentdevice = null;
            List<EthercatDevice> liUnknownDevs = new List<EthercatDevice>();

            // Iterates over a copy because modules may be removed from liEtcDevices inside the
            // loop.
            foreach (EthercatDevice etcdevice in liEtcDevices.ToArray())
            {

                List<IDeviceDescription> descriptionlist = new List<IDeviceDescription>();

                foreach (DeviceScanAdditionalParameters param in etcdevice.device.AdditionalParams)
                {
                    // Makes the alias editable in every scanned device's parameter list, whether
                    // or not a description is found.
                    if (param.lParameterID == ETCConstants.ETC_STATIONALIAS)
                    {
                        param.bEditable = true;
                    }
                }

                bool bMatch = false;
                IDeviceDescription matchdevdesc = null;

                foreach (IDeviceDescription devdesc in alldevices)
                {
                    // First attempt: the uppercased description Id must start with the uppercased
                    // device type name, and the types must be equal. Every hit is collected, and
                    // the last hit becomes matchdevdesc.
                    if (devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(etcdevice.device.DeviceTypeName.ToUpperInvariant()) &&
                        devdesc.DeviceIdentification.Type == etcdevice.device.DeviceType)
                    {
                        matchdevdesc = devdesc;
                        descriptionlist.Add(devdesc);
                        bMatch = true;
                    }
                }

                if (!bMatch && etcdevice.device.DeviceType == ETCConstants.SLAVE_TYPE)
                {
                    // Identifier from the hex vendor ID and the product ID padded to eight hex
                    // digits. Vendor 2 and product 0x1A give "2_0000001A".
                    string deviceident = etcdevice.device.VendorId.ToString("X") + "_" + etcdevice.device.ProductID.ToString("X").PadLeft(8, '0');

                    foreach (IDeviceDescription devdesc in alldevices)
                    {
                        if (devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(deviceident) &&
                            devdesc.DeviceIdentification.Type == etcdevice.device.DeviceType)
                        {
                            // 0xff matches no case below. A description without both revision
                            // parameters is not matched. bMatch is reset for each description;
                            // matchdevdesc keeps whether any description matched.
                            byte reviFlags = 0xff;
                            bMatch = false;
                            // Each connector that carries both revision parameters overwrites
                            // bMatch, so the last such connector decides for this description.
                            foreach (IConnector connector in devdesc.Connectors)
                            {
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKREVISIONNBR) &&
                                    connector.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
                                {
                                    uint reviNumber;
                                    ConvertHelper.ConvertToUInt32(converter, connector.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE).Value, out reviNumber);
                                    if (Byte.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKREVISIONNBR).Value, out reviFlags))
                                    {
                                        // Case 0 needs the exact revision and case 1 a revision at
                                        // least the required one. The remaining cases compare the
                                        // low and high 16-bit halves. Example for case 5: device
                                        // 0x00120003 against required 0x00120001 has equal high
                                        // halves and low 3 >= 1, so it matches.
                                        switch (reviFlags)
                                        {
                                            case 0:
                                                bMatch = (etcdevice.device.Revision) == reviNumber;
                                                break;
                                            case 1:
                                                bMatch = (etcdevice.device.Revision) >= reviNumber;
                                                break;
                                            case 2:
                                                bMatch = (etcdevice.device.Revision & 0xffff) == (reviNumber & 0xffff);
                                                break;
                                            case 3:
                                                bMatch = (etcdevice.device.Revision & 0xffff) == (reviNumber & 0xffff) &&
                                                         !((etcdevice.device.Revision & 0xffff0000) < (reviNumber & 0xffff0000));
                                                break;
                                            case 4:
                                                bMatch = (etcdevice.device.Revision & 0xffff0000) == (reviNumber & 0xffff0000);
                                                break;
                                            case 5:
                                                bMatch = (etcdevice.device.Revision & 0xffff) >= (reviNumber & 0xffff) &&
                                                         (etcdevice.device.Revision & 0xffff0000) == (reviNumber & 0xffff0000);
                                                break;
                                        }
                                    }
                                }
                            }
                            if (bMatch)
                            {
                                matchdevdesc = devdesc;
                                descriptionlist.Add(devdesc);
                            }
                            else
                            {
                                (devdesc as IDisposable)?.Dispose();
                            }
                        }
                    }
                    // matchdevdesc is still null on entry to this block, so bMatch is true only if
                    // a revision check passed here.
                    bMatch = matchdevdesc != null;
                }

                if (!bMatch && etcdevice.device.DeviceType == ETCConstants.MODULE_TYPE)
                {
                    // The last Parent-role connector of the preceding slave decides. If that slave
                    // has no Parent-role connector, or its last one has ModuleType 1067, the
                    // module is dropped: it is taken off the device list, so it goes neither to the
                    // unknown list nor to the tree matching below.
                    if (parentdevice?.device?.DevDesc?.Connectors != null)
                    {
                        bool areAllConnectorsRoleReceptacle = true;
                        foreach (IConnector connector in parentdevice.device.DevDesc.Connectors)
                        {
                            if (connector.ConnectorRole == ConnectorRole.Parent)
                            {
                                areAllConnectorsRoleReceptacle = false;
                                // Only a Parent-role connector with this module type can set the
                                // flag back to true; the last Parent-role connector wins.
                                if (connector.ModuleType == 1067)
                                {
                                    areAllConnectorsRoleReceptacle = true;
                                }
                            }
                        }

                        if (areAllConnectorsRoleReceptacle)
                        {
                            liEtcDevices.Remove(etcdevice);
                            continue;
                        }
                    }

                    // Modules are matched by vendor and product only, without a revision check.
                    string deviceident = etcdevice.device.VendorId.ToString("X") + "_" + etcdevice.device.ProductID.ToString("X").PadLeft(8, '0');

                    foreach (IDeviceDescription devdesc in alldevices)
                    {
                        if (devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(deviceident) &&
                            devdesc.DeviceIdentification.Type == etcdevice.device.DeviceType)
                        {
                            matchdevdesc = devdesc;
                            descriptionlist.Add(devdesc);
                            bMatch = true;
                        }
                    }
                    // A module without a description and with product ID 0 is dropped. Other
                    // unmatched modules fall through to the unknown list.
                    if (!bMatch && etcdevice.device.ProductID == 0)
                    {
                        liEtcDevices.Remove(etcdevice);
                        continue;
                    }
                }
                if (bMatch)
                {
                    if (matchdevdesc != null)
                    {
                        etcdevice.device.DeviceTypeName = matchdevdesc.DeviceInfo.Name;
                        etcdevice.device.DeviceID = matchdevdesc.DeviceIdentification.Id;
                        etcdevice.device.DeviceType = matchdevdesc.DeviceIdentification.Type;
                        etcdevice.device.AddMultiDevDesc(descriptionlist);

                        // The device name is built from the description's name, unless
                        // IDeviceInfo2 offers a non-empty default instance name, which is used
                        // instead.
                        string iec = etcdevice.device.BuildIecIdentifier(matchdevdesc.DeviceInfo.Name);
                        if (matchdevdesc.DeviceInfo as IDeviceInfo2 != null)
                        {
                            string info2name = (matchdevdesc.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                            if (!string.IsNullOrEmpty(info2name))
                            { iec = etcdevice.device.BuildIecIdentifier(info2name); }
                        }

                        etcdevice.device.DeviceName = iec;
                    }
                }
                else
                {
                    // Unknown devices show their raw codes; vendor 2, product 0x1A and revision
                    // 0x10 read "Vendorcode: 0x2, Productcode: 0x1A, Revision: 0x10".
                    etcdevice.device.DeviceTypeName = "Vendorcode: 0x" + etcdevice.device.VendorId.ToString("X") +
                                                      ", Productcode: 0x" + etcdevice.device.ProductID.ToString("X") +
                                                      ", Revision: 0x" + etcdevice.device.Revision.ToString("X");
                    etcdevice.device.DeviceName = Strings.DeviceAttention;
                    etcdevice.device.DeviceError = true;
                    etcdevice.device.DeviceType = etcdevice.device.DeviceType;
                    liUnknownDevs.Add(etcdevice);

                }

                // Tracks the most recent slave so that a following module can test its connectors.
                if (etcdevice.device.DeviceType == ETCConstants.SLAVE_TYPE) parentdevice = etcdevice;
            }

            // Counts modules and types 162 and 163 under the current parent; it restarts at 0
            // whenever any other device type begins a new parent.
            int iSubDev = 0;
            foreach (EthercatDevice etcdevice in liEtcDevices)
            {
                // read Port status
                foreach (DeviceScanAdditionalParameters param in etcdevice.device.AdditionalParams)
                {
                    if (param.lParameterID == ETCConstants.ETC_PORTSTATUS)
                    {
                        UInt32.TryParse(param.stValue, out etcdevice.uiPortStatus);
                    }
                }
                // read Port status end
                if ((etcdevice.uiPortStatus & 0x300) == 0x200)
                {
                    ++(etcdevice.uiMaxPorts);
                    etcdevice.bPort1 = true;
                }
                if ((etcdevice.uiPortStatus & 0xc00) == 0x800)
                {
                    ++(etcdevice.uiMaxPorts);
                    etcdevice.bPort2 = true;
                }
                if ((etcdevice.uiPortStatus & 0x3000) == 0x2000)
                {
                    ++(etcdevice.uiMaxPorts);
                    etcdevice.bPort3 = true;
                }
                if ((etcdevice.uiPortStatus & 0xc000) == 0x8000)
                {
                    ++(etcdevice.uiMaxPorts);
                    etcdevice.bPort4 = true;
                }
                if (etcdevice.device.DeviceType == ETCConstants.MODULE_TYPE)
                {
                    // Modules and types 162/163 get consecutive indices under the current parent,
                    // for example 0, 1, 2 for three modules after one slave.
                    etcdevice.device.Index = iSubDev++;
                    parentdevice.device.AddSubDevice(etcdevice.device);
                }
                else if (etcdevice.device.DeviceType == 162 ||
                         etcdevice.device.DeviceType == 163)
                {
                    etcdevice.device.Index = iSubDev++;
                    parentdevice.device.AddSubDevice(etcdevice.device);
                }
                else
                {
                    iSubDev = 0;
                    parentdevice = etcdevice;
                }

            }

            // Each top-level call removes at least one device, so the loop ends. Devices left over
            // when a call returns start new top-level entries.
            while (liEtcDevices.Count > 0)
            {
                AddScanDevice(liUnknownDevs, liEtcDevices, null);
            }

            // Only the root list is returned; children are reachable through their parents'
            // sub-devices.
            List<IScannedDevice> sortedlist = new List<IScannedDevice>();
            foreach (var unknownDev in liUnknownDevs)
            {
                sortedlist.Add(unknownDev.device);
            }
            return sortedlist;
        }

        #endregion

    }
}
