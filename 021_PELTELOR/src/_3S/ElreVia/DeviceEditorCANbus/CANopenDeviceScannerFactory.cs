/*
 * Adapts CANopen network scan results to the device scan framework: it declares extra scan columns
 * such as node id, module identity and module position, matches scanned nodes to device
 * descriptions and configured project objects, and writes a scanned node id back into a device.
 * ScanDevicesToTree first regroups the flat scan list into header stations with their modules,
 * then resolves each header's descriptions and only after that its modules' descriptions, because
 * module lookup reads the header's chosen description. Two instance flags carry state between
 * calls: _bSafety is set by Enabled and read during description matching, and _bProfileBasedScan
 * is set by FindMatchingDevdescs and read later by FindMatchingDevice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// The type GUID attribute gives the factory a fixed identity; changing the GUID string gives
    /// it a different one.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{EFE7B717-27E9-452f-9C3D-FE965FFDA961}")]
    public class CANopenDeviceScannerFactory : IDeviceScannerFactory, IScannerBusPositionIndependent, IDeviceScannerTree2
    {
        /// <summary>
        /// True only when the last FindMatchingDevdescs call on a remote device parsed a non-empty
        /// device type value; FindMatchingDevice then also compares device types, so the result
        /// depends on which device was matched last.
        /// </summary>
        private bool _bProfileBasedScan;
        /// <summary>
        /// Set by Enabled when the single selected device has a safety manager connector; it lets
        /// safe remote device descriptions join the candidates in FindMatchingDevdescs and is
        /// passed on when picking the preferred description.
        /// </summary>
        private bool _bSafety;
        /// <summary>
        /// Used only by SaveData to write a scanned node id into a device.
        /// </summary>
        private CANConfigurationManager _configmanager = new CANConfigurationManager();

        #region "IDeviceScannerFactory"

        /// <summary>
        /// Scanning is offered only for the CANopen manager type, which also sets bMatch; for that
        /// type the answer is true when there is no project, when not exactly one node is selected,
        /// or when the selection is not a device, and otherwise it depends on whether the selected
        /// device supports scanning.
        /// </summary>
        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = false;
            if (iDeviceType == CANConstants.CANOPEN_MANAGER)
            {
                bMatch = true;
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    return true;

                // Zero or several selected nodes leave _bSafety as it was before and still allow
                // the scan.
                ISVNode[] selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (selectedNodes == null || selectedNodes.Length != 1)
                    return true;
                else
                {
                    IDeviceObject2 con =  CANHelper.GetDeviceObject(selectedNodes[0].GetObjectToRead()) as IDeviceObject2;
                    if (con != null)
                    {
                        // This runs before the scan-support check, so _bSafety is refreshed even
                        // when scanning turns out to be unsupported.
                        IConnector safetyCon = CANHelper.GetSafetyManagerConnector(con);
                        _bSafety = safetyCon != null;
                        return CANHelper.IsDeviceScanSupported(con);
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is the inclusive range CAN_TYPE to CAN_MODULE,
        /// or the safe remote device type taken alone.
        /// </summary>
        public bool GetMatch(int iDeviceType)
        {
            if (iDeviceType >= CANConstants.CAN_TYPE && iDeviceType <= CANConstants.CAN_MODULE || iDeviceType == CANConstants.SAFE_REMOTE_DEVICE)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Every typed value is accepted, so the framework never rejects input in the additional
        /// columns.
        /// </summary>
        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            //const of each column -> returns true
            return true;
        }

        /// <summary>
        /// No extra controls are supplied for any device type.
        /// </summary>
        public List<Control> GetAdditionalControls(int iDeviceType)
        {
            return null;
        }

        /// <summary>
        /// Returns the column definitions each scanned item carries: remote devices get a node id
        /// (parameter 100) and a device type; modules get an identity number (also parameter 100)
        /// and a position (parameter 101); any other type gets null.
        /// </summary>
        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            if (iDeviceType == CANConstants.REMOTE_DEVICE || iDeviceType == CANConstants.SAFE_REMOTE_DEVICE)
            {
                List<DeviceScanAdditionalParameters> retList = new List<DeviceScanAdditionalParameters>();
                DeviceScanAdditionalParameters addParam = new DeviceScanAdditionalParameters();
                // Column index 2 makes the node id a visible column; the device type entry below
                // uses -1 and bHidden, so it travels with the item without being shown.
                addParam.nColumnIndex = 2;
                addParam.stColumnName = Strings.TreetableColumnNodeId;
                addParam.lParameterID = 100L;
                addParam.wType = 4;
                addParam.factory = this;
                addParam.stValue = "";
                retList.Add(addParam);

                DeviceScanAdditionalParameters addParamDeviceType = new DeviceScanAdditionalParameters();
                addParamDeviceType.nColumnIndex = -1;
                addParamDeviceType.stColumnName = "Device Type";
                addParamDeviceType.lParameterID = CANConstants.CAN_DEVICE_DEVICETYPE;
                addParamDeviceType.wType = 4;
                addParamDeviceType.factory = this;
                addParamDeviceType.stValue = "";
                addParamDeviceType.bHidden = true;
                retList.Add(addParamDeviceType);

                return retList;
            }
            // For modules parameter 100 holds the identity number rather than a node id; SaveData,
            // CreateTree, GetModuleDevdescs and CheckModuleEquality all depend on this double
            // meaning.
            if (iDeviceType == CANConstants.CAN_MODULE)
            {
                List<DeviceScanAdditionalParameters> retList = new List<DeviceScanAdditionalParameters>();
                DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
                param.nColumnIndex = -1;
                param.stColumnName = "ModuleID";
                param.lParameterID = 100L;
                param.wType = 4;
                param.factory = this;
                param.stValue = "";
                param.bHidden = true;
                retList.Add(param);

                // The position value is compared later with the configured object's Index in
                // FindMatchingDevice.
                DeviceScanAdditionalParameters paramModulePos = new DeviceScanAdditionalParameters();
                paramModulePos.nColumnIndex = -1;
                paramModulePos.stColumnName = "ModulePos";
                paramModulePos.lParameterID = 101L;
                paramModulePos.wType = 4;
                paramModulePos.factory = this;
                paramModulePos.stValue = "";
                paramModulePos.bHidden = true;
                retList.Add(paramModulePos);

                return retList;
            }
            return null;
        }

        /// <summary>
        /// Returns false for a null device or one without connectors and whenever a node id cannot
        /// be parsed or stored; all other parameter ids are skipped, so an empty list returns true.
        /// </summary>
        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice)
        {
            if (device == null || device.Connectors.Count == 0)
                return false;

            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                switch (param.lParameterID)
                {
                    // Parameter 100 is the node id for devices; modules reuse the same id for
                    // their identity number, so for them the value is neither parsed nor
                    // written.
                    case 100L:
                        if (device.DeviceIdentification is IModuleIdentification)
                            continue;
                        // The value must fit a byte: for example "5" is stored as node id 5, while
                        // "300" or an empty string makes the whole save return false.
                        byte inodeid = 1;
                        if (byte.TryParse(param.stValue, out inodeid))
                        {
                            // A successful store moves on to the remaining parameters; a refused
                            // store stops the save with false.
                            if (_configmanager.SetNodeID(device, inodeid))
                                continue;
                            return false;
                        }
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always true, so scanned data is never held back by this factory.
        /// </summary>
        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            //if return value = false -> no data will be inserted
            return true;
        }

        /// <summary>
        /// Selection changes in the scan view have no effect on this factory.
        /// </summary>
        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {
        }

        /// <summary>
        /// The identify, nominate and upload actions are all reported as unavailable, and their
        /// click handlers further down do nothing.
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
        /// Returning an empty string without touching bUseDefaultConverter leaves the choice of
        /// converter to the caller; the method below does the same for the opposite direction.
        /// </summary>
        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            return string.Empty;
        }

        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            return null;
        }

        /// <summary>
        /// The key is vendor id and product id in uppercase hex without leading zeros, joined by
        /// '_'; for vendor 255 and product 4096 it is "FF_1000", and FindMatchingDevdescs later
        /// splits it again at '_'.
        /// </summary>
        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            return iVendorID.ToString("X") + "_" + iProductID.ToString("X");
        }

        /// <summary>
        /// No device description converter is offered.
        /// </summary>
        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }

        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
        }
        #endregion

        #region IScannerBusPositionIndependent

        /// <summary>
        /// Configured devices are found by node id or module position, not by where they sit on the
        /// bus.
        /// </summary>
        public bool BusPositionIndependent
        {
            get { return true; }
        }

        /// <summary>
        /// Maps a scanned item to a configured project object out of MatchingObjectGuids, or
        /// Guid.Empty when none fits; remote devices are matched by description id and node id,
        /// modules by position and identity number.
        /// </summary>
        public Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids)
        {
            bool bMatch = false;

            // Items without additional parameters carry no node id or position, so nothing can be
            // matched.
            if (scannerDeviceItem.AdditionalParams == null)
                return Guid.Empty;

            // bDevice and bMatch cannot both be true, because remote, safe remote and module types
            // are distinct constants.
            bool bDevice = (scannerDeviceItem.iDeviceType == CANConstants.REMOTE_DEVICE || scannerDeviceItem.iDeviceType == CANConstants.SAFE_REMOTE_DEVICE);
            bMatch = scannerDeviceItem.iDeviceType == CANConstants.CAN_MODULE;
            if (bDevice)
            {               
                foreach (Guid obGuid in MatchingObjectGuids)
                {
                    // The description id is compared case-insensitively with the scanned
                    // DeviceType string, which FindMatchingDevdescs may already have replaced with
                    // the id of a known description.
                    IDeviceObject configDevice = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, obGuid));
                    // if device type and vendor id match 
                    if (configDevice != null && configDevice.DeviceIdentification.Id.ToUpperInvariant().Equals(scannerDeviceItem.DeviceType.ToUpperInvariant()))
                    {
                        IConnector configDeviceCon = null;
                        // Only a remote-device connector that carries a node id host parameter can
                        // be matched; otherwise the next candidate is tried.
                        IConnector configHostCon = CANHelper.GetRemoteDeviceConnector(configDevice);
                        if (configHostCon != null && configHostCon.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                            configDeviceCon = configHostCon;
                        {
                            if (configDeviceCon != null)
                            {
                                // Node ids are compared as exact strings, so the scanned text must
                                // equal the configured parameter value.
                                DeviceScanAdditionalParameters nodeIDParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, 100L);
                                //check for additional node id
                                if (nodeIDParam != null && nodeIDParam.stValue.Equals(configDeviceCon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value))
                                {
                                    // Profile checking applies only after the last
                                    // FindMatchingDevdescs call found a device type; a mismatch
                                    // here ends the search with Guid.Empty instead of trying later
                                    // candidates.
                                    if (_bProfileBasedScan)
                                    {
                                        DeviceScanAdditionalParameters devTypeParm = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, CANConstants.CAN_DEVICE_DEVICETYPE);
                                        if (devTypeParm != null)
                                        {
                                            if (!CheckDeviceType(devTypeParm, configDeviceCon))
                                                return Guid.Empty;                                        
                                        }
                                    }                                    
                                    // The first candidate passing every check wins, so the order
                                    // of MatchingObjectGuids decides between duplicates.
                                    return obGuid;
                                }
                            }
                        }
                    }
                }
            } //no profile matching for modules because Modules may have the same ID!
            else if (bMatch)
            {
                // Modules cannot be told apart by id alone, so their position in the parent is
                // used.
                int position = 0;
                DeviceScanAdditionalParameters posParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, 101L);
                if (posParam != null)
                {
                    // A position that is not an integer gives Guid.Empty.
                    if (int.TryParse(posParam.stValue, out position))
                    {
                        //find the right module
                        foreach (Guid configObjectGuid in MatchingObjectGuids)
                        {
                            IMetaObject configObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, configObjectGuid);                            
                            IDeviceObject configDevice = CANHelper.GetDeviceObject(configObject);
                            // The first object whose Index equals the scanned position decides the
                            // outcome.
                            if (configDevice != null && position == configObject.Index)                           
                            {
                                // If that module's identity does not agree, the loop stops and
                                // Guid.Empty is returned instead of trying further objects.
                                if (!CheckModuleEquality(scannerDeviceItem, nProjectHandle, configObjectGuid))
                                    break;

                                return configObjectGuid;
                            }
                        }
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Linear search returning the first entry with the requested id, or null; duplicates after
        /// it are ignored.
        /// </summary>
        DeviceScanAdditionalParameters GetAdditionalParameter(List<DeviceScanAdditionalParameters> lParams, long lParamID)
        {
            foreach (DeviceScanAdditionalParameters dpItem in lParams)
            {
                if (dpItem.lParameterID == lParamID)
                {
                    return dpItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Confirms that the scanned module identity number maps, through the EDS file of the
        /// parent header, onto the configured module's id; any exception, missing file or
        /// unparsable value yields false.
        /// </summary>
        bool CheckModuleEquality(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid configObjectGuid)
        {
            bool bOK = false;
            try
            {
                IMetaObject configObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, configObjectGuid);
                if (configObject != null)
                {
                    // ModuleId is stored zero-based while the EDS lookup returns one-based ids,
                    // hence the +1 in the comparison below.
                    IModuleIdentification configModId = CANHelper.GetDeviceObject(configObject).DeviceIdentification as IModuleIdentification;
                    // configObject is reused for the parent, whose EDS file lists the header's
                    // modules.
                    configObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, configObject.ParentObjectGuid);
                    //check file
                    IDeviceObject configHeader = CANHelper.GetDeviceObject(configObject);
                    DeviceScanAdditionalParameters moduleIDParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, 100L);
                    if (moduleIDParam != null)
                    {
                        EDSFileHelper eh = new EDSFileHelper(configObject);
                        ICanEdsFile6 ef = eh.OpenEdsFile() as ICanEdsFile6;
                        if (ef != null)
                        {
                            ushort us;
                            if (ushort.TryParse(moduleIDParam.stValue, out us))
                            {
                                // For example a configured ModuleId of "2" matches when the EDS
                                // list for the scanned identity number contains 3.
                                ushort configModuleId = ushort.Parse(configModId.ModuleId);
                                foreach (ushort IdentNr in ef.GetModuleIdsByIdentNr(us))
                                {
                                    if (IdentNr == (configModuleId + 1))
                                    {
                                        bOK = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            // false unless a match was found above.
            return bOK;
        }

        /// <summary>
        /// Every parameter counts as equal, so only FindMatchingDevice decides whether a configured
        /// object fits.
        /// </summary>
        public bool GetParameterEquality(DeviceScanAdditionalParameters parameter, int nProjectHandle, Guid ConfigObjectGuid)
        {
            return true;
        }

        /// <summary>
        /// Returns the candidate device descriptions for a scanned remote or safe remote device and
        /// rewrites its DeviceID to the first candidate's id; other device types get an empty list,
        /// and an exception returns whatever was gathered so far.
        /// </summary>
        public List<IDeviceDescription> FindMatchingDevdescs(IScannedDevice scannerItem)
        {
            List<IDeviceDescription> allMatching = new List<IDeviceDescription>();
            List<IDeviceDescription> allSimilarDevDescs = new List<IDeviceDescription>();
            try
            {                            
                // A second prefix is built from the decimal values of the hex key: "FF_1000" gives
                // 255 and 4096 and thus "2554096"; it finds descriptions whose id starts that way.
                string otherSupportedDeviceIdentPrefix = "";
                string[] split = scannerItem.DeviceID.Split('_');
                if (split.Length >= 2)
                {
                    UInt32 iVendorID = 0, iDeviceID = 0;
                    if (UInt32.TryParse(split[0], System.Globalization.NumberStyles.AllowHexSpecifier, null, out iVendorID) &&
                        UInt32.TryParse(split[1], System.Globalization.NumberStyles.AllowHexSpecifier, null, out iDeviceID))
                    {
                        otherSupportedDeviceIdentPrefix = iVendorID.ToString() + iDeviceID.ToString();
                    }
                }
                if (scannerItem.DeviceType == CANConstants.REMOTE_DEVICE || scannerItem.DeviceType == CANConstants.SAFE_REMOTE_DEVICE)
                {
                    // Reset on every remote device so that a device without a type value turns off
                    // the profile check in FindMatchingDevice.
                    _bProfileBasedScan = false;                    
                    //check profile based identification first for remote devices
                    UInt32 uiDeviceType = 0;
                    // The device type value is parsed by the IEC converter; an empty value or a
                    // parse error leaves profile matching off and uiDeviceType at 0.
                    DeviceScanAdditionalParameters devTypeParam = GetAdditionalParameter(scannerItem.AdditionalParams, CANConstants.CAN_DEVICE_DEVICETYPE);
                    if (devTypeParam != null)
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(devTypeParam.stValue))
                            {
                                object ooutValue = null;
                                TypeClass toutType = default(TypeClass);
                                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(devTypeParam.stValue, out ooutValue, out toutType);
                                uiDeviceType = Convert.ToUInt32(ooutValue);
                                _bProfileBasedScan = true;
                            }
                        }
                        catch { }
                    }

                    // Descriptions whose id starts with the scanned key go to allMatching;
                    // otherwise those starting with the decimal prefix go to allSimilarDevDescs;
                    // ids ending in _DCF are left out of both.
                    foreach (IDeviceDescription d in APEnvironment.DeviceRepository.GetAllDevices())                    
                    {
                        // Safe remote descriptions are considered only when Enabled saw a safety
                        // manager connector.
                        if (d.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE || (_bSafety && d.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE))
                        {
                            if (d.DeviceIdentification.Id.ToUpperInvariant().StartsWith(scannerItem.DeviceID.ToUpperInvariant()))
                            {
                                //because of double export from dcf to CanOpen device description file
                                //we remove them manually
                                if (!d.DeviceIdentification.Id.EndsWith("_DCF"))
                                    allMatching.Add(d);
                            }
                            else if (!String.IsNullOrEmpty(otherSupportedDeviceIdentPrefix) && d.DeviceIdentification.Id.ToUpperInvariant().StartsWith(otherSupportedDeviceIdentPrefix))
                            {
                                //same as above (dcf twice)
                                if (!d.DeviceIdentification.Id.EndsWith("_DCF"))
                                    allSimilarDevDescs.Add(d);
                            }
                        }
                    }

                    // With a device type known, the candidates are narrowed to descriptions whose
                    // EDS device type equals it, looking at the similar set only when no primary
                    // candidate matches.
                    if (_bProfileBasedScan)
                    {
                        List<IDeviceDescription> matching = new List<IDeviceDescription>();
                        foreach (IDeviceDescription d in allMatching)
                        {
                            if (CheckDeviceType(uiDeviceType, d))
                            {
                                matching.Add(d);
                            }
                        }
                        if (matching.Count == 0) //backward compatibility
                        {
                            foreach (IDeviceDescription d in allSimilarDevDescs)
                            {
                                if (CheckDeviceType(uiDeviceType, d))
                                {
                                    matching.Add(d);
                                }
                            }
                        }
                        // If no candidate has the same device type, both lists stay unfiltered.
                        if (matching.Count > 0)
                        {
                            allMatching.Clear();
                            allSimilarDevDescs.Clear();
                            allMatching.AddRange(matching);
                            
                        }                        
                    }
                    
                    // Similar descriptions serve as the result only when no primary candidate
                    // exists.
                    if (allMatching.Count == 0)
                    {
                        allMatching.AddRange(allSimilarDevDescs);
                    }
                    
                    if (allMatching.Count > 0)
                    {
                        // The scanned key is replaced by a real description id, which
                        // FindMatchingDevice later compares with configured device ids.
                        scannerItem.DeviceID = allMatching[0].DeviceIdentification.Id; //take the id of the known one          
                    }
                }
                   
            }
            catch { }
            return allMatching;
        }

        /// <summary>
        /// Finds module descriptions for one scanned module: its identity number is turned into
        /// module ids through the header's EDS file, and descriptions under the header's
        /// identification with one of these ids are returned; anything missing or failing gives an
        /// empty list.
        /// </summary>
        List<IDeviceDescription> GetModuleDevdescs(IScannedDevice headerStation, IScannedDevice module)
        {
            List<IDeviceDescription> retList = new List<IDeviceDescription>();
            IDeviceDescription headerDevDesc = null;
            try
            {
                if (module.DeviceType == CANConstants.CAN_MODULE)
                {
                    headerDevDesc = headerStation.DevDesc;
                    // Without a resolved header description there is no EDS file to look in, so
                    // ScanDevicesToTree must assign header descriptions first.
                    if (headerDevDesc == null)
                        return retList;
                  

                    ICanEdsFile4 edsfile = EDSFileHelper.OpenEdsFile(headerDevDesc);
                    List<string> allModuleIds = new List<string>();
                    
                                    
                    if (edsfile != null)
                    {
                        foreach (DeviceScanAdditionalParameters addParam in module.AdditionalParams)
                        {
                            switch (addParam.lParameterID)
                            {
                                case 100L:
                                    ushort us = 0;
                                    if (!(ushort.TryParse(addParam.stValue, out us)))
                                    {
                                        break;
                                    }
                               
                                    // The newer interface can return several module ids for one
                                    // identity number; the older one returns one.
                                    if (edsfile is ICanEdsFile6)
                                    {
                                        foreach(ushort id in (edsfile as ICanEdsFile6).GetModuleIdsByIdentNr(us))
                                        {                                          

                                            // EDS ids are one-based and ModuleId zero-based, so 3
                                            // becomes "2".
                                            allModuleIds.Add((id - 1).ToString().ToUpperInvariant());
                                        }
                                    }
                                    else
                                    {
                                        // A value of zero or less means the identity number is not
                                        // listed, and the parameter is skipped.
                                        int identNr = edsfile.GetModuleIdByIdentNr(us);
                                        if (identNr <= 0)
                                        {
                                            break;
                                        }
                                        allModuleIds.Add((identNr - 1).ToString().ToUpperInvariant()); //identNr biases by 1, see EDSFileHelper.GetModuleIdByIdentNr
                                    }
                                    break;
                            }
                        }
                    }

                    if (allModuleIds.Count == 0)
                        return retList;

                    // A module id listed more than once adds the same description more than once.
                    foreach (IDeviceDescription d in APEnvironment.DeviceRepository.GetAllDevices(headerDevDesc.DeviceIdentification))
                    {
                        if (d.DeviceIdentification is IModuleIdentification)
                        {
                            IModuleIdentification modId = (IModuleIdentification)d.DeviceIdentification;
                            foreach (string s in allModuleIds)
                            {
                                if (modId.ModuleId.ToUpperInvariant().Equals(s))
                                {
                                    retList.Add(d);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return retList;
        }

        /// <summary>
        /// Compares the device type a scan reported with the default value of object 0x1000 in the
        /// description's EDS file; a missing file, empty value or conversion error gives false.
        /// </summary>
        static private bool CheckDeviceType(UInt32 uiDeviceType, IDeviceDescription devdesc)
        {
            ICanEdsFile5 ef = EDSFileHelper.OpenEdsFile(devdesc) as ICanEdsFile5;
            if (ef != null)
            {                
                try
                {
                    IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    string stDeviceType = ef.GetDefaultValue(0x1000, -1);
                    if (!String.IsNullOrEmpty(stDeviceType))
                    {
                        object ooutValue = null;
                        TypeClass toutType = default(TypeClass);
            
                        // C-style hex such as "0x00020191" is rewritten to the IEC form
                        // "16#00020191" so the IEC converter can read it.
                        conv.GetInteger(stDeviceType.ToUpperInvariant().Replace("0X", "16#"), out ooutValue, out toutType);
                        if (Convert.ToUInt32(ooutValue) == uiDeviceType)
                            return true;
                    }
                }
                catch{ }
            }
            return false;
        }

        /// <summary>
        /// Compares the scanned device type with the configured connector's device type parameter,
        /// both normalised from 0x to 16# and converted to unsigned integers; a missing parameter
        /// or a conversion error gives false.
        /// </summary>
        private static bool CheckDeviceType(DeviceScanAdditionalParameters deviceTypeParam, IConnector con)
        {
            IParameter conDevType = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_DEVICETYPE);
            if( conDevType != null)
            {
                UInt32 dwDeviceType = 1;
                string stDeviceType = conDevType.Value;

                try
                {
                    IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    object ooutValue = null;
                    TypeClass toutType = default(TypeClass);

                    conv.GetInteger(conDevType.Value.ToUpperInvariant().Replace("0X", "16#"), out ooutValue, out toutType);
                    dwDeviceType = Convert.ToUInt32(ooutValue);

                    conv.GetInteger(deviceTypeParam.stValue.ToUpperInvariant().Replace("0X", "16#"), out ooutValue, out toutType);
                    if (Convert.ToUInt32(ooutValue) == dwDeviceType)
                        return true;
                }
                catch { }
            }
            return false;
        }
        #endregion

        #region IDeviceScannerTree2 Members

        /// <summary>
        /// Multi-select goes through the same tree building, with the list passed on as a List of
        /// scanned devices.
        /// </summary>
        public IList<IScannedDevice> ScanDevicesToTreeAfterMultiSelect(IList<IScannedDevice> scannedDevices)
        {
            return ScanDevicesToTree(scannedDevices as List<IScannedDevice>);
        }

        /// <summary>
        /// Turns the flat scan list into header stations with their modules, where each module
        /// belongs to the nearest header before it; for [H1, M1, M2, H2] it returns [H1, H2] with
        /// M1 and M2 under H1 and indexes 0 to 3.
        /// </summary>
        private List<IScannedDevice> CreateTree(List<IScannedDevice> scannedDevices)
        {
            List<IScannedDevice> remDevs = new List<IScannedDevice>();
            IScannedDevice headerStation = null;

            for (int i = 0; i < scannedDevices.Count; i++)
            {
                IScannedDevice device = scannedDevices[i];
                if (device.DeviceType == CANConstants.CAN_MODULE)
                {
                    // A module before any header station is not attached and keeps its own scan
                    // key.
                    if (headerStation != null)
                    {
                        headerStation.AddSubDevice(device);
                        // The module takes the header's scan key, which is copied here before
                        // FindMatchingDevdescs rewrites the header's DeviceID.
                        device.DeviceID = headerStation.DeviceID;
                    }
                    // Every entry starts as not found; ScanDevicesToTree replaces the names once
                    // descriptions are matched.
                    device.DeviceName = Strings.DeviceNotFound;
                    device.DeviceTypeName = string.Empty;
                    DeviceScanAdditionalParameters moduleIDParam = GetAdditionalParameter(device.AdditionalParams, 100L);
                    if (moduleIDParam != null)
                    {
                        object oId = null;
                        TypeClass t = default(TypeClass);
                        // The identity number is shown in hex, so 4660 appears as "Identity
                        // Number: 16#1234".
                        APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(moduleIDParam.stValue, out oId, out t);
                        int id = Convert.ToInt32(oId);
                        device.DeviceTypeName = string.Format("Identity Number: 16#{0:X}", id);
                    }
                }
                else
                {
                    // Any item that is not a module starts a new header station.
                    headerStation = device; //header station

                    remDevs.Add(device);
                    device.DeviceName = Strings.DeviceNotFound;
                    device.DeviceTypeName = string.Format("Vendor-ID: 16#{0:X}, Product Code: 16#{1:X}, Revision: 16#{2:X}", device.VendorId, device.ProductID, device.Revision); ;
                }                
                // Index keeps the position in the full scan list, modules included, not the
                // position among headers.
                device.Index = i;
            }
            return remDevs; //returns a list of main devices
        }

        /// <summary>
        /// Builds the tree, then gives each header its descriptions, names and error flag, and
        /// after that its modules; the module step needs the header's DevDesc, so this order must
        /// stay.
        /// </summary>
        public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
        {
            List<IScannedDevice> mainDevs = CreateTree(scannedDevices);
        
            foreach (IScannedDevice2 mainDevice in mainDevs)
            {
                // This call also sets _bProfileBasedScan and may change the header's DeviceID.
                List<IDeviceDescription> descList = FindMatchingDevdescs(mainDevice);
                if (descList.Count > 0)
                {                   
                    // The preferred description is moved to the front of the list before it is
                    // handed over with AddMultiDevDesc.
                    IDeviceDescription preferred = DeviceDescriptionHelper.GetPreferredDeviceScanDevdesc(mainDevice, descList, _bSafety);
                    if (preferred != null)
                    {
                        descList.Remove(preferred);
                        descList.Insert(0, preferred);
                    }
                    // The name is taken from DevDesc only when it is set after this call.
                    mainDevice.AddMultiDevDesc(descList);

                    if (mainDevice.DevDesc != null)
                    {
                        mainDevice.DeviceName = mainDevice.BuildIecIdentifier(mainDevice.DevDesc.DeviceInfo.Name);
                        if (mainDevice.DevDesc != null)
                        {
                            mainDevice.DeviceTypeName = mainDevice.DevDesc.DeviceInfo.Name;
                            mainDevice.DeviceTypeName += " (" + mainDevice.DevDesc.DeviceIdentification.Version + ")";
                        }
                        
                    }
                }
                else
                {
                    //no dev desc matching
                    mainDevice.DeviceError = true;
                }

                // Modules are resolved even when their header got no description;
                // GetModuleDevdescs then returns an empty list and the module is flagged as an
                // error.
                foreach (IScannedDevice2 sub in mainDevice.SubDevices)
                {
                    List<IDeviceDescription> subdescList = GetModuleDevdescs(mainDevice, sub);
                    if (subdescList.Count > 0)
                    {
                        sub.AddMultiDevDesc(subdescList); //add matching modules
                        sub.DeviceName = sub.BuildIecIdentifier(sub.DevDesc.DeviceInfo.Name);
                        // The identity number text set in CreateTree is kept in parentheses after
                        // the description name.
                        sub.DeviceTypeName = sub.DevDesc.DeviceInfo.Name + " (" + sub.DeviceTypeName + ")";
                    }
                    else
                    {
                        //no dev desc matching
                        sub.DeviceError = true;
                    }
                }
            }
            // Only header stations are returned, with their modules reachable as SubDevices.
            return mainDevs;
        }

        #endregion
    }
}
