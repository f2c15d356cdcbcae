/*
 * Loads, edits and writes back the CANopen PDO configuration of one remote CAN device for one
 * direction, receive or transmit, chosen by the constructor flag. Entries come from the EDS object
 * dictionary or from the device connector's host parameters. They live in the _pdoParameter list
 * that every later step reads. SaveToConfig writes that list as communication and mapping
 * parameters, and CreateIOMapping derives I/O channel parameters from the same list on the device
 * and on each submodule. CreateAutoConfig chains loading, automatic mapping, COB-ID assignment,
 * SaveToConfig and then CreateIOMapping. The static ConvertTo methods rebuild existing projects
 * into newer parameter layouts.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.ControlsContrib;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Each instance serves one direction, fixed at construction by bReceivePDO. Its methods share
    /// three pieces of state: the PDO list in _pdoParameter, the cached MaxNumberOfPDO value and
    /// SupportedPDOs. The static members work without an instance, or create their own helper
    /// instances for the requested direction. A caller that needs both directions therefore builds
    /// two objects, as the ConvertTo methods do.
    /// </summary>
    public class PDOHelper
    {
        /// <summary>
        /// Struct reads/writes mapping at this given Index and SubIndex .
        /// </summary>
        private struct MappingInfo
        {
            /// <summary>
            /// Backing field for stDataType; holds a namespaced channel type such as "std:WORD", as
            /// produced by the channel generators further down.
            /// </summary>
            private string _stDataType;
            /// <summary>
            /// Width in bits that the channel covers inside its mapping. It can be smaller than the
            /// type, for example 12 bits carried in a WORD. It drives the running bit offset and
            /// the number of visible sub elements when channels are created.
            /// </summary>
            public uint uiBitLength;
            public string stDataType
            {
                get
                {
                    return _stDataType;
                }
                set
                {
                    // Empty or blank values skip the namespace check, so a MappingInfo with no
                    // type is still accepted. Debug.Assert only fires in debug builds, so release
                    // builds store any text unchanged.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        System.Diagnostics.Debug.Assert(value.Contains(":"), "MappingInfo: Datatype with no namespace detected!");
                    }
                    _stDataType = value; 
                }
            }
        }

        /// <summary>
        /// Device whose remote connector holds the host parameters that are read and written here;
        /// set once by the constructors and never replaced.
        /// </summary>
        private IDeviceObject _device;
        /// <summary>
        /// EDS access used for object dictionary lookups. It may be null; EDS-based names, limits,
        /// access rights and module handling are then skipped, and CreateNewPdo falls back to
        /// MaxNumberOfPDO.
        /// </summary>
        private readonly EDSFileHelper _helper;

        /// <summary>
        /// Returns the device configuration this PDOHelper is based on.
        /// </summary>
        public IDeviceObject Device
        {
            get 
            {
                return this._device;
            }
        }

        /// <summary>
        /// PDO numbers the device reports as supported for this direction, filled by
        /// LoadSupportedPDOs. Null means the connector gave no list and the device did not report a
        /// PDO count of zero.
        /// </summary>
        public List<uint> SupportedPDOs { get; set; }

        // Save maximum of PDO which can be used.
        private int _iMaxNumberOfPDO = -1;

        /// <summary>
        /// True selects receive PDOs (communication objects from 0x1400, output channels); false
        /// selects transmit PDOs (from 0x1800, input channels). Nearly every address and index
        /// choice in this class branches on it.
        /// </summary>
        protected bool _bReceivePDO = true;
        /// <summary>
        /// Working PDO list shared by all load, save and mapping methods. The load methods replace
        /// or clear it, and CreateAutoConfig swaps in the generated list.
        /// </summary>
        protected List<PDO> _pdoParameter = new List<PDO>();

        /// <summary>
        /// Starts with an empty PDO list; a load method has to fill it first. Saving an empty list
        /// with deletion allowed removes every stored PDO slot of this direction.
        /// </summary>
        public PDOHelper(bool bReceivePDO, IDeviceObject device,EDSFileHelper helper)
        {
            _device = device;
            _bReceivePDO = bReceivePDO;
            _helper = helper;
        }

        /// <summary>
        /// Adopts the caller's list object itself rather than a copy. Edits made through
        /// GetPDOParameter, and the Clear in LoadPDOFromConfig, therefore show in the caller's list
        /// too. LoadPDOFromEDS and CreateAutoConfig assign a new list instead, which detaches it
        /// from the caller.
        /// </summary>
        public PDOHelper(bool bReceivePDO, IDeviceObject device, List<PDO> pdoParameter, EDSFileHelper helper)
        {
            _device = device;
            _bReceivePDO = bReceivePDO;
            _pdoParameter = pdoParameter;
            _helper = helper;
        }

        /// <summary>
        /// Indicates whether the AutoPDO parameter for the master is set.
        /// An interface revision is needed for an EDS CanOpenManager,
        /// the EDS INFO parameter "supportsautopdomapping" specifies if AutoPDO mapping configuration is necessary.
        /// If no interface revision and no supportsautopdomapping part is in the EDS file then enable AutoPDO.
        /// </summary>
        public bool AutoPDOMappingEnabled 
        { 
            // Result by case: no device gives false, and no remote connector gives false. A
            // connector without the auto-config parameter gives true, and a present but blank
            // value gives false. Otherwise GetBoolean converts the stored IEC boolean text.
            get 
            {
                bool result = false;
                if (this._device == null) return result;

                IConnector con = CANHelper.GetRemoteDeviceConnector(this._device);

                if (con != null)
                {
                    if (con.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
                    {
                        ILanguageModelManager model = APEnvironment.LanguageModelMgr;
                        IConverterFromIEC convert = model.GetConverterFromIEC();


                        string stAuto = con.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG).Value;
                        if (!string.IsNullOrWhiteSpace(stAuto))
                        {
                            result = convert.GetBoolean(stAuto);
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns CAN_PDO_NUMBER_SUPPORTED of the device.
        /// Returns -1 if the device does not support programming via SDO.
        /// </summary>
        public int MaxNumberOfPDO
        {
            // Lazily caches the count in _iMaxNumberOfPDO, with -1 meaning not read yet. If the
            // connector lacks the count parameter the field stays -1, and the lookup repeats on
            // the next call. Unparsable text makes int.TryParse store 0, and any exception, such
            // as a missing connector, caches 0 for good. LoadPDOFromConfig treats values below 1
            // as no limit, whereas CreateNewPdo treats them as no PDO allowed.
            get
            {
                // check min set range for PDO 1800 - 19FF for transmit PDO see CiA DS 301 V 4.01 Template Cfg column N
                // check min set range for PDO 1400 - 15FF for receive PDO see CiA DS 301 V 4.01 Template Cfg column M
                if (_iMaxNumberOfPDO == -1)
                {
                    try
                    {
                        IConnector con = CANHelper.GetRemoteDeviceConnector(this._device);
                        // Receive and transmit counts are separate host parameters on the same
                        // connector.
                        long maxPdo = _bReceivePDO ? CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED : CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED;

                        // get it from Con if available
                        if (con.HostParameterSet.Contains(maxPdo))
                        {
                            int.TryParse(con.HostParameterSet.GetParameter(maxPdo).Value, out _iMaxNumberOfPDO);
                        }
                    }
                    catch
                    {
                        _iMaxNumberOfPDO = 0;
                    }
                }
                return _iMaxNumberOfPDO;
            }
        }

        /// <summary>
        /// Returns the actual number of PDO which are available (configured or not).
        /// </summary>
        public int GetActNumberOfPDO
        {
            get
            {
                // Counts every loaded entry, enabled or not. This is also the value SaveToConfig
                // writes into a newly created NrOfRXPDO/NrOfTXPDO parameter.
                return this._pdoParameter.Count;
            }
        }

        /// <summary>
        /// Gets configured PDOs.
        /// </summary>
        public List<PDO> GetPDOParameter
        {
            get
            {
                // Returns the live list, not a copy; adding or removing entries changes what
                // SaveToConfig and CreateIOMapping write.
                return this._pdoParameter;
            }
        }

        /// <summary>
        /// Reads the supported PDO numbers for this direction from an array parameter of the remote
        /// connector. A missing list becomes an empty list only when MaxNumberOfPDO is exactly 0,
        /// so an empty list means no PDOs are supported, while null means no information. The check
        /// also triggers the lazy MaxNumberOfPDO lookup.
        /// </summary>
        public void LoadSupportedPDOs()
        {
            // Cleared first, so an exception in the read below leaves null rather than the result
            // of an earlier load.
            this.SupportedPDOs = null;

            IConnector con = CANHelper.GetRemoteDeviceConnector(this._device);
            if (_bReceivePDO)
            {
                this.SupportedPDOs = con.ReadArrayParam<uint>(CANConstants.CAN_DEVICE_SUPPORTED_RPDOS);
            }
            else
            {
                this.SupportedPDOs = con.ReadArrayParam<uint>(CANConstants.CAN_DEVICE_SUPPORTED_TPDOS);
            }

            if (this.SupportedPDOs == null && this.MaxNumberOfPDO == 0)
            {
                this.SupportedPDOs = new List<uint>();
            }
        }

        /// <summary>
        /// Rebuilds the PDO list from the EDS alone, without looking at stored parameters. Every
        /// object dictionary group whose first object lies in this direction's window of
        /// communication objects becomes a PDO through ReadPDOFromEDS. Groups that ReadPDOFromEDS
        /// rejects are skipped. With no helper or no dictionary the list ends up empty, but
        /// supported PDOs are still loaded.
        /// </summary>
        public void LoadPDOFromEDS()
        {
            ObjectDictionary OD = null;
            this._pdoParameter = new List<PDO>();

            // startindex
            uint uiIndex = (uint)(_bReceivePDO ? 0x1400 : 0x1800);

            if (_helper != null)
            {
                OD = _helper.CreateObjectDirectory();
            }

            if (OD != null)
            {
                // SortedObjectList holds one group per index in ascending index order, which the
                // early break relies on; list[0] is the group's first entry and carries the index.
                foreach (ArrayList list in OD.SortedObjectList)
                {
                    if (list.Count != 0)
                    {
                        ODObject obj = (ODObject)list[0];

                        // exit if we come to far
                        if (obj.uiIndex > uiIndex + 0x1FF)
                        {
                            // The window is 0x1400..0x15FF for receive and 0x1800..0x19FF for
                            // transmit. Once an index passes it, no later group can fall inside,
                            // so the scan stops instead of walking the rest of the dictionary.
                            break;
                        }
                        else if (obj.uiIndex >= uiIndex)
                        {
                            // A null result means the communication object exists but its data
                            // could not be read, for example because sub-index 1 is missing. Such
                            // a PDO is left out.
                            PDO pdo = ReadPDOFromEDS(OD, obj.uiIndex);
                            if (pdo != null)
                            {
                                _pdoParameter.Add(pdo);
                            }
                        }
                    }
                }
            }

            // Load supported PDOs from module (CanOpenMngr?) to compare with the pdos found int Eds file.
            this.LoadSupportedPDOs();
        }

        /// <summary>
        /// Rebuilds the PDO list from the host parameters stored on the remote connector. For each
        /// PDO slot it reads the generic COB-ID at slot + 1, the process-by-manager flag at slot +
        /// 2 and the communication structure at the slot address. It adds names, access rights and
        /// transmission-type limits from the EDS when available, then reads that slot's mapping
        /// parameters up to the first gap. On modular devices each mapping's I/O channel comes from
        /// the submodule that owns it.
        /// </summary>
        public void LoadPDOFromConfig()
        {
            // Called here and again at the end. This first call also fills the cached
            // MaxNumberOfPDO that limits the slot loop.
            this.LoadSupportedPDOs();

            ObjectDictionary OD = null;
            string stValue;
            ICanEdsFile edsfile = null;
            ILanguageModelManager model = APEnvironment.LanguageModelMgr;
            IConverterFromIEC convert = model.GetConverterFromIEC();
            object o = null;
            TypeClass tcl = default(TypeClass);

            IConnector con = CANHelper.GetRemoteDeviceConnector(this._device);
            // Without a connector the method returns before the list is cleared, so the previous
            // PDO list stays in place.
            if (con == null) return;    // fix Mantis [6264]
            // Modular devices keep mapped I/O channels on their submodules rather than on the
            // device connector. The two arrays below are allocated only in that case, and later
            // code checks them for null before use.
            bool bIsModularDevice = CANHelper.IsModularCANDevice(this.Device);

            // not using "using" because IMetaObject extends from IDisposable
            long[] lChannelParameterStartAddress = null;
            IMetaObject[] lDeviceObject = null;
            if (bIsModularDevice && this._helper != null)
            {
                // One channel cursor per submodule. Channel parameters start at 0x101 for receive
                // and at 0x10000101 for transmit. Each mapping that a module claims advances its
                // cursor by 2, so the n-th claimed mapping reads the module parameter at start +
                // 2*(n-1).
                lChannelParameterStartAddress = new long[this._helper.GetSubModuleCount];
                // Module metaobjects are fetched on first use and cached here, so repeated
                // mappings to the same module do not reload the object.
                lDeviceObject = new IMetaObject[this._helper.GetSubModuleCount];
                for (int iModIndex = 0; iModIndex < this._helper.GetSubModuleCount; iModIndex++)
                {
                    if (!_bReceivePDO)
                    {
                        lChannelParameterStartAddress[iModIndex] = 0x10000101;
                    }
                    else
                    {
                        lChannelParameterStartAddress[iModIndex] = 0x101;
                    }
                }
            }
            // fix Mantis [12536] set start at correct place;
            uint uiNodeID = CANConfigurationManager.GetNodeID(this.Device);


            //Load
            if (_helper != null)
            {
                // The EDS file only gates the transmission-type limit lookup; the dictionary
                // supplies names, default COB-IDs and access rights.
                edsfile = _helper.EDSFile;
                OD = _helper.CreateObjectDirectory();
            }

            if (_pdoParameter.Count > 0)
            {
                // Clears the existing list object in place; when the list came from the
                // four-argument constructor, the caller sees it emptied too.
                _pdoParameter.Clear();
            }

            //PDO
            long uiStartAddr;
            long uiEndAddr, uiParamAddr;
            if (_bReceivePDO)
            {
                uiStartAddr = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
                uiParamAddr = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
            }
            else
            {
                uiStartAddr = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
                uiParamAddr = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
            }

            // Covers 0x200 slots: the start slot plus 0x1FF further slots, each
            // CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO apart. The same step serves both directions
            // and also moves uiParamAddr.
            uiEndAddr = uiStartAddr + 0x1FF * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;

            for (; uiStartAddr <= uiEndAddr; uiStartAddr += CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO)
            {
                // A slot counts as configured when its generic COB-ID parameter at slot address +
                // 1 exists. The communication structure at the slot address itself is checked
                // separately further down.
                if (con.HostParameterSet.Contains(uiStartAddr + 1))
                {
                    PDO pdo = new PDO();
                    pdo.pdodata = new PDOData();
                    pdo.usNodeId = (ushort)uiNodeID;
                    pdo.stDeviceName = this.Device.MetaObject.Name;
                    // Integer division by 0x1000 drops the low 12 bits, so the object index is the
                    // slot address divided by 0x1000. The +1 and +2 offsets of the side parameters
                    // would not change it.
                    pdo.uiPDOIndex = (uint)(uiStartAddr / 0x1000);

                    //COBID is an expression which can be changed
                    pdo.stGenericCobID = con.HostParameterSet.GetParameter(uiStartAddr + 1).Value;

                    // Normalises the stored expression in three steps: it upper-cases the text,
                    // drops the quotes that SaveToConfig adds, and turns C-style hex into IEC
                    // notation. So '$nodeid+0x180' becomes $NODEID+16#180.
                    pdo.stGenericCobID = pdo.stGenericCobID.ToUpperInvariant();
                    pdo.stGenericCobID = pdo.stGenericCobID.Replace("'", "");

                    if (pdo.stGenericCobID.Contains("0X"))
                    {
                        pdo.stGenericCobID = pdo.stGenericCobID.Replace("0X", "16#");
                    }

                    // A missing flag means the PDO is processed by the CANopen manager; a present
                    // value goes through the IEC boolean converter.
                    if (con.HostParameterSet.Contains(uiStartAddr + 2))
                    {
                        pdo.bProcessByCANopenManager = convert.GetBoolean(con.HostParameterSet.GetParameter(uiStartAddr + 2).Value);
                    }
                    else
                    {
                        // if not set by configuration
                        pdo.bProcessByCANopenManager = true;
                    }

                    // EDS data is optional here. Each lookup sits in its own empty catch, so a
                    // broken entry only loses that detail, not the PDO.
                    if (OD != null)
                    {
                        try
                        {
                            ODObject obj = OD.GetObject((int)pdo.uiPDOIndex, 0);
                            if (obj != null)
                            {
                                // Name order: the group name of sub-index 0, else the EDS
                                // parameter name, else a generated text such as "Receive PDO
                                // 16#1400" built with ToString("X").
                                pdo.stName = obj.sGroupName;
                            }
                            else
                            {
                                pdo.stName = OD.EDSFile.GetParameterName((int)pdo.uiPDOIndex, -1);
                            }
                        }
                        catch
                        {
                        }

                        if (string.IsNullOrEmpty(pdo.stName))
                        {
                            if (_bReceivePDO)
                            {
                                pdo.stName = string.Format("Receive PDO 16#{0}", pdo.uiPDOIndex.ToString("X"));
                            }
                            else
                            {
                                pdo.stName = string.Format("Transmit PDO 16#{0}", pdo.uiPDOIndex.ToString("X"));
                            }
                        }

                        try
                        {
                            ODObject obj = OD.GetObject((int)pdo.uiPDOIndex, 1);
                            if (obj != null)
                            {
                                // Keeps the EDS default COB-ID text of sub-index 1 alongside the
                                // configured expression read above.
                                pdo.stEDSCOBIDDefault = obj.sDefault;
                            }
                        }
                        catch
                        {
                        }
                    }

                    //PDO Data
                    if (con.HostParameterSet.Contains(uiStartAddr))
                    {
                        IParameter pdos = con.HostParameterSet.GetParameter(uiStartAddr);

                        if (pdos != null)
                        {
                            // Access rights come from the EDS communication sub-indices 1
                            // (COB-ID), 2 (transmission type), 3 (inhibit time) and 5 (event
                            // timer), and from sub-index 0 of the mapping object.
                            if (OD != null)
                            {
                                try
                                {
                                    ODObject obj = OD.GetObject((int)pdo.uiPDOIndex, 1);
                                    if (obj != null)
                                    {
                                        pdo.eCOBIDAccess = obj.eAccessRights;
                                    }

                                    obj = OD.GetObject((int)pdo.uiPDOIndex, 2);
                                    if (obj != null)
                                    {
                                        pdo.eTransmissionTypeAccess = obj.eAccessRights;
                                    }

                                    obj = OD.GetObject((int)pdo.uiPDOIndex, 3);
                                    if (obj != null)
                                    {
                                        pdo.eInhibitTimeAccess = obj.eAccessRights;
                                    }

                                    obj = OD.GetObject((int)pdo.uiPDOIndex, 5);
                                    if (obj != null)
                                    {
                                        pdo.eEventTimeAccess = obj.eAccessRights;
                                    }

                                    // Index + 512 (0x200) is the matching mapping object, so
                                    // 0x1400 leads to 0x1600 and 0x1800 to 0x1A00. Its sub-index 0
                                    // rights decide whether the mapping list may be edited.
                                    obj = OD.GetObject((int)pdo.uiPDOIndex + 512, 0);
                                    if (obj != null)
                                    {
                                        pdo.ePDOMappingAccessType = obj.eAccessRights;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // Without a dictionary the mapping access is derived from the
                                // stored parameter instead. A read-only access right sets
                                // AccessType.wo; any other right leaves the field at its default.
                                if (pdos.GetAccessRight(false) == AccessRight.read)
                                {
                                    pdo.ePDOMappingAccessType = AccessType.wo;
                                }
                            }
                            // Everything from here to the Add at the end shares one try block. An
                            // unparsable COB-ID, transmission type, timer or availability flag
                            // therefore drops the whole PDO silently instead of storing a
                            // half-read one.
                            try
                            {
                                //CobId
                                stValue = pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    // GetInteger parses IEC literals such as 16#180.
                                    // Convert.ToUInt32 throws on negative or oversized values,
                                    // which lands in the catch below and skips this PDO.
                                    convert.GetInteger(stValue, out o, out tcl);
                                    pdo.pdodata.uiCobID = Convert.ToUInt32(o);
                                }

                                //Transmission Type
                                stValue = pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_TRANSMISSIONTYPE].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    convert.GetInteger(stValue, out o, out tcl);
                                    pdo.pdodata.usTransmissionType = Convert.ToUInt16(o);
                                }

                                //Event Timer
                                stValue = pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIME].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    convert.GetInteger(stValue, out o, out tcl);
                                    pdo.pdodata.uiEventTimer = Convert.ToUInt32(o);
                                }

                                //Inhibit Time
                                stValue = pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIME].Value;
                                if (!string.IsNullOrEmpty(stValue))
                                {
                                    convert.GetInteger(stValue, out o, out tcl);
                                    pdo.pdodata.uiInhibitTime = Convert.ToUInt32(o);
                                }

                                // check if "parameter available" is present
                                if (pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].HasSubElements)
                                {
                                    //Inhibit Time Available
                                    stValue = pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE].Value;
                                    // The availability flags are read only when the stored
                                    // structure has PARAMETERAVAILABLE sub elements; otherwise
                                    // they keep their PDOData defaults.
                                    pdo.pdodata.bPDOInhibitTimeAvailable = convert.GetBoolean(stValue);

                                    //Event Timer Available
                                    stValue = pdos.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE].Value;
                                    pdo.pdodata.bPDOEventTimerAvailable = convert.GetBoolean(stValue);
                                }

                                // Defaults to the full 0..255 range, which the EDS low and high
                                // limits can narrow. A result of -1 from GetIntLowLimit or
                                // GetIntHighLimit means no limit is given. For example, an EDS
                                // high limit of 254 gives 0..254.
                                pdo.pdodata.uiTransmissionMinValue = 0;
                                pdo.pdodata.uiTransmissionMaxValue = 255;
                                if (edsfile != null)
                                {
                                    try
                                    {
                                        // fix Mantis [13887]: find out min / max for transmission type communication, 0x1400 / 0x1800 SubIndex 2
                                        int limit;
                                        // Sub-index 2 of the communication object is its
                                        // transmission type entry.
                                        ODObject transmissionTypeObj = OD.GetObject((int)pdo.uiPDOIndex, 2);
                                        if (transmissionTypeObj != null)
                                        {
                                            limit = transmissionTypeObj.GetIntLowLimit();
                                            if (limit != -1)
                                            {
                                                pdo.pdodata.uiTransmissionMinValue = (uint)limit;
                                            }

                                            limit = transmissionTypeObj.GetIntHighLimit();
                                            if (limit != -1)
                                            {
                                                pdo.pdodata.uiTransmissionMaxValue = (uint)limit;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                // PDO Mapping
                                for (int iParCnt = 0; iParCnt < 255; iParCnt++)
                                {
                                    // Reads up to 255 mapping parameters, spaced
                                    // CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM apart, and stops
                                    // at the first missing one. A gap therefore hides any
                                    // parameters stored after it.
                                    long mapping = uiParamAddr + iParCnt * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                                    if (!con.HostParameterSet.Contains(mapping))
                                    {
                                        break;
                                    }

                                    IParameter param = con.HostParameterSet.GetParameter(mapping);
                                    if (param != null)
                                    {
                                        PDOMapping table = new PDOMapping();
                                        try
                                        {
                                            // Starts with the stored visible name; for EDS files
                                            // with modules it is replaced below by the dictionary
                                            // name.
                                            table.stName = param.VisibleName;

                                            //Index
                                            stValue = param.SubElements["Index"].Value;
                                            if (!string.IsNullOrEmpty(stValue))
                                            {
                                                convert.GetInteger(stValue, out o, out tcl);
                                                table.uiIndex = Convert.ToUInt32(o);
                                            }

                                            //SubIndex
                                            stValue = param.SubElements["SubIndex"].Value;
                                            if (!string.IsNullOrEmpty(stValue))
                                            {
                                                convert.GetInteger(stValue, out o, out tcl);
                                                table.usSubIndex = Convert.ToUInt16(o);
                                            }

                                            //Object Length
                                            stValue = param.SubElements["ObjectLength"].Value;
                                            if (!string.IsNullOrEmpty(stValue))
                                            {
                                                convert.GetInteger(stValue, out o, out tcl);
                                                table.uiLength = Convert.ToUInt32(o);
                                            }

                                            // For EDS files with modules the stored name becomes
                                            // the object's dictionary name, or "N/A" if the mapped
                                            // index and sub-index are unknown. usSubIndex is cut
                                            // to its low byte for the lookup.
                                            if (OD != null && this._helper != null && this._helper.HasModules())
                                            {
                                                ODObject odo = OD.GetObject((int)table.uiIndex, (byte)(table.usSubIndex & 0xFF));
                                                if (odo != null)
                                                {
                                                    table.stName = odo.sName;
                                                }
                                                else
                                                {
                                                    table.stName = "N/A";
                                                }
                                            }


                                            // read the I/O channel, for modular remote devices from the module holding the channel
                                            IParameter channelParam = con.HostParameterSet.GetParameter(mapping + 1);
                                            // On a modular device whose connector has no channel
                                            // parameter at mapping + 1, the channel is taken from
                                            // the first submodule that claims this mapping.
                                            // ModuleCheck also rewrites the mapping's name, start
                                            // bit and end bit to the module's view. The table
                                            // entry changes even if no channel parameter is found
                                            // there.
                                            if (bIsModularDevice && channelParam == null && lChannelParameterStartAddress != null)
                                            {
                                                // check if modules has the tag we are looking for
                                                for (int iModuleCnt = 0; iModuleCnt < this._helper.GetSubModuleCount; iModuleCnt++)
                                                {
                                                    RemoteModules module = this._helper.GetSubModule(iModuleCnt);

                                                    if (ModuleCheck(OD, table, module.uiModuleNumber))
                                                    {
                                                        // we have to read this param and use the next module param start address
                                                        long lastLoadedParamAdr = lChannelParameterStartAddress[iModuleCnt];
                                                        IMetaObject metaObject = lDeviceObject[iModuleCnt];
                                                        if (metaObject == null)
                                                        {
                                                            // Read access is enough here; the object is only
                                                            // used to reach the module's CAN connector.
                                                            metaObject = APEnvironment.ObjectMgr.GetObjectToRead(module.iProjectHandle, module.guidObject);
                                                            lDeviceObject[iModuleCnt] = metaObject;
                                                        }

                                                        if (metaObject != null)
                                                        {
                                                            IDeviceObject moduleObject = CANHelper.GetDeviceObject(metaObject);
                                                            IConnector moduleCon = CANHelper.GetCANModuleConnector(moduleObject);
                                                            if (moduleCon != null)
                                                            {
                                                                // The module parameter at the cursor becomes this
                                                                // mapping's channel. The cursor advances by 2 even
                                                                // if the module or its connector could not be
                                                                // loaded, which keeps later mappings aligned.
                                                                channelParam = moduleCon.HostParameterSet.GetParameter(lastLoadedParamAdr);
                                                            }
                                                        }
                                                        // save the next channel start address
                                                        lChannelParameterStartAddress[iModuleCnt] += 2;
                                                        // and stop the loop
                                                        break;
                                                    }
                                                }
                                            }

                                            // When a channel parameter was found, its description
                                            // is loaded into the mapping's IoChannel; without one,
                                            // IoChannel stays unset.
                                            if (channelParam != null)
                                            {
                                                table.IoChannel = new IOChannelDescription();
                                                table.IoChannel.LoadFromConfig(channelParam);
                                            }

                                            // A mapping is added only when its sub elements
                                            // parsed; a failing mapping is skipped while the loop
                                            // goes on with the next one.
                                            pdo.pdomapping.Add(table);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                this._pdoParameter.Add(pdo);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // The mapping address advances with every slot, configured or not, so uiParamAddr
                // always points at the mapping block of the slot in uiStartAddr.
                uiParamAddr += CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;

                // Stops once MaxNumberOfPDO entries are loaded; a value of 0 or -1 means no limit
                // applies.
                if (this.MaxNumberOfPDO > 0 && _pdoParameter.Count >= this.MaxNumberOfPDO)
                {
                    break;
                }
            }

            this.LoadSupportedPDOs();
        }

        /// <summary>
        /// Keeps a module's channel-count parameter (address 0 for receive, 0x10000000 for
        /// transmit) equal to iNewNumber and removes channel pairs above the new count. Channel i
        /// uses the descriptor at start + 0x100 + 2*i and the I/O channel one above it. Shrinking
        /// from 5 to 3 receive channels therefore removes 0x106, 0x107, 0x108 and 0x109. Growing,
        /// or a freshly created count parameter, removes nothing.
        /// </summary>
        private void DeleteOrphanedModuleMapping(IConnector con, int iNewNumber, Version ConfigVersion)
        {
            if (con == null)
            {
                return;
            }

            int iOldNumber = 0;

            try
            {
                long start = this._bReceivePDO ? 0 : 0x10000000;
                long paramId;
                if (con.HostParameterSet.Contains(start))
                {
                    string value = con.HostParameterSet.GetParameter(start).Value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // int.TryParse leaves 0 for unparsable text. That counts as an old count
                        // of zero and suppresses any removal.
                        int.TryParse(value, out iOldNumber);
                    }

                    if (iNewNumber != iOldNumber)
                    {
                        con.HostParameterSet.GetParameter(start).Value = iNewNumber.ToString();
                    }
                }
                else
                {
                    // A new count parameter is read-only online, fully accessible offline and
                    // typed std:UINT. Since iOldNumber stays 0, the method returns right after
                    // creating it.
                    IParameter numberParam = con.HostParameterSet.AddParameter(start, CANConstants.CAN_PARAMETER_PDO_NUMBER, AccessRight.read, AccessRight.all, ChannelType.unknown, "std:UINT");
                    if (numberParam != null)
                    {
                        numberParam.Value = iNewNumber.ToString();
                        if (ConfigVersion >= new Version(3, 5, 1, 0))
                        {
                            (numberParam as IParameter4).SetDownload(false);
                        }
                    }
                }

                if (iNewNumber >= iOldNumber)
                {
                    return;
                }

                // remove the channels which are not used anymore
                for (int iChannel = iNewNumber; iChannel < iOldNumber; iChannel++)
                {
                    paramId = start + 0x100 + iChannel * 2;
                    con.HostParameterSet.RemoveParameter(paramId);
                    con.HostParameterSet.RemoveParameter(paramId + 1);
                }
            }
            catch
            {
            }
        }

        private bool CheckMappingModuleParameter(RemoteModules module, List<PDOMapping> lModuleMappings, IConnector con, PDO pdo, ObjectDictionary OD, Version ConfigVersion, ref int iChannels)
        {
            long uiParamAddress = 0;
            // Module channel parameters for transmit PDOs sit 0x10000000 above the receive ones;
            // UpdateModuleMappings writes them with the same offset.
            if (!_bReceivePDO)
            {
                uiParamAddress = 0x10000000;
            }

            if (con == null || pdo == null)
            {
                return false;
            }

            // find all mappings that target the current module and compare
            for (int j = 0; j < pdo.uiNumberOfPdoMapping; j++)
            {
                // The loop runs to uiNumberOfPdoMapping and indexes pdomapping directly, so that
                // count must not exceed pdomapping.Count, or the indexer throws outside the try.
                PDOMapping mapping = pdo.pdomapping[j];

                // ModuleCheck also overwrites the mapping's start bit, end bit and name with the
                // module's view, which the comparisons below rely on.
                if (ModuleCheck(OD, mapping, module.uiModuleNumber))
                {
                    List<PDOHelper.MappingInfo> channeltypes = GenerateIoChannelListForModule(mapping, ConfigVersion);

                    try
                    {
                        IParameter param;
                        uint bitoffset = mapping.usStartbit;
                        foreach (MappingInfo channel in channeltypes)
                        {
                            //check if IoChannel exists
                            iChannels++;
                            // Same numbering as UpdateModuleMappings: the n-th channel (1-based)
                            // has its descriptor at 0x100 + 2*(n-1) and its I/O channel one above.
                            long paramId = uiParamAddress + 0x100 + (iChannels - 1) * 2;
                            // More generated channels than saved mappings means the module needs
                            // new parameters.
                            if (lModuleMappings.Count < iChannels)
                            {
                                return true;
                            }
                            PDOMapping existing_mapping = lModuleMappings[iChannels - 1];
                            if (existing_mapping.uiIndex != mapping.uiIndex)
                            {
                                return true;
                            }

                            if (existing_mapping.usSubIndex != mapping.usSubIndex)
                            {
                                return true;
                            }

                            // Channels are laid out back to back from the mapping's start bit.
                            // With start bit 8 and a 16-bit channel, the saved entry must span
                            // bits 8..23, and the next channel starts at 24.
                            if ((existing_mapping.usStartbit != bitoffset) || (existing_mapping.usEndbit != bitoffset + channel.uiBitLength - 1))
                            {
                                return true;
                            }

                            if (existing_mapping.stName != mapping.stName)
                            {
                                return true;
                            }

                            if (ConfigVersion != null && ConfigVersion >= new Version(3, 5, 1, 0))
                            {
                                if (con.HostParameterSet.Contains(paramId + 0x1))
                                {
                                    param = con.HostParameterSet.GetParameter(paramId + 0x1);
                                    if (!this.DwDriverSpecificCheck(pdo, param))
                                    {
                                        return true;
                                    }
                                }
                            }

                            bitoffset += channel.uiBitLength;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // No mismatch for this PDO. The caller still compares the total channel count with the
            // count stored on the module.
            return false;
        }

        /// <summary>
        /// Checks that a channel's DriverSpecific value still names this PDO: bits 16..31 must
        /// equal the PDO number relative to 0x1400 or 0x1800. For transmit PDO 0x1802 that number
        /// is 2, so 16#20F08 passes. Only an empty value or a different number returns false.
        /// Parameters without IParameter13, and parse failures, count as matching.
        /// </summary>
        private bool DwDriverSpecificCheck(PDO pdo, IParameter IoChannelParam)
        {
            ILanguageModelManager model = APEnvironment.LanguageModelMgr;
            IConverterFromIEC convert = model.GetConverterFromIEC();
            object retval = null;
            TypeClass type = default(TypeClass);
            if (IoChannelParam is IParameter13)
            {
                try
                {
                    uint uiPDOIndex = 0;

                    if (this._bReceivePDO)
                    {
                        uiPDOIndex = pdo.uiPDOIndex - 0x1400;
                    }
                    else
                    {
                        uiPDOIndex = pdo.uiPDOIndex - 0x1800;
                    }
                    string stDriverSpecific = (IoChannelParam as IParameter13).DriverSpecific;
                    if (string.IsNullOrEmpty(stDriverSpecific))
                    {
                        return false;
                    }

                    convert.GetInteger(stDriverSpecific, out retval, out type);
                    // The shift keeps the PDO number; the (ushort) cast then compares only its low
                    // 16 bits.
                    uint uicheck = (Convert.ToUInt32(retval)) >> 16;
                    if ((ushort)uicheck != uiPDOIndex)
                    {
                        return false;
                    }

                }
                catch
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks for the saved mapping that held the same position inside the same object, so its
        /// channel settings can be carried over. Positions count from the smallest sub-index of
        /// that object, both among saved mappings and among current mappings plus this one. With
        /// saved sub-indices 3 and 4 and current ones 1 and 2, current 2 is position 1 and matches
        /// saved 4. The first positional match decides: it is returned only if both channel data
        /// types are equal ignoring case.
        /// </summary>
        private PDOMapping FindPreviousPDOMapping(PDOMapping mapping, List<PDOMapping> lPreviousModuleMappings, List<PDOMapping> lCurrentModuleMappings)
        {
            PDOMapping found = null;
            // -1 marks that no saved mapping of this object has been seen yet.
            int firstSubindexPreviousPDO = -1;
            // Seeded with the mapping's own sub-index, so it counts even when it is absent from
            // lCurrentModuleMappings.
            ushort firstSubindex = mapping.usSubIndex;
            List<PDOMapping> relevantPreviousMappings = new List<PDOMapping>();
            foreach (PDOMapping current in lPreviousModuleMappings)
            {
                if (current.uiIndex == mapping.uiIndex)
                {
                    relevantPreviousMappings.Add(current);
                    if (current.usSubIndex < firstSubindexPreviousPDO || firstSubindexPreviousPDO == -1)
                    {
                        firstSubindexPreviousPDO = current.usSubIndex;
                    }
                }
            }
            foreach (PDOMapping current in lCurrentModuleMappings)
            {
                if (current.uiIndex == mapping.uiIndex)
                {
                    if (current.usSubIndex < firstSubindex)
                    {
                        firstSubindex = current.usSubIndex;
                    }
                }
            }
            foreach (PDOMapping current in relevantPreviousMappings)
            {
                if (current.usSubIndex - firstSubindexPreviousPDO == mapping.usSubIndex - firstSubindex)
                {
                    if (current.IoChannel == null || mapping.IoChannel == null || !(current.IoChannel.stDataType.Equals(mapping.IoChannel.stDataType, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        break;
                    }
                    found = current;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Collects every mapping the given module claims, from enabled PDOs processed by the
        /// CANopen manager, keyed by the mapping objects with the owning PDO as value. As a side
        /// effect, ModuleCheck rewrites each claimed mapping's name and bit range. This happens
        /// before any channel is generated from them.
        /// </summary>
        private Dictionary<PDOMapping, PDO> GetEnabledPDOMappingsByModule(RemoteModules module, ObjectDictionary OD)
        {
            Dictionary<PDOMapping, PDO> onlyEnabledPDOMappings = new Dictionary<PDOMapping, PDO>();

            // find all mappings that target the current module and compare
            foreach (PDO pdo in _pdoParameter)
            {
                if (pdo.Enabled && pdo.bProcessByCANopenManager)
                {
                    foreach (PDOMapping mapping in pdo.pdomapping)
                    {
                        if (ModuleCheck(OD, mapping, module.uiModuleNumber))
                        {
                            onlyEnabledPDOMappings.Add(mapping, pdo);
                        }
                    }
                }
            }
            return onlyEnabledPDOMappings;
        }

        /// <summary>
        /// Rewrites one submodule's channel parameters for this direction. For each enabled,
        /// manager-processed PDO, every mapping the module claims is split into channels by
        /// GenerateIoChannelListForModule. Each channel gets a descriptor struct at start + 0x100 +
        /// 2*(n-1) and an I/O channel of the generated type one address above. Fitting parameters
        /// are kept, others recreated, and settings of moved channels are copied from the previous
        /// layout. Finally the channel count is stored and surplus channels are removed.
        /// </summary>
        private void UpdateModuleMappings(RemoteModules module, List<PDOMapping> lModuleMappings, IConnector conToModify, ObjectDictionary OD, Version ConfigVersion)
        {
            int iChannelCount = 0;
            IConverterToIEC convert = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.RawValue);
            IStringTable strTable = null;

            // The cast runs before the null check below. On a null or older connector the
            // exception is swallowed and strTable stays null, which only disables text copying in
            // UpdateIOChannelInfo.
            try
            {
                //try to get the string table later, yeah interface versioning
                strTable = ((IParameterSet2)conToModify.HostParameterSet).StringTable;
            }
            catch { }

            if (conToModify == null)
            {
                return;
            }

            // Receive PDOs carry data to the device, so their channels are outputs; transmit PDOs
            // give inputs.
            ChannelType type = this._bReceivePDO ? ChannelType.output : ChannelType.input;
            long start = this._bReceivePDO ? 0 : 0x10000000;

            // Batches the parameter changes; EndUpdate in the finally block runs even when an
            // exception leaves the loop.
            if (conToModify.HostParameterSet is IParameterSet5)
            {
                ((IParameterSet5)conToModify.HostParameterSet).BeginUpdate();
            }

            try
            {

                uint iPdoIndex = 0;
                // get enablePDOMappings
                Dictionary<PDOMapping, PDO> onlyEnabledPDOMappings = GetEnabledPDOMappingsByModule(module, OD);

                // The claimed-mapping dictionary was built before this loop. ModuleCheck has
                // therefore already set the start and end bits that the channel splitting reads.
                foreach (PDO pdo in this._pdoParameter)
                {
                    // Disabled or manager-excluded PDOs get no channels here, and their mappings
                    // lose any stored channel description.
                    if (!pdo.Enabled || !pdo.bProcessByCANopenManager)
                    {
                        foreach (PDOMapping mapping in pdo.pdomapping)
                        {
                            mapping.IoChannel = null;
                        }
                        continue;
                    }

                    // Bit position of the current mapping inside the PDO: the sum of all preceding
                    // mapping lengths, including mappings of other modules, so DriverSpecific
                    // reports absolute PDO bits.
                    uint uiBitOffsetForDescription = 0;

                    // Relative PDO number used in DriverSpecific; for example, 0x1403 gives 3.
                    if (this._bReceivePDO)
                    {
                        iPdoIndex = pdo.uiPDOIndex - 0x1400U;
                    }
                    else
                    {
                        iPdoIndex = pdo.uiPDOIndex - 0x1800U;
                    }

                    foreach (PDOMapping mapping in pdo.pdomapping)
                    {
                        // skip IoChannels which are not targeting this station.. for multiple PDO Mapping support
                        if (!onlyEnabledPDOMappings.ContainsKey(mapping))
                        {
                            // Mappings that belong to other modules still occupy PDO bits, so only
                            // the offset advances.
                            uiBitOffsetForDescription += mapping.uiLength;
                            continue;
                        }

                        /// Mantis 0002111
                        /// for one Mapping there may be more than one channel. we have to read more
                        /// than one parameter and use the start-stopbit. we also need other channel types
                        /// mBit[startbit .. stopbit]

                        List<PDOHelper.MappingInfo> channeltypes = GenerateIoChannelListForModule(mapping, ConfigVersion);


                        IParameter param;
                        uint bitoffset = mapping.usStartbit;
                        foreach (MappingInfo info in channeltypes)
                        {
                            // generate param Number
                            iChannelCount++;
                            // The channel counter runs across all PDOs of this module, so
                            // numbering continues where the previous PDO ended. The third channel
                            // overall uses 0x104 for its descriptor and 0x105 for its I/O channel,
                            // plus 0x10000000 for transmit.
                            long paramId = start + 0x100 + (iChannelCount - 1) * 0x02;

                            // cache these values, because the real values are lost in ParamUpdater parameter generation( remove parameter)
                            uint startbit = bitoffset;
                            // For a mapping starting at bit 4 whose first channel is 8 bits wide,
                            // this channel spans 4..11 and the next one starts at 12.
                            uint stopbit = bitoffset + info.uiBitLength - 1;

                            // check if IoChannel exists
                            param = null;
                            if (conToModify.HostParameterSet.Contains(paramId))
                            {
                                param = conToModify.HostParameterSet.GetParameter(paramId);
                                // A descriptor with another name, or with a non-read online access
                                // right, is dropped and recreated rather than edited.
                                if ((param.VisibleName != mapping.stName) || (param.GetAccessRight(true) != AccessRight.read))
                                {
                                    conToModify.HostParameterSet.RemoveParameter(paramId);
                                    param = null;
                                }
                            }

                            if (param == null)
                            {
                                // New descriptors use the local struct type whose sub elements
                                // Index, Subindex, Startbit and Endbit are filled below.
                                param = conToModify.HostParameterSet.AddParameter(paramId, mapping.stName, AccessRight.read, AccessRight.all, ChannelType.unknown, "localTypes:Struct_PDOParameters");
                            }

                            if (param != null && param.HasSubElements)
                            {
                                IConverterToIEC converttoiec = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.RawValue);
                                // Index and sub-index are written as IEC integer literals from the
                                // raw-value converter; the bit positions are written as plain
                                // decimal text.
                                string htmlcode = converttoiec.GetInteger(mapping.uiIndex, TypeClass.UInt);

                                param.SubElements["Index"].Value = htmlcode;

                                htmlcode = converttoiec.GetInteger(mapping.usSubIndex, TypeClass.USInt);

                                param.SubElements["Subindex"].Value = htmlcode;
                                param.SubElements["Startbit"].Value = startbit.ToString();
                                param.SubElements["Endbit"].Value = stopbit.ToString();

                                if (ConfigVersion >= new Version(3, 5, 1, 0))
                                {
                                    (param as IParameter4).SetDownload(false);
                                }
                            }

                            // Mapping-IoChannels
                            param = null;
                            bool bInvalidateChannel = false;
                            if (conToModify.HostParameterSet.Contains(paramId + 0x1))
                            {
                                param = conToModify.HostParameterSet.GetParameter(paramId + 0x1);

                                // Without saved mappings, or with more channels than saved
                                // entries, the existing I/O channel cannot be matched and is
                                // replaced.
                                if (lModuleMappings == null || lModuleMappings.Count < iChannelCount)
                                {
                                    bInvalidateChannel = true;
                                }
                                else if (lModuleMappings[iChannelCount - 1].uiIndex != mapping.uiIndex ||
                                   lModuleMappings[iChannelCount - 1].usSubIndex != mapping.usSubIndex ||
                                   "std:" + param.BaseType != info.stDataType || param.GetAccessRight(true) != AccessRight.read)
                                {
                                    // The channel is also replaced in three cases: the saved
                                    // mapping at this position points to another object or
                                    // sub-index; its base type, prefixed with "std:", no longer
                                    // equals the generated type; or its online access is not read.
                                    bInvalidateChannel = true;
                                }

                                if (bInvalidateChannel == true)
                                {
                                    conToModify.HostParameterSet.RemoveParameter(paramId + 0x1);
                                    param = null;
                                }
                                else
                                    if (param.VisibleName != mapping.stName)
                                    {
                                        // A channel that is still valid is only renamed, which
                                        // keeps its variables and addresses. Renaming needs
                                        // IParameter3 and a string table.
                                        if (param is IParameter3 && conToModify.HostParameterSet is IParameterSet2)
                                        {
                                            (param as IParameter3).SetName(((IParameterSet2)conToModify.HostParameterSet).StringTable.CreateStringRef("", "", mapping.stName));
                                        }
                                    }
                            }

                            if (param == null)
                            {
                                // A newly created channel gets a fresh description holding only
                                // type and name; channels that were kept leave mapping.IoChannel
                                // as it was.
                                param = conToModify.HostParameterSet.AddParameter(paramId + 0x1, mapping.stName, AccessRight.read, AccessRight.all, type, info.stDataType);

                                mapping.IoChannel = new IOChannelDescription();
                                mapping.IoChannel.stDataType = info.stDataType;
                                mapping.IoChannel.stName = mapping.stName;
                            }


                            // When the layout at this position changed, settings are copied from
                            // the saved mapping that held the same relative position, if
                            // FindPreviousPDOMapping finds one of the same type. The Count test
                            // comes before the indexer, so short-circuit evaluation avoids an
                            // out-of-range index.
                            if (lModuleMappings != null &&
                                 param != null &&
                                 (bInvalidateChannel ||
                                 (iChannelCount > lModuleMappings.Count) ||
                                 lModuleMappings[iChannelCount - 1].usStartbit != mapping.usStartbit ||
                                 lModuleMappings[iChannelCount - 1].usEndbit != mapping.usEndbit))
                            {
                                PDOMapping found = FindPreviousPDOMapping(mapping, lModuleMappings, onlyEnabledPDOMappings.Keys.ToList());
                                if (found != null)
                                {
                                    UpdateIOChannelInfo(param, strTable, found.IoChannel);
                                }
                            }

                            // get DriverSpecificForMapping flag
                            if (param != null && param is IParameter13 && ConfigVersion >= new Version(3, 5, 1, 0))
                            {
                                // DriverSpecific carries the PDO number and the absolute bit
                                // range. A channel at bits 0..7 of a mapping starting at PDO bit
                                // 16, in PDO 1, gives start 16 and end 23, so the value is
                                // 0x11710.
                                uint uiDriverSpecific = PDOHelper.CalculateDriverSpecific(iPdoIndex, (ushort)(startbit + uiBitOffsetForDescription), (ushort)(stopbit + uiBitOffsetForDescription));
                                (param as IParameter13).DriverSpecific = convert.GetInteger(uiDriverSpecific, TypeClass.DWord);
                            }
                            // Only the first uiBitLength sub elements stay accessible. For a
                            // 12-bit channel in a WORD, elements 0..11 get read online and all
                            // offline, while elements 12..15 get no access at all.
                            if (param.HasSubElements)
                            {
                                int iSubElementNumber = 0;
                                foreach (IDataElement iElement in param.SubElements)
                                {
                                    if (iElement is IDataElement8)
                                    {
                                        if (iSubElementNumber < info.uiBitLength)
                                        {
                                            (iElement as IDataElement8).SetAccessRight(false, AccessRight.all);
                                            (iElement as IDataElement8).SetAccessRight(true, AccessRight.read);
                                        }
                                        else
                                        {
                                            (iElement as IDataElement8).SetAccessRight(false, AccessRight.none);
                                            (iElement as IDataElement8).SetAccessRight(true, AccessRight.none);
                                        }
                                    }
                                    iSubElementNumber++;
                                }
                            }
                            bitoffset += info.uiBitLength;
                        }
                        uiBitOffsetForDescription += mapping.uiLength;
                    }
                }
                // iChannelCount now holds the module's total channel count for this direction. It
                // becomes the stored count, and channels left over from a longer layout are
                // trimmed.
                this.DeleteOrphanedModuleMapping(conToModify, iChannelCount, ConfigVersion);
            }
            finally
            {
                if (conToModify.HostParameterSet is IParameterSet5)
                {
                    ((IParameterSet5)conToModify.HostParameterSet).EndUpdate();
                }

            }
        }

        /// <summary>
        /// This method returns a uint that shows the start- and stopbit within the pdo
        /// Bit 0..7 = Start-Bit inside of the first affected PDO (mProcessDataInStartBit) 
        /// Bit 8..15 = End-Bit inside of the last affected PDO (mProcessDataInStopBit) 
        /// Bit 16..31 = Index of PDO (mOutPdoNbr) 
        /// With this information it's possible to get back the PDO Index inside the config of the Module and its inputs and outputs
        /// </summary>
        /// <param name="uiPDOIndex"></param>
        /// <param name="usStartBitInPDO"></param>
        /// <param name="usStopBitInPdo"></param>
        /// <returns></returns>
        public static uint CalculateDriverSpecific(uint uiPDOIndex, ushort usStartBitInPDO, ushort usStopBitInPdo)
        {
            // Example: PDO 2 with start bit 8 and stop bit 15 gives 8 + (15 << 8) + (2 << 16) =
            // 0x20F08. Start and stop bits are cut to their low byte, so positions above 255 wrap.
            // Only the low 16 bits of uiPDOIndex survive the shift.
            return (usStartBitInPDO & 0xFFu) + ((usStopBitInPdo & 0xFFu) << 8) + (uiPDOIndex << 16); 
        }

        /// <summary>
        /// Removes all preconfigured (orphaned) PDO mappings, i.e. mappings that are not used (this includes all mappings if the used
        /// rack config does not have any preconfigured mappings).
        /// </summary>
        /// <param name="conToModify"></param>
        private void DeleteOrphanedMappings(IConnector conToModify)
        {
            if (conToModify == null)
            {
                return;
            }

            try
            {
                // Works on the device's mapping parameters. Mapping m of slot n sits at start +
                // n*PER_PDO + m*PER_PARAM, and its I/O channel one address above.
                long start = this._bReceivePDO ? CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS : CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
                uint iPdoIndex = 0;
                // Slots are keyed by the low 9 bits of the object index, so 0x1402 and 0x1802 both
                // map to slot 2. A duplicate key throws inside the loop's try, which leaves the
                // first PDO for that slot.
                Dictionary<uint, PDO> dPdosByID = new Dictionary<uint, PDO>();
                uint maxIdInUse = 0;
                foreach (PDO pdo in this._pdoParameter)
                {
                    try
                    {
                        uint iId = pdo.uiPDOIndex & 0x1FF;
                        maxIdInUse = Math.Max(iId, maxIdInUse);
                        dPdosByID.Add(iId, pdo);
                    }
                    catch
                    {
                        // do not lose due to failure here.
                    }
                }

                // Visits slots 0 through 0x1FE.
                for (iPdoIndex = 0; iPdoIndex < 0x1FF; iPdoIndex++)
                {
                    int iMappingCounts = 0;
                    bool invalidatePDO = false;

                    try
                    {
                        PDO pdoToCheck;
                        if (dPdosByID.TryGetValue(iPdoIndex, out pdoToCheck) && pdoToCheck != null)
                        {
                            // Mappings up to this count belong to the PDO. A slot with no PDO
                            // keeps the count at 0, so the second loop removes everything stored
                            // for it.
                            iMappingCounts = (int)pdoToCheck.uiNumberOfPdoMapping;

                            // inactive PDO or not processed by the manager: remove its channels
                            if (!pdoToCheck.Enabled || !pdoToCheck.bProcessByCANopenManager)
                            {
                                invalidatePDO = true;
                            }
                        }
                    }
                    catch
                    {
                    }

                    // For an inactive PDO only the I/O channels at +1 of its mappings are removed,
                    // stopping at the first missing one; the mapping parameters themselves stay.
                    if (invalidatePDO)
                    {
                        for (int iMapping = 0; iMapping < iMappingCounts; iMapping++)
                        {
                            long paramId = start + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iMapping * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                            if (!conToModify.HostParameterSet.Contains(paramId + 0x1))
                            {
                                break;
                            }

                            conToModify.HostParameterSet.RemoveParameter(paramId + 0x1);
                        }
                    }

                    // in any case check for orphaned mappings, if PDO length has decreased 
                    for (int iMapping = iMappingCounts; iMapping < 0xFF; iMapping++)
                    {
                        // Above the PDO's mapping count, both the mapping parameter and its
                        // channel are removed. A PDO shortened from 4 to 2 mappings thus loses
                        // entries 2 and 3. The scan ends at the first index where neither exists.
                        long paramId = start + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iMapping * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                        bool paramExists = false;
                        if (conToModify.HostParameterSet.Contains(paramId))
                        {
                            paramExists = true;
                            conToModify.HostParameterSet.RemoveParameter(paramId);
                        }
                        if (conToModify.HostParameterSet.Contains(paramId + 0x1))
                        {
                            paramExists = true;
                            conToModify.HostParameterSet.RemoveParameter(paramId + 0x1);
                        }
                        if (!paramExists)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates:
        /// - Generic CobId 
        /// - Mappings
        /// - Mapping IoChannels
        /// - DriverSpecific for each mapping
        /// </summary>
        /// <param name="conToModify"></param>
        /// <param name="OD"></param>
        /// <param name="bNoDelete">If bNoDelete is set to false all mappings will be deleted that are not used anymore to make sure that the configuration is correct and the device is usable.</param> 
        private void UpdateMappings(IConnector conToModify, ObjectDictionary OD, bool bNoDelete, Version ConfigVersion)
        {
            IConverterToIEC convert = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.RawValue);

            if (conToModify == null)
            {
                return;
            }

            // DTM devices are checked by type and user comment instead of visible name, and their
            // existing described channels are merged rather than replaced.
            bool is_dtm_device = CANHelper.IsDTMDevice(conToModify.GetDeviceObject());

            long mappingStartAddress = this._bReceivePDO ? CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS : CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;

            uint iPdoIndex = 0;
            ChannelType ioChannelType = this._bReceivePDO ? ChannelType.output : ChannelType.input;

            if (conToModify.HostParameterSet is IParameterSet5)
            {
                ((IParameterSet5)conToModify.HostParameterSet).BeginUpdate();
            }

            try
            {
                foreach (PDO pdo in this._pdoParameter)
                {
                    if (!pdo.Enabled || !pdo.bProcessByCANopenManager)
                    {
                        foreach (PDOMapping mapping in pdo.pdomapping)
                        {
                            mapping.IoChannel = null;
                        }
                        continue;
                    }

                    if (this._bReceivePDO)
                    {
                        iPdoIndex = pdo.uiPDOIndex - 0x1400;
                    }
                    else
                    {
                        iPdoIndex = pdo.uiPDOIndex - 0x1800;
                    }

                    // Parameter addresses use the low 9 bits of the object index (0x1402 gives 2),
                    // while iPdoIndex above is relative to 0x1400 or 0x1800. For the regular index
                    // ranges both are the same number.
                    int iEntryDesigner = (int)pdo.uiPDOIndex & 0x1ff;

                    // Advances only for mappings that reach channel handling; mappings skipped by
                    // the module check below do not consume a parameter address.
                    uint iMappingNumber = 0; // update only for desginer IO Mapping the Parameter counter

                    uint iBitOffsetForDescription = 0;

                    foreach (PDOMapping mapping in pdo.pdomapping)
                    {
                        // case of subModule
                        if (OD != null && OD.EDSFile.HasModules)
                        {
                            // For EDS files with modules, mappings to unknown or extended objects
                            // get no device channel here; their bits still count towards the PDO
                            // offset.
                            ODObject odobj = OD.GetObject((int)mapping.uiIndex, (byte)mapping.usSubIndex);

                            //If object not found or extended object, use default mapping because of changed bitsize
                            if (odobj == null || odobj.IsExtendedObject)
                            {
                                iBitOffsetForDescription += mapping.uiLength;
                                continue;
                            }
                        }

                        // but now with channelstyle
                        long paramId = mappingStartAddress + iEntryDesigner * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iMappingNumber * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                        // The device channel always covers the whole mapped object, bits 0 to
                        // length-1, for example 0..15 for a 16-bit entry. This overwrites any
                        // module range that ModuleCheck set earlier.
                        mapping.usStartbit = 0;
                        mapping.usEndbit = (ushort)(mapping.uiLength - 1);

                        /// Mantis 0002111
                        /// for one Mapping there may be more than one channel. we have to read more
                        /// than one parameter and use the start-stopbit. we also need other channel types
                        /// mBit[startbit .. stopbit]

                        PDOHelper.MappingInfo info = this.GenerateIoChannelList(OD, mapping);

                        // for "Creation of variables" we need to check the param, but also the IioMapping of them
                        IParameter param = null;

                        if (conToModify.HostParameterSet.Contains(paramId + 1))
                        {
                            bool bInvalidateChannel = false;

                            param = conToModify.HostParameterSet.GetParameter(paramId + 1);
                            string paramtype = String.Empty;

                            try
                            {
                                // ParamType needs IParameter10. On other parameters the cast
                                // throws and the type falls back to "std:" plus BaseType below.
                                paramtype = ((IParameter10)param).ParamType;
                            }
                            catch { }

                            try
                            {
                                if (string.IsNullOrEmpty(paramtype)) //windriver have no paramtype supported
                                {
                                    paramtype = "std:" + param.BaseType;
                                }
                            }
                            catch
                            { }

                            // Without a stored description, a DTM channel is replaced only on a
                            // type mismatch, and other devices also on a name mismatch. An empty
                            // parameter type never forces a replacement.
                            if (mapping.IoChannel == null)
                            {
                                if (is_dtm_device)
                                {
                                    if (paramtype != String.Empty && paramtype != info.stDataType)
                                    {
                                        bInvalidateChannel = true;
                                    }
                                }
                                else
                                {
                                    if (param.VisibleName != mapping.stName || paramtype != String.Empty && paramtype != info.stDataType)
                                    {
                                        bInvalidateChannel = true;
                                    }
                                }
                            }
                            else
                            {
                                // With a stored description, a DTM channel is kept when type and
                                // user comment match, and the description is merged into it. On
                                // any other device the channel is always recreated, so the
                                // description is applied to a fresh parameter.
                                if (is_dtm_device)
                                {
                                    if (paramtype != info.stDataType || param.UserComment != mapping.IoChannel.stUserComment)
                                    {
                                        bInvalidateChannel = true;
                                    }
                                    else
                                    {
                                        IStringTable strTable = null;

                                        try
                                        {
                                            //try to get the string table later, yeah interface versioning
                                            strTable = ((IParameterSet2)conToModify.HostParameterSet).StringTable;
                                        }
                                        catch { }

                                        IOChannelDescription ioChannel = new IOChannelDescription();
                                        ioChannel.LoadFromConfig(param);
                                        ioChannel.MergeIOVariables(mapping.IoChannel, param.ChannelType);
                                        UpdateIOChannelInfo(param, strTable, ioChannel);
                                    }
                                }
                                else
                                {
                                    bInvalidateChannel = true;
                                }
                            }

                            if (bInvalidateChannel == true)
                            {
                                conToModify.HostParameterSet.RemoveParameter(paramId + 1);
                                param = null;
                            }
                        }

                        if (param == null)
                        {
                            try
                            {
                                if (mapping.IoChannel == null)
                                {
                                    // A fresh channel without a description takes the mapping name
                                    // and the generated type. Failures are swallowed and leave
                                    // param null, which skips DriverSpecific.
                                    param = conToModify.HostParameterSet.AddParameter(paramId + 1, mapping.stName, AccessRight.read, AccessRight.all, ioChannelType, info.stDataType);
                                }
                                else
                                {
                                    IStringTable strTable = null;

                                    try
                                    {
                                        //try to get the string table later, yeah interface versioning
                                        strTable = ((IParameterSet2)conToModify.HostParameterSet).StringTable;
                                    }
                                    catch { }

                                    // With a description, the channel is created under the
                                    // description's name, and its texts, variables and addresses
                                    // are copied onto the new parameter.
                                    param = conToModify.HostParameterSet.AddParameter(paramId + 1, mapping.IoChannel.stName, AccessRight.read, AccessRight.all, ioChannelType, info.stDataType) as IParameter3;
                                    UpdateIOChannelInfo(param, strTable, mapping.IoChannel);
                                }
                            }
                            catch
                            {
                            }
                        }

                        // get DriverSpecificForMapping flag
                        if (param != null && param is IParameter13 && ConfigVersion >= new Version(3, 5, 1, 0))
                        {
                            // Same layout as CalculateDriverSpecific, shifted by the mapping's
                            // offset in the PDO. A 16-bit mapping after 8 bits of earlier mappings
                            // in PDO 0 gives start 8 and end 23.
                            uint uiDriverSpecific = PDOHelper.CalculateDriverSpecific(iPdoIndex, (ushort)(iBitOffsetForDescription + mapping.usStartbit), (ushort)(iBitOffsetForDescription + mapping.usEndbit));
                            (param as IParameter13).DriverSpecific = convert.GetInteger(uiDriverSpecific, TypeClass.DWord);
                        }
                        iMappingNumber++;
                        iBitOffsetForDescription += mapping.uiLength;
                    }
                }

                // Cleanup of surplus mapping channels runs only when deletion is allowed; the
                // ConvertTo methods pass bNoDelete as true.
                if (bNoDelete == false)
                {
                    this.DeleteOrphanedMappings(conToModify);
                }
            }

            finally
            {
                if (conToModify.HostParameterSet is IParameterSet5)
                {
                    ((IParameterSet5)conToModify.HostParameterSet).EndUpdate();
                }
            }
        }

        /// <summary>
        /// Transfers name, description, unit, comment, variable mappings and addresses of a channel description
        /// to a parameter and its sub elements.
        /// </summary>
        private static void UpdateIOChannelInfo(IDataElement param, IStringTable strings, IOChannelDescription channeldesc)
        {
            // Texts (name, description, unit and comment) are written only when a string table is
            // available. Variable mappings, IEC address settings and sub elements are handled
            // either way. Null text fields, and an empty name, leave the parameter's current
            // values.
            if (strings != null)
            {
                IDataElement8 element8 = param as IDataElement8;
                if (element8 != null && !string.IsNullOrEmpty(channeldesc.stName))
                {
                    element8.SetName(strings.CreateStringRef(string.Empty, string.Empty, channeldesc.stName));
                }

                if (element8 != null && channeldesc.stDescription != null)
                {
                    element8.SetDescription(strings.CreateStringRef(string.Empty, string.Empty, channeldesc.stDescription));
                }

                IParameter12 param12 = param as IParameter12;
                if (param12 != null && channeldesc.stUnit != null)
                {
                    param12.SetUnit(strings.CreateStringRef(string.Empty, string.Empty, channeldesc.stUnit));
                }

                if (element8 != null && channeldesc.stUserComment != null)
                {
                    element8.UserComment = channeldesc.stUserComment;
                }
            }

            // replace the variable mappings
            int iMappingCount = param.IoMapping.VariableMappings.Count;
            // Removes the existing variable mappings one by one from the front, using the count
            // taken before the loop.
            for (int i = 0; i < iMappingCount; i++)
            {
                param.IoMapping.VariableMappings.RemoveAt(0);
            }

            for (int i = 0; i < channeldesc.lMappings.Count; i++)
            {
                param.IoMapping.VariableMappings.AddMapping(channeldesc.lMappings[i].Variable, channeldesc.lMappings[i].CreateVariable);
            }

            // A manual address is set only when automatic addressing is off; otherwise the stored
            // address is left as it is.
            param.IoMapping.AutomaticIecAddress = channeldesc.bAutomaticIECAddress;
            if (!channeldesc.bAutomaticIECAddress)
            {
                param.IoMapping.IecAddress = channeldesc.stManualAddress;
            }

            if (param.HasSubElements)
            {
                int iSubElement = 0;
                // Sub elements are paired by position with the description's sub channels, and
                // recursion applies the same rules to each.
                for (; iSubElement < channeldesc.lSubChannels.Count; iSubElement++)
                {
                    UpdateIOChannelInfo(param.SubElements[iSubElement], strings, channeldesc.lSubChannels[iSubElement]);
                }

                // remaining sub elements get a default description
                for (; iSubElement < param.SubElements.Count; iSubElement++)
                {
                    // Sub elements beyond the described ones get a default description: automatic
                    // addressing, no channel variables and the parent's name.
                    IOChannelDescription defaultDesc = new IOChannelDescription();
                    defaultDesc.bAutomaticIECAddress = true;
                    defaultDesc.bContainsChannelVariables = false;
                    defaultDesc.stName = channeldesc.stName;
                    UpdateIOChannelInfo(param.SubElements[iSubElement], strings, defaultDesc);
                }
            }
        }

        /// <summary>
        /// Determines the channel data type and bit length of a device mapping.
        /// </summary>
        private PDOHelper.MappingInfo GenerateIoChannelList(ObjectDictionary OD, PDOMapping pdoMapping)
        {
            // Type and width come from the dictionary object when a dictionary exists, else from
            // the mapping's channel description. If neither is known, or the mapping is longer
            // than that width, the type follows the mapping length rounded up to whole bytes. For
            // example, 8 gives BYTE, 12 rounds to 16 and gives WORD, 32 gives DWORD and 64 gives
            // LWORD. Other rounded sizes such as 24 or 40 give LWORD with width 64.
            string stDataType = string.Empty;
            uint uiBitLength = 0;
            PDOHelper.MappingInfo info = new PDOHelper.MappingInfo();

            // When a dictionary exists but lacks the object, the channel description is not
            // consulted, and the size-based fallback applies.
            if (OD != null)
            {
                ODObject obj = OD.GetObject((int)pdoMapping.uiIndex, (byte)pdoMapping.usSubIndex);
                if (obj != null && !string.IsNullOrWhiteSpace(obj.sDataType))
                {
                    stDataType = "std:" + obj.sDataType;
                    uiBitLength = obj.uiBitSize;
                }
            }
            else if (pdoMapping.IoChannel != null)
            {
                stDataType = pdoMapping.IoChannel.stDataType;
                uiBitLength = pdoMapping.uiLength;
            }

            // no data type known or the mapping is larger: use a type by the rounded up size
            if (string.IsNullOrEmpty(stDataType) || pdoMapping.uiLength > uiBitLength)
            {
                switch ((pdoMapping.uiLength + 7) / 8 * 8)
                {
                    case 1:
                        stDataType = "std:BIT";
                        break;
                    case 8:
                        stDataType = "std:BYTE";
                        break;
                    case 16:
                        stDataType = "std:WORD";
                        break;
                    case 32:
                        stDataType = "std:DWORD";
                        break;
                    case 64:
                        stDataType = "std:LWORD";
                        break;
                    default:
                        stDataType = "std:LWORD";
                        uiBitLength = 64;
                        break;
                }
            }

            info.stDataType = stDataType;
            info.uiBitLength = uiBitLength;
            return info;
        }

        /// <summary>
        /// Splits a module mapping into the channels to be created for it.
        /// </summary>
        private List<PDOHelper.MappingInfo> GenerateIoChannelListForModule(PDOMapping pdoMapping, Version ConfigVersion)
        {
            List<PDOHelper.MappingInfo> channels = new List<PDOHelper.MappingInfo>();
            string stDataType = string.Empty;
            uint uiChannelCount = 1;
            PDOHelper.MappingInfo info;

            // Debug builds stop here on an inverted range. Release builds return an empty list, so
            // such a mapping gets no channels.
            System.Diagnostics.Debug.Assert(pdoMapping.usStartbit <= pdoMapping.usEndbit, "PDO Mapping Startbit is greater than Endbit");
            if (pdoMapping.usEndbit < pdoMapping.usStartbit)
            {
                return channels;
            }

            // Both bits are inclusive, so bits 8..19 give 12 bits.
            uint uiBitLength = (uint)pdoMapping.usEndbit - (uint)pdoMapping.usStartbit + 1;

            // A null ConfigVersion compares as older and takes the per-bit layout further down.
            if (ConfigVersion >= new Version(3, 5, 1, 0))
            {
                uint uiByteCount = (uiBitLength + 7) / 8;
                // A true single-bit mapping, with both range and object length equal to 1, gets a
                // BIT channel. A single bit taken from a longer object falls through and becomes a
                // BYTE of width 1.
                if (uiBitLength == 1 && pdoMapping.uiLength == 1)
                {
                    info = new PDOHelper.MappingInfo();
                    info.stDataType = "std:BIT";
                    info.uiBitLength = 1;
                    channels.Add(info);
                    return channels;
                }

                // Example: bits 0..19 are 20 bits in 3 bytes, giving a WORD of 16 bits and a BYTE
                // with the remaining 4.
                switch (uiByteCount)
                {
                    case 1:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:BYTE";
                        info.uiBitLength = uiBitLength;
                        channels.Add(info);
                        break;
                    case 2:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:WORD";
                        info.uiBitLength = uiBitLength;
                        channels.Add(info);
                        break;
                    case 3:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:WORD";
                        info.uiBitLength = 16;
                        channels.Add(info);
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:BYTE";
                        info.uiBitLength = uiBitLength - 16;
                        channels.Add(info);
                        break;
                    case 4:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:DWORD";
                        info.uiBitLength = uiBitLength;
                        channels.Add(info);
                        break;
                    case 5:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:DWORD";
                        info.uiBitLength = 32;
                        channels.Add(info);
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:BYTE";
                        info.uiBitLength = uiBitLength - 32;
                        channels.Add(info);
                        break;
                    case 6:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:DWORD";
                        info.uiBitLength = 32;
                        channels.Add(info);
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:WORD";
                        info.uiBitLength = uiBitLength - 32;
                        channels.Add(info);
                        break;
                    case 7:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:DWORD";
                        info.uiBitLength = 32;
                        channels.Add(info);
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:WORD";
                        info.uiBitLength = 16;
                        channels.Add(info);
                        // MappingInfo is a struct, so Add stored a copy, and reusing info for the
                        // third channel leaves the WORD entry unchanged. 56 bits split into 32, 16
                        // and 8.
                        info.stDataType = "std:BYTE";
                        info.uiBitLength = uiBitLength - 48;
                        channels.Add(info);
                        break;
                    case 8:
                        info = new PDOHelper.MappingInfo();
                        info.stDataType = "std:LWORD";
                        info.uiBitLength = uiBitLength;
                        channels.Add(info);
                        break;
                    default:
                        info = new PDOHelper.MappingInfo();
                        info.uiBitLength = 1;
                        info.stDataType = "std:BIT";
                        channels.Add(info);
                        break;
                }
                return channels;
            }

            // older configurations: digital objects and odd sizes are split into single bits
            if (pdoMapping.uiIndex >= 0x6000 && pdoMapping.uiIndex < 0x6400)
            {
                // Digital objects are split bit by bit regardless of width, so 8 bits at 0x6000
                // become 8 BIT channels.
                uiChannelCount = uiBitLength;
                uiBitLength = 1;
                stDataType = "std:BIT";
            }
            else
            {
                switch (uiBitLength)
                {
                    case 1:
                        stDataType = "std:BIT";
                        break;
                    case 8:
                        stDataType = "std:BYTE";
                        break;
                    case 16:
                        stDataType = "std:WORD";
                        break;
                    case 32:
                        stDataType = "std:DWORD";
                        break;
                    case 64:
                        stDataType = "std:LWORD";
                        break;
                    // Widths without an exact type become one BIT channel per bit, so 12 bits give
                    // 12 channels.
                    default:
                        uiChannelCount = uiBitLength;
                        uiBitLength = 1;
                        stDataType = "std:BIT";
                        break;
                }
            }

            for (int i = 0; i < uiChannelCount; i++)
            {
                info = new PDOHelper.MappingInfo();
                info.stDataType = stDataType;
                info.uiBitLength = uiBitLength;
                channels.Add(info);
            }
            return channels;
        }

        /// <summary>
        /// Tests if mapping belongs to given module
        /// </summary>
        private bool ModuleCheck(ObjectDictionary OD, PDOMapping pdomapping, uint uiModuleNumber)
        {
            // Checks whether the mapped object lists the given module in its extended info, and if
            // so rewrites the mapping's name, start bit and end bit to that module's part. The
            // module's start bit must not exceed the mapping length. The end bit is the module's
            // end bit when the mapping is longer, otherwise the mapping length itself. Module bits
            // 8..15 on a 32-bit mapping thus give 8..15. Objects without extended info never
            // belong to a module, and OD must not be null.
            ODObject obj = OD.GetObject((int)pdomapping.uiIndex, (byte)pdomapping.usSubIndex);

            if (obj != null && obj.ExtendedObjectInfo != null)
            {
                foreach (ModuleMappingInfo mapInfo in obj.ExtendedObjectInfo.ModuleInfo)
                {
                    if (mapInfo.module.uiModuleNumber == uiModuleNumber && pdomapping.uiLength >= mapInfo.uiStartBit)
                    {
                        pdomapping.stName = obj.sName;
                        pdomapping.usStartbit = (ushort)mapInfo.uiStartBit;
                        if (pdomapping.uiLength > mapInfo.uiEndBit)
                        {
                            pdomapping.usEndbit = (ushort)mapInfo.uiEndBit;
                        }
                        else
                        {
                            pdomapping.usEndbit = (ushort)pdomapping.uiLength;
                        }
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Writes the PDO list as host parameters of the given connector. Without bNoDelete it
        /// first removes every slot that is not in the list. It then ensures the PDO count
        /// parameter and, for each PDO, the generic COB-ID (slot + 1), the communication structure
        /// (slot) and the process-by-manager flag (slot + 2), followed by its mapping parameters.
        /// Exceptions end the method silently, while the update bracket is still closed.
        /// </summary>
        public void SaveToConfig(IConnector con, bool bNoDelete, Version ConfigVersion)
        {
            // no remote device / module
            if (con == null)
            {
                return;
            }

            if (con.HostParameterSet is IParameterSet5)
            {
                ((IParameterSet5)con.HostParameterSet).BeginUpdate();
            }

            try
            {
                if (ConfigVersion == null)
                {
                    // A missing version is read from the connector's device; the download and
                    // DriverSpecific decisions below depend on it.
                    ConfigVersion = CANConfigVersionManager.GetConfigVersion(con.GetDeviceObject());
                }

                IConverterToIEC convert = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.RawValue);
                try
                {
                    long maxPDOabsAddr, absAddr, absPDOMappingAddr;
                    if (this._bReceivePDO)
                    {
                        maxPDOabsAddr = CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED;
                        absAddr = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
                        absPDOMappingAddr = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
                    }
                    else
                    {
                        maxPDOabsAddr = CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED;
                        absAddr = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
                        absPDOMappingAddr = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
                    }

                    uint iPdoIndex = 0;

                    //delete params that are not used anymore
                    if (!bNoDelete)
                    {
                        //put cob ids in hash set
                        HashSet<uint> cobIds = new HashSet<uint>();
                        uint maxIdInUse = 0;
                        foreach (PDO pdo in this._pdoParameter)
                        {
                            try
                            {
                                uint iId = pdo.uiPDOIndex & 0x1FF;
                                maxIdInUse = Math.Max(iId, maxIdInUse);
                                cobIds.Add(iId);
                            }
                            catch
                            {
                                // do not lose due to failure here.
                            }
                        }
                        for (iPdoIndex = 0; iPdoIndex < 0x1FF; iPdoIndex++)
                        {
                            // A slot is cleared when no PDO uses it, which includes every slot
                            // above the highest one in use. With PDOs at 0x1400 and 0x1402, slots
                            // 1 and 3..0x1FE lose their three communication parameters and their
                            // mapping parameters up to the first gap.
                            if (iPdoIndex > maxIdInUse || !cobIds.Contains(iPdoIndex))
                            {
                                long paramId = absAddr + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                                con.HostParameterSet.RemoveParameter(paramId + 1);
                                con.HostParameterSet.RemoveParameter(paramId + 2);
                                con.HostParameterSet.RemoveParameter(paramId);
                                for (int iPdoMappingIndex = 0; iPdoMappingIndex < 0xFF; iPdoMappingIndex++)
                                {
                                    paramId = absPDOMappingAddr + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iPdoMappingIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                                    if (!con.HostParameterSet.Contains(paramId))
                                    {
                                        break;
                                    }
                                    con.HostParameterSet.RemoveParameter(paramId);
                                }
                            }
                        }
                    }

                    IParameterSet2 pset = null;
                    IStringTable strTable = null;

                    try
                    {
                        // Sections and the string table need IParameterSet2; on other parameter
                        // sets nothing below is written.
                        pset = (IParameterSet2)con.HostParameterSet;
                        strTable = pset.StringTable;
                    }
                    catch { }

                    if (pset != null)
                    {
                        //generate parameter sections
                        IParameterSection2 PDOSection;
                        IParameterSection2 PDOParamSection = null;
                        IParameterSection2 PDOMappingSection = null;
                        IParameterSection2 PDOComSection = null;
                        try
                        {
                            // Sections form the tree PDOs, then RxPDOs or TxPDOs, then the
                            // "available" and "-Mappings" subsections. The subsections are created
                            // only when the list holds PDOs, which is also the only case where
                            // per-PDO sections are made.
                            PDOSection = ParameterHelper.GetOrCreateSection(pset, null, "PDOs");
                            if (PDOSection != null)
                            {
                                if (this._bReceivePDO)
                                {
                                    PDOComSection = ParameterHelper.GetOrCreateSection(pset, PDOSection, "RxPDOs");
                                    if ((PDOComSection != null) && (this._pdoParameter.Count > 0))
                                    {
                                        PDOParamSection = ParameterHelper.GetOrCreateSection(pset, PDOComSection, "available RxPDOs");
                                        PDOMappingSection = ParameterHelper.GetOrCreateSection(pset, PDOComSection, "RxPDO-Mappings");
                                    }
                                }
                                else
                                {
                                    PDOComSection = ParameterHelper.GetOrCreateSection(pset, PDOSection, "TxPDOs");
                                    if ((PDOComSection != null) && (this._pdoParameter.Count > 0))
                                    {
                                        PDOParamSection = ParameterHelper.GetOrCreateSection(pset, PDOComSection, "available TxPDOs");
                                        PDOMappingSection = ParameterHelper.GetOrCreateSection(pset, PDOComSection, "TxPDO-Mappings");
                                    }
                                }
                            }
                        }
                        catch
                        { }

                        //Pdo Parameter
                        IStringRef param_name = strTable.CreateStringRef("", "", "");
                        IParameter maxPDO_param = null;
                        // A new count parameter starts with the current number of PDOs. An
                        // existing one is overwritten only for DTM devices, and in either case it
                        // is excluded from download.
                        if (!con.HostParameterSet.Contains(maxPDOabsAddr))
                        {
                            IStringRef name = this._bReceivePDO ? strTable.CreateStringRef("", "", "NrOfRXPDO") : strTable.CreateStringRef("", "", "NrOfTXPDO");
                            maxPDO_param = pset.AddParameter(maxPDOabsAddr, name, param_name, AccessRight.read, AccessRight.read, ChannelType.unknown, "std:UINT", PDOComSection);
                            if (maxPDO_param != null)
                            {
                                maxPDO_param.Value = this._pdoParameter.Count.ToString();
                            }
                        }
                        else
                        {
                            maxPDO_param = con.HostParameterSet.GetParameter(maxPDOabsAddr);
                        }

                        if (maxPDO_param != null)
                        {
                            if (CANHelper.IsDTMDevice(con.GetDeviceObject()))
                            {
                                maxPDO_param.Value = this._pdoParameter.Count.ToString();
                            }

                            if (maxPDO_param is IParameter4)
                            {
                                (maxPDO_param as IParameter4).SetDownload(false);
                            }
                        }

                        iPdoIndex = 0;

                        for (int i = 0; i < this._pdoParameter.Count; i++)
                        {
                            PDO pdo = this._pdoParameter[i];

                            // Slot number from the low 9 bits of the object index, so 0x1803 gives
                            // slot 3.
                            iPdoIndex = pdo.uiPDOIndex & 0x1ff;

                            long paramId = absAddr + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;

                            string stValue;
                            IStringRef visible_name;

                            //add COB-ID with generic
                            string stGenericCobID = "'" + pdo.stGenericCobID + "'";
                            // Each PDO gets a communication section and a mapping section, both
                            // named "PDO " followed by the index as formatted by the IEC
                            // converter.
                            stValue = convert.GetInteger(pdo.uiPDOIndex, TypeClass.UInt);
                            stValue = "PDO " + stValue;

                            IParameterSection2 oneCobSection = ParameterHelper.GetOrCreateSection(pset, PDOParamSection, stValue);
                            IParameterSection2 oneCobMapSection = ParameterHelper.GetOrCreateSection(pset, PDOMappingSection, stValue);

                            IParameter param = null;
                            // generic COBID
                            if (!pset.Contains(paramId + 0x1))
                            {
                                visible_name = strTable.CreateStringRef("", "", CANConstants.CAN_NAME_GENERIC_COBID);
                                // A new generic COB-ID parameter is a string that is read-only
                                // both ways and is not downloaded.
                                param = pset.AddParameter(paramId + 1, visible_name, param_name, AccessRight.read, AccessRight.read, ChannelType.unknown, "std:STRING", oneCobSection);

                                // autoconfig will override
                                if (param is IParameter4)
                                {
                                    IParameter4 param4 = param as IParameter4;
                                    if (param4 != null)
                                    {
                                        param4.SetDownload(false);
                                    }
                                }
                            }
                            else
                            {
                                param = pset.GetParameter(paramId + 0x1);
                            }

                            if (param != null)
                            {
                                // Stored in quotes; LoadPDOFromConfig strips them again when
                                // reading.
                                param.Value = stGenericCobID;
                            }

                            //Pdos
                            if (!pset.Contains(paramId))
                            {

                                visible_name = strTable.CreateStringRef("", "", CANConstants.CAN_NAME_SETTINGS);

                                // The communication structure is created in the same per-PDO
                                // section, with the local PDO communication struct type.
                                param = pset.AddParameter(paramId, visible_name, param_name, AccessRight.read, AccessRight.all, ChannelType.unknown, "localTypes:" + CANConstants.CAN_STRUCT_PDO_COMMUNICATION_PARAMETER, oneCobSection);
                            }
                            else
                            {
                                param = pset.GetParameter(paramId);
                            }

                            if (param != null)
                            {
                                stValue = convert.GetInteger(pdo.pdodata.uiCobID, TypeClass.DWord);
                                if (param is IParameter4)
                                {
                                    IParameter4 param4 = param as IParameter4;
                                    if (param4 != null)
                                    {
                                        // Communication parameters are downloaded only for enabled
                                        // PDOs processed by the CANopen manager.
                                        bool setDownload = pdo.Enabled && pdo.bProcessByCANopenManager;
                                        param4.SetDownload(setDownload);
                                    }
                                }
                                param.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value = stValue;

                                // the parameter transmission type is a USINT enum it can be 0,1,240-253,254,255
                                stValue = convert.GetInteger(pdo.pdodata.usTransmissionType, TypeClass.USInt);
                                param.SubElements[CANConstants.CAN_PARAMETER_PDO_TRANSMISSIONTYPE].Value = stValue;
                                param.SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIME].Value = pdo.pdodata.uiEventTimer.ToString();
                                param.SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIME].Value = pdo.pdodata.uiInhibitTime.ToString();
                                if (param.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].HasSubElements)
                                {
                                    // bool.ToString gives "True" or "False", which are upper-cased
                                    // to the IEC literals TRUE and FALSE.
                                    param.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE].Value = pdo.pdodata.bPDOInhibitTimeAvailable.ToString().ToUpperInvariant();
                                    param.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE].Value = pdo.pdodata.bPDOEventTimerAvailable.ToString().ToUpperInvariant();
                                }

                                if ((param is IParameter13) && (ConfigVersion >= new Version(3, 5, 1, 0)))
                                {
                                    (param as IParameter13).DriverSpecific = convert.GetInteger(pdo.PDOLength, TypeClass.DWord);
                                }
                            }

                            if (!pset.Contains(paramId + 2))
                            {
                                visible_name = strTable.CreateStringRef("", "", CANConstants.CAN_NAME_PROCESS_BY_CANOPENMANAGER);

                                // The process-by-manager flag is a BOOL, written through the IEC
                                // converter and not downloaded when newly created.
                                param = pset.AddParameter(paramId + 2, visible_name, param_name, AccessRight.read, AccessRight.read, ChannelType.unknown, "std:BOOL", oneCobSection);

                                // autoconfig will override
                                if (param is IParameter4)
                                {
                                    IParameter4 param4 = param as IParameter4;
                                    if (param4 != null)
                                    {
                                        param4.SetDownload(false);
                                    }
                                }
                            }
                            else
                            {
                                param = pset.GetParameter(paramId + 2);
                            }

                            if (param != null)
                            {
                                param.Value = convert.GetBoolean(pdo.bProcessByCANopenManager);
                            }

                            //Mappings
                            int iMappingNumber = 0;
                            for (; iMappingNumber < pdo.uiNumberOfPdoMapping; iMappingNumber++)
                            {
                                long mappingparamId = absPDOMappingAddr + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iMappingNumber * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                                PDOMapping mapping = pdo.pdomapping[iMappingNumber];
                                try
                                {
                                    // Unnamed mappings get the dictionary name, or "N/A" when
                                    // there is no helper or the object is unknown. A dictionary is
                                    // built for each such mapping.
                                    if (string.IsNullOrEmpty(mapping.stName))
                                    {
                                        mapping.stName = "N/A";
                                        if (this._helper != null)
                                        {
                                            ODObject oDObject = this._helper.CreateObjectDirectory().GetObject((int)mapping.uiIndex, (byte)mapping.usSubIndex);
                                            if (oDObject != null)
                                            {
                                                mapping.stName = oDObject.sName;
                                            }
                                        }
                                    }

                                    IParameter mappingparam = null;
                                    if (pset.Contains(mappingparamId))
                                    {
                                        mappingparam = pset.GetParameter(mappingparamId);

                                        // A mapping parameter whose name changed, or whose online
                                        // access is not read, is removed and recreated under the
                                        // new name.
                                        if (mappingparam.VisibleName != mapping.stName || mappingparam.GetAccessRight(true) != AccessRight.read)
                                        {
                                            pset.RemoveParameter(mappingparamId);
                                            mappingparam = null;
                                        }
                                    }

                                    if (mappingparam == null)
                                    {
                                        visible_name = strTable.CreateStringRef("", "", mapping.stName);
                                        mappingparam = pset.AddParameter(mappingparamId, visible_name, param_name, AccessRight.read, AccessRight.all, ChannelType.unknown, "localTypes:" + CANConstants.CAN_STRUCT_PDO_MAPPING, oneCobMapSection);
                                    }

                                    if (mappingparam != null)
                                    {
                                        if (mappingparam is IParameter4)
                                        {
                                            IParameter4 param4 = mappingparam as IParameter4;
                                            if (param4 != null)
                                            {
                                                // Mapping parameters are downloaded only for active
                                                // PDOs and only for configurations older than
                                                // 3.5.1.0.
                                                bool setDownload = pdo.Enabled && pdo.bProcessByCANopenManager && ConfigVersion < new Version(3, 5, 1, 0);
                                                param4.SetDownload(setDownload);
                                            }
                                        }

                                        stValue = convert.GetInteger(mapping.uiIndex, TypeClass.UInt);
                                        mappingparam.SubElements["Index"].Value = stValue;

                                        // generate Type with mapping.usSubIndex
                                        stValue = convert.GetInteger(mapping.usSubIndex, TypeClass.USInt);
                                        mappingparam.SubElements["SubIndex"].Value = stValue;
                                        mappingparam.SubElements["ObjectLength"].Value = mapping.uiLength.ToString();
                                    }
                                }
                                catch { }
                            }
                            // Continues from the current mapping count and removes the leftover
                            // mapping parameters of a formerly longer PDO, up to the first gap.
                            for (; iMappingNumber < 0xFF; iMappingNumber++)
                            {
                                long mappingparamId = absPDOMappingAddr + iPdoIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iMappingNumber * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                                if (!con.HostParameterSet.Contains(mappingparamId))
                                {
                                    break;
                                }
                                con.HostParameterSet.RemoveParameter(mappingparamId);
                            }
                        }
                    }
                    return;
                }
                catch
                {
                    return;
                }
            }
            finally
            {
                if (con.HostParameterSet is IParameterSet5)
                {
                    ((IParameterSet5)con.HostParameterSet).EndUpdate();
                }
            }
        }

        /// <summary>
        /// Shorthand that allows deletion of unused slots and takes the configuration version from
        /// the device.
        /// </summary>
        public void SaveToConfig(IConnector con)
        {
            this.SaveToConfig(con, false, null);
        }

        /// <summary>
        /// internal use for convert, returns node local i/o descritpion
        /// </summary>
        /// <param name="lModuleList">module list</param>
        /// <returns></returns>
        public static List<IOChannelModuleDescription> ReadModuleIoChannelInfo(List<IDeviceObject> lModuleList)
        {
            // Snapshots each module's I/O channels before a rebuild. Pass 0 reads output channels
            // from 0x101 and pass 1 input channels from 0x10000101, stepping by 2 while parameters
            // exist. A channel's bit size comes from Startbit and Endbit of the descriptor one
            // address below, so 0..7 gives 8; it stays 0 if that read fails. The result is ordered
            // like lModuleList, which pass 1 relies on to find each module's entry.
            List<IOChannelModuleDescription> lIoChannelsModules = new List<IOChannelModuleDescription>();
            long paramAddress = 0x101;
            ILanguageModelManager model = APEnvironment.LanguageModelMgr;
            IConverterFromIEC convert = model.GetConverterFromIEC();
            TypeClass tclass = default(TypeClass);
            object o = null;

            int readDirection;
            for (readDirection = 0; readDirection < 2; readDirection++)
            {
                if (readDirection == 1)
                {
                    paramAddress = 0x10000101;
                }
                for (int iModule = 0; iModule < lModuleList.Count; iModule++)
                {
                    IDeviceObject module = lModuleList[iModule];
                    IOChannelModuleDescription iomodule = null;
                    if (readDirection == 0)
                    {
                        iomodule = new IOChannelModuleDescription();
                    }
                    else
                    {
                        iomodule = lIoChannelsModules[iModule];
                    }
                    long iLocalParamAddress = paramAddress;
                    IConnector con = CANHelper.GetCANModuleConnector(module);
                    for (; con.HostParameterSet.Contains(iLocalParamAddress); iLocalParamAddress += 0x2)
                    {
                        ExtendedIOChannelDescription iochannel = new ExtendedIOChannelDescription();
                        IParameter param = con.HostParameterSet.GetParameter(iLocalParamAddress);
                        uint uiBitSize = 0;

                        // in case of in/out-Mixbyte size is determined by startbit/endbit-attributes of second byte of word
                        try
                        {
                            IParameter hcao_param = con.HostParameterSet.GetParameter(iLocalParamAddress - 1);

                            convert.GetLiteralValue(hcao_param.SubElements["Startbit"].Value, out o, out tclass);
                            uint startbit = Convert.ToUInt32(o);

                            convert.GetLiteralValue(hcao_param.SubElements["Endbit"].Value, out o, out tclass);
                            uint endbit = Convert.ToUInt32(o);

                            uiBitSize = endbit - startbit + 1;
                        }
                        catch
                        {
                        }

                        iochannel.LoadFromConfig(param);
                        iochannel.uiBitSize = uiBitSize;

                        if (readDirection == 0)
                        {
                            iomodule.lOutputs.Add(iochannel);
                        }
                        else
                        {
                            iomodule.lInputs.Add(iochannel);
                        }

                    }
                    if (readDirection == 0)
                    {
                        lIoChannelsModules.Add(iomodule);
                    }
                }
            }

            return lIoChannelsModules;
        }

        /// <summary>
        /// Creates an automatic pdo configuration, for device and all modules
        /// if AutoPDO is disabled no config will be created
        /// </summary>
        public void CreateAutoConfig(bool bForce, bool bModuleConfigurationChanged)
        {
            // Order of steps: reload the stored configuration, stop unless AutoPDO is enabled or
            // bForce is set, generate a new list from the EDS, notify listeners, then compare. A
            // differing list takes over the stored COB-IDs and PDO data by index, replaces the
            // current list and is saved. Channels are rebuilt when the list changed or when the
            // module configuration changed. Errors after generation are swallowed.
            List<PDO> newcfg = null;
            // A fresh EDS helper is built from the device's metaobject rather than reusing
            // _helper.
            EDSFileHelper helper = new EDSFileHelper(this.Device.MetaObject);

            LoadPDOFromConfig();
            if (!bForce)
            {
                if (!this.AutoPDOMappingEnabled)
                {
                    return;
                }
            }

            newcfg = this.GetAutoPDOMapping(helper);
            // Listeners are notified even when generation returned null.
            CANNotification.SystemInstance.OnAutoPDOMappingGeneration(Device.MetaObject, newcfg, this._bReceivePDO ? PDOType.input : PDOType.output);

            if (newcfg != null)
            {
                try
                {
                    // True when the generated list differs from the loaded one.
                    bool pdo_compare = !this.ComparePDOConfig(newcfg, this._pdoParameter);
                    IConnector conToModify = CANHelper.GetRemoteDeviceConnector(Device);
                    if (pdo_compare)
                    {
                        // Entries of the new list with a matching index take over the configured
                        // generic COB-ID and communication data. User settings thus survive, while
                        // the mappings come from the generator.
                        this.MergePdoConfig(newcfg, this._pdoParameter);
                        this._pdoParameter = newcfg;
                        // avoid dll reference, because of this the param is saved here too
                        if (conToModify != null)
                        {
                            this.SaveToConfig(conToModify);
                        }
                    }

                    if (pdo_compare || bModuleConfigurationChanged)
                    {
                        //create mappings for modules
                        if (conToModify != null)
                        {
                            this.CreateIOMapping(conToModify);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The method gets the PDO Mapping for the device by calling GetDefaultPDOMapping or GetProfilePDOMapping.
        /// This method then puts all successfully obtained modules into the actual configuration of the device.
        /// </summary>
        /// <returns></returns>
        private List<PDO> GetAutoPDOMapping(EDSFileHelper edshelper)
        {
            // Returns null unless the device has a connector and a loaded EDS with modules;
            // otherwise it runs the profile-based or the default-based generator, as
            // CANopenCustomization selects. Receive PDOs then get automatic COB-IDs. Transmit PDOs
            // get them only when one of them has an invalid COB-ID. In that case a second
            // generated set is assigned IDs and combined with the new list. The combined list
            // holds the same PDO objects, so the suggestions land in newConfig.
            List<PDO> newConfig = null;
            IConnector con = CANHelper.GetRemoteDeviceConnector(Device);
            if (con == null || edshelper == null || edshelper.EDSFile == null || !edshelper.EDSFile.HasModules)
            {
                return null;
            }

            ObjectDictionary OD = edshelper.CreateObjectDirectory();

            AutoMappingFunction myAutoConfigFunction = null;

            bool bProfileBased = CANopenCustomization.ProfileBasedAutoPDOMapping;

            if (OD == null)
            {
                // nothing loaded
                return null;
            }

            myAutoConfigFunction = bProfileBased ? new AutoMappingFunction(CreateAutoPDOMappingWithProfile) : new AutoMappingFunction(CreateAutoPDOMapping);

            newConfig = myAutoConfigFunction(con, OD, this._bReceivePDO);

            if (this._bReceivePDO)
            {
                PDOHelper.SetAutomaticCOBIDs(Device, newConfig);
            }
            else
            {

                //  For TPDO: Check if PDO with default-ID is used
                List<PDO> allPdos = null;
                List<PDO> returncol = new List<PDO>();

                foreach (PDO pdo in newConfig)
                {
                    if (CobIDHelper.CheckPDOCobID(pdo.pdodata.uiCobID) == false)
                    {
                        // another scan is necessary here to consider default ids
                        allPdos = myAutoConfigFunction(con, OD, false);
                        SetAutomaticCOBIDs(Device, allPdos);
                        returncol.AddRange(allPdos);
                        returncol.AddRange(newConfig);

                        SetAutomaticCOBIDs(Device, returncol);
                        break;
                    }
                }
            }

            return newConfig;
        }

        private static void SetAutomaticCOBIDs(IDeviceObject device, List<PDO> pdos)
        {
            // For each PDO whose COB-ID CheckPDOCobID rejects, picks a suggested ID against all
            // COB-IDs known to the CANopen manager plus the given PDOs. Entries carrying this
            // device's name are removed from that pool, so the device's own stored IDs do not
            // count as taken. The pool is built once, on the first rejected PDO.
            List<PDO> allPdos = null;
            foreach (PDO pdo in pdos)
            {
                if (CobIDHelper.CheckPDOCobID(pdo.pdodata.uiCobID) == false)
                {
                    if (allPdos == null)
                    {
                        // get CONFIGURED Cob IDs
                        allPdos = CobIDHelper.GetAllPDOCobID(CANHelper.GetCanOpenManagerDevice(device), false);
                        allPdos.AddRange(pdos);

                        // remove duplicate ocurrences
                        for (int i = 0; i < allPdos.Count; i++)
                        {
                            if (allPdos[i].stDeviceName == device.MetaObject.Name)
                            {
                                allPdos.RemoveAt(i);
                                i--;
                            }
                        }
                    }

                    if (allPdos != null)
                    {
                        // get the suggested id
                        CobIDHelper.FindSuggestedCobId(pdo, allPdos);
                        // The suggestion is stored as a number and as lowercase IEC hex, so 0x1AB
                        // becomes "16#1ab".
                        pdo.pdodata.uiCobID = pdo.uiSuggestedCobID;
                        pdo.stGenericCobID = "16#" + pdo.uiSuggestedCobID.ToString("x");
                    }
                }
            }

        }

        /// <summary>
        /// Signature shared by the two generators, so GetAutoPDOMapping can pick one at run time.
        /// </summary>
        delegate List<PDO> AutoMappingFunction(IConnector con, ObjectDictionary OD, bool bReceivePDO);

        /// <summary>
        /// Builds a PDO for a communication index only when the dictionary has that object. A
        /// failed communication read returns null, while a failed mapping read keeps the PDO with
        /// an empty mapping list.
        /// </summary>
        public static PDO ReadPDOFromEDS(ObjectDictionary OD, uint uiComIndex)
        {
            PDO res = null;

            if (OD.GetObject((int)uiComIndex) != null)
            {
                res = new PDO();
                res.pdodata = new PDOData();
                res.uiPDOIndex = uiComIndex;

                //Read pdo
                if (!FillPDOComData(OD, res))
                {
                    return null;
                }
                FillPDOMappingData(OD, res);
            }

            return res;
        }

        /// <summary>
        /// Returns index of first rx/tx pdo.
        /// </summary>
        public int FirstCommunicationObject
        {
            // Base of relative PDO numbers: object index = base + number.
            get
            {
                return this._bReceivePDO ? 0x1400 : 0x1800;
            }
        }

        /// <summary>
        /// Returns the index at which the next new PDO is to be created.
        /// A return value of -1 means that no more PDOs can be created.
        /// </summary>
        public int GetIndexOfNextModifiablePDO(int iPDOStartIdx)
        {
            // Scans relative numbers from iPDOStartIdx to 0x1FF and returns the first whose EDS
            // PDO exists and has a writable mapping; a full PDO is built for every candidate.
            // Returns -1 when none is found, when there is no dictionary, or when a lookup throws.
            int iHoleIdx = -1;

            try
            {
                ObjectDictionary OD = null;
                if (this._helper != null)
                {
                    OD = this._helper.CreateObjectDirectory();
                }

                if (OD != null)
                {
                    for (int i = iPDOStartIdx; i < 0x200; i++)
                    {
                        uint uiPDOIndex = (uint)(FirstCommunicationObject + i);
                        PDO newPDO = ReadPDOFromEDS(OD, uiPDOIndex);

                        // New PDO of the Hole
                        if (newPDO != null && newPDO.IsPDOMappingReadonly == false)
                        {
                            iHoleIdx = i;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return iHoleIdx;
        }

        public PDO CreateNewPdo(int iPDOIdx)
        {
            // With a helper, the PDO is created only if its communication object exists in the
            // EDS; without one, only if iPDOIdx is below MaxNumberOfPDO. Without a helper,
            // FillPDOComData gets a null dictionary and returns false, so such a PDO keeps default
            // data and no computed COB-ID.
            PDO res = null;

            int iPDOIndex = FirstCommunicationObject + iPDOIdx;

            ObjectDictionary OD = null;
            if (this._helper != null)
            {
                OD = this._helper.CreateObjectDirectory();
                if (OD != null && OD.GetObject(iPDOIndex) != null)
                {
                    res = new PDO();
                }
            }
            // for slave?
            else
            {
                if (iPDOIdx < this.MaxNumberOfPDO)
                {
                    res = new PDO();
                }
            }

            if (res != null)
            {
                res.pdodata = new PDOData();
                res.uiPDOIndex = (uint)iPDOIndex;

                // The COB-ID is computed from the device's node ID only after the EDS
                // communication data was read successfully.
                if (PDOHelper.FillPDOComData(OD, res))
                {
                    // fix Mantis [12536] calculate COBID of generated PDO
                    CobIDHelper.CalcCobID(CANConfigurationManager.GetNodeID(this.Device), res);
                }
            }
            return res;
        }

        private static bool FillPDOComData(ObjectDictionary OD, PDO pdo)
        {
            // Fills the generic COB-ID, access rights, name, inhibit time, event timer and
            // transmission type from the EDS communication object. Returns false on a null
            // dictionary or on any exception. A missing sub-index 1 object throws, and so does a
            // missing sub-index 0 object once the entry count is read, so ReadPDOFromEDS rejects
            // the PDO.
            if (OD == null)
                return false;

            IConverterToIEC convert = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.RawValue);

            try
            {
                string sDefault;
                int index = (int)pdo.uiPDOIndex;

                //GENERIC COB ID
                ODObject tmp = OD.GetObject(index, 1);
                sDefault = tmp.sDefault.ToUpperInvariant();

                if (string.IsNullOrWhiteSpace(sDefault) == false)
                {
                    pdo.stGenericCobID = string.Empty;

                    uint uiDefaultId = CobIDHelper.CalcCobID(sDefault);
                    // Only the low 16 bits are kept, which drops flag bits in the upper half, so
                    // 0x80000180 becomes 0x180. A zero result leaves the generic COB-ID empty.
                    uiDefaultId &= 0xFFFF;

                    if (uiDefaultId != 0)
                    {
                        sDefault = convert.GetInteger(uiDefaultId, TypeClass.UInt);

                        // The generic form is "$NODEID+" followed by the default offset in IEC
                        // notation.
                        pdo.stGenericCobID = "$NODEID+";
                        pdo.stGenericCobID += sDefault;
                    }
                }

                //ACCESS RIGHTS
                tmp = OD.GetObject((int)pdo.uiPDOIndex, (int)1);
                if (tmp != null)
                {
                    pdo.eCOBIDAccess = tmp.eAccessRights;
                }

                tmp = OD.GetObject((int)pdo.uiPDOIndex, (int)2);
                if (tmp != null)
                {
                    pdo.eTransmissionTypeAccess = tmp.eAccessRights;
                }

                tmp = OD.GetObject((int)pdo.uiPDOIndex, (int)3);
                if (tmp != null)
                {
                    pdo.eInhibitTimeAccess = tmp.eAccessRights;
                }

                tmp = OD.GetObject((int)pdo.uiPDOIndex, (int)5);
                if (tmp != null)
                {
                    pdo.eEventTimeAccess = tmp.eAccessRights;
                }

                tmp = OD.GetObject((int)pdo.uiPDOIndex + 512, (int)0);
                if (tmp != null)
                {
                    pdo.ePDOMappingAccessType = tmp.eAccessRights;
                }

                // NAME
                tmp = OD.GetObject(index, 0);
                pdo.stName = String.Empty;
                if (tmp != null)
                {
                    pdo.stName = tmp.sGroupName;
                }
                else
                {
                    pdo.stName = OD.EDSFile.GetParameterName((int)pdo.uiPDOIndex, -1);
                }

                // The fallback name chooses Receive or Transmit from pdo.Type rather than from the
                // helper's direction.
                if (pdo.stName == String.Empty)
                {
                    if (pdo.Type == PDOType.input)
                    {
                        pdo.stName = string.Format("Receive PDO 16#{0}", pdo.uiPDOIndex.ToString("X"));
                    }
                    else
                    {
                        pdo.stName = string.Format("Transmit PDO 16#{0}", pdo.uiPDOIndex.ToString("X"));
                    }
                }

                // fix Mantis [14058]
                int nrOfEntries = tmp.GetIntDefaultValue();
                // Sub-index 0 holds the number of entries: more than 2 means an inhibit time entry
                // exists, and exactly 5 also adds the event timer.
                if (nrOfEntries > 2)
                {
                    pdo.pdodata.bPDOInhibitTimeAvailable = true;

                    //Read inhibit time
                    tmp = OD.GetObject(index, 3);
                    if (tmp != null)
                        pdo.pdodata.uiInhibitTime = tmp.GetUintValue();
                }

                if (nrOfEntries == 5)
                {
                    pdo.pdodata.bPDOEventTimerAvailable = true;

                    // Read event timer
                    tmp = OD.GetObject(index, 5);
                    if (tmp != null)
                        pdo.pdodata.uiEventTimer = tmp.GetUintValue();
                }

                // fix Mantis [14298]: don't add any data when this subobj. is not implemented.
                tmp = OD.GetObject(index, 2);
                // A missing transmission type entry yields 255 and leaves the default limits in
                // place; a present entry without a value also gives 255.
                if (tmp != null)
                {
                    pdo.pdodata.usTransmissionType = (ushort)tmp.GetUintValue(255);

                    pdo.pdodata.uiTransmissionMinValue = tmp.GetUintLowLimit();
                    pdo.pdodata.uiTransmissionMaxValue = tmp.GetUintHighLimit(255);
                }
                else
                {
                    pdo.pdodata.usTransmissionType = 255;
                }

                return true;
            }
            catch { }

            return false;
        }

        private static bool FillPDOMappingData(ObjectDictionary OD, PDO pdo)
        {
            // Reads the mapping object at index + 0x200. Sub-index 0 gives the entry count, and
            // each following sub-index holds a packed entry that ODMappingEntry splits into index,
            // sub-index and length. Entries that point to objects missing from the dictionary are
            // dropped, and the loop stops at the first missing sub-index.
            if (OD == null)
                return false;

            try
            {

                pdo.pdomapping = new List<PDOMapping>();

                //check for min/max number of mappings
                ODObject tmp = OD.GetObject((int)pdo.uiPDOIndex + 512, (int)0);

                pdo.ePDOMappingAccessType = tmp.eAccessRights;
                uint mappingcnt = tmp.GetUintValue();

                // A zero count on a writable mapping makes the loop probe up to 255 sub-indices
                // instead, ending at the first missing one.
                if (mappingcnt == 0 && pdo.IsPDOMappingReadonly == false)
                {
                    // fix special Mapping (Telegram 102) Mapping with 0'er Object must be at least from Minimum of 1
                    mappingcnt = 0xFF;
                }
                //Fill mapping list
                for (uint i = 1; i <= mappingcnt; i++)
                {
                    tmp = OD.GetObject((int)pdo.uiPDOIndex + 512, (byte)i);
                    if (tmp == null)
                        break;

                    PDOMapping map = new PDOMapping();

                    map.ODMappingEntry = tmp.GetUintValue();

                    ODObject Mapped = OD.GetObject((int)map.uiIndex, (byte)map.usSubIndex);
                    if (Mapped != null)
                    {
                        map.stName = Mapped.sName;
                        pdo.pdomapping.Add(map);
                    }
                }

                return true;
            }
            catch { }

            return false;
        }

        private static List<PDO> CreateAutoPDOMappingWithProfile(IConnector con, ObjectDictionary OD, bool bReceivePDO)
        {
            // Profile-based generator, for EDS files with modules only. PDOs built from device
            // profiles come first, and then the EDS default mappings are merged in. Read-only
            // default PDOs are taken unchanged. Modifiable ones lose every mapping inside a
            // profile-covered logical device range, and their remaining mappings move into the
            // next free modifiable PDO. An exception during merging keeps whatever was collected
            // so far.
            SortedList<uint, PDO> lCreatedPDOs = null;
            List<int> lLogicalDeviceWithProfile;
            IDeviceObject device = con.GetDeviceObject();
            PDOHelper helper = new PDOHelper(bReceivePDO, device, new EDSFileHelper(device.MetaObject));
            if (OD.EDSFile != null && OD.EDSFile.HasModules && OD.EDSFile.Modules.Count > 0)
            {
                try
                {
                    lCreatedPDOs = PDOHelper.GetProfilePDOMapping(con, OD, bReceivePDO, out lLogicalDeviceWithProfile);
                    try
                    {
                        // convert to list
                        SortedList<uint, PDO> lDefaultPDOs = GetDefaultPDOMapping(con, OD, bReceivePDO);
                        // remove already configured 
                        List<PDO> lUsed = new List<PDO>();
                        foreach (PDO pdo in lDefaultPDOs.Values)
                        {
                            if (pdo.IsPDOMappingReadonly)
                            {
                                // SortedList.Add throws when a profile PDO already took this
                                // index, which abandons the rest of the merge.
                                lCreatedPDOs.Add(pdo.uiPDOIndex, pdo);
                                lUsed.Add(pdo);
                            }
                            else
                            {
                                // modifiable pdo
                                List<PDOMapping> lRemove = new List<PDOMapping>();
                                if (lLogicalDeviceWithProfile.Count > 0)
                                {
                                    // remove the PDO mappings already mapped by a device profile i.e. which where added by GetProfilePDOMapping
                                    foreach (PDOMapping mapping in pdo.pdomapping)
                                    {
                                        foreach (int iLogicalDevice in lLogicalDeviceWithProfile)
                                        {
                                            // Logical device i covers 0x800 indices from 0x6000,
                                            // so device 1 covers 0x6800..0x6FFF.
                                            uint uiRangeStart = (uint)(0x6000 + iLogicalDevice * 0x800);
                                            uint uiRangeEnd = (uint)(0x6000 + ((iLogicalDevice + 1) * 0x800) - 1);
                                            if ((mapping.uiIndex >= uiRangeStart) && (mapping.uiIndex <= uiRangeEnd))
                                            {
                                                lRemove.Add(mapping);
                                            }
                                        }
                                    }
                                }

                                foreach (PDOMapping mapping in lRemove)
                                {
                                    pdo.pdomapping.Remove(mapping);
                                }

                                // A modifiable default PDO left without mappings is dropped, like
                                // the read-only ones already taken over.
                                if (pdo.pdomapping.Count == 0)
                                {
                                    lUsed.Add(pdo);
                                }
                            }
                        }

                        foreach (PDO pdo in lUsed)
                        {
                            lDefaultPDOs.Remove(pdo.uiPDOIndex);
                        }

                        // add mapping of modifiable pdos
                        foreach (PDO pdo in lDefaultPDOs.Values)
                        {
                            // next new 
                            PDO toModify = helper.GetNextModifiablePDO(lCreatedPDOs);
                            if (toModify == null)
                            {
                                break;
                            }

                            // All remaining mappings of one default PDO go into a single new PDO
                            // without a 64-bit check; when no slot is left, the merge ends.
                            toModify.pdomapping.AddRange(pdo.pdomapping);
                            lCreatedPDOs.Add(toModify.uiPDOIndex, toModify);
                        }
                    }
                    catch
                    { }
                }
                catch { }
            }

            return lCreatedPDOs != null ? lCreatedPDOs.Values.ToList() : new List<PDO>();
        }

        /// <summary>
        /// Get next PDO to add a new mapping config.
        /// </summary>
        /// <param name="currentPDOs"></param>
        /// <returns></returns>
        private PDO GetNextModifiablePDO(SortedList<uint, PDO> currentPDOs)
        {
            // Returns a new PDO for the first free EDS slot with a writable mapping. For each
            // index not yet in currentPDOs, the next modifiable EDS PDO at or after it is looked
            // up; if that index is taken too, the loop continues after it. With 0x1400 taken and
            // 0x1401 writable, the result sits at 0x1401. Returns null when no further modifiable
            // PDO exists.
            PDO pdo = null;

            for (uint counter = (uint)this.FirstCommunicationObject; counter <= this.FirstCommunicationObject + 0x1FF; counter++)
            {
                if (currentPDOs.Keys.Contains(counter) == false)
                {
                    int iHoleIdx = this.GetIndexOfNextModifiablePDO((int)(counter - this.FirstCommunicationObject));
                    if (iHoleIdx < 0)
                    {
                        // no further pdo
                        break;
                    }

                    // next 
                    counter = (uint)(this.FirstCommunicationObject + iHoleIdx);

                    if (currentPDOs.Keys.Contains(counter) == false)
                    {
                        // create new pdo at counter index
                        pdo = this.CreateNewPdo(iHoleIdx);
                        break;
                    }
                }
            }
            return pdo;
        }
        private static SortedList<uint, PDO> GetProfilePDOMapping(IConnector con, ObjectDictionary OD, bool bReceivePDO, out List<int> lLogicalDeviceWithProfile)
        {
            // Builds PDOs from known device profiles. A profile's position is also its logical
            // device number, so the objects of profile i are looked up at the profile index +
            // i*0x800. For each profile entry, the first listed object present in the dictionary
            // is used. Its mappable sub-entries are packed into modifiable PDOs, and a new PDO
            // starts whenever one would exceed 64 bits.
            IDeviceObject device = con.GetDeviceObject();
            PDOHelper helper = new PDOHelper(bReceivePDO, device, new EDSFileHelper(device.MetaObject));
            SortedList<uint, PDO> lCreatedPDOs = new SortedList<uint, PDO>();
            CANConfigurationManager manager = new CANConfigurationManager();
            // Extended objects are padded to this granularity, and a value of 0 is replaced by 1.
            uint uiGranularity = manager.ReadGranularity(device);

            if (uiGranularity == 0)
            {
                // wrong config ;-)
                uiGranularity = 1;
            }

            lLogicalDeviceWithProfile = new List<int>();

            try
            {
                // Now try to load the description of the mapping from the mapping profiles.
                IList<ushort> ProfileNumbers = OD.GetDeviceProfiles();

                int i = -1;
                foreach (ushort profile in ProfileNumbers)
                {
                    i++;
                    try
                    {
                        DeviceProfile devProfile = DeviceProfile.GetProfile(profile);
                        if (devProfile != null)
                        {
                            // Recorded for every recognised profile, even if none of its objects
                            // exist; the profile generator then removes default mappings in these
                            // ranges.
                            lLogicalDeviceWithProfile.Add(i);

                            List<DeviceProfile.DeviceProfileEntry> lDevProfiles = bReceivePDO ? devProfile.lOutputDeviceProfiles : devProfile.lInputDeviceProfiles;

                            foreach (DeviceProfile.DeviceProfileEntry mappingProfile in lDevProfiles)
                            {
                                ArrayList lMappingEntries = null;
                                foreach (int iIndex in mappingProfile.lObjectList)
                                {
                                    lMappingEntries = OD.GetObject(iIndex + (i * 0x800));
                                    if (lMappingEntries != null && lMappingEntries.Count > 0)
                                    {
                                        break;
                                    }
                                    lMappingEntries = null;
                                }

                                // great we found something .. let's create a pdo
                                if (lMappingEntries != null)
                                {
                                    PDO pdoToModify = helper.GetNextModifiablePDO(lCreatedPDOs);
                                    if (pdoToModify == null)
                                    {
                                        // No modifiable PDO is left, so the remaining entries of
                                        // this profile are skipped.
                                        break;
                                    }

                                    // copy emtries
                                    foreach (ODObject odOb in lMappingEntries)
                                    {
                                        // Sub-index 0 is the entry count, not data.
                                        if (odOb.usSubIndex != 0)
                                        {
                                            uint uiBitsize = 0;
                                            if (odOb.ExtendedObjectInfo != null)
                                            {
                                                uiBitsize = odOb.ExtendedObjectInfo.uiCurrentBitSize;
                                                // Rounds up to a multiple of the granularity: with
                                                // granularity 8, 12 bits give (12 + 7) / 8 * 8 = 16.
                                                uiBitsize = (uiBitsize + (uiGranularity - 1)) / uiGranularity * uiGranularity;
                                            }
                                            else
                                            {
                                                uiBitsize = odOb.uiBitSize;
                                            }

                                            if (odOb.bIsMappable && uiBitsize > 0)
                                            {
                                                // Maximum defined by the standard: the total length of the Mapping parameters (those different than dummy entries) in a PDO shall not exceed 64 bits
                                                if (pdoToModify.PDOBitLength + uiBitsize > 64)
                                                {
                                                    // create new pdo
                                                    if (pdoToModify != null) lCreatedPDOs.Add(pdoToModify.uiPDOIndex, pdoToModify);


                                                    // The full PDO was stored first, so
                                                    // GetNextModifiablePDO sees its index as taken. For
                                                    // example, 48 bits in use plus a 32-bit entry start
                                                    // a new PDO.
                                                    pdoToModify = helper.GetNextModifiablePDO(lCreatedPDOs);
                                                    if (pdoToModify == null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                PDOMapping newMapping = new PDOMapping();
                                                newMapping.uiIndex = odOb.uiIndex;
                                                newMapping.usSubIndex = odOb.usSubIndex;
                                                newMapping.stName = odOb.sName;
                                                newMapping.uiLength = uiBitsize;
                                                newMapping.usStartbit = 0;
                                                // Mappings cover the whole object, bits 0 to size-1.
                                                newMapping.usEndbit = (ushort)(uiBitsize - 1);

                                                if (pdoToModify != null) pdoToModify.pdomapping.Add(newMapping);
                                            }
                                        }
                                    }


                                    // add created pdo
                                    if (pdoToModify != null) lCreatedPDOs.Add(pdoToModify.uiPDOIndex, pdoToModify);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return lCreatedPDOs;
        }

        private static List<PDO> CreateAutoPDOMapping(IConnector con, ObjectDictionary OD, bool bReceivePDO)
        {
            // Default-based generator: uses the EDS default mapping objects and falls back to
            // device profiles only when no default PDO results. EDS files without modules yield an
            // empty list.
            SortedList<uint, PDO> lPDOs = new SortedList<uint, PDO>();

            if (OD.EDSFile != null && OD.EDSFile.HasModules && OD.EDSFile.Modules.Count > 0)
            {
                // create configuration out of default values

                lPDOs = GetDefaultPDOMapping(con, OD, bReceivePDO);
                if (lPDOs.Count == 0)
                {
                    List<int> lLogicalDeviceWithProfile;
                    lPDOs = GetProfilePDOMapping(con, OD, bReceivePDO, out lLogicalDeviceWithProfile);
                }
            }
            return lPDOs.Values.ToList();
        }

        private static SortedList<uint, PDO> GetDefaultPDOMapping(IConnector con, ObjectDictionary OD, bool bReceivePDO)
        {
            // Turns the EDS mapping objects from 0x1600 or 0x1A00 (512 indices) into PDOs. Each
            // non-zero sub-index value is a packed entry: bits 16..31 hold the object index, 8..15
            // the sub-index and 0..7 the length, so 0x60000108 maps 0x6000 sub-index 1 with 8
            // bits. A blank or zero entry ends that object's list, and only mappable, known
            // objects are kept.
            IDeviceObject device = con.GetDeviceObject();
            PDOHelper helper = new PDOHelper(bReceivePDO, device, new EDSFileHelper(device.MetaObject));
            SortedList<uint, PDO> lCreatedPDOs = new SortedList<uint, PDO>();

            ILanguageModelManager model = APEnvironment.LanguageModelMgr;
            IConverterFromIEC convert = model.GetConverterFromIEC();
            object o = null;
            TypeClass tc = default(TypeClass);
            try
            {
                int iPDOStart = bReceivePDO ? 0x1600 : 0x1A00;

                foreach (ArrayList list in OD.SortedObjectList)
                {
                    if (list.Count != 0)
                    {
                        // avoid sub elements 
                        ODObject obj = (ODObject)list[0];

                        // exit if we come to far
                        if (obj.uiIndex > iPDOStart + 0x1FF)
                        {
                            break;
                        }
                        else if (obj.uiIndex >= iPDOStart)
                        {
                            // we have possibly a PDO Mapping
                            // get the next modifiable pdo
                            int iIndex = (int)obj.uiIndex;

                            // we have to create a pdo to fit into list
                            List<PDOMapping> mappings = new List<PDOMapping>();
                            foreach (ODObject subEntry in list)
                            {
                                uint bitLength = 0;
                                int iIdx = 0;

                                byte uiSubIndex = 0;
                                byte iLength = 0;
                                if (subEntry.usSubIndex != 0)
                                {
                                    string stValue = subEntry.sValue;

                                    if (string.IsNullOrWhiteSpace(stValue))
                                    {
                                        break;
                                    }

                                    convert.GetInteger(stValue, out o, out tc);

                                    bitLength = System.Convert.ToUInt32(o);
                                    if (bitLength == 0)
                                    {
                                        break;
                                    }

                                    // bit length of the mapped data
                                    iLength = (byte)bitLength;

                                    // subindex of the mapped object
                                    uiSubIndex = (byte)(bitLength >> 8);

                                    // check index to be a valid data type
                                    iIdx = (int)(bitLength >> 16);

                                    ODObject desc = OD.GetObject(iIdx, uiSubIndex);
                                    // only add mappable content, used to exclude "dis/con" bytes in module tegel
                                    if (desc != null && desc.bIsMappable && iLength > 0)
                                    {
                                        PDOMapping newMapping = new PDOMapping();
                                        newMapping.uiIndex = (uint)iIdx;
                                        newMapping.usSubIndex = uiSubIndex;
                                        newMapping.stName = desc.sName;
                                        newMapping.uiLength = iLength;
                                        newMapping.usStartbit = 0;
                                        newMapping.usEndbit = (ushort)(iLength - 1);
                                        mappings.Add(newMapping);
                                    }
                                }
                            }

                            if (mappings.Count > 0)
                            {
                                // next new
                                PDO pdoToModify = helper.CreateNewPdo(iIndex - iPDOStart);
                                // The relative number, iIndex - iPDOStart, selects the
                                // communication object, so 0x1A01 gives 0x1801. A PDO is created
                                // only when the EDS also defines that object.
                                if (pdoToModify != null)
                                {
                                    pdoToModify.pdomapping.AddRange(mappings);
                                    lCreatedPDOs.Add(pdoToModify.uiPDOIndex, pdoToModify);
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
            return lCreatedPDOs;
        }

        private bool ComparePDOConfig(List<PDO> pdo1, List<PDO> pdo2)
        {
            // Compares two lists position by position: first the length, then per PDO the index,
            // generic COB-ID, numeric COB-ID and mapping count. Per mapping it compares index,
            // sub-index, length and name. Order matters, so equal sets in a different order count
            // as different, and any index error counts as different too.
            if (pdo1.Count != pdo2.Count)
            {
                return false;
            }

            for (int pdoCount = 0; pdoCount < pdo1.Count; pdoCount++)
            {
                PDO pdocfg;
                PDO pdoedsfile;
                try
                {
                    pdocfg = pdo1[pdoCount];
                    pdoedsfile = pdo2[pdoCount];
                }
                catch
                {
                    return false;
                }

                if (pdocfg.uiPDOIndex != pdoedsfile.uiPDOIndex)
                {
                    return false;
                }

                if (pdocfg.stGenericCobID != pdoedsfile.stGenericCobID)
                {
                    return false;
                }

                if (pdocfg.pdodata.uiCobID != pdoedsfile.pdodata.uiCobID)
                {
                    return false;
                }

                if (pdocfg.uiNumberOfPdoMapping != pdoedsfile.uiNumberOfPdoMapping)
                {
                    return false;
                }

                // mappings
                for (int mappingCount = 0; mappingCount < pdocfg.pdomapping.Count; mappingCount++)
                {
                    PDOMapping cfgmapping;
                    PDOMapping edsmapping;
                    try
                    {
                        cfgmapping = pdocfg.pdomapping[mappingCount];
                        edsmapping = pdoedsfile.pdomapping[mappingCount];
                    }
                    catch
                    {
                        return false;
                    }

                    if (cfgmapping.uiIndex != edsmapping.uiIndex)
                    {
                        return false;
                    }

                    if (cfgmapping.usSubIndex != edsmapping.usSubIndex)
                    {
                        return false;
                    }

                    if (cfgmapping.uiLength != edsmapping.uiLength)
                    {
                        return false;
                    }

                    if (cfgmapping.stName != edsmapping.stName)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void MergePdoConfig(List<PDO> pdo1, List<PDO> pdo2)
        {
            // For each PDO in pdo1, copies the generic COB-ID and communication data from the
            // first PDO in pdo2 with the same index. Unmatched PDOs keep their generated values,
            // and the entries of pdo2 are not modified.
            foreach (PDO edsPdo in pdo1)
            {
                foreach (PDO cfgPdo in pdo2)
                {
                    if (cfgPdo.uiPDOIndex == edsPdo.uiPDOIndex)
                    {
                        edsPdo.stGenericCobID = cfgPdo.stGenericCobID;
                        edsPdo.pdodata = cfgPdo.pdodata;
                        break;
                    }
                }
            }
        }

        private static void SetPDOMappingDownloadFlag(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify, bool bDownload)
        {
            // Sets the download flag of the device's mapping parameters for both directions, and
            // of each module's count and channel descriptors. Device slots are read at start +
            // 0x1000*n, with mappings every 0x10 until the first gap. When enabling, PDOs whose
            // stored COB-ID has bit 31 set, the CANopen invalid bit, keep their mappings out of
            // the download. When disabling, the flag is cleared on all of them.
            ILanguageModelManager model = APEnvironment.LanguageModelMgr;
            IConverterFromIEC convert = model.GetConverterFromIEC();
            object o = null;
            TypeClass tc = default(TypeClass);

            IConnector conToModify = null;
            // speed eds usage?
            conToModify = CANHelper.GetRemoteDeviceConnector(deviceToModify);
            for (int readDirection = 0; readDirection < 2; readDirection++)
            {
                long paramAddress;
                long absPDOMappingAddr;
                if (readDirection == 0)
                {
                    paramAddress = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
                    absPDOMappingAddr = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
                }
                else
                {
                    paramAddress = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
                    absPDOMappingAddr = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
                }

                // max number is maxpdo len
                for (int iPdoNumber = 0; iPdoNumber < 0x1FF; ++iPdoNumber)
                {
                    // set all pdos
                    long lCOBID = paramAddress + 0x1000 * iPdoNumber;
                    if (conToModify.HostParameterSet.Contains(lCOBID))
                    {
                        bool bSetDownload = true;
                        bool bIgnore = bDownload;
                        try
                        {
                            // save old state (only disable if set)
                            IParameter pd = conToModify.HostParameterSet.GetParameter(lCOBID);
                            if (pd.SubElements.Contains(CANConstants.CAN_PARAMETER_PDO_COBID))
                            {
                                string cob = pd.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value;
                                if (!string.IsNullOrWhiteSpace(cob))
                                {
                                    convert.GetInteger(cob, out o, out tc);

                                    bSetDownload = (System.Convert.ToUInt32(o) & 0x80000000) == 0;
                                }
                            }
                        }
                        catch
                        {
                        }

                        if ((bSetDownload == false) && (bDownload == true))
                        {
                            bIgnore = false;
                        }

                        int iMappingNumber = 0;
                        while (iMappingNumber < 0xFF)
                        {
                            long mappingparamId = absPDOMappingAddr + 0x1000 * iPdoNumber + 0x10 * iMappingNumber;
                            if (!conToModify.HostParameterSet.Contains(mappingparamId))
                            {
                                break;
                            }

                            (conToModify.HostParameterSet.GetParameter(mappingparamId) as IParameter4).SetDownload(bIgnore);
                            ++iMappingNumber;
                        }
                    }
                }
            }
            foreach (IDeviceObject module in lModulesToModify)
            {
                IConnector conmod = CANHelper.GetCANModuleConnector(module);
                for (int param = 0; param < 2; param++)
                {
                    long paramAddress;
                    if (param == 0)
                    {
                        if (conmod.HostParameterSet.Contains(0))
                        {
                            (conmod.HostParameterSet.GetParameter(0) as IParameter4).SetDownload(bDownload);
                        }
                        paramAddress = 0x100;
                    }
                    else
                    {
                        if (conmod.HostParameterSet.Contains(0x10000000))
                        {
                            (conmod.HostParameterSet.GetParameter(0x10000000) as IParameter4).SetDownload(bDownload);
                        }
                        paramAddress = 0x10000100;
                    }
                    // Only the even addresses from 0x100 are touched, which are the channel
                    // descriptors; the I/O channels at the odd addresses keep their flags.
                    for (; conmod.HostParameterSet.Contains(paramAddress); paramAddress += 0x2)
                    {
                        (conmod.HostParameterSet.GetParameter(paramAddress) as IParameter4).SetDownload(bDownload);
                    }
                }
            }
        }

        public static void ConvertTo03050000(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify)
        {
            Version v = new Version(3, 5, 0, 0);

            EDSFileHelper helper = new EDSFileHelper(deviceToModify.MetaObject);
            IConnector conToModify = CANHelper.GetRemoteDeviceConnector(deviceToModify);

            //enable PDO Mapping downloading
            SetPDOMappingDownloadFlag(deviceToModify, lModulesToModify, true);

            if (lModulesToModify != null)
            {
                List<IOChannelModuleDescription> lIoChannels = null;

                // read channelst first
                lIoChannels = PDOHelper.ReadModuleIoChannelInfo(lModulesToModify);

                // update mapping
                PDOHelper TxPDO = new PDOHelper(true, deviceToModify, helper);
                // This helper is constructed with the receive flag, and the one below with the
                // transmit flag. Each loads, saves with bNoDelete and rebuilds channels with
                // forced recreation.
                TxPDO.LoadPDOFromConfig();

                // no delete
                TxPDO.SaveToConfig(conToModify, true, v);
                TxPDO.CreateIOMapping(conToModify, lModulesToModify, true, true, v);
                PDOHelper RxPDO = new PDOHelper(false, deviceToModify, helper);
                RxPDO.LoadPDOFromConfig();
                // no delete
                RxPDO.SaveToConfig(conToModify, true, v);
                RxPDO.CreateIOMapping(conToModify, lModulesToModify, true, true, v);

                if (lIoChannels != null)
                {
                    ILanguageModelManager model = APEnvironment.LanguageModelMgr;
                    IConverterFromIEC convert = model.GetConverterFromIEC();

                    for (int iModuleCount = 0; iModuleCount < lModulesToModify.Count; iModuleCount++)
                    {
                        IDeviceObject deviceObj = lModulesToModify[iModuleCount];
                        IOChannelModuleDescription iochannel = lIoChannels[iModuleCount];

                        // Pass 0 restores inputs from 0x10000101 and pass 1 outputs from 0x101,
                        // matching the order in which ReadModuleIoChannelInfo stored them.
                        for (int readDirection = 0; readDirection < 2; readDirection++)
                        {
                            long result = 0;
                            List<ExtendedIOChannelDescription> channels = null;
                            if (readDirection == 0)
                            {
                                if (iochannel.lInputs.Count <= 0)
                                {
                                    continue;
                                }
                                result = 0x10000101;
                                channels = iochannel.lInputs;
                            }
                            else
                            {
                                if (iochannel.lOutputs.Count <= 0)
                                {
                                    continue;
                                }
                                result = 0x101;
                                channels = iochannel.lOutputs;
                            }

                            ExtendedIOChannelDescription iocd = null;

                            for (int iChannel = 0; iChannel < channels.Count; iChannel++)
                            {

                                bool bBreak = false;
                                IConnector cancon = CANHelper.GetCANModuleConnector(deviceObj);

                                IParameter hCAO2Param = cancon.HostParameterSet.GetParameter(result);

                                iocd = channels[iChannel];
                                if (hCAO2Param == null)
                                {
                                    break;
                                }

                                string stDataTypeCanModule = string.Empty;
                                try
                                {
                                    stDataTypeCanModule = "STD:" + hCAO2Param.BaseType.ToUpperInvariant();
                                }
                                catch { }


                                // a former channel is now split into bit channels
                                if (stDataTypeCanModule.ToUpperInvariant().Equals("STD:BIT") &&
                                    iocd.stDataType.ToUpperInvariant().Equals("STD:BIT") == false)
                                {
                                    // A former non-BIT channel of n bits now spans n consecutive
                                    // BIT parameters, 2 apart. Sub channel i's first variable
                                    // mapping is added to the i-th of them, so an old 8-bit BYTE
                                    // at 0x101 fills 0x101, 0x103 and so on up to 0x10F.
                                    for (int i = 0; i < iocd.uiBitSize; i++)
                                    {
                                        IOChannelDescription iocdesc = null;
                                        if (i < iocd.lSubChannels.Count)
                                        {
                                            iocdesc = iocd.lSubChannels[i];
                                        }
                                        // The first bit reuses the parameter fetched above; later
                                        // ones are fetched fresh, and the run ends early at a
                                        // non-BIT parameter.
                                        if (hCAO2Param == null)
                                        {
                                            hCAO2Param = cancon.HostParameterSet.GetParameter(result);

                                            if (hCAO2Param == null)
                                            {
                                                bBreak = true;
                                                break;
                                            }

                                            try
                                            {
                                                stDataTypeCanModule = "STD:" + hCAO2Param.BaseType.ToUpperInvariant();
                                            }
                                            catch { }

                                            if (stDataTypeCanModule.ToUpperInvariant().Equals("STD:BIT") == false)
                                            {
                                                break;
                                            }
                                        }

                                        if (iocdesc != null && iocdesc.lMappings.Count > 0 && String.IsNullOrEmpty(iocdesc.lMappings[0].Variable) == false)
                                        {
                                            hCAO2Param.IoMapping.VariableMappings.AddMapping(iocdesc.lMappings[0].Variable, iocdesc.lMappings[0].CreateVariable);
                                        }

                                        hCAO2Param = null;
                                        result += 0x2;
                                    }
                                }
                                else
                                {
                                    // Channels that were not split only move the cursor; their
                                    // mappings are not restored in this loop.
                                    result += 0x2;
                                }
                                if (bBreak)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void ConvertTo03050100(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify)
        {
            Version v = new Version(3, 5, 1, 0);
            List<IOChannelModuleDescription> lIoChannels = null;
            IConnector conToModify = CANHelper.GetRemoteDeviceConnector(deviceToModify);

            SetPDOMappingDownloadFlag(deviceToModify, lModulesToModify, false);

            IDeviceObject11 dev = deviceToModify as IDeviceObject11;
            if (dev != null)
            {
                dev.CreateBitChannels = true;
            }

            if (lModulesToModify != null)
            {
                try
                {
                    foreach (IDeviceObject modu in lModulesToModify)
                    {
                        IDeviceObject11 devModule = modu as IDeviceObject11;
                        if (devModule != null)
                        {
                            devModule.CreateBitChannels = true;
                        }
                    }
                }
                catch
                {
                }


                if (lModulesToModify.Count > 0)
                {
                    lIoChannels = PDOHelper.ReadModuleIoChannelInfo(lModulesToModify);
                }
            }

            // update mapping
            // get the cob ids with the not updated channel types
            EDSFileHelper helper = new EDSFileHelper(deviceToModify.MetaObject);
            // create PDOs without mapping
            PDOHelper TxPDO = new PDOHelper(true, deviceToModify, helper);
            TxPDO.LoadPDOFromConfig();
            TxPDO.SaveToConfig(conToModify, true, v);

            // add mappingSave
            TxPDO.CreateIOMapping(conToModify, lModulesToModify, true, true, v);

            // create PDOs without any mappings and then add mappings with CreateIOMapping
            PDOHelper RxPDO = new PDOHelper(false, deviceToModify, helper);
            RxPDO.LoadPDOFromConfig();
            RxPDO.SaveToConfig(conToModify, true, v);

            // add mapping
            RxPDO.CreateIOMapping(conToModify, lModulesToModify, true, true, v);

            if (lIoChannels != null)
            {
                ILanguageModelManager model = APEnvironment.LanguageModelMgr;
                IConverterFromIEC convert = model.GetConverterFromIEC();
                object o = null;
                TypeClass tclass = default(TypeClass);


                for (int iModuleCount = 0; iModuleCount < lModulesToModify.Count; iModuleCount++)
                {
                    IDeviceObject deviceObj = lModulesToModify[iModuleCount];
                    IConnector cancon = CANHelper.GetCANModuleConnector(deviceObj);
                    IOChannelModuleDescription iochannel = lIoChannels[iModuleCount];
                    for (int readDirection = 0; readDirection < 2; readDirection++)
                    {
                        long paramAddress = 0;
                        List<ExtendedIOChannelDescription> channels = null;
                        if (readDirection == 0)
                        {
                            if (iochannel.lInputs.Count <= 0)
                            {
                                continue;
                            }
                            paramAddress = 0x10000101;
                            channels = iochannel.lInputs;
                        }
                        else
                        {
                            if (iochannel.lOutputs.Count <= 0)
                            {
                                continue;
                            }
                            paramAddress = 0x101;
                            channels = iochannel.lOutputs;
                        }

                        // Counts old channels consumed; it can advance by more than one per
                        // parameter when several BIT channels were merged into it.
                        uint uiDeviceChannelCount = 0;
                        for (; cancon.HostParameterSet.Contains(paramAddress); paramAddress += 0x2)
                        {
                            if (uiDeviceChannelCount >= channels.Count)
                            {
                                break;
                            }

                            IParameter param = cancon.HostParameterSet.GetParameter(paramAddress);
                            ExtendedIOChannelDescription channel = channels[(int)uiDeviceChannelCount];
                            string stDataTypeCanModule = string.Empty;
                            try
                            {
                                stDataTypeCanModule = "STD:" + param.BaseType.ToUpperInvariant();
                            }
                            catch
                            {
                            }

                            // convert bit to bit[]
                            if (channel.stDataType.ToUpperInvariant().Equals("STD:BIT") && stDataTypeCanModule.Equals("STD:BIT") == false)
                            {
                                ulong dwDriverSpecificMask = 0;
                                uint bitlength = 0;
                                if (param is IParameter13)
                                {
                                    string strDriverSpecific = (param as IParameter13).DriverSpecific;
                                    if (string.IsNullOrEmpty(strDriverSpecific) == false)
                                    {
                                        convert.GetInteger(strDriverSpecific, out o, out tclass);
                                        try
                                        {
                                            dwDriverSpecificMask = Convert.ToUInt64(o);
                                        }
                                        catch { }

                                        if (dwDriverSpecificMask != 0)
                                        {
                                            // Width from the end and start bytes of
                                            // DriverSpecific: 16#20F08 gives 15 - 8 + 1 = 8 old
                                            // BIT channels. Without a usable value the width stays
                                            // 0, so no old channel is consumed and the next
                                            // parameter is compared with the same old channel.
                                            bitlength = (uint)(((dwDriverSpecificMask >> 8) & 0xFF) - (dwDriverSpecificMask & 0xFF) + 1);
                                        }
                                    }
                                }
                                if (param.HasSubElements)
                                {
                                    for (int i = 0; i < bitlength; i++)
                                    {
                                        if (i + uiDeviceChannelCount >= channels.Count || i >= param.SubElements.Count)
                                        {
                                            break;
                                        }

                                        channel = channels[(int)(i + uiDeviceChannelCount)];
                                        if (channel.bContainsChannelVariables && channel.lMappings.Count > 0 && String.IsNullOrEmpty(channel.lMappings[0].Variable) == false)
                                        {
                                            param.SubElements[i].IoMapping.VariableMappings.AddMapping(channel.lMappings[0].Variable, channel.lMappings[0].CreateVariable);
                                        }
                                    }
                                }

                                uiDeviceChannelCount += bitlength;
                            }
                            else
                            {
                                if (channel.bContainsChannelVariables)
                                {
                                    // generate mapping from old file for channel
                                    if (param.IoMapping.VariableMappings.Count == 0 && channel.lMappings.Count > 0 && String.IsNullOrEmpty(channel.lMappings[0].Variable) == false)
                                    {
                                        // Only channels without mappings get the old mapping, so
                                        // variables already present are kept.
                                        param.IoMapping.VariableMappings.AddMapping(channel.lMappings[0].Variable, channel.lMappings[0].CreateVariable);
                                    }

                                    // if bitx is used we have to generate variables for the subelements with this information
                                    if (param.HasSubElements && channel.lSubChannels.Count > 0)
                                    {
                                        for (int i = 0; i < param.SubElements.Count; i++)
                                        {
                                            if (param.SubElements[i].IoMapping.VariableMappings.Count == 0)
                                            {
                                                // there may be no backup
                                                IOChannelDescription ioch = null;
                                                if (i < channel.lSubChannels.Count)
                                                {
                                                    ioch = channel.lSubChannels[i];
                                                }
                                                if (ioch != null && ioch.lMappings.Count > 0 && String.IsNullOrEmpty(ioch.lMappings[0].Variable) == false)
                                                {
                                                    param.SubElements[i].IoMapping.VariableMappings.AddMapping(ioch.lMappings[0].Variable, ioch.lMappings[0].CreateVariable);
                                                }
                                            }
                                        }
                                    }
                                }
                                uiDeviceChannelCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method updates the mappings of all enabled pdos and sets all mappings of disabled pdos to null.
        /// It is invoked within the Dialog Class.
        /// </summary>
        /// <param name="conToModify"></param>
        public void CreateIOMapping(IConnector conToModify)
        {
            // Shorthand with no module list and no forced recreation; deletion is allowed and the
            // version is read from the device.
            this.CreateIOMapping(conToModify, null, false, false, null);
        }

        /// <summary>
        /// This method updates the mappings of all enabled pdos and sets all mappings of disabled pdos to null.
        /// </summary>
        /// <param name="conToModify"></param>
        public void CreateIOMapping(IConnector conToModify, List<IDeviceObject> lModulesToModify, bool bForceRecreation, bool bNoDelete, Version ConfigVersion)
        {
            // The null check comes first, so IsGenerateIoMappingEnabled always gets a connector.
            if (conToModify == null || PDOHelper.IsGenerateIoMappingEnabled(conToModify) == false)
            {
                return;
            }

            // For EDS files with modules, each submodule's channels are checked against what the
            // PDO list would generate, and rebuilt when they differ or when recreation is forced.
            // Modules in lModulesToModify are updated in place and left to the caller to store.
            // Other modules are opened for modification through an open editor or the object
            // manager, and saved afterwards. The device's own channels are refreshed last by
            // UpdateMappings.
            CANConfigurationManager manager = new CANConfigurationManager();

            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(conToModify.GetDeviceObject());
            }

            ObjectDictionary OD = null;
            if (this._helper != null)
            {
                OD = this._helper.CreateObjectDirectory();
            }

            //module mappings
            if (this._helper != null && this._helper.EDSFile != null && this._helper.EDSFile.HasModules && this._helper.EDSFile.Modules.Count > 0)
            {
                IDeviceObject activeModule = null;
                IEditor[] edits = APEnvironment.Engine.EditorManager.GetEditors();
                IConnector moduleConnector = null;

                for (int iModuleCnt = 0; iModuleCnt < this._helper.GetSubModuleCount; ++iModuleCnt)
                {
                    // comparison necessary
                    RemoteModules module = this._helper.GetSubModule(iModuleCnt);
                    List<PDOMapping> lSavedMappings = null;

                    bool bRecreate = false;
                    IMetaObject metaObject = null;
                    bool bEditorOpen = false;
                    IEditor editor = null;

                    if (bForceRecreation == false)
                    {
                        metaObject = APEnvironment.ObjectMgr.GetObjectToRead(module.iProjectHandle, module.guidObject);
                        if (metaObject != null)
                        {
                            activeModule = CANHelper.GetDeviceObject(metaObject);
                            // The saved mappings from the module's stored layout are the reference
                            // that CheckMappingModuleParameter compares against.
                            manager.ReadModuleMappings(activeModule, this._bReceivePDO, out lSavedMappings);

                            moduleConnector = CANHelper.GetCANModuleConnector(activeModule);
                            if (moduleConnector != null)
                            {
                                // Summed over all active PDOs. When no per-channel difference was
                                // found, this total must still equal the count stored on the
                                // module.
                                int mappingCount = 0;
                                long paramAddress = 0;
                                if (this._bReceivePDO == false)
                                {
                                    paramAddress = 0x10000000;
                                }

                                for (int i = 0; i < this._pdoParameter.Count; i++)
                                {
                                    PDO cfgPDO = this._pdoParameter[i];

                                    if ((cfgPDO.Enabled) && cfgPDO.bProcessByCANopenManager) // fix Mantis [12123]: pdo must be active
                                    {
                                        bRecreate = this.CheckMappingModuleParameter(module, lSavedMappings, moduleConnector, cfgPDO, OD, ConfigVersion, ref mappingCount);
                                        if (bRecreate)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (!bRecreate)
                                {
                                    int mappingCount2 = 0;

                                    if (moduleConnector.HostParameterSet.Contains(paramAddress))
                                    {
                                        string stValue = moduleConnector.HostParameterSet.GetParameter(paramAddress).Value;
                                        if (!string.IsNullOrEmpty(stValue))
                                        {
                                            int.TryParse(stValue, out mappingCount2);
                                        }
                                    }

                                    // A count mismatch, for example 6 generated channels against 8
                                    // stored, also triggers recreation.
                                    if (mappingCount != mappingCount2)
                                    {
                                        bRecreate = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        bRecreate = true;
                    }

                    if (bRecreate)
                    {
                        bool bModuleApplied = true;
                        if (lModulesToModify != null)
                        {
                            foreach (IDeviceObject impl in lModulesToModify)
                            {
                                // A module supplied by the caller is used directly; bModuleApplied
                                // false means this method neither opens nor saves it.
                                if (impl.MetaObject.ObjectGuid == module.guidObject)
                                {
                                    activeModule = impl;
                                    moduleConnector = CANHelper.GetCANModuleConnector(activeModule);
                                    bModuleApplied = false;
                                }
                            }
                        }

                        if (bModuleApplied)
                        {
                            foreach (IEditor edit in edits)
                            {
                                if (edit.ObjectGuid == module.guidObject)
                                {
                                    bEditorOpen = true;
                                    editor = edit;
                                }
                            }

                            // Without an open editor, the object is taken for modification from
                            // the object manager; on failure, an object already taken is handed
                            // back with SetObject and false.
                            if (!bEditorOpen)
                            {
                                try
                                {
                                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(module.iProjectHandle, module.guidObject);
                                    if (metaObject != null)
                                    {
                                        activeModule = CANHelper.GetDeviceObject(metaObject);
                                        moduleConnector = CANHelper.GetCANModuleConnector(activeModule);
                                    }
                                }
                                catch
                                {
                                    if (metaObject != null && metaObject.IsToModify)
                                    {
                                        APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
                                    }
                                }
                            }
                            else
                            {
                                // With an open editor, its object is modified and then saved
                                // through the editor below.
                                if (editor != null)
                                {
                                    metaObject = editor.GetObjectToModify();
                                    if (metaObject != null)
                                    {
                                        activeModule = CANHelper.GetDeviceObject(metaObject);
                                        moduleConnector = CANHelper.GetCANModuleConnector(activeModule);
                                    }
                                }
                            }
                        }

                        if (moduleConnector != null)
                        {
                            try
                            {
                                this.UpdateModuleMappings(module, lSavedMappings, moduleConnector, OD, ConfigVersion);
                            }
                            catch { }
                        }

                        if (bModuleApplied)
                        {
                            if (!bEditorOpen)
                            {
                                if (metaObject != null)
                                {
                                    // Writes the modified module back after its channels were
                                    // updated.
                                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                                }
                            }
                            else
                            {
                                if (editor != null)
                                {
                                    editor.Save(true);
                                }
                            }
                        }
                    }
                }
            }

            // the manager does not catch enough exceptions, so contain it!
            try
            {
                // Runs for every device, modular or not, after all modules were handled.
                this.UpdateMappings(conToModify, OD, bNoDelete, ConfigVersion);
            }
            catch { }
        }

        /// <summary>
        /// Convenience shorthand function that allows to check the related device parameter.
        /// </summary>
        /// <param name="con">The bus master device's CAN parameters.</param>
        /// <returns></returns>
        public static bool IsGenerateIoMappingEnabled(IConnector con)
        {
            // Only the exact text "1" disables generation; a missing parameter or any other value
            // keeps it enabled. The connector must not be null.
            if (con.HostParameterSet.Contains(CANConstants.DISABLEGENERATEIOMAPPING_ID))
            {
                string strValue = con.HostParameterSet.GetParameter(CANConstants.DISABLEGENERATEIOMAPPING_ID).Value;

                if (strValue == "1")
                {
                    return false;
                }
            }
            return true;
        }
    }
}
