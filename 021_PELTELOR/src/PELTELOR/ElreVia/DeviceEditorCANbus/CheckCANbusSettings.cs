/*
 * Checks the CANbus configuration of the CANopen manager devices in a project and fills slave
 * devices with default communication settings. CheckData walks every project object, picks the
 * visible CANopen manager devices and runs CheckAndShowErrors on each. That call runs CheckErrors
 * with all four checks enabled, then ShowErrors posts the Errors list to the message storage and
 * appends language-model text to _stError. Features from managers whose PLC IO application is the
 * target application are merged into _features. GetUnusedNodeId and GetFreeNodeIDs run a
 * node-ID-only check first and then scan _dtNodeIDInfo. SetDefaultSettings opens a slave object
 * for modification, copies the master connector's defaults into its host parameters and stores the
 * object in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public partial class CheckCANbusSettings
    {

        /// <summary>
        /// Selects which check categories CheckErrors runs. A new instance has every flag false, so
        /// each caller sets only what it needs: CheckAndShowErrors sets all four, while
        /// GetUnusedNodeId and GetFreeNodeIDs set only bNodeIDCheck.
        /// </summary>
        public struct CheckSpecification
        {
            public bool bNodeIDCheck;
            public bool bTimingCheck;
            public bool bCOBIDCheck;
            public bool bBaudrateCheck;
        }

        private uint _uiBaudrate = 0;
        /// <summary>
        /// Exposed read-only through CycleTime and zero until assigned.
        /// </summary>
        private long _lCycleTime = 0;
        //Dictionary for all nodeids in the bus (nodeid,nodeidinfo)
        private Dictionary<uint, NodeIDInfo> _dtNodeIDInfo;
        //Dictionary for all TPDOs in the bus (COBID,PDO)
        private Dictionary<uint, PDO> _dtTPDOByCOBID;
        //Dictionary for all RPDOs in the bus (COBID,PDO)
        private Dictionary<uint, PDO> _dtRPDOByCOBID;
        //Dictionary for all heartbeatproducers in the bus (nodeid,heartbeatproducer)
        private Dictionary<uint, HeartbeatProducingParameter> _dtHeartbeatProducer;
        //Dictionary for all heartbeatconsumers in the bus (nodeid,heartbeatconsumer)
        private Dictionary<uint, List<HeartbeatConsumingParameter>> _dtHeartbeatConsumer;
        //List for all features
        private CANFeatures _features;

        private Hashtable _htBaudrates = new Hashtable();
        //Hashtable for doubled node ids
        private Hashtable _htDoubledID = new Hashtable();
        //Hashtable for doubled cob ids
        private Hashtable _htDoubleCobID = new Hashtable();
        //Hashtable for wrong cob ids
        private Hashtable _htWrongCobID = new Hashtable();
        //Sorted list fixes sorting orders of messages 
        private SortedList _lAllDoubleId = new SortedList();
        //SortedList for devices with multiple heartbeatconsumers
        private SortedList _htMultipleConsumers = new SortedList();
        //List for timing errors
        private List<TimingError> _liTimingErrors = new List<TimingError>();
        //List for errors which have no path
        private List<CANErrors> _liGenericErrors = new List<CANErrors>();
        //List for Infos/Warnings
        private List<CANErrors> _liInfoMessages = new List<CANErrors>();
        //Safety checks
        private CheckSafetySettings _safetycheck = new CheckSafetySettings();

        /// <summary>
        /// Accumulates language-model text from ShowErrors for every manager checked in one
        /// CheckData run. CheckData resets it at the start of a run, and GetErrors returns it.
        /// </summary>
        private string _stError = String.Empty;
        //Flag that indicates that the cycletime is fixed in CM synccycle mode
        private bool _bSyncProducerAvailable = false; 

        /// <summary>
        /// Clears the hashtables, the sorted lists and the timing and generic error lists, then
        /// drops the references. Later members that enumerate these fields, such as
        /// UpdateErrorsList, would hit null references, so Dispose has to be the last call on the
        /// instance. After it, DoubleNodeIdByNodeID returns an empty list because of its null
        /// check, while DoubleNodeIdbyName returns null.
        /// </summary>
        public void Dispose()
        {
            _htBaudrates.Clear();
            _htDoubledID.Clear();
            _htDoubleCobID.Clear();
            _htWrongCobID.Clear();
            _lAllDoubleId.Clear();
            _htMultipleConsumers.Clear();
            _liTimingErrors.Clear();
            _liGenericErrors.Clear();
           
            _htBaudrates = null;
            _htDoubledID = null;
            _htDoubleCobID = null;
            _htWrongCobID = null;
            _lAllDoubleId = null;
            _htMultipleConsumers = null;
            _liTimingErrors = null;
            _liGenericErrors = null;
        }


     

        /// <summary>
        ///     Dictionary of nodeids and heartbeatprodicer
        /// </summary>
        public Dictionary<uint, HeartbeatProducingParameter> HeartbeatProducer
        {
            // Returns the live dictionary, not a copy. The field has no initializer, so this is
            // null until it is assigned.
            get { return _dtHeartbeatProducer; }
        }

        public CheckSafetySettings Safetycheck
        {
            get { return _safetycheck; }
        }

        public CANFeatures Features
        {
            get { return _features; }
        }


        /// <summary>
        /// Returns the live sorted list. The casts in DoubleNodeIdByNodeID require its keys to be
        /// strings and its values to be boxed uint node IDs.
        /// </summary>
        public SortedList DoubleNodeIdbyName
        {
            get
            {
                return _lAllDoubleId;
            }
        }

        /// <summary>
        /// Inverts DoubleNodeIdbyName, grouping names under their node ID, and builds a new list on
        /// every get. For example, the entries {"A":5, "B":5, "C":7} become {5:["A","B"], 7:["C"]}.
        /// Within each group the names follow the key order of the source SortedList.
        /// </summary>
        public SortedList<uint, List<string>> DoubleNodeIdByNodeID
        {
            get
            {
                SortedList<uint, List<string>> result = new SortedList<uint, List<string>>();
                if (_lAllDoubleId != null)
                {
                    foreach (DictionaryEntry de in DoubleNodeIdbyName)
                    {
                        List<string> nodeIdList;
                        // The unboxing cast needs a boxed uint exactly. A value stored as an int
                        // would throw InvalidCastException here.
                        if (!result.TryGetValue((uint)de.Value, out nodeIdList))
                        {
                            nodeIdList = new List<string>();
                            result.Add((uint)de.Value, nodeIdList);
                        }
                        nodeIdList.Add((string)de.Key);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Like htDoubleCobID and liTimingErrors, this returns the live collection. Callers see,
        /// and can change, the state the last check left.
        /// </summary>
        public Hashtable htWrongCobID
        {
            get
            {
                return _htWrongCobID;
            }
        }


        public Hashtable htDoubleCobID
        {
            get
            {
                return _htDoubleCobID;
            }
        }

        public List<TimingError> liTimingErrors
        {
            get
            {
                return _liTimingErrors;
            }
        }
        
        public long CycleTime
        {
            get 
            {
                return _lCycleTime;
            }
        }

        public bool SyncProducerAvailable
        {
            get { return _bSyncProducerAvailable; }
        }

        /// <summary>
        /// Runs a full check on one CANopen manager and then publishes its results.
        /// bCreateLanguageModel decides only whether the message texts are also appended to
        /// _stError, not whether the messages are posted.
        /// </summary>
        private void CheckAndShowErrors(IDeviceObject masterdevice, bool bCreateLanguageModel)
        {
            CheckSpecification cs = new CheckSpecification();
            cs.bBaudrateCheck = true;
            cs.bCOBIDCheck = true;
            cs.bNodeIDCheck = true;
            cs.bTimingCheck = true;

            this.CheckErrors(masterdevice, cs);
            ShowErrors(bCreateLanguageModel);
        }

        /// <summary>
        /// Fills the error list which is used by Message View
        /// </summary>
        private void UpdateErrorsList()
        {
            // Assigns a new list on each call, so messages from an earlier manager are not carried
            // over. The order is: doubled node IDs, doubled COB IDs, wrong COB IDs, multiple
            // consumers, then timing, generic and info messages. The order within each hashtable
            // is unspecified, while the SortedList follows its keys. A value that is not a
            // CANErrors becomes null through the as cast.
            this.Errors = new List<CANbusMessage>();

            foreach (DictionaryEntry de in _htDoubledID)
            {
                Errors.Add(new CANbusMessage(de.Value as CANErrors));
            }
            foreach (DictionaryEntry de in _htDoubleCobID)
            {
                Errors.Add(new CANbusMessage(de.Value as CANErrors));
            }
          
            foreach (DictionaryEntry de in _htWrongCobID)
            {
                Errors.Add(new CANbusMessage(de.Value as CANErrors));
            }
            foreach (DictionaryEntry de in _htMultipleConsumers)
            {
                Errors.Add(new CANbusMessage(de.Value as CANErrors));
            }
            
            //Add all else errors
            Errors.AddRange(liTimingErrors.Select(error => new CANbusMessage(error)));
            Errors.AddRange(_liGenericErrors.Select(error => new CANbusMessage(error)));
            Errors.AddRange(_liInfoMessages.Select(error => new CANbusMessage(error)));
            
        }


        /// <summary>
        /// Returns Error-List filled from lists of CANErrors
        /// </summary>
        public List<CANbusMessage> Errors { get; private set; }
        



        /// <summary>
        /// Shows errors in app logger and error view
        /// </summary>
        private void ShowErrors(bool bCreateLanguageModel)
        {
            StringBuilder sb = new StringBuilder();
            
            // Reads the Errors property that UpdateErrorsList fills. Every message is added to the
            // CANbus message category whatever the flag says. Only messages with a non-null Error
            // add LanguageModel text.
            Errors.ForEach(msg =>
            { 
                APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance,msg);
                if (bCreateLanguageModel && msg.Error != null)
                {
                    sb.Append(msg.Error.LanguageModel);
                }
            });
            if (bCreateLanguageModel)
            {
                // Appends rather than replaces, so when one CheckData run checks several managers,
                // the text of every matching manager collects here.
                _stError += sb.ToString();
            }
        }

        /// <summary>
        /// Returns Error-List / Diagnostic-Log
        /// </summary>			
        public string GetErrors()
        {
            // Returns the text collected since the last CheckData reset. It stays empty when no
            // manager matched the target application.
            return _stError;
        }


        //Einlesen der CANbus Daten in Specific-Daten
        public void CheckData()
        {
            // The overloads chain down to the three-argument version. There, -1 and Guid.Empty
            // mean "use the primary project and its active application".
            CheckData(false);
        }

        public void CheckData(bool bNoLanguageModelUpdate )
        {
            CheckData(-1, Guid.Empty, bNoLanguageModelUpdate);
        }

        /// <summary>
        /// The main check entry point. It clears the old messages, resolves the project and
        /// application, checks each visible CANopen manager, optionally pushes the collected text
        /// to the language model, and finally stores the merged features.
        /// </summary>
        public void CheckData(int iProjectHandle, Guid Application, bool bNoLanguageModelUpdate)
        {
            CANFeatures cfs = new CANFeatures();
            // Conditional compile starts enabled and is switched off only by the catch below. On
            // the early return further down, the assignment to _features at the end is skipped and
            // the previous value stays.
            cfs.bConditionalCompile = true;

            try
            {
                //Reset Error Log
                _stError = string.Empty;

                // Old CANbus messages are removed once per run, before any manager is checked, so
                // the messages of all managers in this run collect side by side.
                APEnvironment.MessageStorage.ClearMessages(CANbusMessageCategory.Instance);
               
                Guid AppGuid = Application;
                // Falls back to the primary project only when no handle was given. The same
                // applies to the active application just below.
                if (iProjectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null )
                {
                    iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                if (AppGuid == Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    AppGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                }
                

                
                // Without a project or an application there is nothing to check. Returning here
                // skips both the language-model update and the assignment to _features.
                if (iProjectHandle < 0 || AppGuid == Guid.Empty)
                {
                    return;
                }


                var gardObjects = APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle);

                
                foreach (Guid guid in gardObjects)
                {
                    IMetaObjectStub mos =
                        APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
                    // Considers only device objects whose type is not IHiddenObject and that no
                    // hidden-object adorner wants hidden.
                    if (
                        typeof (IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
                        !typeof (IHiddenObject).IsAssignableFrom(mos.ObjectType) &&
                        !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                    {
                        if (CANHelper.IsCANopenManager(mos))
                        {
                            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
                            if (mo != null)
                            {
                                IDeviceObject canOpenMgr = CANHelper.GetDeviceObject(mo);
                                // Confirms the device type once more on the loaded device object,
                                // after the stub-based IsCANopenManager test.
                                if (canOpenMgr.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
                                {
                                    Guid guidIOApp = CANHelper.GetIoApplicationGuid(CANHelper.GetPLCDevice(canOpenMgr));
                                    // Only a manager whose PLC IO application equals the target
                                    // application adds text to _stError and features to cfs. Other
                                    // managers are still checked, and their messages are still
                                    // posted.
                                    bool bCreateLanguageModel = AppGuid == guidIOApp;

                                    CheckAndShowErrors(canOpenMgr, bCreateLanguageModel);
                                    if (bCreateLanguageModel)
                                    {
                                        // Merges _features as it stands right after this manager's
                                        // check, so cfs gathers features across all matching
                                        // managers.
                                        cfs.Merge(_features);
                                    }
                                }
                            }
                        }
                    }
                }
                if (!bNoLanguageModelUpdate)
                {
                    // Passes the text collected from all matching managers in one call, unless the
                    // caller asked to skip the update.
                    APEnvironment.CANNotification.UpdateLanguageModel(iProjectHandle, AppGuid, GetErrors());
                }
            }
            catch
            {
                //Don't crash, keep previous behaviour
                cfs.bConditionalCompile = false;
            }

            // Reached after a normal run or after the catch. In the catch case, messages posted
            // before the exception remain, and the features go out with conditional compile
            // disabled.
            _features = cfs;
        }



        /// <summary>
        /// Returns the slave's configured node ID, unless that ID is among the doubled IDs. In that
        /// case it returns the lowest ID from 1 to 127 missing from _dtNodeIDInfo, or 0 if all are
        /// taken. Any exception while reading the ID is swallowed and leaves bId at 0.
        /// </summary>
        public byte GetUnusedNodeId(IDeviceObject slavedevice)
        {
            byte bId = 0;

            try
            {
                object obj = null;
                TypeClass tc = new TypeClass();

                IConverterFromIEC cfie = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

                IDeviceObject canOpenMgr = CANHelper.GetCanOpenManagerDevice(slavedevice);
                if (canOpenMgr != null)
                {
                    CheckCANbusSettings.CheckSpecification csp = new CheckCANbusSettings.CheckSpecification();
                    csp.bNodeIDCheck = true;

                    // The duplicate test and the free-ID scan below read _htDoubledID and
                    // _dtNodeIDInfo after this call. Without a manager, no check runs and those
                    // fields keep their previous state.
                    CheckErrors(canOpenMgr, csp);
                }
                IConnector conn = CANHelper.GetRemoteDeviceConnector(slavedevice);

                if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                {
                    cfie.GetInteger(conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value, out obj, out tc);
                }
                // obj stays null when the node ID parameter is missing, and Convert.ToByte(null)
                // gives 0. A value above 255 throws OverflowException, which the catch turns into
                // 0.
                bId = Convert.ToByte(obj);
            }
            catch
            {
                //Don't crash, if no EDS-File available
            }

            // abfahrn, ob des Doppelte isch
            // wenn des rischbe isch, dann gib des erschte nochad verwendet id zruk
            if (_htDoubledID.Count > 0 && _htDoubledID.ContainsKey((uint)bId))
            {
                // Example: the slave is set to node 5, and 5 is a doubled ID. If IDs 1 to 5 are in
                // use and 6 is free, the slave gets 6.
                for (uint id = 1; id <= 127; id++)
                {
                    if (!_dtNodeIDInfo.ContainsKey(id))
                    {
                        return (byte)id;
                    }
                }
                // Every ID from 1 to 127 is in use, so 0 is returned. The loop never produces 0,
                // which keeps it apart from a real free ID.
                return 0;
            }
            else
            {
                return bId;
            }
        }

        //GetFreeNodeIDs
        public List<byte> GetFreeNodeIDs(IDeviceObject masterdevice)
        {
            // Runs a node-ID-only check first, so the scan reflects whatever that call leaves in
            // _dtNodeIDInfo. The result is ascending because the loop counts upward.
            List<byte> liNodeIds = new List<byte>();
            CheckSpecification cs = new CheckSpecification();
            cs.bNodeIDCheck = true;
            //Check if NodeIDs are Free
            CheckErrors(masterdevice, cs);

            // The bound of less than 128 keeps the byte loop from wrapping and limits candidates
            // to 1 through 127. For example, with 1 to 3 used, the list starts at 4.
            for (byte bIndex = 1; bIndex < 128; bIndex++)
            {
                if (!_dtNodeIDInfo.ContainsKey(bIndex))
                {
                    //Empty Node ID found
                    liNodeIds.Add(bIndex);
                }
            }
            return liNodeIds;
        }

        /// <summary>
        /// Copies default settings from the master's CAN manager connector into the slave's host
        /// parameter set. These cover SDO timeout, expert settings, the optional flag and explicit
        /// PDO deactivation. Without a DCF file it also sets reset node, EMCY and the heartbeat or
        /// node guarding supervision. Each local below keeps its default when the master has no
        /// matching non-empty parameter.
        /// </summary>
        public void SetDefaultSettings(IMetaObject slavemeta, bool bDCF, Version ConfigVersion)
        {
            IConverterFromIEC cfie = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConverterToIEC2 ctie = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal) as IConverterToIEC2;

            //Get Default-Settings from MasterConnector
            bool bOptional = false;
            bool bResetNode = true;
            // The default of 1000 is multiplied by 1000 when the SDO timeout parameter is created
            // further down.
            uint iSDOTimeout = 1000;
            bool bHeartbeatEnable = false;
            ushort iHeartbeat = CANConstants.CAN_HEARTBEATTIME_DEFAULT;
            bool bEMCY = true;
            bool bExpertSettings = false;
            bool bExplicitDeactivatingPDOs = false;
            SupervisingMechanism SupMech = SupervisingMechanism.AUTO;
            // Default heartbeat node ID written into the slave's heartbeat consumer entry.
            byte iMasterId = 1;
            ushort iHeartbeatProducerTime = CANConstants.CAN_HEARTBEATTIME_DEFAULT;
            ushort iHeartbeatRatio = CANConstants.CAN_HEARTBEATRATIO_DEFAULT;
            string Value = null;

            IMetaObject Modulemeta = null;
            IDeviceObject Moduledev = null;
            IDeviceObject MasterDev = null;
            IConnector conn = null;
            IStringTable cst = null;
            IParameterSet2 parset2 = null;

            EDSFileHelper edsfilehelper = new EDSFileHelper(slavemeta);

            try
            {
                // The object is opened for modification here. The catch below calls SetObject with
                // false, while the finally of the second block calls it with true.
                Modulemeta = APEnvironment.ObjectMgr.GetObjectToModify(slavemeta.ProjectHandle, slavemeta.ObjectGuid);

                conn = null;
                Moduledev = CANHelper.GetDeviceObject(Modulemeta);
                if (Moduledev != null)
                {
                    conn = CANHelper.GetRemoteDeviceConnector(Moduledev);
                }

                if (conn == null)
                {
                    return;
                }
                parset2 = conn.HostParameterSet as IParameterSet2;
                cst = parset2.StringTable;
            }
            catch
            {
                // Releases the object only if it was actually opened for modification before the
                // failure, then gives up without writing any settings.
                if (Modulemeta != null && Modulemeta.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(Modulemeta, false, null);
                }
                return;
            }


            MasterDev = CANHelper.GetCanOpenManagerDevice(Moduledev);
            // The bus task cycle time, divided by 1000, is the grid to which the heartbeat,
            // consumer and guard times are rounded below. Zero turns the rounding off.
            long lBusCycleTime = CANHelper.GetBusTaskCycleTime(MasterDev as IDeviceObject2) / 1000;

            //Give default values from master device
            if (MasterDev != null)
            {
                IConnector MasterConn = CANHelper.GetCANManagerConnector(MasterDev);
                // Master defaults are read only from a connector of the CAN module type that has
                // parameters. Otherwise every local keeps its initial value.
                if (MasterConn != null && MasterConn.ModuleType == CANConstants.CAN_TYPE && MasterConn.HostParameterSet.Count > 0)
                {
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_OPTIONAL_DEVICE_DEFAULT))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_OPTIONAL_DEVICE_DEFAULT).Value;
                        if (!String.IsNullOrEmpty(Value))
                        {
                            bOptional = cfie.GetBoolean(Value);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_SDOTIMEOUT_DEFAULT))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_SDOTIMEOUT_DEFAULT).Value;
                        if (!String.IsNullOrEmpty(Value))
                        {
                            // TryParse sets the value to 0 when parsing fails. Therefore both a
                            // non-numeric value and "0" fall back to 1000.
                            UInt32.TryParse(Value, out iSDOTimeout);
                            if (iSDOTimeout == 0)
                            {
                                iSDOTimeout = 1000;
                            }
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_RESETNODE_DEFAULT))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_RESETNODE_DEFAULT).Value;
                        if (!String.IsNullOrEmpty(Value))
                        {
                            bResetNode = cfie.GetBoolean(Value);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE).Value;
                        if (Value != null && Value != "")
                        {
                            bHeartbeatEnable = cfie.GetBoolean(Value);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID).Value;
                        if (Value != null && Value != "")
                        {
                            // Unlike the SDO timeout, a failed TryParse here and for the two
                            // heartbeat values below leaves 0 and not the default. For example,
                            // the text "x" makes iMasterId 0.
                            Byte.TryParse(Value, out iMasterId);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME).Value;
                        if (Value != null && Value != "")
                        {
                            UInt16.TryParse(Value, out iHeartbeat);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO).Value;
                        if (Value != null && Value != "")
                        {
                            UInt16.TryParse(Value, out iHeartbeatRatio);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_PREFERRED_SUPERVISING_MECHANISM))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_PREFERRED_SUPERVISING_MECHANISM).Value;
                        if (Value != null && Value != "")
                        {
                            byte bTmpSupMech = 1;
                            // The initial 1 is always overwritten, because TryParse yields 0 on
                            // failure. The resulting byte is cast straight to
                            // SupervisingMechanism.
                            Byte.TryParse(Value, out bTmpSupMech);
                            SupMech = (SupervisingMechanism)bTmpSupMech;
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_EMCY_DEFAULT))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_EMCY_DEFAULT).Value;
                        if (Value != null && Value != "")
                        {
                            bEMCY = cfie.GetBoolean(Value);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_EXPERTSETTINGS_DEFAULT))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_EXPERTSETTINGS_DEFAULT).Value;
                        if (Value != null && Value != "")
                        {
                            bExpertSettings = cfie.GetBoolean(Value);
                        }
                    }
                    if (MasterConn.HostParameterSet.Contains(CANConstants.CAN_EXPLICITDEACTIVATINGPDOS_DEFAULT))
                    {
                        Value = MasterConn.HostParameterSet.GetParameter(CANConstants.CAN_EXPLICITDEACTIVATINGPDOS_DEFAULT).Value;
                        if (Value != null && Value != "")
                        {
                            bExplicitDeactivatingPDOs = cfie.GetBoolean(Value);
                        }
                    }
                }
            }


            try
            {
                //Import of "EPL-SDO-Timeout (IO) of CANopen_manager"
                if (!parset2.Contains(CANConstants.CAN_DEVICE_SDOTIMEOUT))
                {
                    // The SDO timeout parameter is created only if it is absent, in the "SDOs"
                    // section and with download disabled. An existing parameter keeps its value.
                    // For example, a timeout of 1000 is stored as "1000000". Inputs above 4294967
                    // wrap around under the default unchecked arithmetic.
                    IParameterSection2 SDOSec = ParameterHelper.GetOrCreateSection(parset2, null, "SDOs");

                    if (SDOSec != null)
                    {
                        IStringRef strRef1 = cst.CreateStringRef("", "", "");
                        IStringRef strRef2 = cst.CreateStringRef("", "SDO_Timeout", CANConstants.CAN_PARAMETER_SDOTIMEOUT);
                        IParameter iPtmp = parset2.AddParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT, strRef2, strRef1, AccessRight.read, AccessRight.read | AccessRight.write, ChannelType.None, "std:UDINT", SDOSec);
                        if (iPtmp != null)
                        {
                            iPtmp.Value = (iSDOTimeout * 1000).ToString();
                            if (iPtmp is IParameter4)
                            {
                                (iPtmp as IParameter4).SetDownload(false);
                            }
                        }
                    }
                }

                IParameter iPTmp;
                //Import of Expertsettings
                iPTmp = null;
                // Created with download disabled if absent, otherwise fetched. In both cases its
                // value is then overwritten with the master's default. Because the new parameter
                // goes through an as IParameter4 cast, a parameter of another type leaves iPTmp
                // null and no value is written.
                if (!parset2.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
                {
                    iPTmp = parset2.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, CANConstants.CAN_PARAMETER_EXPERTSETTINGS, AccessRight.None, AccessRight.None, ChannelType.None, "std:BOOL") as IParameter4;
                    if (iPTmp != null && iPTmp is IParameter4)
                    {
                        (iPTmp as IParameter4).SetDownload(false);
                    }
                }
                else
                {
                    iPTmp = parset2.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS);
                }
                if (iPTmp != null)
                {
                    iPTmp.Value = ctie.GetBoolean(bExpertSettings);
                }

                // The optional flag is only ever set to TRUE here. A false master default leaves
                // the slave's existing flag untouched.
                if (bOptional && parset2.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
                {
                    IParameter iPGOTmp = parset2.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (iPGOTmp != null && iPGOTmp.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL))
                    {
                        iPGOTmp.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value = "TRUE";
                    }
                }
                iPTmp = null;
                //Import of Explicit-Deactivate PDOs
                if (!parset2.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    // Creation failures are swallowed. iPTmp then stays null and no value is
                    // written.
                    try
                    {
                        IParameterSection2 CANSec = ParameterHelper.GetOrCreateSection(parset2, null, "CAN-Parameter");

                        if (CANSec != null)
                        {
                            IStringRef strRef1 = cst.CreateStringRef("", "", "");
                            IStringRef strRef2 = cst.CreateStringRef("", CANConstants.CAN_PARAMETER_EXPLICITDEACTIVATEPDO, "Explicit Deactivate PDOs");
                            iPTmp = parset2.AddParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO, strRef2, strRef1, AccessRight.read, AccessRight.read | AccessRight.write, ChannelType.None, "std:BOOL", CANSec);
                            if (iPTmp is IParameter4)
                            {
                                (iPTmp as IParameter4).SetDownload(false);
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    iPTmp = parset2.GetParameter(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO);
                }
                if (iPTmp != null)
                {
                    //if node has DCF-File then deactivating-Flag isn't necessary, because no PDO-Parameter will be downloaded (see checkTIC()
                    if (bDCF)
                    {
                        bExplicitDeactivatingPDOs = true;
                    }
                    iPTmp.Value = ctie.GetBoolean(bExplicitDeactivatingPDOs);
                }

                //Imports which must take place only if node is without EDS-File

                if (!bDCF)
                {
                    // The remaining imports touch only slaves configured without a DCF file.
                    IParameter iPGen = null;
                    SupportedFunctions supptmp = CANHelper.GetSupportedFunctions(Moduledev);
                    bool bresettmp = false;
                    AccessRight restaccessrighttmp = AccessRight.read | AccessRight.write;

                    iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (iPGen != null)
                    {
                        IDataElement6 iDE = (iPGen.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE] as IDataElement6);
                        if (iDE != null)
                        {
                            // Reads the current reset flag and its access right. When the
                            // parameter or element is missing, the flag counts as false and the
                            // access right as read and write.
                            bresettmp = string.Compare(iDE.Value, "TRUE", StringComparison.OrdinalIgnoreCase) == 0;
                            restaccessrighttmp = iDE.GetAccessRight(false);
                        }
                    }
                    // Writes only when the master default differs and the flag is writable. The
                    // write also needs the reset subindex parameter to be present, and it stores
                    // "TRUE" or "FALSE" in the general options flag.
                    if (bresettmp != bResetNode)
                    {
                        if ((restaccessrighttmp & AccessRight.write) == AccessRight.write)
                        {
                            if (parset2.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                            {
                                iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                                if (iPGen != null)
                                {
                                    iPGen.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value = bResetNode.ToString().ToUpperInvariant();
                                }
                            }
                        }
                    }
                    if (parset2.Contains(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX))
                    {
                        iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
                        if (iPGen != null)
                        {
                            byte bResetNodeSub = 0;
                            Byte.TryParse(iPGen.Value, out bResetNodeSub);
                            // A current subindex other than 2, including an unparsable value that
                            // TryParse turns into 0, is forced to 2. This happens only when the
                            // EDS file has object 0x1011 subindex 2.
                            if (bResetNodeSub != 0x2 && edsfilehelper.EDSFile != null)
                            {
                                if (edsfilehelper.EDSFile.HasObject(0x1011, 0x2))
                                {
                                    //Ensure subindex "NMT_ResetCmd_U8" is set correctly
                                    iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
                                    if (iPGen != null)
                                    {
                                        bResetNodeSub = 2;
                                        iPGen.Value = bResetNodeSub.ToString();
                                    }
                                }
                            }
                        }
                    }
                    // The EMCY enable is written only when the device supports EMCY and the
                    // parameter is writable.
                    if (supptmp.bEMCY && parset2.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
                    {
                        IParameter iPEMCY = parset2.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                        if (IDataElementExtension.IsWritable(iPEMCY))
                        {
                            iPEMCY.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = ctie.GetBoolean(bEMCY);
                        }
                    }


                    // Picks one supervision mechanism from the preference and the supported
                    // functions. AUTO with heartbeat disabled and both mechanisms supported
                    // selects node guarding. HEARTBEAT preferred with only node guarding supported
                    // also selects node guarding. When neither is supported, both flags stay
                    // false.
                    bool bHeartbeatProducer = false;
                    bool bNodeguard = false;
                    //Imports considering preffered Supervising mechanism
                    if (SupMech == SupervisingMechanism.AUTO)
                    {
                        if (bHeartbeatEnable && supptmp.bHeartbeatProducing)
                        {
                            bHeartbeatProducer = true;
                        }
                        else if (supptmp.bNodeguarding)
                        {
                            bNodeguard = true;
                        }
                        else if (supptmp.bHeartbeatProducing)
                        {
                            bHeartbeatProducer = true;
                        }
                    }
                    else if (SupMech == SupervisingMechanism.HEARTBEAT)
                    {
                        if (supptmp.bHeartbeatProducing)
                        {
                            bHeartbeatProducer = true;
                        }
                        else if (supptmp.bNodeguarding)
                        {
                            bNodeguard = true;
                        }
                    }
                    else if (SupMech == SupervisingMechanism.NODEGUARDING)
                    {
                        if (supptmp.bNodeguarding)
                        {
                            bNodeguard = true;
                        }
                        else if (supptmp.bHeartbeatProducing)
                        {
                            bHeartbeatProducer = true;
                        }
                    }//Heartbeat-Producer will be created, if supported
                    if (bHeartbeatProducer)
                    {
                        if (parset2.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                        {
                            if (edsfilehelper.EDSFile != null)
                            {
                                ushort iEDSTime = 0;
                                // A non-zero heartbeat time from EDS object 0x1017 replaces the
                                // master default. The cast keeps only the low 16 bits.
                                iEDSTime = (ushort)edsfilehelper.EDSFile.ReadIntValue(0x1017, -1, "0");
                                if (iEDSTime != 0)
                                {
                                    iHeartbeatProducerTime = iEDSTime;
                                }
                            }
                            if (lBusCycleTime != 0)
                            {
                                // Rounds to the nearest multiple of the bus cycle. With a cycle of
                                // 100, 250 becomes (250+50)/100*100 = 300 and 240 becomes 200. A
                                // time already on the grid stays unchanged.
                                if (iHeartbeatProducerTime % lBusCycleTime != 0)
                                {
                                    iHeartbeatProducerTime = (ushort)((iHeartbeatProducerTime + lBusCycleTime / 2) / lBusCycleTime * lBusCycleTime);
                                }
                            }
                            IParameter iPHBProd = parset2.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                            if (IDataElementExtension.IsWritable(iPHBProd))
                            {
                                iPHBProd.Value = iHeartbeatProducerTime.ToString();
                            }
                            if (ConfigVersion >= new Version(3, 5, 1, 0) && iPHBProd is IParameter4)
                            {
                                (iPHBProd as IParameter4).SetDownload(iHeartbeatProducerTime != 0);
                            }

                        }
                        else if (supptmp.bNodeguarding)
                        {
                            // If the slave has no heartbeat producer parameter but supports node
                            // guarding, the selection switches to node guarding. That skips the
                            // consumer setup and runs the node guarding block below.
                            bNodeguard = true;
                        }

                        //Heartbeat-Consumer will be created, if supported and Nodeguard shouldn't be activated
                        if (supptmp.bHeartbeatConsuming && bHeartbeatEnable && !bNodeguard)
                        {
                            // count is fixed at 0, so only the first heartbeat consumer entry is
                            // addressed, at CAN_DEVICE_HEARTBEATCONSUMER1 plus an offset of 0.
                            int count = 0;
                            if (parset2.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + count * 16))
                            {
                                IParameter iPHBCons = parset2.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + count * 16);
                                if (iPHBCons != null && IDataElementExtension.IsWritable(iPHBCons))
                                {
                                    if (iPHBCons.SubElements.Contains(CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID) && IDataElementExtension.IsWritable(iPHBCons.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID]))
                                    {
                                        iPHBCons.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = iMasterId.ToString();
                                    }
                                    if (iPHBCons.SubElements.Contains(CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME))
                                    {
                                        // Consumer time is the master heartbeat scaled by a
                                        // percentage ratio, for example 200*150/100 = 300. An
                                        // off-grid value is rounded and one extra cycle is added:
                                        // with a cycle of 100, 250 becomes 300+100 = 400.
                                        int consumerTmp = (iHeartbeat * iHeartbeatRatio) / 100;
                                        if (lBusCycleTime != 0)
                                        {
                                            if (consumerTmp % lBusCycleTime != 0)
                                            {
                                                consumerTmp = (int)((consumerTmp + lBusCycleTime / 2) / lBusCycleTime * lBusCycleTime + lBusCycleTime);
                                            }
                                        }
                                        if (IDataElementExtension.IsWritable(iPHBCons.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME]))
                                        {
                                            iPHBCons.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = consumerTmp.ToString();
                                        }
                                    }
                                }
                            }
                        }
                        if (!bNodeguard && parset2.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                        {
                            iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                            if (iPGen != null)
                            {
                                if (iPGen.SubElements.Contains(CANConstants.CAN_NODEGUARDING_GUARDTIME) && IDataElementExtension.IsWritable(iPGen.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME]))
                                {
                                    iPGen.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = "0";
                                }
                                if (iPGen.SubElements.Contains(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR) && IDataElementExtension.IsWritable(iPGen.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR]))
                                {
                                    iPGen.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = "0";
                                }

                                if (ConfigVersion >= new Version(3, 5, 1, 0) && iPGen is IParameter4)
                                {
                                    (iPGen as IParameter4).SetDownload(false);
                                }
                            }
                        }
                    }

                    //Imports if no Heartbeat-Producer will be created
                    if (bNodeguard)
                    {
                        // bSupported comes from the slave's own supported-functions parameter,
                        // compared to "TRUE" without regard to case. It is separate from the
                        // supptmp flags used above.
                        bool bSupported = false;

                        //Check first, if Nodeguarding is supported by node
                        if (parset2.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
                        {
                            iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                            if (iPGen != null)
                            {
                                Value = iPGen.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
                                if (Value != null && Value != "")
                                {
                                    bSupported = Value.ToUpperInvariant() == bool.TrueString.ToUpperInvariant();
                                }
                            }
                        }
                        if (bSupported && parset2.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                        {
                            iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                            if (iPGen != null)
                            {
                                int iGTime = 0;
                                int iLTime = 0;
                                if (edsfilehelper.EDSFile != null)
                                {
                                    // Guard time and life time factor come from EDS objects 0x100C
                                    // and 0x100D. A zero or missing value falls back to the
                                    // constants below.
                                    iGTime = edsfilehelper.EDSFile.ReadIntValue(0x100C, -1, "0");
                                    iLTime = edsfilehelper.EDSFile.ReadIntValue(0x100D, -1, "0");
                                }
                                if (iGTime == 0)
                                {
                                    iGTime = CANConstants.CAN_NODEGUARDING_GUARDTIME_DEFAULT;
                                }
                                if (iLTime == 0)
                                {
                                    iLTime = CANConstants.CAN_NODEGUARDING_LIFETIME_DEFAULT;
                                }
                                if (lBusCycleTime != 0)
                                {
                                    if (iGTime % lBusCycleTime != 0)
                                    {
                                        // Only the guard time is snapped to the bus cycle grid,
                                        // the same way as the producer time. The life time factor
                                        // is written unchanged.
                                        iGTime = (int)((iGTime + lBusCycleTime / 2) / lBusCycleTime * lBusCycleTime);
                                    }
                                }
                                if (IDataElementExtension.IsWritable(iPGen.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME]))
                                {
                                    iPGen.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = iGTime.ToString();
                                }
                                if (IDataElementExtension.IsWritable(iPGen.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR]))
                                {
                                    iPGen.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = iLTime.ToString();
                                }
                                if (ConfigVersion >= new Version(3, 5, 1, 0) && iPGen is IParameter4)
                                {
                                    (iPGen as IParameter4).SetDownload(iGTime != 0 && iLTime != 0);
                                }

                                if (parset2.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                                {
                                    iPGen = parset2.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                                    if (IDataElementExtension.IsWritable(iPGen))
                                    {
                                        iPGen.Value = "0";
                                    }
                                    if (ConfigVersion >= new Version(3, 5, 1, 0) && iPGen is IParameter4)
                                    {
                                        (iPGen as IParameter4).SetDownload(false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs after all parameter writes, even when one of them throws. An exception
                // propagates only after the object has been stored, because this block has no
                // catch.
                if (Modulemeta != null && Modulemeta.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(Modulemeta, true, null);
                }
            }
        }
    }
}
