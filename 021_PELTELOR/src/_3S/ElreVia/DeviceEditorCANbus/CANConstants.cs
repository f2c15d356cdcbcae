using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Constant text and Guids for CAN-Extensions
    /// </summary>
    public abstract class CANConstants
    {
        /// <summary>
        /// These two ids are const, unlike most members here, so their values are compiled into
        /// every assembly that reads them. Changing one needs those assemblies rebuilt as well,
        /// while a static readonly value is read at run time. They take the values right after
        /// CAN_CANMANAGERNODEID (0x0120).
        /// </summary>
        public const uint CAN_TIMEPRODUCERCOBID = 0x0122;
        public const uint CAN_TIMEPRODUCERINTERVALL = 0x0123;

        ///<summary> Guid for the check of the vendor id. </summary>
        public const uint CAN_DEVICE_CHECKVENDORDID = 0x11018010;

        ///<summary> Guid for the check of the product number. </summary>
        public const uint CAN_DEVICE_CHECKPRODUCTNUMBER = 0x11018020;

        ///<summary> Guid for the check of the revision number. </summary>
        public const uint CAN_DEVICE_CHECKREVISIONNUMBER = 0x11018030;

        /// <summary>
        /// Member names inside the PDO structures. CAN_PARAMETER_PDO_INDEX and
        /// CAN_PARAMETER_PDO_MAPPING_INDEX hold the same text "Index", as does
        /// CAN_PARAMETER_SDO_INDEX. A lookup by either name finds the same member name.
        /// </summary>
        public const string CAN_PARAMETER_PDO_INDEX = "Index";
        public const string CAN_PARAMETER_PDO_SUBINDEX = "Subindex";
        public const string CAN_PARAMETER_PDO_STARTBIT = "Startbit";
        public const string CAN_PARAMETER_PDO_ENDBIT = "Endbit";
        public const string CAN_PARAMETER_PDO_MAPPING_INDEX = "Index";
        /// <summary>
        /// "SubIndex" differs from CAN_PARAMETER_PDO_SUBINDEX ("Subindex") only in the capital I.
        /// Keep each spelling as it is, because a name is matched against the exact text.
        /// </summary>
        public const string CAN_PARAMETER_PDO_MAPPING_SUBINDEX = "SubIndex";
        public const string CAN_PARAMETER_PDO_MAPPING_OBJECTLENGTH = "ObjectLength";

        #region Constants CAN Objects
        ///<summary> Guid for CAN bus Object. </summary>
        public static readonly int CAN_TYPE = 15;

        ///<summary> Guid for CANopenManager Object. </summary>
        public static readonly int CANOPEN_MANAGER = 16;

        ///<summary> Guid for CANopen Local Device Object. </summary>
        public static readonly int LOCAL_DEVICE = 17;

        ///<summary> Guid for CANopen Remote Device Object. </summary>
        public static readonly int REMOTE_DEVICE = 18;

        ///<summary> Guid for CANopen Module Object. </summary>
        public static readonly int CAN_MODULE = 19;

        ///<summary> Guid for CANopen Safe Remote Device Object. (Notused right now) </summary>
        public static readonly int SAFE_REMOTE_DEVICE = 21;

        ///<summary> Guid for device module connection point. </summary>
        public static readonly int CAN_DEVICE_MODULE_CONTYPE = 257;

        ///<summary> Takes string for device module connection point. </summary>
        public static readonly string CANMODULE_INTERFACE_NAME = "CANopen-Module";

        #endregion

        #region Constants CAN bus
        ///<summary> Guid for supported baudrates. </summary>
        public static readonly uint CAN_CANBUS_BAUDRATE = 0x0000;

        ///<summary> Guid for associated netvar list. </summary>
        public static readonly uint CAN_CANBUS_NETID = 0x0002;

        ///<summary> Guid for the list with supported baudrates</summary>
        public static readonly uint CAN_SUPPORTED_BAUDRATES = 0x0003;

        ///<summary> Guid for support of blocking FDT-Standard interface, Default is false. </summary>
        public static readonly uint CAN_CANBUS_FDTBLOCKACCESS = 0x1000;

        #endregion

        #region Constants CAN Manager

        ///<summary> Guid to suppress automatically generated code for @@ParameterCANManager1006. </summary>
        public static readonly uint CAN_SUPPRESS1006H = 0x00FF;

        ///<summary> Guid for synch period. </summary>
        public static readonly uint CAN_SYNCPERIOD = 0x0100;

        ///<summary> Guid for synch enable flag. </summary>
        public static readonly uint CAN_SYNCENABLE = 0x0101;

        ///<summary> Guid for synch COB-ID. </summary>
        public static readonly uint CAN_SYNCCOBID = 0x0102;

        ///<summary> Guid for synch window length. </summary>
        public static readonly uint CAN_SYNCWINDOWLENGTH = 0x0103;

        ///<summary> Guid for synch enable consumer flag. </summary>
        public static readonly uint CAN_SYNCENABLECONSUMER = 0x0104;
        ///<summary> Guid for automatic start flag. </summary>
        public static readonly uint CAN_AUTOSTART = 0x0105;

        ///<summary> Guid for start remote device flag. </summary>
        public static readonly uint CAN_START_SLAVES = 0x0106;

        /// <summary>Guid for NMT start all flag</summary>
        public static readonly uint CAN_NMT_START_ALL = 0x0107;

        ///<summary> Guid for flag to optionally start node guarding. </summary>
        public static readonly uint CAN_OPTIONAL_SLAVE_POLLING = 0x0108;
        
        ///<summary> Guid for flag NMT error behaviour control. </summary>
        public static readonly uint CAN_NMT_ERROR_BEHAVIOUR = 0x0109;

        ///<summary> Guid for the heartbeat producer time... </summary>
        public static readonly uint CAN_HEARRTBEATTIME = 0x0110;

        ///<summary> Guid for the heartbeat enable flag. </summary>
        public static readonly uint CAN_HEARTBEATENABLE = 0x0111;

        ///<summary> Guid for the heartbeat nodeid. </summary>
        public static readonly uint CAN_HEARRTBEATNODEID = 0x0112;

        ///<summary> Guid for the heartbeat ratio. </summary>
        public static readonly uint CAN_HEARRTBEATRATIO = 0x0113;

        /// <summary>Guid for optional device default</summary>
        public static readonly uint CAN_OPTIONAL_DEVICE_DEFAULT = 0x0114;
        /// <summary>Guid for SDO Timeout default</summary>
        public static readonly uint CAN_SDOTIMEOUT_DEFAULT = 0x0115;
        /// <summary>Guid for Reset node default</summary>
        public static readonly uint CAN_RESETNODE_DEFAULT = 0x0116;
        /// <summary>Guid for preferred supervising mechanism</summary>
        public static readonly uint CAN_PREFERRED_SUPERVISING_MECHANISM = 0x0117;
        /// <summary>Guid for Emergency default</summary>
        public static readonly uint CAN_EMCY_DEFAULT = 0x0118;
        /// <summary>Guid for Activate Expert Settings default</summary>
        public static readonly uint CAN_EXPERTSETTINGS_DEFAULT = 0x0119;
        /// <summary>Guid for Support Device Scanning default</summary>
        public static readonly uint CAN_SUPPORTDEVICESCAN = 0x011A;
        /// <summary>Guid for ExplicitDeactivatePDOs default</summary>
        public static readonly uint CAN_EXPLICITDEACTIVATINGPDOS_DEFAULT = 0x011B;

        ///<summary> Guid for csv definition for additional manager features. </summary>
        public static readonly uint CAN_SUPPORTED_FEATURES = 0x011F;


        ///<summary> Flag in SupportedFeatures to turn off generation of conditional compile-statements. </summary>
        public static readonly uint CAN_DISABLE_CONDITIONALCOMPILE = 0x1000;
        ///<summary> Flag in SupportedFeatures to turn off generation of diagnostically strings. </summary>
        public static readonly uint CAN_DISABLE_DIAGSTRINGS = 0x1001;


        ///<summary> Guid for data element "CANManager - CANopen NodeID". </summary>
        public static readonly uint CAN_CANMANAGERNODEID = 0x0120;
        #endregion

        #region Constants Remote Devices
        /// <summary> Guid for downward compilation of config version. </summary>
        public static readonly uint CAN_REQUIREDCONFIG_VERSION = 0x0000;

        ///<summary> Guid for config version. </summary>
        public static readonly uint CAN_CONFIG_VERSION = 0x70001000;


        ///<summary> Guid for list with supported functionality in the devicemodules </summary>
        public static readonly uint CAN_DEVICE_SUPPORTEDFUNCTIONS = 0x0000;

        ///<summary> Guid for process data element "NodeID". </summary>
        public static readonly uint CAN_DEVICE_NODEID = 0x0001;

        ///<summary> Guid for process data element "GeneralOptions". </summary>
        public static readonly uint CAN_DEVICE_GENERALOPTIONS = 0x0002;

        ///<summary> Guid for process data element "Granularity". </summary>
        public static readonly uint CAN_DEVICE_GRANULARITY = 0x0003;

        ///<summary> Guid for process data element "NrOfRxPDO". </summary>
        public static readonly uint CAN_DEVICE_NROFRXPDO = 0x0004;

        ///<summary> Guid for process data element "NrOfTxPDO". </summary>
        public static readonly uint CAN_DEVICE_NROFTXPDO = 0x0005;

        // HostParameterSet ID's
        ///<summary> Guid for HostParameterSet "NODEIDSAVED". </summary>
        public static readonly uint CAN_DEVICE_NODEIDSAVED = 0x0010;
        ///<summary> Takes the string instead of the Guid for "NODEIDSAVED". </summary>
        public static readonly string CAN_PARAMETER_NODEIDSAVED = "NODEIDSAVED";

        /// <summary> Guid for HostParameterSet "SDOTimeout".</summary>
        public static readonly uint CAN_DEVICE_SDOTIMEOUT = 0x0011;

        /// <summary>Guid for device property the baudrate configured in ccfile.</summary>
        public static readonly uint CAN_DEVICE_CONFIGURED_BAUDRATE = 0x0012;
        ///<summary> Takes the string instead of the Guid for "SDO Timeout". </summary>

        public static readonly string CAN_PARAMETER_SDOTIMEOUT = "SDO Timeout";

        /// <summary> Guid for HostParameterSet "ExplicitDeactivateTPDO".</summary>
        public static readonly uint CAN_DEVICE_EXPLICITDEACTIVATEPDO = 0x0013;

        ///<summary> Consumer timeouts of SYNC, EMCY and TIME that a device may hold. </summary>
        public static readonly uint CAN_DEVICE_SYNCTIMEOUTCONSUMER = 0x0014;
        public static readonly uint CAN_DEVICE_EMCYTIMEOUTCONSUMER = 0x0015;
        public static readonly uint CAN_DEVICE_TIMESTAMPTIMEOUTCONSUMER = 0x0016;

        /// <summary>Alternative way of updating a device</summary>
        public static readonly string CAN_PARAMETER_UPDATE_ID_MISMATCH = "DeviceUpdateIDMismatch";

        /// <summary>Emcy id number mismatch allowed.</summary>
        public static readonly uint CAN_DEVICE_UPDATE_ID_MISMATCH = 0x0019;

        /// <summary>Takes the string instead of the Guid for "ExplicitDeactivatePDOs". </summary>
        public static readonly string CAN_PARAMETER_EXPLICITDEACTIVATEPDO = "ExplicitDeactivatePDOs";

        /// <summary>Guid for Disable Generate I/O Mapping.</summary>
        public static readonly uint DISABLEGENERATEIOMAPPING_ID = 0x0020;

        /// <summary>Guid for diagnostic type module</summary>
        public static readonly uint MODULE_DIAG_TYPE_ID = 33;

        /// <summary>Guid for supported RxPdos in the Remote Device</summary>
        public static readonly int CAN_DEVICE_SUPPORTED_RPDOS = 0035;

        /// <summary>Guid for supported TxPdos in the Remote Device</summary>
        public static readonly int CAN_DEVICE_SUPPORTED_TPDOS = 0036;

        /// <summary>
        /// use expert settings if true.
        /// </summary>
        public static readonly uint CAN_DEVICE_EXPERTSETTINGS = 0x0200;
        /// <summary>
        /// use expert settings if true.
        /// </summary>
        public static readonly string CAN_PARAMETER_EXPERTSETTINGS = "EXPERTSETTINGS";


        /// <summary>
        /// use autoconfig for pdo mapping and communication parameter if true.
        /// </summary>
        public static readonly uint CAN_PDO_AUTOCONFIG = 0x0100;
        #endregion

        #region Constants Objects Dictionary (OD)

        ///<summary> Guid for object "Device type". </summary>
        public static readonly uint CAN_DEVICE_DEVICETYPE = 0x1000000;

        ///<summary> Guid for object "Sync". </summary>
        public static readonly uint CAN_DEVICE_SYNC = 0x1005000;

        ///<summary> Guid for object "SyncWindowLength". </summary>
        public static readonly uint CAN_DEVICE_SYNCWINDOWLENGTH = 0x1007000;

        ///<summary> Guid for object "Nodeguarding". </summary>
        public static readonly uint CAN_DEVICE_NODEGUARDING = 0x100C000;

        ///<summary> Guid for object "Emergency". </summary>
        public static readonly uint CAN_DEVICE_EMERGENCY = 0x1014000;

        ///<summary> Guid for object "Generic EMCY Producer". </summary>
        public static readonly uint CAN_DEVICE_GENERICEMCYCOBID = 0x1014001;

        ///<summary> Guid for object "Emergency inhibit time". </summary>
        public static readonly uint CAN_DEVICE_EMCYINHIBITTIME = 0x1015000;

        ///<summary> Guid for object "Heartbeat producer time". </summary>
        public static readonly uint CAN_DEVICE_HEARTBEATPRODUCERTIME = 0x1017000;

        /// <summary> Guid for Object "Reset Node". </summary>
        public static readonly uint CAN_DEVICE_RESETNODE_SUBINDEX = 0x1011000;

        /// <summary> Guid for Object "TimeStamp". </summary>
        public static readonly uint CAN_DEVICE_TIMESTAMP = 0x1012000;


        ///<summary> Guid for object "Heartbeat consumer nodeid:1". </summary>
        public static readonly uint CAN_DEVICE_HEARTBEATCONSUMER1 = 0x11016010;

        ///<summary> Guid for object "Heartbeat consumer nodeid:127". </summary>
        public static readonly uint CAN_DEVICE_HEARTBEATCONSUMER127 = 0x110167F0;

        ///<summary> Guid for object " SDO server channel config". </summary>
        public static readonly uint CAN_SDOCHANNEL_CONFIGLENGTH = 0x1200000;

        ///<summary> Guid for object "SDO server channel config". </summary>
        public static readonly uint CAN_SDOCHANNEL_CONFIG = 0x1200001;

        /// <summary>Number of supported RxPDOs.</summary>
        public static readonly uint CAN_PDORECEIVE_NUMBER_SUPPORTED = 4;

        ///<summary> Start address for object "1400-1403" PDO Receive communication parameter in OD. </summary>
        public static readonly uint CAN_PDORECEIVE_START_ADDRESS = 0x1400000;

        ///<summary> End address for object "1400-1403" PDO Receive communication parameter in OD. </summary>
        public static readonly uint CAN_PDORECEIVE_END_ADDRESS = 0x15FF001;

        ///<summary> Start address for object "1600-1603" RPDO Mapping parameter in OD. </summary>
        public static readonly uint CAN_PDORECEIVE_MAPPING_START_ADDRESS = 0x11600010;

        ///<summary> End address for object "1600-1603" RPDO Mapping parameter in OD. </summary>
        public static readonly uint CAN_PDORECEIVE_MAPPING_END_ADDRESS = 0x117FFFF1;

        ///<summary> Increment START address for CPMMapping object "1600-1602" in OD. </summary>
        public static readonly uint CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM = 0x10;

        ///<summary> Increment START address for entire PDOMapping object "1600-1603" in OD. </summary>
        public static readonly uint CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO = 0x1000;
        #region Constants TPDO

        /// <summary>Number of supported TxPDOs.</summary>
        public static readonly uint CAN_PDOTRANSMIT_NUMBER_SUPPORTED = 5;

        ///<summary> Start address for object "1800-1803" TxPDO Communication parameter in OD. </summary>
        public static readonly uint CAN_PDOTRANSMIT_START_ADDRESS = 0x1800000;

        ///<summary> End address for object "1800-1803" TxPDO Communication parameter in OD. </summary>
        public static readonly uint CAN_PDOTRANSMIT_END_ADDRESS = 0x19FF001;

        /// <summary>Start address for object "1a00-1a03" TxPDO Mapping parameter in OD. </summary>
        public static readonly uint CAN_PDOTRANSMIT_MAPPING_START_ADDRESS = 0x11A00010;

        ///<summary> End address for object "1a00-1a03" TxPDO Mapping parameter in OD. </summary>
        public static readonly uint CAN_PDOTRANSMIT_MAPPING_END_ADDRESS = 0x11BFFFF1;
        #endregion

        #region Constants SDO
        ///<summary> Start address for used SDO addresses. </summary>
        public static readonly uint CAN_NUMBER_OF_SDO_ADDRESS = 0x20000000;

        ///<summary> Start address for the list of SDO addresses in OD. </summary>
        public static readonly uint CAN_SDO_START_ADDRESS = 0x20001000;

        ///<summary> Start address for the list of SDO Values in OD. </summary>
        public static readonly uint CAN_SDO_VALUE_START_ADDRESS = 0x20011000;
        #endregion
        #endregion

        #region CAN Extension Constants - Bitfields, Parameter and Structures

        /// <summary> Protocol Timeout for the SDO.</summary>
        public static readonly ulong SDO_PROTOCOL_TIMEOUT = 0x5040000;


        #region Constants in block FLAGS_Options to control additional configuration
        ///<summary> Name of bit field "FLAGS_Options". </summary>
        public static readonly string CAN_BITFIELD_FLAGS_Options = "FLAGS_Options";

        ///<summary> Flag in FLAGS_Options to turn on writing of configuration if @@ParameterUseDCFalways is true. </summary>
        public static readonly string CAN_GENERALOPTIONS_FLAG_DCF_WRITE = "FLAG_DCF_Write";

        ///<summary> Flag in FLAGS_Options to turn on creation of additional SDO server parameter. </summary>
        public static readonly string CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS = "FLAG_CreateAllSDOs";

        ///<summary>Flag in FLAGS_Options to turn on Optional Flag.</summary>
        public static readonly string CAN_GENERALOPTIONS_FLAG_OPTIONAL = "FLAG_Optional";

        ///<summary>Flag in FLAGS_Options to turn on Not support initializing.</summary>
        public static readonly string CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE = "FLAG_NotInitialize";

        ///<summary>Flag in FLAGS_Options to turn on Reset node Flag.</summary>
        public static readonly string CAN_GENERALOPTIONS_FLAG_RESETNODE = "FLAG_ResetNode";
        #endregion

        #region Constants in block FLAGS_SupportedFunctions to control visability and of CANopen object index in OD
        ///<summary> Name of bit field "FLAGS_SupportedFunctions". </summary>
        public static readonly string CAN_BITFIELD_SUPPORTED_FUNCTIONS = "FLAGS_SupportedFunctions";

        /// <summary> Flag in @@ParameterSupportedFunctions to enable/disable nodeguarding support. </summary>
        public static readonly string CAN_SUPPORTED_NODEGUARDING_SUPPORTED = "Nodeguarding_Supported";

        /// <summary> Flag in @@ParameterSupportedFunctions to enable/disable Heartbeat consumer support. </summary>
        public static readonly string CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED = "HeartbeatConsuming_Supported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable Heartbeat producer support. </summary>
        public static readonly string CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED = "HeartbeatProducing_Supported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable TimeStamp object support. </summary>
        public static readonly string CAN_SUPPORTED_TIMESTAMP_SUPPORTED = "TimeStamp_Supported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable 29 bit identifier for TimeStamp object. </summary>
        public static readonly string CAN_SUPPORTED_TIME29BITCOBID = "Time29BitCOBID";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable high resolution Timestamp format support. </summary>
        public static readonly string CAN_SUPPORTED_TIMEHIGHRESOLUTION = "TimeHighResolution";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable Sync support. </summary>
        public static readonly string CAN_SUPPORTED_SYNC_SUPPORTED = "Sync_Supported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable 29 BitCOBID for Sync object. </summary>
        public static readonly string CAN_SUPPORTED_SYNC29BITCOBID = "Sync29BitCOBID";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable SyncWindowLength object. </summary>
        public static readonly string CAN_SUPPORTED_SYNCWINDOWLENGTHAVAILABLE = "SyncWindowLengthAvailable";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable Emergency support. </summary>
        public static readonly string CAN_SUPPORTED_EMCY_SUPPORTED = "EMCY_Supported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/29 bit identifier in Emergency object. </summary>
        public static readonly string CAN_SUPPORTED_EMCY29BITCOBID = "EMCY29BitCOBID";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable Baudratesupport. </summary>
        public static readonly string CAN_SUPPORTED_BAUDRATE_10 = "Baudrate_10";
        /// <summary>
        /// The remaining rates follow the Baudrate_10 pattern, one flag name per rate in
        /// FLAGS_SupportedFunctions. The number is the CAN bit rate in kbit/s, so Baudrate_1000 is
        /// 1 Mbit/s.
        /// </summary>
        public static readonly string CAN_SUPPORTED_BAUDRATE_20 = "Baudrate_20";
        public static readonly string CAN_SUPPORTED_BAUDRATE_50 = "Baudrate_50";
        public static readonly string CAN_SUPPORTED_BAUDRATE_100 = "Baudrate_100";
        public static readonly string CAN_SUPPORTED_BAUDRATE_125 = "Baudrate_125";
        public static readonly string CAN_SUPPORTED_BAUDRATE_250 = "Baudrate_250";
        public static readonly string CAN_SUPPORTED_BAUDRATE_500 = "Baudrate_500";
        public static readonly string CAN_SUPPORTED_BAUDRATE_800 = "Baudrate_800";
        public static readonly string CAN_SUPPORTED_BAUDRATE_1000 = "Baudrate_1000";

        
        /// <summary>
        /// Two further flag names in FLAGS_SupportedFunctions, one for the master role and one for
        /// the slave role of simple boot-up.
        /// </summary>
        public static readonly string CAN_SUPPORTED_SIMPLEBOOTUPMASTER = "SimpleBootupMaster";
        public static readonly string CAN_SUPPORTED_SIMPLEBOOTUPSLAVE = "SimpleBootupSlave";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable RxPDO support. </summary>
        public static readonly string CAN_SUPPORTED_RXPDOS = "RXPDOs";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable TxPDO support. </summary>
        public static readonly string CAN_SUPPORTED_TXPDOS = "TXPDOs";

        ///<summary> Flag in ParameterSupportedFunctions to enable/disable RxPDO mapping modification option. </summary>
        public static readonly string CAN_SUPPORTED_RXPDOMAPPING = "RXPDOMapping";

        ///<summary> Flag in ParameterSupportedFunctions to enable/disable TxPDO mapping modification option. </summary>
        public static readonly string CAN_SUPPORTED_TXPDOMAPPING = "TXPDOMapping";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable dynamically created SDO channel support. </summary>
        public static readonly string CAN_SUPPORTED_DYNAMICCHANNELSSUPPORTED = "DynamicChannelsSupported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable multiple configuration support. </summary>
        public static readonly string CAN_SUPPORTED_GROUPMESSAGINGSUPPORTED = "GroupMessagingSupported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable multiple SDO channel support. </summary>
        public static readonly string CAN_SUPPORTED_MULTIPLESDOCHANNELS = "MultipleSDOChannelsSupported";

        ///<summary> Flag in @@ParameterSupportedFunctions to enable/disable TPDO2 inhibit time modification option. </summary>
        public static readonly string CAN_SUPPORTED_INHIBITTIME_AVAILABLE = "InhibitTimeAvailable";
        #endregion

        #region Constants in connection point Struct_TimeStampParameters
        ///<summary> Name of the structure "Struct_TimeStampParameters". </summary>
        public static readonly string CAN_STRUCT_TIMESTAMP = "Struct_TimeStampParameters";

        ///<summary> Name of parameter "TimeConsumingEnable" in struct. Stored in FLAGS_SupportedFunctions. </summary>
        public static readonly string CAN_TIMESTAMP_TIME_CONSUMING_ENABLE = "TimeConsumingEnable";

        ///<summary> Name of parameter "TimeProducingEnable" in struct. Stored in FLAGS_SupportedFunctions. </summary>
        public static readonly string CAN_TIMESTAMP_TIME_PRODUCING_ENABLE = "TimeProducingEnable";

        ///<summary> Name of parameter "TimeProducingCOBID" in struct. Stored in FLAGS_SupportedFunctions. </summary>
        public static readonly string CAN_TIMESTAMP_TIME_PRODUCING_COBID = "TimeProducingCOBID";
        #endregion

        #region Constants in connection point Struct_NodeGuardingParameters
        ///<summary> Name of the structure "STRUCT_NodeGuardingParameters". </summary>
        public static readonly string CAN_STRUCT_NODEGUARDING = "Struct_NodeGuardingParameters";

        /// <summary> Parameter item "GuardTime" inside STRUCT_NodeGuardingParameters. </summary>
        public static readonly string CAN_NODEGUARDING_GUARDTIME = "GuardTime";

        ///<summary> Parameter item "LifeTimeFactor" inside STRUCT_NodeGuardingParameters. </summary>
        public static readonly string CAN_NODEGUARDING_LIFETIMEFACTOR = "LifeTimeFactor";

        #endregion

        #region Constants in connection point Struct_EMCYParameters
        /// <summary> Name of the structure "STRUCT_EMCYParameters". </summary>
        public static readonly string CAN_STRUCT_EMERGENCY = "Struct_EMCYParameters";

        /// <summary> Parameter item "Emergency Enable" inside STRUCT_EMCYParameters. </summary>
        public static readonly string CAN_EMERGENCY_ENABLE = "EMCYEnable";

        /// <summary> Parameter item "GenericEMCYCOBID" inside STRUCT_EMCYParameters. </summary>
        public static readonly string CAN_EMERGENCY_GENERICEMCYCOBID = "GenericEMCYCOBID";

        /// <summary> Parameter item "EMCYCOBID" inside STRUCT_EMCYParameters. </summary>
        public static readonly string CAN_EMERGENCY_EMCYCOBID = "EMCYCOBID";
        #endregion

        #region Constants in connection point Heartbeat_Consuming
        /// <summary> Parameter item "HeartbeatConsumingNodeID" inside STRUCT_HeartbeatConsumingParameters. </summary>
        public static readonly string CAN_HEARTBEAT_CONSUMING_NODE_ID = "HeartbeatConsumingNodeID";

        /// <summary> Parameter item "HeartbeatTime" inside STRUCT_HeartbeatConsumingParameters. </summary>
        public static readonly string CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME = "HeartbeatTime";

        /// <summary> Name of the structure "STRUCT_HeartbeatConsumingParameters". </summary>
        public static readonly string CAN_STRUCT_HEARTBEAT = "Struct_HeartbeatConsumingParameters";
        #endregion

        #region Constants in connection point Struct_SyncParameters
        ///<summary> Name of the structure "Struct_SyncParameters". </summary>
        public static readonly string CAN_STRUCT_SYNC = "Struct_SyncParameters";

        /// <summary> Parameter item "SyncCOBID" inside Struct_SyncParameters . </summary>
        public static readonly string CAN_SYNC_SYNCCOBID = "SyncCOBID";

        ///<summary> Parameter item "CommCyclePeriod" inside Struct_SyncParameters. </summary>
        public static readonly string CAN_SYNC_COMMCYCLEPERIOD = "CommCyclePeriod";
        #endregion

        #region Constants in EDS editor
        /// <summary> Name of "Generic COBID" EDS Editor Table 1027. </summary>
        public static readonly string CAN_NAME_GENERIC_COBID = "Generic COBID";

        /// <summary> Name of "Process by CANopenManager" EDS Editor Table 1027. </summary>
        public static readonly string CAN_NAME_PROCESS_BY_CANOPENMANAGER = "Process by CANopenManager";

        /// <summary> Name of the node "Settings" under "Diagnostic" or in EDSEditor. </summary>
        public static readonly string CAN_NAME_SETTINGS = "Settings";
        #endregion

        #region Constants in connection point Struct_PDOCommunicationParameter
        /// <summary> Name of the structure "STRUCT_PDOCommunicationParameter". </summary>
        public static readonly string CAN_STRUCT_PDO_COMMUNICATION_PARAMETER = "Struct_PDOCommunicationParameter";
        #endregion

        #region Constants in STRUCT_PDOParameters
        /// <summary> Name of the structure "STRUCT_PDOParameters". </summary>
        public static readonly string CAN_STRUCT_PDO_PARAMETER = "Struct_PDOParameters";
        
        /// <summary> Name of the structure "STRUCT_PDOMappingEntry". </summary>
        public static readonly string CAN_STRUCT_PDO_MAPPING = "Struct_PDOMappingEntry";
        
        /// <summary> Name of the structure "STRUCT_SDOParameters". </summary>
        public static readonly string CAN_STRUCT_SDO = "Struct_SDOParameters";

        /// <summary>Name of the connection point "Index" inside struct @@ParameterStructSDO. </summary>
        public static readonly string CAN_PARAMETER_SDO_INDEX = "Index";

        /// <summary> Name of the connection point "Subindex" inside struct @@ParameterStructSDO. </summary>
        public static readonly string CAN_PARAMETER_SDO_SUBINDEX = "Subindex";

        /// <summary>Name of the connection point "Value" inside struct @@ParameterStructSDO.</summary>
        public static readonly string CAN_PARAMETER_SDO_VALUE = "Value";

        /// <summary>Name of the connection point "Size" inside struct @@ParameterStructSDO.</summary>
        public static readonly string CAN_PARAMETER_SDO_SIZE = "Size";

        /// <summary> Name of connection point "AbortIfError". </summary>
        public static readonly string CAN_PARAMETER_SDO_ABORTIFERROR = "AbortIfError";

        /// <summary> Name of connection point "JumpToLine". </summary>
        public static readonly string CAN_PARAMETER_SDO_JUMPTOLINE = "JumpToLine";

        /// <summary> Name of connection point "Line". </summary>
        public static readonly string CAN_PARAMETER_SDO_LINE = "Line";
        
        /// <summary> Name of bit connection point "Number of Params". </summary>
        public static readonly string CAN_PARAMETER_PDO_NUMBER = "Number of Params";

        /// <summary> Name of bit connection point "FLAGS_PDOParameters". </summary>
        public static readonly string CAN_BITFIELD_PDO_PARAMETER = "FLAGS_PDOParameters";
        
        /// <summary> Name of connection point "COBID". </summary>
        public static readonly string CAN_PARAMETER_PDO_COBID = "COBID";
        
        /// <summary>Name of connection point "Transmission type". </summary>
        public static readonly string CAN_PARAMETER_PDO_TRANSMISSIONTYPE = "TransmissionType";
        
        /// <summary> Name of connection point "Inhibit Time interval". </summary>
        public static readonly string CAN_PARAMETER_PDO_INHIBITTIME = "InhibitTime";
        
        /// <summary> Name of connection point "Event Time interval". </summary>
        public static readonly string CAN_PARAMETER_PDO_EVENTTIME = "EventTimer";
        
        /// <summary> Name of flag item in FLAGS_PDOParameters "PDOParameterAvailable". </summary>
        public static readonly string CAN_PARAMETER_PDO_PARAMETERAVAILABLE = "PDOParameterAvailable";
        
        /// <summary> Name of flag item in FLAGS_PDOParameters "PDOInhibitTimeAvailable". </summary>
        public static readonly string CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE = "PDOInhibitTimeAvailable";

        /// <summary> Name of flag item in FLAGS_PDOParameters "PDOEventTimerAvailable". </summary>
        public static readonly string CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE = "PDOEventTimerAvailable";

        /// <summary> Prefix for common files see @@FileCommonEDS </summary>
        public static readonly string PREFIX_COMMON = "Common";
        public static readonly string INTERFACE_EDS = "EDS";
        public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
        /// <summary>
        /// Evaluates to "Common.File.EDS.NativeDescription"; the char '.' joins as text. Static
        /// initializers run in textual order, so the three parts must stay declared above this
        /// line. If one moved below, it would still be null here and would add nothing, giving a
        /// key such as "Common.File..NativeDescription".
        /// </summary>
        public static readonly string FILEKEY_COMMON_EDS = PREFIX_COMMON + ".File." + INTERFACE_EDS + '.' + FILEID_NATIVEDESCRIPTION;
        #endregion

        #region Constants in connection point Struct_Signed24, Struct_Unsigned24, Struct_Signed40, Struct_Unsigned40, Struct_Signed48, Struct_Unsigned48, Struct_Signed56, Struct_Unsigned56
        /// <summary> Name of the structure "Struct_Signed24". </summary>
        public static readonly string CAN_STRUCT_SIGNED24 = "Struct_Signed24";

        /// <summary>Name of the structure "Struct_Unsigned24".</summary>
        public static readonly string CAN_STRUCT_UNSIGNED24 = "Struct_Unsigned24";

        /// <summary>Name of the structure "Struct_Signed40".</summary>
        public static readonly string CAN_STRUCT_SIGNED40 = "Struct_Signed40";

        /// <summary>Name of the structure "Struct_Unsigned40".</summary>
        public static readonly string CAN_STRUCT_UNSIGNED40 = "Struct_Unsigned40";

        /// <summary> Name of the structure "Struct_Signed48". </summary>
        public static readonly string CAN_STRUCT_SIGNED48 = "Struct_Signed48";

        /// <summary>Name of the structure "Struct_Unsigned48".</summary>
        public static readonly string CAN_STRUCT_UNSIGNED48 = "Struct_Unsigned48";

        /// <summary>Name of the structure "Struct_Signed56".</summary>
        public static readonly string CAN_STRUCT_SIGNED56 = "Struct_Signed56";

        /// <summary> Name of the structure "Struct_Unsigned56". </summary>
        public static readonly string CAN_STRUCT_UNSIGNED56 = "Struct_Unsigned56";
        #endregion

        /// <summary> Default value for lifetime factor. </summary>
        public static readonly int CAN_NODEGUARDING_LIFETIME_DEFAULT = 2;

        /// <summary> Default value for guard time. </summary>
        public static readonly int CAN_NODEGUARDING_GUARDTIME_DEFAULT = 200;

        /// <summary> Default value for producer heartbeat time. </summary>
        public static readonly ushort CAN_HEARTBEATTIME_DEFAULT = 200;

        /// <summary> Default value for heartbeat consumer ratio. </summary>
        public static readonly ushort CAN_HEARTBEATRATIO_DEFAULT = 150;

        #endregion

        #region CANopenStack Constants
        /// <summary>Name of the required CAN support library "PELTELOR CANopenStack".</summary>
        public static readonly string REQUIREDLIB_CANOPENSTACK = "PELTELOR CANopenStack";

        /// <summary> Contains the required CAN support library "CanConfig" </summary>
        public static readonly string REQUIREDLIB_CANCONFIG = "CanConfig";

        /// <summary>Contains the required version of the CAN support library "CanConfig"</summary>
        public static readonly string REQUIREDLIB_CANCONFIG_VERSION = "3.0.0.1";

        /// <summary> Contains the required vendor for the CAN support libraries. </summary>
        public static readonly string REQUIREDLIB_VENDOR_3S = "PELTELOR - Smart Software Solutions GmbH";

        /// <summary> Name of the required CAN support library "FDT_CANOpenDriver". </summary>
        public static readonly string REQUIREDLIB_FDT_CANOPEN_DRIVER = "FDT_CANOpenDriver";

        /// <summary>Contains the required library version of the FDT CANOpen driver </summary>
        public static readonly Version REQUIREDLIB_FDT_CANOPEN_DRIVER_VERSION = new Version("3.4.1.20");

        ///<summary>
        /// Encapsulates functionality for the CAN remote device function block for scanning, initializing and updating.
        ///</summary>
        public static readonly string REMOTEDEVICE_FB_NAME = "CANRemoteDevice";
        /// <summary>
        /// Stored literally, including the $( ) markers; nothing in this class replaces the
        /// placeholder.
        /// </summary>
        public static readonly string REMOTEDEVICE_FB_BASENAME = "$(DeviceName)";
        /// <summary>
        /// Method name that belongs with REMOTEDEVICE_FB_NAME.
        /// </summary>
        public static readonly string REMOTEDEVICE_FB_INITIALIZE_METHOD = "Initialize";
        #endregion

        /// <summary>Range type of nodeid</summary>
        public static readonly string CAN_RANGETYPE_NODEID = "RangeNodeID";

        /// <summary>Range type of granuality</summary>
        public static readonly string CAN_RANGETYPE_GRANULARITY = "RangeGranularity";

        // Common constants
         public static readonly string CAN_STRUCT_BYTE1 = "Item1";
         /// <summary>
         /// The item names run from Item1 (line above) to Item7. At one byte per item, as the
         /// constant names state, seven items hold 56 bits, which covers the widest
         /// Struct_Signed56/Struct_Unsigned56 above. A 24-bit structure needs Item1 to Item3 and a
         /// 40-bit one Item1 to Item5.
         /// </summary>
         public static readonly string CAN_STRUCT_BYTE2 = "Item2";
         public static readonly string CAN_STRUCT_BYTE3 = "Item3";
         public static readonly string CAN_STRUCT_BYTE4 = "Item4";
         public static readonly string CAN_STRUCT_BYTE5 = "Item5";
         public static readonly string CAN_STRUCT_BYTE6 = "Item6";
         public static readonly string CAN_STRUCT_BYTE7 = "Item7";
           

    }
}
