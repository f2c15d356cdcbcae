using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.EdsFiles;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Builds the whole SDO table on hostController.
	/// The general parameters will be write as SDO, too.
	/// </summary>
	public class SDOHelper
	{
		/// <summary>
		/// Device whose remote connector holds the SDO parameters; every load, erase, generate and
		/// save call works on this device's host parameter set.
		/// </summary>
		IDeviceObject _device;
        /// <summary>
        /// Set or get SDO This DeviceObject to generate the SDOHelper object.
        /// </summary>
		public IDeviceObject device
		{
			get
			{
				return _device;
			}
			set
			{
				_device = value;
			}
		}
		/// <summary>
		/// EDS file helper used to build the object dictionary; may be null, in which case
		/// CreateGeneralParams creates one itself when the device turns out to be a SYNC master.
		/// </summary>
		EDSFileHelper _helper;

		/// <summary>
		/// Set by CreateMappingParams from the general options before any BuildPDOMapping call;
		/// when true every writable PDO COB-ID gets an explicit disable write, whatever its EDS
		/// default.
		/// </summary>
		bool _bExplicitDeactivatePDOs;
        /// <summary>
        /// The list of the SDOs which will be used for the construction of the SDO table
        /// </summary>
        public List<ODObject> SDOList
        {
            get { return _lSdoList; }
            set { _lSdoList = value; }
        }
		/// <summary>
		/// In-memory SDO list; its order is the order the SDOs are written to the device, and jump
		/// lines refer to 1-based positions in it.
		/// </summary>
		List<ODObject> _lSdoList = new List<ODObject>();
		/// <summary>
		/// Copied into each stored SDO parameter with SetDownload; UpdateDownloadSDOVariable
		/// refreshes it from the "not initialize" option before every save.
		/// </summary>
		bool _bDownloadSDOs = true;

		/// <summary>
		/// Loads the stored user SDOs at once, leaving out implicit ones and skipping the
		/// consistency scan.
		/// </summary>
		public SDOHelper(IDeviceObject device, EDSFileHelper edsHelper)
		{
			_helper = edsHelper;
			Init(device, true, false);
		}

		/// <summary>
		/// With bLoadSDOConfig false the list starts empty, which the static conversion helpers
		/// rely on before loading with an explicit version.
		/// </summary>
		public SDOHelper(IDeviceObject device, bool bLoadSDOConfig, EDSFileHelper edsHelper)
		{
			_helper = edsHelper;
			Init(device, bLoadSDOConfig, false);
		}

		/// <summary>
		/// bIncludeImplicitSDOs keeps the generated (implicit) entries in the loaded list;
		/// otherwise they are skipped and jump lines are shifted to match.
		/// </summary>
		public SDOHelper(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs, EDSFileHelper edsHelper)
		{
			_helper = edsHelper;
			Init(device, bLoadSDOConfig, bIncludeImplicitSDOs);
		}

		/// <summary>
		/// bCheckConsistence only matters for the older per-parameter layout, where it counts the
		/// consecutive SDO parameters that really exist.
		/// </summary>
		public SDOHelper(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs, bool bCheckConsistence, EDSFileHelper edsHelper)
		{
			_helper = edsHelper;
			Init(device, bLoadSDOConfig, bIncludeImplicitSDOs, bCheckConsistence);
		}

		public void Init(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs)
		{
			Init(device, bLoadSDOConfig, bIncludeImplicitSDOs, false);
		}

		/// <summary>
		/// Only stores the device and optionally loads; _helper must already be set by the
		/// constructor because loading may need it later.
		/// </summary>
		public void Init(IDeviceObject device, bool bLoadSDOConfig, bool bIncludeImplicitSDOs, bool bCheckConsistence)
		{
			_device = device;

			if (bLoadSDOConfig)
			{
				LoadSDOFromConfig(bIncludeImplicitSDOs, bCheckConsistence);
			}
		}
        /// <summary>
        /// Completely clears the list of SDOs managed by the SDOHelper object
        /// </summary>
		public void Dispose()
		{
			_lSdoList.Clear();
		}

        /// <summary>
        /// Erease SDOs from hostController
        /// Can be done with the SDOList, or the SDOs in the Config
        /// </summary>
		public void EraseSDOs(bool bOnlyUserSDOs, Version ConfigVersion)
		{
            // Without a remote connector there is no parameter set to erase, so the call silently
            // does nothing.
            if (CANHelper.GetRemoteDeviceConnector(_device) == null)
            {
                return;
            }

            // A null version means "use the device's current configuration version"; the static
            // converters pass an explicit earlier version instead.
            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(_device);
            }

			if (ConfigVersion < new Version(3, 5, 1, 0))
			{
				EraseSDOs03050000(bOnlyUserSDOs);
			}
			else
			{
				EraseSDOs03050100(bOnlyUserSDOs);
			}
		}

        /// <summary>
        /// Reads the SDOs from the config, and
        /// initializes the SDOList.
        /// </summary>
        public void LoadSDOFromConfig(bool bIncludeImplicitSDOs, bool bCheckConsistency)
        {
            // Public entry always reads with the device's current configuration version; only the
            // private overload takes an explicit one.
            LoadSDOFromConfig(bIncludeImplicitSDOs, bCheckConsistency, null);
        }
        private void LoadSDOFromConfig(bool bIncludeImplicitSDOs, bool bCheckConsistency, Version ConfigVersion)
        {
            // When the connector is missing the existing SDOList is left unchanged rather than
            // cleared.
            if (CANHelper.GetRemoteDeviceConnector(_device) == null)
            {
                return;
            }

            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(_device);
            }

            // Replaces SDOList completely with the list read in the matching layout; the
            // consistency scan applies only to the older layout.
            if (ConfigVersion < new Version(3, 5, 1, 0))
            {
                _lSdoList = LoadSDOFromConfig03050000(bIncludeImplicitSDOs, bCheckConsistency);
            }
            else
            {
                _lSdoList = LoadSDOFromConfig03050100(bIncludeImplicitSDOs);
            }
        }

        #region SDO Generation

        /// <summary>
        /// Appends the SDO writes that reconfigure one PDO in this order: disable the COB-ID (bit
        /// 31 set), write transmission type, inhibit time and event timer, clear the mapping count,
        /// write each mapping entry, write the count, then re-enable the COB-ID. Writes for
        /// parameters marked read-only are skipped, and a disabled PDO only receives the disable
        /// write.
        /// </summary>
        private void BuildPDOMapping(ImplicitSDOFactory factory, PDO pdo, ref List<ODObject> lSDOList)
        {
            IConverterToIEC myIecLog = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, 
                DisplayMode.DefaultFormat);

            ODObject o;

            // Disabling is the default; it is dropped only when explicit deactivation is off and
            // the EDS default COB-ID already has bit 31 set.
            bool bSetDisable = true;
            if (_bExplicitDeactivatePDOs)
            {
                bSetDisable = true;
            }
            else if (!string.IsNullOrEmpty(pdo.stEDSCOBIDDefault))
            {
                // Example: an EDS default of 16#80000181 has bit 31 set, so no disable write is
                // generated; a default of 16#181 keeps the disable write.
                if ((CobIDHelper.CalcCobID(pdo.stEDSCOBIDDefault) & 0x80000000u) != 0)
                {	// bit 31 is set in the default: the PDO is disabled by default, so it need not be disabled
                    bSetDisable = false;
                }
            }
            //we don't even consider whether bit 31 is already set in the active config. it could already be disabled and this would be needed anyway

            if (bSetDisable && !pdo.IsCOBIDReadonly)
            {
                //Disable COB-ID to set all values
                o = factory.CreateImplicitSDO(pdo.uiPDOIndex, 1);
                // Sub-index 1 of the communication object holds the 32-bit COB-ID; the configured
                // COB-ID is written with bit 31 set, e.g. 16#181 becomes 16#80000181.
                o.uiBitSize = 32;
                o.sName = "Disable PDO";
                o.sValue = myIecLog.GetInteger(pdo.pdodata.uiCobID | 0x80000000u, TypeClass.UDINT);
                lSDOList.Add(o);
            }
            // A PDO that is not enabled stops here, so it is left disabled on the device.
            if (pdo.Enabled)
            {
                if (!pdo.IsTransmissionTypeReadonly)
                {
                    // Sub-index 2 is the 8-bit transmission type.
                    o = factory.CreateImplicitSDO(pdo.uiPDOIndex, 2);
                    o.uiBitSize = 8;
                    o.sName = "Set transmission type";
                    o.sValue = myIecLog.GetInteger(pdo.pdodata.usTransmissionType, TypeClass.USINT);
                    lSDOList.Add(o);
                }

                // Inhibit time (sub-index 3, 16 bit) is only written when the PDO data says the
                // device offers it.
                if (pdo.pdodata.bPDOInhibitTimeAvailable && !pdo.IsInhibitTimeReadonly)
                {
                    o = factory.CreateImplicitSDO(pdo.uiPDOIndex, 3);
                    o.uiBitSize = 16;
                    o.sName = "Set inhibit time";
                    o.sValue = myIecLog.GetInteger(pdo.pdodata.uiInhibitTime, TypeClass.UINT);
                    lSDOList.Add(o);
                }
                if (pdo.pdodata.bPDOEventTimerAvailable && !pdo.IsEventTimeReadonly)
                {
                    // Event timer goes to sub-index 5; sub-index 4 is never written here.
                    o = factory.CreateImplicitSDO(pdo.uiPDOIndex, 5);
                    o.uiBitSize = 16;
                    o.sName = "Set event time";
                    o.sValue = myIecLog.GetInteger(pdo.pdodata.uiEventTimer, TypeClass.UINT);
                    lSDOList.Add(o);
                }

                if (!pdo.IsPDOMappingReadonly)
                {
                    // The mapping object lies 512 (16#200) above the communication object, e.g.
                    // 16#1800 gives 16#1A00; its sub-index 0 is first set to 0 so the entries can
                    // be replaced.
                    o = factory.CreateImplicitSDO(pdo.uiPDOIndex + 512, 0);
                    o.uiBitSize = 8;
                    o.sName = "Clear pdo mapping";
                    o.sValue = "16#0";
                    lSDOList.Add(o);

                    //create entry for new mapping
                    for (int i = 0; i < pdo.uiNumberOfPdoMapping; i++)
                    {
                        // Only the first uiNumberOfPdoMapping entries are written; entry i goes to
                        // sub-index i + 1, so three entries fill sub-indices 1 to 3.
                        PDOMapping map = pdo.pdomapping[i];
                        o = factory.CreateImplicitSDO((uint)(pdo.uiPDOIndex + 512), (ushort)(i + 1));
                        o.uiBitSize = 32;
                        o.sName = "Set Mapping";
                        o.sValue = myIecLog.GetInteger(map.ODMappingEntry, TypeClass.UDINT);
                        lSDOList.Add(o);
                    }
                    //write new number of entries
                    o = factory.CreateImplicitSDO(pdo.uiPDOIndex + 512, 0);
                    o.uiBitSize = 8;
                    o.sName = "Set number of mappings";
                    // Writing the real count last re-activates the mapping only after all entries
                    // are in place.
                    o.sValue = myIecLog.GetInteger(pdo.uiNumberOfPdoMapping, TypeClass.USINT);
                    lSDOList.Add(o);
                }

                if (!pdo.IsCOBIDReadonly)
                {
                    //now reenable the pdo itself again
                    o = factory.CreateImplicitSDO(pdo.uiPDOIndex, 1);
                    o.uiBitSize = 32;
                    o.sName = "Set and enable COB-ID";
                    // Clearing bit 31 re-enables the PDO, e.g. 16#80000181 & 16#7FFFFFFF gives
                    // 16#181.
                    o.sValue = myIecLog.GetInteger(pdo.pdodata.uiCobID & 0x7FFFFFFFu, TypeClass.UDINT);
                    lSDOList.Add(o);
                }
            }
        }

        /// <summary>
        /// Appends the implicit SDOs for the device's general communication settings. It reads
        /// which functions the device supports, then adds writes for SYNC (only when the CANopen
        /// manager is SYNC master), TIME, node guarding, emergency, heartbeat consumer and
        /// producer, and extra client SDO channels. Most sections swallow their own exceptions, so
        /// a bad parameter only drops that section's remaining writes.
        /// </summary>
        private void CreateGeneralParams(ImplicitSDOFactory factory, ref List<ODObject> lSDOList)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(_device);
            ObjectDictionary OD = null;
            if (_helper != null)
            {
                // The object dictionary is built before the connector check; it is only used to
                // look up the SYNC object.
                OD = _helper.CreateObjectDirectory();
            }

            if (con == null)
            {
                return;
            }

            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConverterToIEC myIecLog = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true,
                DisplayMode.DefaultFormat);

            TypeClass tcType;
            Object objValue;

            string sValue;

            // Every function starts as unsupported and is enabled only by an explicit "True" in
            // the supported-functions parameter.
            bool bUseNodeGuarding = false;
            bool bUseEmergency = false;
            bool bUseSync = false;
            bool bSyncObjectAvailable = false;
            bool bUseHeartbeatConsumer = false;
            bool bUseHeartbeatProducer = false;
            bool bUseTimestamp = false;

            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
            {
                IParameter pSupFunctions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                if (pSupFunctions != null)
                {
                    sValue = pSupFunctions.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value;
                    // Comparison is case-insensitive against bool.TrueString, so "TRUE", "true"
                    // and "True" all count; null or empty leaves the flag false.
                    if (sValue != null && sValue != "" && sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant())
                    {
                        bUseNodeGuarding = true;
                    }

                    sValue = pSupFunctions.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value;
                    if (sValue != null && sValue != "" && sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant())
                    {
                        bUseEmergency = true;
                    }

                    sValue = pSupFunctions.SubElements[CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED].Value;
                    if (sValue != null && sValue != "" && sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant())
                    {
                        bUseSync = true;
                    }

                    sValue = pSupFunctions.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value;
                    if (sValue != null && sValue != "" && sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant())
                    {
                        bUseHeartbeatProducer = true;
                    }

                    sValue = pSupFunctions.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value;
                    if (sValue != null && sValue != "" && sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant())
                    {
                        bUseHeartbeatConsumer = true;
                    }

                    sValue = pSupFunctions.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value;
                    if (sValue != null && sValue != "" && sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant())
                    {
                        bUseTimestamp = true;
                    }
                }
            }

            // Number of extra client SDO channels; stays 0 unless both the length and the channel
            // configuration parameters exist.
            int iClientSDOCount = 0;
            if (con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) &&
                con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
            {
                IParameter pSDOChannel = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH);
                if (pSDOChannel != null)
                {
                    // The IEC converter parses the stored literal into an object, which is then
                    // narrowed to int.
                    myIecPlc.GetInteger(pSDOChannel.Value, out objValue, out tcType);
                    iClientSDOCount = Convert.ToInt32(objValue);
                }
            }
            
            // Sync Parameter
            if (!bUseSync)
            {
                // When SYNC is not declared supported, the presence of object 16#1005 in the
                // object dictionary still enables the SYNC writes; lookup failures leave it off.
                try
                {
                    if (OD != null)
                        bSyncObjectAvailable = (OD.GetObject(0x1005, 0) != null);
                }
                catch { }
            }

            // SYNC settings come from the CANopen manager device, not from this device: COB-ID,
            // cycle period, whether it is master and enabled, and window length.
            if (bUseSync || bSyncObjectAvailable)
            {
                bool bIsMaster = false;
                uint uiSyncCobID = 0;
                uint uiSyncCyclePeriod = 0;
                bool bMasterEnabled = false;
                uint uiSyncWindow = 0;
                CANHelper.GetCANManagerSyncParameters(CANHelper.GetCanOpenManagerDevice(_device), out bIsMaster, out uiSyncCobID, out uiSyncCyclePeriod, out bMasterEnabled, out uiSyncWindow);

                // Only a SYNC master produces these writes; otherwise no SYNC SDO is generated at
                // all.
                if (bIsMaster)
                {
                    try
                    {
                        UInt32 uiDeviceSyncCobID = 0;
                        UInt32 uiDeviceEDSCobID = 0;

                        // Lazily creates and keeps the EDS helper, so later calls in this instance
                        // reuse it; OD is rebuilt from the new helper.
                        if (_helper == null)
                        {
                            _helper = new EDSFileHelper(_device.MetaObject);
                            OD = _helper.CreateObjectDirectory();
                        }

                        if (_helper != null)
                        {
                            // 4101 is 16#1005 (COB-ID SYNC); its EDS default supplies only bit 31
                            // in the composed value below.
                            if (_helper.EDSFile != null)
                            {
                                ODObject o = OD.GetObject(4101, 0);
                                if (o != null)
                                {
                                    uiDeviceEDSCobID = CobIDHelper.CalcCobID(o.sValue);
                                }
                            }
                        }

                        if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNC))
                        {
                            IParameter pSyncOptions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
                            if (pSyncOptions != null)
                            {
                                try
                                {
                                    // A value that does not parse leaves the device SYNC COB-ID at
                                    // 0.
                                    myIecPlc.GetInteger(pSyncOptions.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value, out objValue, out tcType);
                                    uiDeviceSyncCobID = Convert.ToUInt32(objValue);
                                }
                                catch { }
                            }

                            // When the device may be modified, the COB-ID is recomposed from three
                            // sources and written back. Bit 30 comes from the configured value,
                            // bit 31 from the EDS default, and the frame ID from the manager.
                            // Example: configured 16#40000080, EDS 16#80000080 and manager 16#80
                            // give 16#C0000080. Otherwise the configured value is used unchanged.
                            if (_device.MetaObject.IsToModify)
                            {
                                // Keep only bit 30 of the configured value
                                uiDeviceSyncCobID &= 0x40000000u;

                                // Use the EDS default for the Valid Bit
                                uiDeviceSyncCobID |= (uiDeviceEDSCobID & 0x80000000u);

                                // Use CanOpenManager for Frame-ID
                                uiDeviceSyncCobID |= uiSyncCobID;


                                // Keeps the device parameters in step with the manager, including
                                // the cycle period, so the UI shows the values that are sent.
                                pSyncOptions.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = myIecLog.GetInteger(uiDeviceSyncCobID, TypeClass.UDINT);
                                pSyncOptions.SubElements[CANConstants.CAN_SYNC_COMMCYCLEPERIOD].Value = myIecLog.GetInteger(uiSyncCyclePeriod, TypeClass.UDINT);
                            }
                        }
                        else
                        {
                            // Without a device SYNC parameter the manager's COB-ID is used
                            // directly, again taking bit 31 from the EDS default.
                            uiDeviceSyncCobID = uiSyncCobID;
                            uiDeviceSyncCobID |= (uiDeviceEDSCobID & 0x80000000u);
                        }

                        // A manager COB-ID of 0 means nothing is written to 16#1005.
                        if (uiSyncCobID > 0)
                        {
                            ODObject o = factory.CreateImplicitSDO(4101, 0);
                            o.uiBitSize = 32;
                            o.sName = "Set COB-ID sync";
                            o.sValue = myIecLog.GetInteger(uiDeviceSyncCobID, TypeClass.UDINT);
                            lSDOList.Add(o);
                        }

                        if (bUseSync)
                        {
                            // 4102 (16#1006, cycle period) is only sent when SYNC is really
                            // supported, the period is non-zero and the manager is not flagged as
                            // enabled.
                            if (uiSyncCyclePeriod > 0 && !bMasterEnabled)
                            {
                                ODObject o = factory.CreateImplicitSDO(4102, 0);
                                o.uiBitSize = 32;
                                o.sName = "Set communication cycle period";
                                o.sValue = myIecLog.GetInteger(uiSyncCyclePeriod, TypeClass.UDINT);
                                lSDOList.Add(o);
                            }
                        }

                        if (uiSyncWindow > 0)
                        {
                            // 4103 (16#1007, synchronous window length) needs a non-zero window
                            // and the device's window parameter, which is updated too when
                            // modification is allowed.
                            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH))
                            {
                                if (_device.MetaObject.IsToModify)
                                {
                                    con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH).Value = myIecLog.GetInteger(uiSyncWindow, TypeClass.UDINT);
                                }

                                ODObject o = factory.CreateImplicitSDO(4103, 0);
                                o.uiBitSize = 32;
                                o.sName = "Set synchronous window length";
                                o.sValue = myIecLog.GetInteger(uiSyncWindow, TypeClass.UDINT);
                                lSDOList.Add(o);
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in the SYNC block reports an error message; SYNC SDOs added
                        // before the failure stay in the list.
                        APEnvironment.MessageService.Error(Strings.ErrorReadingParams,
                            MessageKeys.ErrorReadingParams, null);
                    }
                }
            }

            // Timestamp
            if (bUseTimestamp && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
            {
                bool bTimeProducingEnabled = false;
                bool bTimeConsumingEnabled = false;
                // Stays the frame ID when the timestamp parameter has no producing COB-ID
                // sub-element.
                uint uiTimeProducingID = 0x100;	//use default frame-ID according to CiA 301.
                uint uiTimeCOBID = 0;
                try
                {
                    IParameter pTimestamp = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                    if (pTimestamp.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE))
                    {
                        bTimeProducingEnabled = myIecPlc.GetBoolean(pTimestamp.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value);
                    }

                    if (pTimestamp.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE))
                    {
                        bTimeConsumingEnabled = myIecPlc.GetBoolean(pTimestamp.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value);
                    }

                    if (pTimestamp.SubElements.Contains(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID))
                    {
                        myIecPlc.GetInteger(pTimestamp.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value, out objValue, out tcType);
                        uiTimeProducingID = Convert.ToUInt32(objValue);
                    }

                    // Keeps only the 29-bit identifier, dropping any flag bits in the configured
                    // value; 16#100 stays 16#100.
                    uiTimeCOBID = (uiTimeProducingID & 0x1FFFFFFFu);

                    // disable it first
                    ODObject o = factory.CreateImplicitSDO(4114, 0);
                    // 4114 is 16#1012; the first write carries neither bit 30 nor bit 31, which
                    // turns TIME off before it is reconfigured.
                    o.uiBitSize = 32;
                    o.sName = "Disable TIME";
                    o.sValue = myIecLog.GetInteger(uiTimeCOBID, TypeClass.UDINT);
                    lSDOList.Add(o);

                    // Exclusive-or: the enable write is generated only when exactly one of
                    // producing and consuming is on. Producing gives 16#40000100 and consuming
                    // 16#80000100; with both or neither only the disable write remains.
                    if (bTimeProducingEnabled ^ bTimeConsumingEnabled)
                    {
                        if (bTimeProducingEnabled)
                        {
                            uiTimeCOBID |= 0x40000000u;
                        }
                        if (bTimeConsumingEnabled)
                        {
                            uiTimeCOBID |= 0x80000000u;
                        }

                        o = factory.CreateImplicitSDO(4114, 0);
                        o.uiBitSize = 32;
                        o.sName = "Enable TIME " + (bTimeProducingEnabled ? "Producing" : "Consuming");
                        o.sValue = myIecLog.GetInteger(uiTimeCOBID, TypeClass.UDINT);
                        lSDOList.Add(o);
                    }
                }
                catch
                {
                }
            }

            // Node guarding
            if (bUseNodeGuarding && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
            {
                IParameter pNodeguarding = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                if (pNodeguarding != null)
                {
                    try
                    {
                        // Guard time goes to 16#100C as 16 bits; an empty value simply omits this
                        // write.
                        sValue = pNodeguarding.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            ODObject o = factory.CreateImplicitSDO(0x100C, 0);
                            o.uiBitSize = 16;
                            o.sName = "Set Guardtime";
                            o.sValue = myIecLog.GetInteger(Convert.ToUInt32(objValue), TypeClass.UDINT);
                            lSDOList.Add(o);
                        }
                        sValue = pNodeguarding.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            // Life time factor goes to 16#100D as 8 bits; its value passes through
                            // Convert.ToUInt16 before formatting.
                            ODObject o = factory.CreateImplicitSDO(0x100D, 0);
                            o.uiBitSize = 8;
                            o.sName = "Set Lifetime";
                            o.sValue = myIecLog.GetInteger(Convert.ToUInt16(objValue), TypeClass.UDINT);
                            lSDOList.Add(o);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Emergency
            if (bUseEmergency && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
            {
                IParameter pEmergency = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                // Emergency writes are generated only if the emergency parameter is read-write for
                // the user.
                if (pEmergency != null && pEmergency.GetAccessRight(false) == AccessRight.ReadWrite)
                {
                    try
                    {
                        sValue = pEmergency.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                        if (sValue != null && sValue != "")
                        {
                            // From here bUseEmergency means "enabled in the configuration", no
                            // longer "supported by the device".
                            bUseEmergency = (sValue.ToUpperInvariant() == bool.TrueString.ToUpperInvariant());
                        }
                        sValue = pEmergency.SubElements[CANConstants.CAN_EMERGENCY_EMCYCOBID].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            uint cobid = Convert.ToUInt32(objValue);
                            ODObject o;
                            // Enabled: first written with bit 31 set, then with bit 31 cleared,
                            // e.g. 16#85 gives 16#80000085 then 16#85. Disabled: a single write of
                            // 16#80000085.
                            if (bUseEmergency)
                            {
                                o = factory.CreateImplicitSDO(0x1014, 0);
                                o.uiBitSize = 32;
                                o.sName = "Disable Emcy CobID";
                                o.sValue = myIecLog.GetInteger(cobid | 0x80000000u, TypeClass.UDINT);
                                lSDOList.Add(o);
                                cobid &= 0x7FFFFFFFu;
                            }
                            else
                                cobid = cobid | 0x80000000u;

                            o = factory.CreateImplicitSDO(0x1014, 0);
                            o.uiBitSize = 32;
                            o.sName = "Set Emcy CobID";
                            o.sValue = myIecLog.GetInteger(cobid, TypeClass.UDINT);
                            lSDOList.Add(o);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Heartbeat
            for (int i = 0; bUseHeartbeatConsumer && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16); ++i)
            {
                // Consumer parameters are spaced 16 IDs apart starting at the first consumer; the
                // loop stops at the first missing one, and entry i goes to sub-index i + 1 of
                // 16#1016.
                IParameter pHeartbeatConsumer = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + i * 16);
                if (pHeartbeatConsumer != null)
                {
                    try
                    {
                        sValue = pHeartbeatConsumer.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;

                        uint nodeID = 0, heartbeatTime = 0;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            nodeID = Convert.ToUInt32(objValue);
                        }

                        sValue = pHeartbeatConsumer.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            heartbeatTime = Convert.ToUInt32(objValue);
                        }
                        ODObject o = factory.CreateImplicitSDO(0x1016, (ushort)(i + 1));
                        o.uiBitSize = 32;
                        o.sName = "Set Heartbeat Consumer";
                        // Node ID goes in the upper 16 bits and time in the lower 16, e.g. node 5
                        // and 1000 give 16#000503E8; if either is 0 the entry is written as "0".
                        if (nodeID != 0 && heartbeatTime != 0)
                            o.sValue = myIecLog.GetInteger((((nodeID & 0xFFFF) << 16) | (heartbeatTime & 0xFFFF)), TypeClass.UDINT);
                        else
                            o.sValue = "0";
                        lSDOList.Add(o);
                    }
                    catch
                    {
                    }
                }
            }

            if (bUseHeartbeatProducer && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
            {
                // Heartbeat producer time goes to 16#1017 as 16 bits; an empty value means no
                // write.
                sValue = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME).Value;
                if (sValue != null && sValue != "")
                {
                    try
                    {
                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        ODObject o = factory.CreateImplicitSDO(0x1017, 0);
                        o.uiBitSize = 16;
                        o.sName = "Set Heartbeat Producer";
                        o.sValue = myIecLog.GetInteger(Convert.ToUInt16(objValue), TypeClass.UDINT);
                        lSDOList.Add(o);
                    }
                    catch
                    {
                    }
                }
            }

            // SDOChannel
            if (iClientSDOCount > 0)
            {
                byte[] bID = null;
                IParameter pSDOChannel = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
                if (pSDOChannel != null)
                {
                    // The channel configuration is converted to one node ID byte per client
                    // channel; a 0 byte leaves that channel unconfigured.
                    bID = ConvertHelper.ConvertStringToArray(pSDOChannel.Value, iClientSDOCount);
                    if (bID != null)
                    {
                        for (int i = 0; i < bID.Length; ++i)
                        {
                            byte nodeID = bID[i];
                            if (nodeID == 0)
                            {
                                continue;
                            }

                            // Channel i uses object 16#1201 + i; each COB-ID is first written with
                            // bit 31 set and then cleared. For node 16#10 at i = 0, sub-index 1
                            // gets 16#80000610 then 16#610, and sub-index 2 gets 16#80000590 then
                            // 16#590.
                            ODObject o = factory.CreateImplicitSDO((uint)(0x1201 + i), 1);
                            o.uiBitSize = 32;
                            o.sName = "Disable Client->Server COBID for SDO Channel " + (i + 2);
                            // Hex text built with Convert.ToString base 16 (lower case) and the
                            // IEC "16#" prefix, e.g. "16#80000610".
                            o.sValue = "16#" + Convert.ToString((uint)(0x80000600 + nodeID), 16);
                            lSDOList.Add(o);

                            o = factory.CreateImplicitSDO((uint)(0x1201 + i), 1);
                            o.uiBitSize = 32;
                            o.sName = "Enable Client->Server COBID for SDO Channel " + (i + 2);
                            o.sValue = "16#" + Convert.ToString(0x600 + nodeID, 16);
                            lSDOList.Add(o);

                            o = factory.CreateImplicitSDO((uint)(0x1201 + i), 2);
                            o.uiBitSize = 32;
                            o.sName = "Disable Server->Client COBID for SDO Channel " + (i + 2);
                            o.sValue = "16#" + Convert.ToString((uint)(0x80000580 + nodeID), 16);
                            lSDOList.Add(o);

                            o = factory.CreateImplicitSDO((uint)(0x1201 + i), 2);
                            o.uiBitSize = 32;
                            o.sName = "Enable Server->Client COBID for SDO Channel " + (i + 2);
                            o.sValue = "16#" + Convert.ToString(0x580 + nodeID, 16);
                            lSDOList.Add(o);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether PDOs are explicitly deactivated, then appends the reconfiguration SDOs
        /// for every active transmit PDO followed by every active receive PDO.
        /// </summary>
        private void CreateMappingParams(ImplicitSDOFactory factory, ref List<ODObject> lSDOList)
        {
            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Reset on every call so a value from a previous generation cannot leak into this one.
            _bExplicitDeactivatePDOs = false;

            try
            {
                IConnector con = CANHelper.GetRemoteDeviceConnector(_device);

                bool bResetNode = false;
                if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
                {
                    IParameter pGeneralOptions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (pGeneralOptions.HasSubElements &&
                        pGeneralOptions.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE)
                        )
                    {
                        // With a reset-node option set, explicit deactivation is used only if the
                        // reset sub-index value is above 2, e.g. 3 turns it on and 1 leaves it
                        // off.
                        bResetNode = myIecPlc.GetBoolean(pGeneralOptions.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value);
                    }
                    if (bResetNode)
                    {
                        TypeClass tcType;
                        object objValue;

                        pGeneralOptions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_RESETNODE_SUBINDEX);
                        if (pGeneralOptions != null)
                        {
                            myIecPlc.GetInteger(pGeneralOptions.Value, out objValue, out tcType);
                            if (Convert.ToInt32(objValue) > 2)
                            {
                                _bExplicitDeactivatePDOs = true;
                            }
                        }
                    }
                    else
                    {
                        // Without the reset-node flag, PDOs are always explicitly deactivated.
                        _bExplicitDeactivatePDOs = true;
                    }
                }

                // The dedicated explicit-deactivate parameter can only switch it on, never back
                // off.
                if (!_bExplicitDeactivatePDOs && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO))
                {
                    _bExplicitDeactivatePDOs = myIecPlc.GetBoolean(con.HostParameterSet.GetParameter( 
                        CANConstants.CAN_DEVICE_EXPLICITDEACTIVATEPDO).Value);
                }
            }
            catch
            {
                // Any error while reading these options falls back to explicit deactivation, the
                // more conservative setting.
                _bExplicitDeactivatePDOs = true;
            }

            // Each PDOHelper reads its PDOs from the configuration; the Tx helper is created with
            // true and the Rx helper with false.
            PDOHelper pdoTxHelper = new PDOHelper(true, _device, _helper);
            pdoTxHelper.LoadPDOFromConfig();

            int iTxPDONumber = pdoTxHelper.GetActNumberOfPDO;
            List<PDO> lTxPDOs = pdoTxHelper.GetPDOParameter;

            PDOHelper pdoRxHelper = new PDOHelper(false, _device, _helper);
            pdoRxHelper.LoadPDOFromConfig();

            int iRxPDONumber = pdoRxHelper.GetActNumberOfPDO;
            List<PDO> lRxPDOs = pdoRxHelper.GetPDOParameter;

            //BUILD THE LIST

            for (int i = 0; i < iTxPDONumber; i++)
            {
                // A failing PDO is skipped; SDOs already appended for it before the failure stay
                // in the list.
                try
                {
                    PDO actPdo = lTxPDOs[i];
                    BuildPDOMapping(factory, actPdo, ref lSDOList);
                }
                catch
                {
                }
            }

            for (int i = 0; i < iRxPDONumber; i++)
            {
                try
                {
                    PDO actPdo = lRxPDOs[i];
                    BuildPDOMapping(factory, actPdo, ref lSDOList);
                }
                catch
                {
                }
            }
        }


        private void CreateSafetySRDOs(ImplicitSDOFactory factory, ref List<ODObject> lSDOList)
        {
            // The safety connector is separate from the normal remote connector; devices without
            // it add no safety SDOs.
            IConnector con = CANHelper.GetSafetyRemoteDeviceConnector(_device);
            if (con == null)
            {
                return;
            }

            lSDOList.AddRange(Safety.CANopenSafetyEvents.GenerateSDOs(factory, con));
        }

        #endregion

        #region ClientSDO Configuration
        /// <summary>
        /// Generates the SDOs from the params beginning with 16#3 and saves it to Config.
        /// Take care of right generation order.
        /// </summary>
        public void SaveSDOToConfig()
        {
            // Saves SDOList as it is, in the layout of the device's current configuration version.
            SaveSDOToConfig(null);
        }

        private void SaveSDOToConfig(Version ConfigVersion)
        {
            if (CANHelper.GetRemoteDeviceConnector(_device) == null)
            {
                return;
            }

            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(_device);
            }

            // Same layout choice as loading and erasing; the converters call the private overload
            // to force a target layout.
            if (ConfigVersion < new Version(3, 5, 1, 0))
            {
                SaveSDOToConfig03050000();
            }
            else
            {
                SaveSDOToConfig03050100();
            }
        }

        /// <summary>
        /// Generate SDOs from configuration (different between device types)
        /// </summary>
        public void GenerateAndSaveSDOs()
        {
            GenerateAndSaveSDOs(null);
        }

        private void GenerateAndSaveSDOs(Version ConfigVersion)
        {
            IConnector con = CANHelper.GetRemoteDeviceConnector(_device);
            // Callers are expected to pass a CAN device; release builds still return quietly when
            // the connector is missing.
            System.Diagnostics.Debug.Assert(con != null);
            if (con == null)
            {
                return;
            }

            // When IO mapping generation is turned off for the connector, stored SDOs are left as
            // they are.
            if(!PDOHelper.IsGenerateIoMappingEnabled(con))
            {
                return;
            }

            // BeginUpdate and EndUpdate bracket the many parameter changes; the finally block
            // ensures EndUpdate runs even if generation throws.
            if (con.HostParameterSet is IParameterSet5)
            {
                (con.HostParameterSet as IParameterSet5).BeginUpdate();
            }

            try
            {
                if (ConfigVersion == null)
                {
                    ConfigVersion = CANConfigVersionManager.GetConfigVersion(_device);
                }

                if (ConfigVersion < new Version(3, 5, 1, 0))
                {
                    GenerateAndSaveSDOs03050000();
                }
                else
                {
                    GenerateAndSaveSDOs03050100();
                }
            }
            finally
            {
                if (con.HostParameterSet is IParameterSet5)
                {
                    (con.HostParameterSet as IParameterSet5).EndUpdate();
                }
            }
        }

        /// <summary>
        /// Sets the download flag from the "not initialize" general option: "TRUE" disables
        /// download, any other non-empty value enables it. A missing or empty option keeps the
        /// previous value.
        /// </summary>
        private void UpdateDownloadSDOVariable(IConnector con)
        {
            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
            {
                IParameter pGeneralOptions = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                if (pGeneralOptions != null)
                {
                    try
                    {
                        string sValue = pGeneralOptions.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
                        if (sValue != null && sValue != "")
                        {
                            // SDOs are not downloaded if the device shall not be initialized
                            _bDownloadSDOs = sValue.ToUpperInvariant() != bool.TrueString.ToUpperInvariant();
                        }
                    }
                    catch
                    {
                        // Errors reading the option fall back to downloading SDOs.
                        _bDownloadSDOs = true;
                    }
                }
            }
        }

        #endregion

        #region 03.05.01.00
        /// <summary>
        /// Erases in the array layout. With bOnlyUserSDOs, it reloads the stored list without
        /// implicit entries, saves only those, and then restores the caller's in-memory list.
        /// Otherwise it removes the array and zeroes any count parameter.
        /// </summary>
        private void EraseSDOs03050100(bool bOnlyUserSDOs)
        {
            if (bOnlyUserSDOs)
            {
                List<ODObject> lSavedList = _lSdoList;
                _lSdoList = LoadSDOFromConfig03050100(false);
                SaveSDOToConfig03050100();
                _lSdoList = lSavedList;
                return;
            }

            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);
            IParameter iParam = null;

            hostcon.HostParameterSet.RemoveParameter(CANConstants.CAN_SDO_START_ADDRESS);
            iParam = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
            if (iParam != null)
            {
                iParam.Value = "0";
            }
        }

        /// <summary>
        /// Reads every element of the SDO array into an ODObject in array order. Custom items on
        /// each element choose the SDO type and the signed or real flags. The sub-elements give
        /// index, sub-index, size, error handling, jump line and value. After reading, jump lines
        /// are turned into object references.
        /// </summary>
        private List<ODObject> LoadSDOFromConfig03050100(bool bIncludeImplicitSDOs)
        {
            IParameter pSdoList = CANHelper.GetRemoteDeviceConnector(_device).HostParameterSet.GetParameter(CANConstants.CAN_SDO_START_ADDRESS);
            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConverterToIEC myIecLog = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DefaultFormat);
            List<ODObject> lSDOList = new List<ODObject>();

            TypeClass tcType;
            Object objValue;

            if (pSdoList != null)
            {
                uint uiLastImplicitSdoInd = 0;
                uint uiImplicitSdoInd = 0;
                uint uiLine = 0;
                bool bListCreated = false;

                foreach (IDataElement element in pSdoList.SubElements)
                {
                    ODObject o = new ODObject();
                    string sValue;
                    bool bIsSigned = false;
                    bool bIsReal = false;

                    // Elements without a type custom item are ordinary user SDOs that are always
                    // written.
                    o.eSDOType = SDOType.AlwaysWrite;
                    // uiLine counts every element, including implicit ones that are skipped below,
                    // so it is the element's position in the stored array.
                    uiLine++;
                    o.uiLine = uiLine;

                    foreach (ICustomItem customItem in element.CustomItems)
                    {
                        switch (customItem.Name.ToLowerInvariant())
                        {
                            case "real":
                                bIsReal = true;
                                break;

                            case "sendbeforeconfig":
                                o.eSDOType = SDOType.SendBeforeConfig;
                                // Counts SendBeforeConfig entries seen so far; they sit ahead of
                                // the implicit block and are not removed.
                                uiImplicitSdoInd++;
                                break;

                            case "implicitsdo":
                                o.eSDOType = SDOType.Default;
                                break;

                            case "signed":
                                bIsSigned = true;
                                break;

                            case "createallsdo":
                                o.eSDOType = SDOType.CreateAllSDO;
                                break;
                        }
                    }

                    if (!bIncludeImplicitSDOs)
                    {
                        if (o.eSDOType == SDOType.Default)
                        {
                            continue;
                        }
                        else if (!bListCreated)
                        {
                            if (o.eSDOType == SDOType.CreateAllSDO || o.eSDOType == SDOType.AlwaysWrite)
                            {
                                bListCreated = true;
                                uiLastImplicitSdoInd = uiLine - uiImplicitSdoInd - 1;
                            }
                        }
                    }

                    o.sName = element.VisibleName;
                    o.sComment = element.Description;

                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        o.uiIndex = Convert.ToUInt32(objValue);
                    }
                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        o.usSubIndex = Convert.ToUInt16(objValue);
                    }
                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        o.uiBitSize = Convert.ToUInt16(objValue);
                    }
                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        o.bAbortWhenError = myIecPlc.GetBoolean(sValue);
                    }
                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        o.bJumpLineWhenError = myIecPlc.GetBoolean(sValue);
                    }
                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        o.uiJumpLine = Convert.ToUInt16(objValue);
                        if (!bIncludeImplicitSDOs && o.uiJumpLine > 0 && o.uiJumpLine > uiLastImplicitSdoInd)
                        {
                            o.uiJumpLine -= uiLastImplicitSdoInd;
                        }
                    }

                    sValue = element.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value;
                    if (bIsSigned)
                    {
                        int iValue = 0;

                        // Signed SDOs get SINT, INT or DINT by bit size (up to 8, 16 or 32 bits).
                        if (o.uiBitSize <= 8)
                        {
                            o.eDataType = TypeClass.SINT;
                        }
                        else if (o.uiBitSize <= 16)
                        {
                            o.eDataType = TypeClass.INT;
                        }
                        else if (o.uiBitSize <= 32)
                        {
                            o.eDataType = TypeClass.DINT;
                        }

                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        // The stored unsigned pattern is reduced to its low 32 bits as a signed
                        // int, e.g. 16#FFFFFFFF becomes "-1".
                        iValue = (int)Convert.ToUInt64(objValue);
                        sValue = iValue.ToString();
                    }
                    else if (bIsReal)
                    {
                        o.eDataType = TypeClass.REAL;
                        myIecPlc.GetInteger(sValue, out objValue, out tcType);
                        // the value is stored as the bit pattern of the float
                        float fValue = BitConverter.ToSingle(BitConverter.GetBytes((int)Convert.ToUInt64(objValue)), 0);
                        sValue = myIecLog.GetReal(fValue, TypeClass.REAL);
                    }
                    else if (o.uiBitSize <= 8)
                    {
                        o.eDataType = TypeClass.USINT;
                    }
                    else if (o.uiBitSize <= 16)
                    {
                        o.eDataType = TypeClass.UINT;
                    }
                    else if (o.uiBitSize <= 32)
                    {
                        o.eDataType = TypeClass.UDINT;
                    }

                    if (element is IDataElement6)
                    {
                        // Read-write elements become writable SDOs; other rights make them
                        // read-only. Elements without IDataElement6 keep the ODObject default.
                        if ((element as IDataElement6).GetAccessRight(false) == AccessRight.ReadWrite)
                        {
                            o.eAccessRights = AccessType.Write;
                        }
                        else
                        {
                            o.eAccessRights = AccessType.Read;
                        }
                    }

                    o.sValue = sValue;
                    lSDOList.Add(o);
                }
            }

            // Create all references
            foreach (ODObject sdo in lSDOList)
            {
                if (sdo.uiJumpLine > 0 && sdo.uiJumpLine <= lSDOList.Count)
                {
                    sdo.ReferenceSDO = lSDOList[(int)sdo.uiJumpLine - 1];
                }
                else
                {
                    sdo.ReferenceSDO = null;
                }
            }

            return lSDOList;
        }

        /// <summary>
        /// Writes SDOList into the single array parameter. It refreshes jump lines and reuses the
        /// array if its declared type already has the right length, otherwise erases and recreates
        /// it. Then it writes each element's name, description, fields, value and custom items in
        /// list order.
        /// </summary>
        private void SaveSDOToConfig03050100()
        {
            IConverterToIEC myIecLog = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DefaultFormat);
            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);
            IParameter pSdoList = null;
            IStringRef stringRefName;
            IStringRef stringRefDescription;
            // Count taken before UpdateSDOReferences, which changes jump lines but not the number
            // of entries.
            uint uiSdoCount = (uint)_lSdoList.Count;

            UpdateSDOReferences();

            IParameterSet2 pset = null;
            IStringTable st = null;
            try
            {
                // If the parameter set does not support IParameterSet2 the save is abandoned
                // without changes.
                pset = (IParameterSet2)hostcon.HostParameterSet;
                st = pset.StringTable;
            }
            catch
            {
                return;
            }

            IParameterSection2 section = ParameterHelper.GetOrCreateSection(pset, null, "SDOs");
            string sType = "localTypes:ARRAY[0..{0}] OF " + CANConstants.CAN_STRUCT_SDO;
            // For 5 SDOs the type reads "ARRAY[0..4] OF" the SDO struct. With 0 the unsigned
            // subtraction wraps, so an existing array never matches and is removed.
            sType = string.Format(sType, uiSdoCount - 1);

            pSdoList = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_SDO_START_ADDRESS);
            if (pSdoList != null)
            {
                bool bRecreate = true;
                if (pSdoList is IParameter10 && (pSdoList as IParameter10).ParamType.Equals(sType))
                {
                    bRecreate = false;
                }
                // A type mismatch means a different length; the old array is erased (count
                // parameter set to "0") and built anew.
                if (bRecreate)
                {
                    EraseSDOs03050100(false);
                    pSdoList = null;
                }
            }

            if (uiSdoCount > 0)
            {
                if (pSdoList == null)
                {
                    stringRefName = st.CreateStringRef("", "", "SDO List");
                    stringRefDescription = st.CreateStringRef("", "", "");
                    // The array is created read-only for both access rights; per-element rights
                    // are set further down.
                    pSdoList = pset.AddParameter(CANConstants.CAN_SDO_START_ADDRESS, stringRefName, stringRefDescription,
                        AccessRight.Read, AccessRight.Read, ChannelType.None, sType, section);
                }

                // Must run before SetDownload so the flag reflects the current "not initialize"
                // option.
                UpdateDownloadSDOVariable(hostcon);

                if (pSdoList is IParameter4)
                {
                    (pSdoList as IParameter4).SetDownload(_bDownloadSDOs);
                }
                if (pSdoList is IParameter13)
                {
                    (pSdoList as IParameter13).DriverSpecific = uiSdoCount.ToString();
                }

                for (int i = 0; i < uiSdoCount; i++)
                {
                    ODObject o = _lSdoList[i];
                    IDataElement4 element = pSdoList.SubElements[i] as IDataElement4;
                    ICustomItemList2 myCustomItems = element.CustomItems as ICustomItemList2;
                    string sValue;

                    stringRefName = st.CreateStringRef("", "", o.sName);
                    element.SetName(stringRefName);
                    stringRefName = st.CreateStringRef("", "", o.sComment);
                    element.SetDescription(stringRefName);

                    // Custom items are cleared first so stale Real, Signed or type tags from a
                    // previous save do not remain.
                    myCustomItems.Clear();

                    sValue = myIecLog.GetInteger(o.uiIndex, TypeClass.UINT);
                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value = sValue;
                    sValue = myIecLog.GetInteger(o.usSubIndex, TypeClass.USINT);
                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = sValue;
                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value = o.uiBitSize.ToString();
                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = o.bAbortWhenError.ToString().ToUpperInvariant();
                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = o.bJumpLineWhenError.ToString().ToUpperInvariant();
                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value = o.uiJumpLine.ToString();

                    if (o.eDataType == TypeClass.REAL)
                    {
                        object objValue = null;
                        TypeClass tcType;
                        myIecPlc.GetLiteralValue(o.sValue, out objValue, out tcType);
                        // store the bit pattern of the float
                        uint uiValue = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(objValue)), 0);
                        sValue = myIecLog.GetInteger(uiValue, TypeClass.UDINT);
                        myCustomItems.Add("<Real />", -1);
                    }
                    else if (o.IsSignedType)
                    {
                        uint iValue = 0;
                        object objValue = null;
                        TypeClass tcType;

                        // Decimal signed values become their 32-bit two's-complement pattern, e.g.
                        // -1 becomes 16#FFFFFFFF; values already in "16#" form are stored
                        // unchanged.
                        if (!o.sValue.StartsWith("16#"))
                        {
                            myIecPlc.GetInteger(o.sValue, out objValue, out tcType);
                            iValue = (uint)Convert.ToInt32(objValue);
                            sValue = myIecLog.GetInteger(iValue, TypeClass.UDINT);
                        }
                        else
                        {
                            sValue = o.sValue;
                        }

                        myCustomItems.Add("<Signed />", -1);
                    }
                    else
                    {
                        sValue = o.sValue;
                    }

                    element.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = sValue;

                    // AlwaysWrite SDOs get no type tag, which is exactly what the loader treats as
                    // AlwaysWrite.
                    if (o.eSDOType == SDOType.Default)
                    {
                        myCustomItems.Add("<ImplicitSDO />", -1);
                    }
                    else if (o.eSDOType == SDOType.SendBeforeConfig)
                    {
                        myCustomItems.Add("<SendBeforeConfig />", -1);
                    }
                    else if (o.eSDOType == SDOType.CreateAllSDO)
                    {
                        myCustomItems.Add("<CreateAllSDO />", -1);
                    }

                    if (element is IDataElement8)
                    {
                        (element as IDataElement8).SetAccessRight(false, o.bReadOnly ? AccessRight.Read : AccessRight.ReadWrite);
                        (element as IDataElement8).SetAccessRight(true, o.bReadOnly ? AccessRight.Read : AccessRight.ReadWrite);
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates all implicit SDOs and merges them with the user SDOs for the array layout.
        /// User SDOs before the implicit block stay in front. Those between implicit entries are
        /// reinserted at their old line numbers, and those after it are appended. Entries for
        /// read-only dictionary objects are dropped, listeners are notified, and the result is
        /// saved.
        /// </summary>
        private void GenerateAndSaveSDOs03050100()
        {
            ObjectDictionary OD = null;
            if (_helper != null)
            {
                OD = _helper.CreateObjectDirectory();
            }

            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);

            List<ODObject> listBeforeImplicit = new List<ODObject>();
            List<ODObject> listBetweenImplicit = new List<ODObject>();
            List<ODObject> listAfterImplicit = new List<ODObject>();
            List<ODObject> listNewSDOs = new List<ODObject>();
            List<ODObject> allSDOs = new List<ODObject>();
            ImplicitSDOFactory factory = null;

            bool bListCreated = false;

            System.Diagnostics.Debug.Assert(hostcon != null);
            if (hostcon == null)
            {
                return;
            }

            // If SDOList already contains implicit entries it is used as loaded; otherwise the
            // stored list is reloaded with implicit entries so their positions can be found.
            foreach (ODObject obj in _lSdoList)
            {
                if (obj.eSDOType == SDOType.Default)
                {
                    bListCreated = true;
                    break;
                }
            }
            if (bListCreated)
            {
                allSDOs = _lSdoList;
            }
            else
            {
                _lSdoList = LoadSDOFromConfig03050100(true);
                allSDOs = _lSdoList;
            }

            // The factory receives the full list, including the existing implicit entries, before
            // any new implicit SDO is created.
            factory = new ImplicitSDOFactory(allSDOs);

            // Split the user SDOs at the position of the implicit SDOs
            bool bImplicitFound = false;
            // Old implicit entries are dropped. For [U1, I, U2, I, U3] this gives before [U1],
            // between [U2], after [U3], since user SDOs seen after an implicit entry move to
            // "between" when another implicit entry follows.
            foreach (ODObject obj in _lSdoList)
            {
                if (obj.eSDOType == SDOType.Default)
                {
                    bImplicitFound = true;
                    listBetweenImplicit.AddRange(listAfterImplicit);
                    listAfterImplicit.Clear();
                }
                else if (!bImplicitFound)
                {
                    listBeforeImplicit.Add(obj);
                }
                else
                {
                    listAfterImplicit.Add(obj);
                }
            }

            // With no implicit block only SendBeforeConfig SDOs stay in front. For example [S, U1,
            // U2] becomes before [S] and after [U1, U2], so user SDOs follow the generated ones.
            if (!bImplicitFound)
            {
                List<ODObject> toMove = new List<ODObject>();
                foreach (ODObject obj in listBeforeImplicit)
                {
                    if (obj.eSDOType != SDOType.SendBeforeConfig)
                    {
                        listAfterImplicit.Add(obj);
                        toMove.Add(obj);
                    }
                }
                foreach (ODObject obj in toMove)
                {
                    listBeforeImplicit.Remove(obj);
                }
            }

            // Order of the new list: leading user SDOs, general parameters, PDO mappings, safety
            // SRDOs, then the reinserted and trailing user SDOs.
            listNewSDOs.AddRange(listBeforeImplicit);

            CreateGeneralParams(factory, ref listNewSDOs);
            CreateMappingParams(factory, ref listNewSDOs);
            CreateSafetySRDOs(factory, ref listNewSDOs);

            foreach (ODObject obj in listBetweenImplicit)
            {
                // uiLine is the SDO's 1-based position in the stored array, so uiLine 3 is
                // inserted at index 2; 0 or a position past the current end appends instead.
                if (obj.uiLine == 0 || obj.uiLine > listNewSDOs.Count)
                {
                    listNewSDOs.Add(obj);
                }
                else
                {
                    listNewSDOs.Insert((int)obj.uiLine - 1, obj);
                }
            }

            foreach (ODObject obj in listAfterImplicit)
            {
                listNewSDOs.Add(obj);
            }

            if (OD != null)
            {
                // Skip SDOs for read only objects of the device
                _lSdoList = new List<ODObject>();
                foreach (ODObject obj in listNewSDOs)
                {
                    // An SDO is dropped only if the dictionary has its object and marks it
                    // read-only; objects unknown to the dictionary are kept.
                    ODObject odEntry = OD.GetObject((int)obj.uiIndex, (byte)obj.usSubIndex);
                    if (odEntry == null || !odEntry.bReadOnly)
                    {
                        _lSdoList.Add(obj);
                    }
                }
            }
            else
            {
                _lSdoList = listNewSDOs;
            }

            // Raised with the final list just before it is written, so listeners see exactly what
            // will be stored.
            CANNotification.SystemInstance.OnImplicitSDOGenerating(_device.MetaObject, _lSdoList);
            SaveSDOToConfig03050100();
        }
        #endregion

        public void UpdateSDOReferences()
        {
            foreach (ODObject obj in _lSdoList)
            {
                if (obj.ReferenceSDO != null)
                {
                    int i = _lSdoList.IndexOf(obj.ReferenceSDO);
                    if (i >= 0)
                        obj.uiJumpLine = (uint)(i + 1);
                    else
                    {
                        obj.bJumpLineWhenError = false;
                        obj.uiJumpLine = 0;
                        obj.ReferenceSDO = null;
                    }
                }
                else if (obj.bJumpLineWhenError && obj.uiJumpLine > 0)
                {
                    //point to end
                    obj.uiJumpLine = (uint)(_lSdoList.Count+1);
                }
            }
        }
        #region 03.05.00.00
        public bool GetNumberOfSDOsInConfig03050000(out uint uiNumberofSDO)
        {
            // Returns false and 0 when the device, connector, count parameter or its value is
            // missing; otherwise the result of parsing the stored decimal count.
            uiNumberofSDO = 0;
            if (_device == null)
            {
                return false;
            }
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);
            if (hostcon == null)
            {
                return false;
            }
            if (hostcon.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                IParameter iParam = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
                if (!string.IsNullOrEmpty(iParam.Value))
                    return UInt32.TryParse(iParam.Value, out uiNumberofSDO);
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Erases the per-parameter layout: each SDO at start + i has an optional value parameter
        /// at value start + i. With bOnlyUserSDOs, read-write (user) parameters are kept and moved
        /// down to close gaps, and all others are removed.
        /// </summary>
        private void EraseSDOs03050000(bool bOnlyUserSDOs)
        {
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);
            IParameter iParam = null;

            if (hostcon == null)
            {
                return;
            }

            int actNumberOfSdos = 0;


            iParam = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
            // A missing or unparsable count leaves 0, so nothing is erased.
            if (iParam != null && !string.IsNullOrWhiteSpace(iParam.Value))
                int.TryParse(iParam.Value, out actNumberOfSdos);

            uint uiDeleted = 0;

            for (uint i = 0; i < actNumberOfSdos; ++i)
            {
                long sdoAddress = CANConstants.CAN_SDO_START_ADDRESS + i;

                IParameter2 iParam2 = hostcon.HostParameterSet.GetParameter(sdoAddress) as IParameter2;
                if (iParam2 != null)
                {
                    // Renumbering example: 0 implicit, 1 user, 2 user. Index 0 is removed, 1 moves
                    // to 0, 2 moves to 1, and the count becomes "2".
                    if (bOnlyUserSDOs && iParam2.GetAccessRight(false) == AccessRight.ReadWrite)
                    {
                        //Actualize ParameterID in the case of delations of more parameters before
                        if (i != uiDeleted)
                        {
                            iParam2.SetParameterId((long)(CANConstants.CAN_SDO_START_ADDRESS + uiDeleted));
                            // The value parameter is moved along with its SDO so both keep the
                            // same offset.
                            iParam2 = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_SDO_VALUE_START_ADDRESS + i) as IParameter2;
                            if (iParam2 != null)
                            {
                                iParam2.SetParameterId((long)(CANConstants.CAN_SDO_VALUE_START_ADDRESS + uiDeleted));
                            }
                        }
                        uiDeleted++;
                    }
                    else
                    {
                        hostcon.HostParameterSet.RemoveParameter(sdoAddress);
                        sdoAddress = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                        hostcon.HostParameterSet.RemoveParameter(sdoAddress);
                    }
                }
            }

            if (iParam != null)
            {
                // The count reflects the kept user SDOs, or zero after a full erase.
                if (bOnlyUserSDOs)
                    iParam.Value = uiDeleted.ToString();
                else
                    iParam.Value = "0";
            }
        }

        /// <summary>
        /// Reads the per-parameter layout in ID order. Each SDO parameter's access right and custom
        /// items give its type, its sub-elements the fields. A separate value parameter, when
        /// present, holds the value. One bad parameter is skipped without stopping the rest.
        /// </summary>
        private List<ODObject> LoadSDOFromConfig03050000(bool bIncludeImplicitSDOs, bool bCheckConsistency)
        {
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);
            if (hostcon == null)
            {
                return new List<ODObject>();
            }

            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            TypeClass tcType;
            Object objValue;
            IParameter parSet = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
            if (parSet != null && parSet.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS))
            {
                //has to be read but not used
                myIecPlc.GetBoolean(parSet.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value);
            }

            uint uiNumberofSDO = 0;
            List<ODObject> lSDOList = new List<ODObject>();
            GetNumberOfSDOsInConfig03050000(out uiNumberofSDO);

            // The scan counts consecutive existing SDO IDs from the start address. If 5 exist but
            // the count says 3, all 5 are read.
            if (bCheckConsistency)
            {
                long lSDOParamId = CANConstants.CAN_SDO_START_ADDRESS;
                while (hostcon.HostParameterSet.Contains(lSDOParamId))
                {
                    ++lSDOParamId;
                }
                lSDOParamId -= CANConstants.CAN_SDO_START_ADDRESS;
                if (lSDOParamId > uiNumberofSDO)
                    uiNumberofSDO = (uint)lSDOParamId;
            }
            int uiLine = 1;
            uint uiImplicitSdoInd = 0;
            uint uiLastImplicitSdoInd = 0;
            bool bListCreated = false;

            for (int i = 0; i < uiNumberofSDO; i++)
            {
                long lSDOParamId = CANConstants.CAN_SDO_START_ADDRESS + i;

                IParameter iParam;
                try
                {
                    iParam = hostcon.HostParameterSet.GetParameter(lSDOParamId);

                    if (iParam != null)
                    {
                        ODObject o = new ODObject();
                        bool bIsSigned = false;
                        // Read-write parameters are user SDOs (AlwaysWrite); the rest start as
                        // implicit. Custom items may override this.
                        if (iParam.GetAccessRight(false) == AccessRight.ReadWrite)
                        {
                            o.eAccessRights = AccessType.Write;
                            o.eSDOType = SDOType.AlwaysWrite;//Switch in case of manual sdos, which were created 'buggy'.
                        }
                        else
                        {
                            o.eAccessRights = AccessType.Read;
                            o.eSDOType = SDOType.Default;
                        }

                        string sValue;

                        if (iParam.CustomItems != null)
                        {
                            foreach (ICustomItem customItem in iParam.CustomItems)
                            {
                                switch (customItem.Name.ToLowerInvariant())
                                {
                                    case "sendbeforeconfig":
                                        o.eSDOType = SDOType.SendBeforeConfig;
                                        uiImplicitSdoInd++;
                                        break;

                                    case "createallsdo":
                                        o.eSDOType = SDOType.CreateAllSDO;
                                        break;

                                    case "signed":
                                        bIsSigned = true;
                                        break;
                                    case "implicitsdo":
                                        //Legacy option
                                        o.eSDOType = SDOType.Default;
                                        break;
                                }
                            }
                        }

                        if (!bIncludeImplicitSDOs)
                        {
                            if (o.eSDOType == SDOType.Default)
                            {
                                continue;
                            }
                            else if (!bListCreated)
                            {
                                if (o.eSDOType == SDOType.CreateAllSDO || o.eSDOType == SDOType.AlwaysWrite)
                                {
                                    bListCreated = true;
                                    // i is the zero-based parameter position, so with 3 implicit
                                    // parameters after one SendBeforeConfig the first user SDO at
                                    // i = 4 gives 4 - 1 = 3 skipped lines.
                                    uiLastImplicitSdoInd = (uint)(i - uiImplicitSdoInd);
                                }
                            }
                        }

                        sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            o.uiIndex = Convert.ToUInt32(objValue);
                        }
                        sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            o.usSubIndex = Convert.ToUInt16(objValue);
                        }

                        sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value;
                        if (sValue != null && sValue != "")
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            o.uiBitSize = Convert.ToUInt16(objValue);
                        }

                        if (hostcon.HostParameterSet.Contains(CANConstants.CAN_SDO_VALUE_START_ADDRESS + i))
                        {
                            IParameter parValueEx = null;
                            parValueEx = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_SDO_VALUE_START_ADDRESS + i);
                            // The separate value parameter supplies both the value text and its
                            // base type, such as REAL; the data type is not derived from the bit
                            // size here.
                            o.sValue = parValueEx.Value;
                            o.sDataType = parValueEx.BaseType;
                        }
                        else
                        {
                            if (bIsSigned)
                            {
                                int iValue = 0;

                                if (o.uiBitSize <= 8)
                                {
                                    o.eDataType = TypeClass.SINT;
                                }
                                else if (o.uiBitSize <= 16)
                                {
                                    o.eDataType = TypeClass.INT;
                                }
                                else if (o.uiBitSize <= 32)
                                {
                                    o.eDataType = TypeClass.DINT;
                                }

                                myIecPlc.GetInteger(iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value, out objValue, out tcType);
                                // Same low-32-bit signed reinterpretation as the array loader,
                                // e.g. 16#FFFFFFFF becomes "-1".
                                iValue = (int)Convert.ToUInt64(objValue);
                                sValue = iValue.ToString();
                            }
                            else
                            {
                                sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value;
                                if (o.uiBitSize <= 8)
                                {
                                    o.eDataType = TypeClass.USINT;
                                }
                                else if (o.uiBitSize <= 16)
                                {
                                    o.eDataType = TypeClass.UINT;
                                }
                                else if (o.uiBitSize <= 32)
                                {
                                    o.eDataType = TypeClass.UDINT;
                                }
                            }
                            // An empty stored value leaves the ODObject's own default value in
                            // place.
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                o.sValue = sValue;
                            }
                        }

                        sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
                        if (sValue != null && sValue != "")
                        {
                            o.bAbortWhenError = myIecPlc.GetBoolean(sValue);
                        }
                        sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
                        if (sValue != null && sValue != "")
                        {
                            o.bJumpLineWhenError = myIecPlc.GetBoolean(sValue);
                        }
                        sValue = iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value;
                        if (!string.IsNullOrEmpty(sValue))
                        {
                            myIecPlc.GetInteger(sValue, out objValue, out tcType);
                            o.uiJumpLine = Convert.ToUInt16(objValue);
                            if (!bIncludeImplicitSDOs && o.uiJumpLine > 0 && o.uiJumpLine > uiLastImplicitSdoInd)
                            {
                                o.uiJumpLine -= uiLastImplicitSdoInd;
                            }
                        }

                        // Unlike the array loader, line numbers count only SDOs actually added,
                        // starting at 1.
                        o.uiLine = (uint)uiLine++;
                        o.sName = iParam.VisibleName;
                        o.sComment = iParam.Description;

                        lSDOList.Add(o);
                    }
                }
                catch
                {
                }
            }

            // Create all references
            foreach (ODObject sdo in lSDOList)
            {
                // Same 1-based jump-line-to-reference conversion as the array loader.
                if (sdo.uiJumpLine > 0 && sdo.uiJumpLine <= lSDOList.Count)
                {
                    sdo.ReferenceSDO = lSDOList[(int)sdo.uiJumpLine - 1];
                }
                else
                {
                    sdo.ReferenceSDO = null;
                }
            }

            return lSDOList;
        }


        /// <summary>
        /// Writes one SDO into the per-parameter layout at start + uiSDOIndex, plus a REAL value
        /// parameter at value start + uiSDOIndex when needed. Errors are swallowed, so an item may
        /// be left partly written.
        /// </summary>
        private void SaveSDOItem03050000(ODObject item, uint uiSDOIndex, IParameterSet2 paramset, IParameterSection2 section, bool bReuseSections)
        {
            IConverterToIEC myIecLog = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DefaultFormat);
            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            IStringRef stringRefName;
            IStringRef stringRefDescription;

            IStringTable st = paramset.StringTable;

            string sName = item.sName;
            string sValue;

            // An empty name is replaced by index and sub-index, each formatted by the IEC
            // converter and joined with ":".
            if (sName == "")
            {
                string sSDO = myIecLog.GetInteger(item.uiIndex, TypeClass.UINT);
                sValue = myIecLog.GetInteger(item.usSubIndex, TypeClass.USINT);
                sName = sSDO + ":" + sValue;
            }

            long lSDOParamId = CANConstants.CAN_SDO_START_ADDRESS + uiSDOIndex;
            long lSDOParamEx = CANConstants.CAN_SDO_VALUE_START_ADDRESS + uiSDOIndex;

            stringRefName = st.CreateStringRef("", "", sName);
            stringRefDescription = st.CreateStringRef("", "", item.sComment);

            try
            {
                AccessRight amode = AccessRight.ReadWrite;
                if (item.bReadOnly)
                    amode = AccessRight.Read;

                IParameter iParam = null;
                IParameter4 iParam4 = null;
                IParameter iParamEx = null;

                if (paramset.Contains(lSDOParamId))
                {
                    iParam = paramset.GetParameter(lSDOParamId);
                    // An existing parameter is reused only if name, description and its read right
                    // match; otherwise it is removed and recreated. With bReuseSections the new
                    // one goes into the old parameter's section.
                    if (iParam.VisibleName != sName ||
                        iParam.Description != item.sComment ||
                        iParam.GetAccessRight(true) != AccessRight.Read
                        )
                    {
                        if (bReuseSections)
                        {
                            section = (IParameterSection2)iParam.Section;
                        }
                        paramset.RemoveParameter(lSDOParamId);
                        iParam = null;
                    }
                }

                if (iParam == null)
                {
                    // New SDO parameters use the local SDO struct type and are writable unless the
                    // item is read-only.
                    iParam = paramset.AddParameter(lSDOParamId, stringRefName, stringRefDescription,
                        AccessRight.Read, amode, ChannelType.None,
                        "localTypes:" + CANConstants.CAN_STRUCT_SDO, section);
                }

                iParam4 = iParam as IParameter4;
                if (iParam4 != null)
                {
                    iParam4.SetDownload(_bDownloadSDOs);
                }

                //Order defines sequence of the custom items
                ICustomItemList2 myCustomItems = iParam.CustomItems as ICustomItemList2;
                myCustomItems.Clear();

                // REAL values live in a separate std:REAL parameter; the struct's own value field
                // is set to "0".
                if (item.eDataType == TypeClass.REAL)
                {
                    if (paramset.Contains(lSDOParamEx))
                    {
                        iParamEx = paramset.GetParameter(lSDOParamEx);

                        // The value parameter is recreated if its type is not REAL or its name or
                        // description changed.
                        if (!iParamEx.BaseType.ToLowerInvariant().Equals("real") ||
                            iParamEx.VisibleName != sName ||
                            iParamEx.Description != item.sComment)
                        {
                            paramset.RemoveParameter(lSDOParamEx);
                            iParamEx = null;
                        }
                    }

                    if (iParamEx == null)
                    {
                        stringRefName = st.CreateStringRef("", "", sName);
                        stringRefDescription = st.CreateStringRef("", "", item.sComment);
                        iParamEx = paramset.AddParameter(lSDOParamEx, stringRefName, stringRefDescription,
                            AccessRight.Read, amode, ChannelType.None,
                            "std:REAL", section);
                    }

                    iParamEx.Value = item.sValue;
                    iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = "0";

                    iParam4 = iParamEx as IParameter4;
                    if (iParam4 != null)
                    {
                        iParam4.SetDownload(_bDownloadSDOs);
                    }
                }
                else
                {
                    // Non-REAL items must not keep a value parameter, because the loader would
                    // read its value instead of the struct's.
                    if (paramset.Contains(lSDOParamEx))
                    {
                        paramset.RemoveParameter(lSDOParamEx);
                        iParamEx = null;
                    }

                    if (item.IsSignedType)
                    {
                        Object objValue;
                        TypeClass tcType;

                        uint iValue = 0;

                        // Decimal signed values are stored as their 32-bit pattern, e.g. -2
                        // becomes 16#FFFFFFFE; hex text is stored unchanged.
                        if (!item.sValue.StartsWith("16#"))
                        {
                            myIecPlc.GetInteger(item.sValue, out objValue, out tcType);
                            iValue = (uint)Convert.ToInt32(objValue);
                            iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = myIecLog.GetInteger(iValue, TypeClass.UDINT);
                        }
                        else
                        {
                            iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = item.sValue;
                        }

                        myCustomItems.Add("<Signed />", -1);
                    }
                    else
                    {
                        iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_VALUE].Value = item.sValue;
                    }
                }

                sValue = myIecLog.GetInteger(item.uiIndex, TypeClass.UINT);
                iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_INDEX].Value = sValue;
                sValue = myIecLog.GetInteger(item.usSubIndex, TypeClass.USINT);
                iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = sValue;
                iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_SIZE].Value = item.uiBitSize.ToString();
                iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
                iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
                iParam.SubElements[CANConstants.CAN_PARAMETER_SDO_LINE].Value = item.uiJumpLine.ToString();

                // Type tags are added after Signed, keeping the order the loader reads them in;
                // AlwaysWrite has none.
                if (item.eSDOType == SDOType.Default)
                {
                    myCustomItems.Add("<ImplicitSDO />", -1);
                }
                else if (item.eSDOType == SDOType.SendBeforeConfig)
                {
                    myCustomItems.Add("<SendBeforeConfig />", -1);
                }
                else if (item.eSDOType == SDOType.CreateAllSDO)
                {
                    myCustomItems.Add("<CreateAllSDO />", -1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves SDOList as it is in the per-parameter layout. It refreshes jump lines and the
        /// download flag and removes parameters beyond the new count. Then it writes the count and
        /// every item at consecutive indices.
        /// </summary>
        private void SaveSDOToConfig03050000()
        {
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);
            if (hostcon == null)
            {
                return;
            }

            UpdateSDOReferences();
            UpdateDownloadSDOVariable(hostcon);

            int iActLocalNumberOfSDO = 0;

            // Clean up surplus SDOs
            if (hostcon.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                string sValue = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS).Value;
                if (sValue != null && sValue != "")
                {
                    Int32.TryParse(sValue, out iActLocalNumberOfSDO);
                }
            }
            // Surplus removal example: 8 stored and 5 in the list removes indices 5 to 7 and their
            // value parameters.
            for (int i = _lSdoList.Count; i < iActLocalNumberOfSDO; ++i)
            {
                long lSDOParamId = CANConstants.CAN_SDO_START_ADDRESS + i;
                if (hostcon.HostParameterSet.Contains(lSDOParamId))
                {
                    hostcon.HostParameterSet.RemoveParameter(lSDOParamId);
                }

                lSDOParamId = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                if (hostcon.HostParameterSet.Contains(lSDOParamId))
                {
                    hostcon.HostParameterSet.RemoveParameter(lSDOParamId);
                }
            }

            IParameterSet2 pset = null;
            IStringTable st = null;
            try
            {
                // A parameter set without IParameterSet2 makes pset null, and nothing further is
                // written.
                pset = hostcon.HostParameterSet as IParameterSet2;
                st = pset.StringTable;
            }
            catch
            {
            }


            if (pset != null)
            {
                IParameterSection2 section = ParameterHelper.GetOrCreateSection(pset, null, "SDOs");
                if (section != null)
                {
                    IStringRef stringRefDescription = st.CreateStringRef("", "", "");
                    IStringRef stringRefName = st.CreateStringRef("", "", "Number of SDO");
                    IParameter iParam;

                    if (!pset.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
                    {
                        iParam = pset.AddParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS, stringRefName, stringRefDescription,
                            AccessRight.Read, AccessRight.ReadWrite, ChannelType.None,
                            "std:UINT", section);
                    }
                    else
                        iParam = pset.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
                    // The count is written before the items, as decimal text.
                    iParam.Value = _lSdoList.Count.ToString();

                    uint uiSdoNumber = 0;
                    for (int i = 0; i < _lSdoList.Count; ++i)
                    {
                        ODObject o = _lSdoList[i];

                        // Passing true keeps each reused SDO in the section it was already in when
                        // it has to be recreated.
                        SaveSDOItem03050000(o, uiSdoNumber, pset, section, true);
                        ++uiSdoNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates implicit SDOs for the per-parameter layout. Writing order is
        /// SendBeforeConfig SDOs, general parameters (sub-section "General parameters"), mapping
        /// and safety SDOs (sub-section "Mapping parameters"), then the remaining user SDOs.
        /// Leftover parameters are removed, the count is updated and SDOList becomes the saved
        /// sequence.
        /// </summary>
        private void GenerateAndSaveSDOs03050000()
        {
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(_device);

            List<ODObject> listGeneralParams = new List<ODObject>();
            List<ODObject> listMappingParams = new List<ODObject>();
            List<ODObject> listNormalSDOs = new List<ODObject>();
            int iNormalCount = 0;
            int iParamCount = 0;
            List<ODObject> allSDOs = new List<ODObject>();
            ImplicitSDOFactory factory = null;

            bool bListCreated = false;

            System.Diagnostics.Debug.Assert(hostcon != null);
            if (hostcon == null)
            {
                return;
            }

            // A list already holding implicit entries is taken as loaded; otherwise it is reloaded
            // with them, the full copy goes to the factory and implicit entries are removed from
            // SDOList.
            foreach (ODObject obj in _lSdoList)
            {
                if(obj.eSDOType == SDOType.Default)
                {
                    bListCreated = true;
                    break;
                }
            }
            if (bListCreated)
            {
                allSDOs = _lSdoList;
            }
            else
            {
                _lSdoList = LoadSDOFromConfig03050000(true, false);
                allSDOs = new List<ODObject>(_lSdoList);

                List<ODObject> toRemove = new List<ODObject>();

                foreach (ODObject obj in _lSdoList)
                {
                    if (obj.eSDOType == SDOType.Default)
                    {
                        toRemove.Add(obj);
                    }
                }

                foreach (ODObject obj in toRemove)
                {
                    _lSdoList.Remove(obj);
                }
            }

            // Built over all SDOs, including the implicit ones removed above, before anything is
            // generated.
            factory = new ImplicitSDOFactory(allSDOs);

            //IF IS MASTER
            CreateGeneralParams(factory, ref listGeneralParams);

            //CREATE ALL MAPPINGS
            CreateMappingParams(factory, ref listMappingParams);

            CreateSafetySRDOs(factory, ref listMappingParams);

            //save it to xml
            IParameterSet2 pset = null;
            IStringTable st = null;
            try
            {
                pset = hostcon.HostParameterSet as IParameterSet2;
                st = pset.StringTable;
            }
            catch
            { }


            UpdateDownloadSDOVariable(hostcon);
            UInt32 uiSDONumber = 0;
            // Expected total after regeneration; stored SDOs above it from the previous count are
            // removed first.
            UInt32 uiActSDONumberOfSDO = (uint)(listGeneralParams.Count + listMappingParams.Count + _lSdoList.Count);

            if (hostcon.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
            {
                string sValue = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS).Value;
                if (sValue != null && sValue != "")
                {
                    UInt32.TryParse(sValue, out uiSDONumber);
                }
            }
            for (UInt32 i = uiActSDONumberOfSDO; i < uiSDONumber; i++)
            {
                long lSDOParamId = CANConstants.CAN_SDO_START_ADDRESS + i;
                if (hostcon.HostParameterSet.Contains(lSDOParamId))
                {
                    hostcon.HostParameterSet.RemoveParameter(lSDOParamId);
                }

                lSDOParamId = CANConstants.CAN_SDO_VALUE_START_ADDRESS + i;
                if (hostcon.HostParameterSet.Contains(lSDOParamId))
                {
                    hostcon.HostParameterSet.RemoveParameter(lSDOParamId);
                }
            }

            if (pset != null)
            {
                IParameterSection2 section = ParameterHelper.GetOrCreateSection(pset, null, "SDOs");
                if (section != null)
                {
                    IStringRef stringRefDescription = st.CreateStringRef("", "", "");
                    IStringRef stringRefName;

                    UInt32 uiImplicitCount = 0;

                    IParameterSection2 subSection;
                    IParameterSection2 subSectionMapping;
                    int i = 0;
                    // Index only advances when nothing is removed, because RemoveAt shifts later
                    // entries down; SendBeforeConfig SDOs are saved first, from index 0.
                    while(i < _lSdoList.Count)
                    {
                        ODObject o = _lSdoList[i];

                        if (o.eSDOType == SDOType.Default)
                        {
                            ++iParamCount;
                            _lSdoList.RemoveAt(i);

                        }
                        else
                        {
                            if (o.eSDOType == SDOType.SendBeforeConfig)
                            {
                                ++iParamCount;
                                ++iNormalCount;
                                listNormalSDOs.Add(o);

                                SaveSDOItem03050000(o, uiImplicitCount, pset, section, false);
                                ++uiImplicitCount;
                            }
                            ++i;
                        }
                    }

                    subSection = ParameterHelper.GetOrCreateSection(pset, section, "General parameters");
                    if (subSection != null)
                    {
                        iNormalCount += listGeneralParams.Count;

                        for (i = 0; i < listGeneralParams.Count; ++i)
                        {
                            ODObject o = listGeneralParams[i];

                            listNormalSDOs.Add(o);

                            SaveSDOItem03050000(o, uiImplicitCount, pset, subSection, false);
                            ++uiImplicitCount;
                        }
                    }

                    subSectionMapping = ParameterHelper.GetOrCreateSection(pset, section, "Mapping parameters");
                    if (subSectionMapping != null)
                    {
                        iNormalCount += listMappingParams.Count;

                        for (i = 0; i < listMappingParams.Count; ++i)
                        {
                            ODObject o = listMappingParams[i];

                            listNormalSDOs.Add(o);

                            SaveSDOItem03050000(o, uiImplicitCount, pset, subSectionMapping, false);
                            ++uiImplicitCount;
                        }
                    }

                    for (i = 0; i < _lSdoList.Count; ++i)
                    {
                        ODObject o = _lSdoList[i];

                        // SendBeforeConfig SDOs were already written at the start and are not
                        // written again.
                        if (o.eSDOType != SDOType.SendBeforeConfig)
                        {
                            listNormalSDOs.Add(o);

                            SaveSDOItem03050000(o, uiImplicitCount, pset, section, false);
                            ++uiImplicitCount;
                        }
                    }

                    // If fewer items were written than expected, the parameters between the
                    // written count and the expected total are removed too.
                    if (uiActSDONumberOfSDO > uiImplicitCount)
                    {
                        for (UInt32 uiSDOIndex = uiImplicitCount; uiSDOIndex < uiActSDONumberOfSDO; ++uiSDOIndex)
                        {
                            long lSDOParamId = CANConstants.CAN_SDO_START_ADDRESS + uiSDOIndex;
                            if (hostcon.HostParameterSet.Contains(lSDOParamId))
                            {
                                hostcon.HostParameterSet.RemoveParameter(lSDOParamId);
                            }

                            lSDOParamId = CANConstants.CAN_SDO_VALUE_START_ADDRESS + uiSDOIndex;
                            if (hostcon.HostParameterSet.Contains(lSDOParamId))
                            {
                                hostcon.HostParameterSet.RemoveParameter(lSDOParamId);
                            }
                        }
                    }

                    //count and add the total number of sdo
                    IParameter iParam = pset.GetParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
                    if (iParam == null)
                    {
                        stringRefName = st.CreateStringRef("", "", "Number of SDO");

                        // Created only when the count parameter is really absent, so an existing
                        // parameter is never duplicated.
                        if (!pset.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS))
                        {
                            iParam = pset.AddParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS, stringRefName, stringRefDescription,
                                AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:UINT", section);
                        }
                    }

                    if(iParam != null)
                    {
                        iParam.Value = uiImplicitCount.ToString();
                    }
                    // SDOList now holds exactly the written order, which later jump-line updates
                    // work against.
                    _lSdoList = listNormalSDOs;
                }
            }
        }

        #region convertions

        public static void ConvertTo03050000(IDeviceObject deviceToModify, Version PreviousVersion)
        {
            SDOHelper sdoHelper = new SDOHelper(deviceToModify, false, new EDSFileHelper(deviceToModify.MetaObject));

            sdoHelper.LoadSDOFromConfig(true, false, PreviousVersion);
            sdoHelper.EraseSDOs(false, PreviousVersion);
            sdoHelper.SaveSDOToConfig(new Version(3, 5, 0, 0));
        }

        public static void ConvertTo03050100(IDeviceObject deviceToModify, Version PreviousVersion)
        {
            SDOHelper sdoHelper = new SDOHelper(deviceToModify, false, new EDSFileHelper(deviceToModify.MetaObject));
            IConnector hostcon = CANHelper.GetRemoteDeviceConnector(deviceToModify);

            sdoHelper.LoadSDOFromConfig(true, false, PreviousVersion);

            if (PreviousVersion == new Version(3, 5, 0, 0))
            {
                try
                {

                    IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

                    bool bCreateAllSDOs = false;
                    IParameter parSet = hostcon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);
                    if (parSet != null && parSet.SubElements.Contains(CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS))
                    {
                        bCreateAllSDOs = myIecPlc.GetBoolean(parSet.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value);
                    }

                    if (bCreateAllSDOs)
                    {
                        EDSFileHelper helper = new EDSFileHelper(deviceToModify.MetaObject);
                        ObjectDictionary OD = null;
                        bool bHasCreatedAllSDOs = false;

                        foreach (ODObject obj in sdoHelper._lSdoList)
                        {
                            if (obj.eSDOType == SDOType.CreateAllSDO)
                            {
                                bHasCreatedAllSDOs = true;
                                break;
                            }
                        }

                        if (!bHasCreatedAllSDOs)
                        {
                            if (helper != null)
                            {
                                OD = helper.CreateObjectDirectory();
                            }

                            foreach (ODObject sdo in sdoHelper._lSdoList)
                            {
                                if (sdo.eSDOType == SDOType.AlwaysWrite)
                                {
                                    ArrayList alObjects;
                                    ODObject object_sdo;
                                    object objValue_default;
                                    object objValue_sdo;
                                    TypeClass tcType_default;
                                    TypeClass tcType_sdo;


                                    // GetObject by index yields the dictionary entries of that
                                    // object; scanning stops at the first entry with a different
                                    // index.
                                    alObjects = OD.GetObject((int)sdo.uiIndex);

                                    if (alObjects != null)
                                    {
                                        for (int i = 0; i < alObjects.Count; ++i)
                                        {
                                            object_sdo = (ODObject)alObjects[i];
                                            if (object_sdo.uiIndex != sdo.uiIndex)
                                            {
                                                break;
                                            }

                                            if (object_sdo.usSubIndex == sdo.usSubIndex)
                                            {
                                                // Equal text marks the SDO at once; otherwise both
                                                // literals are parsed and compared by type, so
                                                // "16#0A" and "10" both give 10 and match.
                                                if (object_sdo.sDefault == sdo.sValue)
                                                {
                                                    sdo.eSDOType = SDOType.CreateAllSDO;
                                                    break;	//initial value is the same as default. keep createallsdo type
                                                }
                                                else
                                                {
                                                    //compare values
                                                    try
                                                    {
                                                        myIecPlc.GetLiteralValue(object_sdo.sDefault, out objValue_default, out tcType_default);
                                                        myIecPlc.GetLiteralValue(sdo.sValue, out objValue_sdo, out tcType_sdo);
                                                        if (object_sdo.IsSignedType)
                                                        {
                                                            int iDefValue = System.Convert.ToInt32(objValue_default);
                                                            int iValue = System.Convert.ToInt32(objValue_sdo);
                                                            if (iDefValue == iValue)
                                                            {
                                                                sdo.eSDOType = SDOType.CreateAllSDO;
                                                            }
                                                        }
                                                        else if (object_sdo.eDataType == TypeClass.REAL)
                                                        {
                                                            float fDefValue = System.Convert.ToSingle(objValue_default);
                                                            float fValue = System.Convert.ToSingle(objValue_sdo);

                                                            if (fDefValue == fValue)
                                                            {
                                                                sdo.eSDOType = SDOType.CreateAllSDO;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            uint uiDefValue = System.Convert.ToUInt32(objValue_default);
                                                            uint uiValue = System.Convert.ToUInt32(objValue_sdo);

                                                            if (uiDefValue == uiValue)
                                                            {
                                                                sdo.eSDOType = SDOType.CreateAllSDO;
                                                            }
                                                        }
                                                        // Only the first matching sub-index is compared;
                                                        // values that cannot be parsed leave the SDO as
                                                        // AlwaysWrite.
                                                        break;
                                                    }
                                                    catch // sdo cannot be compared with object value
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            sdoHelper.EraseSDOs(false, PreviousVersion);
            // The count parameter belongs to the old layout only; the array layout saved next does
            // not write it.
            hostcon.HostParameterSet.RemoveParameter(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS);
            sdoHelper.SaveSDOToConfig(new Version(3, 5, 1, 0));
        }

        /// <summary>
        /// With bCreateAllSDOs true, adds an SDO for every writable manufacturer-specific EDS value
        /// not already in the list. With false, removes the CreateAllSDO entries again, shifting
        /// jump lines or comparing values against EDS defaults depending on the configuration
        /// version. The result is saved in the device's current layout.
        /// </summary>
        public static void CreateAllSDOs(IDeviceObject deviceToModify, EDSFileHelper edsHelper, bool bCreateAllSDOs)
        {
            if (deviceToModify == null)
            {
                return;
            }

            if (edsHelper == null)
            {
                edsHelper = new EDSFileHelper(deviceToModify.MetaObject);
            }

            if (edsHelper == null)
            {
                return;
            }

            ObjectDictionary OD = edsHelper.CreateObjectDirectory();
            IConverterFromIEC myIecPlc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // Loads the stored list including implicit entries, so they are saved back unchanged.
            SDOHelper _sdoHelper = new SDOHelper(deviceToModify, true, true, false, edsHelper);

            if (bCreateAllSDOs)
            {
                HashSet<uint> sdoIndexTable = new HashSet<uint>();
                HashSet<string> sdoList = new HashSet<string>();

                if (OD == null)
                {
                    return;
                }

                foreach (ODObject sdo in _sdoHelper.SDOList)
                {
                    if (sdo.uiIndex >= 0x2000) // Manufacturer specific Parameter
                    {
                        // Keys combine decimal index and sub-index, e.g. 16#2000 sub-index 1 gives
                        // "8192_1"; the index set is a quick pre-check before the key lookup.
                        sdoList.Add(sdo.uiIndex.ToString() + "_" + sdo.usSubIndex.ToString());
                        sdoIndexTable.Add(sdo.uiIndex);
                    }
                }

                foreach (ODObject setSdo in GetCreateAllSDOList(OD))
                {
                    bool bFound = false;
                    if (sdoIndexTable.Contains(setSdo.uiIndex))
                    {
                        bFound = sdoList.Contains(setSdo.uiIndex.ToString() + "_" + setSdo.usSubIndex.ToString());
                    }
                    if (!bFound)
                    {
                        _sdoHelper.SDOList.Add(setSdo);
                    }
                }
            }
            else
            {
                bool bUseOldImpl = false;
                // The version is read from the CANopen manager device, not from this device.
                Version configVersion = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(deviceToModify));
                List<ODObject> newSdoList = new List<ODObject>();
                if (configVersion == new Version(3, 5, 0, 0))
                {
                    foreach (ODObject ch_sdo in _sdoHelper.SDOList)
                    {
                        if (ch_sdo.eSDOType == SDOType.CreateAllSDO)
                        {
                            bUseOldImpl = true;
                            break;
                        }
                    }
                }
                else
                {
                    bUseOldImpl = true;
                }

                int iOffset = 0;
                if (bUseOldImpl)
                {
                    foreach (ODObject ch_sdo in _sdoHelper.SDOList)
                    {
                        if (ch_sdo.eSDOType != SDOType.CreateAllSDO)
                        {
                            if (ch_sdo.eSDOType == SDOType.AlwaysWrite && ch_sdo.uiJumpLine != 0)
                            {
                                // Each removed CreateAllSDO entry lowers later user jump lines by
                                // one. After two removed entries a jump line of 5 becomes 3.
                                ch_sdo.uiJumpLine = (uint)(ch_sdo.uiJumpLine + iOffset);
                            }
                            newSdoList.Add(ch_sdo);
                        }
                        else
                        {
                            iOffset = iOffset - 1;
                        }
                    }
                }
                else
                {
                    if (OD == null)
                    {
                        return;
                    }

                    foreach (ODObject ch_sdo in _sdoHelper.SDOList)
                    {
                        // Only AlwaysWrite SDOs are filtered; SDOs of other types are copied as
                        // they are.
                        if (ch_sdo.eSDOType != SDOType.AlwaysWrite)
                        {
                            newSdoList.Add(ch_sdo);
                            continue;
                        }

                        ArrayList alObjects;
                        ODObject object_sdo;
                        object objValue_default;
                        object objValue_sdo;
                        TypeClass tcType_default;
                        TypeClass tcType_sdo;


                        alObjects = OD.GetObject((int)ch_sdo.uiIndex);

                        if (alObjects != null)
                        {
                            for (int i = 0; i < alObjects.Count; ++i)
                            {
                                object_sdo = (ODObject)alObjects[i];
                                // Matches on sub-index only within the entries returned for this
                                // index.
                                if (object_sdo.usSubIndex != ch_sdo.usSubIndex)
                                {
                                    continue;
                                }

                                // A value identical to the default drops the SDO, and so does an
                                // index or sub-index absent from the dictionary.
                                if (object_sdo.sDefault == ch_sdo.sValue)
                                {
                                    break;
                                }
                                else
                                {
                                    //compare values
                                    try
                                    {
                                        myIecPlc.GetLiteralValue(object_sdo.sDefault, out objValue_default, out tcType_default);
                                        myIecPlc.GetLiteralValue(ch_sdo.sValue, out objValue_sdo, out tcType_sdo);
                                        if (object_sdo.IsSignedType)
                                        {
                                            int iDefValue = System.Convert.ToInt32(objValue_default);
                                            int iValue = System.Convert.ToInt32(objValue_sdo);
                                            if (iDefValue != iValue)
                                            {
                                                newSdoList.Add(ch_sdo);
                                            }
                                        }
                                        else if (object_sdo.eDataType == TypeClass.REAL)
                                        {
                                            float fDefValue = System.Convert.ToSingle(objValue_default);
                                            float fValue = System.Convert.ToSingle(objValue_sdo);

                                            if (fDefValue != fValue)
                                            {
                                                newSdoList.Add(ch_sdo);
                                            }
                                        }
                                        else
                                        {
                                            uint uiDefValue = System.Convert.ToUInt32(objValue_default);
                                            uint uiValue = System.Convert.ToUInt32(objValue_sdo);

                                            if (uiDefValue != uiValue)
                                            {
                                                newSdoList.Add(ch_sdo);
                                            }
                                        }
                                        // Only the first matching sub-index decides; a parse
                                        // failure keeps the SDO, since it cannot be shown equal to
                                        // the default.
                                        break;
                                    }
                                    catch
                                    {
                                        newSdoList.Add(ch_sdo);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                _sdoHelper.SDOList = newSdoList;
            }

            // Jump lines are refreshed inside the save, after entries were added or removed.
            _sdoHelper.SaveSDOToConfig();
        }

        #endregion

        /// <summary>
        /// Collects writable dictionary entries from 16#2000 upward with 1 to 32 bits and a
        /// non-empty value, marked CreateAllSDO. The dictionary's own objects are changed in place,
        /// not copied.
        /// </summary>
        public static List<ODObject> GetCreateAllSDOList(ObjectDictionary OD)
        {
            List<ODObject> CreateAllList = new List<ODObject>();

            if (OD != null)
            {
                foreach (ArrayList list in OD.ObjectList)
                {
                    foreach (ODObject od in list)
                    {
                        // Each object list holds the entries of one index, so one entry below
                        // 16#2000 ends that whole list.
                        if (od.uiIndex < 0x2000)
                            break;	//manufacturer specific

                        if (od.bIsWritable && od.uiBitSize > 0 && od.uiBitSize <= 32 && !string.IsNullOrEmpty(od.sValue))
                        {
                            // Bit size is rounded up to whole bytes, e.g. 1 becomes 8 and 12
                            // becomes ((12 + 7) / 8) * 8 = 16.
                            od.uiBitSize = ((od.uiBitSize + 7) / 8) * 8;
                            od.eSDOType = SDOType.CreateAllSDO;

                            CreateAllList.Add(od);
                        }
                    }
                }
            }
            return CreateAllList;
        }
        #endregion
    }
}
