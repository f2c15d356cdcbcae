/*
 * Collects the numeric IDs and text keys that the CIP device editor code shares: device type
 * codes, parameter IDs, range bases for connection, channel and parameter IDs, and the struct,
 * member and section names those parameters use. The class holds no behavior, and every member is
 * const except one static Version field. UpdateParameterFactory compares a device's
 * DeviceIdentification.Type against the scanner and target type codes to decide whether it handles
 * the device, and treats the remote adapter instance ID as a parameter whose old value is kept
 * across updates. Many IDs are built by adding fixed offsets to a shared base, so changing a base
 * moves every ID derived from it.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditor;
	using System.Windows.Forms;

	/// <summary>
	/// Being abstract, the class cannot be instantiated, and its members are reached through the
	/// type name. The value of each const is compiled into the code that uses it, so changing a
	/// value here needs that code to be rebuilt before it sees the change.
	/// </summary>
	public abstract class CIPConstants
	{
        #region Strings
        /// <summary>
        /// LanguageId for German
        /// </summary>
        public const string LANG_DE = "de-de";

        /// <summary>
        /// LanguageId for English
        /// </summary>
        public const string LANG_EN = "en-en";
        #endregion

        public static System.Version targetRequiredConfigVersion = new Version(3,5,6,0);

		/// <summary>
		/// GetMatch in UpdateParameterFactory returns true only when DeviceIdentification.Type
		/// equals DEVICENETSCANNER_TYPE, DEVICENETTARGET_TYPE, ETHERNETIPSCANNER_TYPE or
		/// ETHERNETIPTARGET_TYPE. CANBUS_TYPE and the module and adapter codes below give false
		/// there.
		/// </summary>
		public const int CANBUS_TYPE                                  = 15;
		public const int DEVICENETSCANNER_TYPE                         = 48;
		public const int DEVICENETTARGET_TYPE                          = 49;

		/// <summary>
		/// The value 0x100 is also the value of ETHERNETIPSCANNER_IPADDRESS and
		/// ETHERNETIP_IPADDRESS, so the number alone does not say which of these parameters is
		/// meant.
		/// </summary>
		public const int DEVICENET_NODEID                              = 0x100;
		public const int DEVICENET_UCMM_SUPPORT                        = 0x105;
		public const int DEVICENET_UCMM_GROUP                          = 0x106;
		public const int DEVICENET_FRAG_TIMEOUT                        = 0x107;
		public const int DEVICENET_CONFIGDATAINFO                      = 0x2000;
		/// <summary>
		/// Both IDs are derived from the info ID: the path is 0x2001 and the data is 0x2002, so
		/// moving DEVICENET_CONFIGDATAINFO moves both.
		/// </summary>
		public const int DEVICENET_CONFIGDATAPATH                      = DEVICENET_CONFIGDATAINFO + 1;
		public const int DEVICENET_CONFIGDATA                          = DEVICENET_CONFIGDATAINFO + 2;

		public const int ETHERNETIPSCANNER_TYPE                         = 100;
		public const int ETHERNETIPTARGET_TYPE                          = 101;
		public const int ETHERNETIPMODUL_TYPE                           = 102;
		public const int ETHERNETIPADAPTER_TYPE                         = 120;
        /// <summary>
        /// Compared with == or Equals, these IDs match only the same characters, so the inner space
        /// and the letter case must be kept.
        /// </summary>
        public const string ETHERNETIP_CIFX_SCANNER_DEVICE_ID           = "0000 100A";
		public const string ETHERNETIP_CDS_SCANNER_DEVICE_ID			= "0000 100B";

        public const string PREFIX_COMMON                               = "Common";    
        public const string INTERFACE_EDS                               = "EDS";
        public const string FILEID_NATIVEDESCRIPTION                    = "NativeDescription";
        /// <summary>
        /// The parts are joined at compile time, giving "Common.File.EDS.NativeDescription".
        /// </summary>
        public const string FILEKEY_COMMON_EDS                          = PREFIX_COMMON + ".File." + INTERFACE_EDS + "." + FILEID_NATIVEDESCRIPTION;

		/// <summary>
		/// This is a numeric code and its matching name, and editing one without the other leaves
		/// them out of step.
		/// </summary>
		public const int CIPTARGET_INITIALIZED                          = 16;
		public const string CIPTARGET_INITIALIZED_NAME                  = "INITIALIZED";

		public const int ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS          = 0;
		public const int ETHERNETIPSCANNER_IPADDRESS                    = 0x100;
		public const int ETHERNETIPSCANNER_SUBNETMASK                   = 0x101;
		public const int ETHERNETIPSCANNER_GATEWAYADDRESS               = 0x102;
		public const int ETHERNETIPSCANNER_CONFIGURATION_DEPRECATED     = 0x110;
		public const int ETHERNETIPSCANNER_TCPFLAGS                     = 0x111;
		/// <summary>
		/// MergeParameter keeps the old value for this ID even when the parameter has no write
		/// access. Other read-only parameters return false there and get the default behavior.
		/// </summary>
		public const int ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE        = 0x7D7;
		public const int ETHERNETIPSCANNER_OPTIONS                      = 0x7D8;
		/// <summary>
		/// Any reference to either of these two IDs produces a compiler warning that carries the
		/// message shown.
		/// </summary>
		[Obsolete("Parameter ID has never been registered in FS_DeviceTree! Intersection with other Parameter IDs possible!")]
		public const int ETHERNETIPSCANNER_TOTALCNTINPUTS               = 0x7D9;
		[Obsolete("Parameter ID has never been registered in FS_DeviceTree! Intersection with other Parameter IDs possible!")]
		public const int ETHERNETIPSCANNER_TOTALCNTOUTPUTS              = 0x7DA;

		public const int ETHERNETIP_CONFIG_VERSION                     = 0x70001000;
		public const int ETHERNETIP_REQUIRED_CONFIG_VERSION            = 2009;
		public const int ETHERNETIP_DUMMY                              = 1;
		public const int ETHERNETIP_IPADDRESS                          = 0x0100;
		public const int ETHERNETIP_MACADDRESS                         = 0x0101;
		public const int ETHERNETIP_VENDCODE                           = 0x0200;
		public const int ETHERNETIP_PRODTYPE                           = 0x0201;
		public const int ETHERNETIP_PRODCODE                           = 0x0202;
		public const int ETHERNETIP_MAJREV                             = 0x0203;
		public const int ETHERNETIP_MINREV                             = 0x0204;
		public const int ETHERNETIP_KEYING                             = 0x0205;
		public const int ETHERNETIP_VENDORNAME                         = 0x0206;
		public const int ETHERNETIP_BOOTP                              = 0x0220;
		public const int ETHERNETIP_STOREIP                            = 0x0221;

		/// <summary>
		/// This is the base of the connection ID space. The first EtherNet/IP connection, config
		/// data and path IDs are 0x1000 apart: 0x10000001, 0x10001001 and 0x10002001.
		/// </summary>
		public const int CIP_NUMBEROFCONNECTIONS                       = 0x10000000;
		public const int ETHERNETIP_FIRSTCONNECTION                    = 0x10000001;
		public const int ETHERNETIP_FIRSTCONNECTIONCONFIGDATA          = ETHERNETIP_FIRSTCONNECTION + 0x1000;
		public const int ETHERNETIP_FIRSTCONNECTIONPATH                = ETHERNETIP_FIRSTCONNECTION + 0x2000;

		/// <summary>
		/// The DeviceNet bases sit at 0x10000 steps above CIP_NUMBEROFCONNECTIONS, from 0x10010000
		/// for connections up to 0x10070000 for output channels.
		/// </summary>
		public const int DEVICENET_FIRSTCONNECTION                     = CIP_NUMBEROFCONNECTIONS + 0x10000;
		/// <summary>
		/// For example, 0x10010000 + 0x1000000 = 0x11010000, so one step changes only the top byte.
		/// From a top byte of 0x10, 0x6F steps stay within int range, and one more step would pass
		/// int.MaxValue.
		/// </summary>
		public const int DEVICENET_CONNECTIONINCREMENT                 = 0x1000000; //16Mio (ein Byte danach ist nur noch 1)
		public const int DEVICENET_FIRSTINPUTCONNECTIONENTRY           = CIP_NUMBEROFCONNECTIONS + 0x20000;
		public const int DEVICENET_FIRSTINPUTCONNECTIONPATH            = CIP_NUMBEROFCONNECTIONS + 0x30000;
		public const int DEVICENET_FIRSTOUTPUTCONNECTIONENTRY          = CIP_NUMBEROFCONNECTIONS + 0x40000;
		public const int DEVICENET_FIRSTOUTPUTCONNECTIONPATH           = CIP_NUMBEROFCONNECTIONS + 0x50000;
		public const int DEVICENET_FIRSTINPUTCHANNEL                   = CIP_NUMBEROFCONNECTIONS + 0x60000;
		/// <summary>
		/// With an increment of 1, channel IDs follow on from their base one by one. For example,
		/// two increments from DEVICENET_FIRSTINPUTCHANNEL give 0x10060002.
		/// </summary>
		public const int DEVICENET_INPUTCHANNELINCREMENT               = 0x1;
		public const int DEVICENET_FIRSTOUTPUTCHANNEL                  = CIP_NUMBEROFCONNECTIONS + 0x70000;
		public const int DEVICENET_OUTPUTCHANNELINCREMENT              = 0x1;

		/// <summary>
		/// These bases use the same 0x10000 offsets from CIP_NUMBEROFCONNECTIONS as the DeviceNet
		/// bases. So 0x10010000 here equals DEVICENET_FIRSTCONNECTION, and 0x10020000 equals
		/// DEVICENET_FIRSTINPUTCONNECTIONENTRY.
		/// </summary>
		public const int ETHERNETIP_FIRSTINPUTCHANNEL                  = CIP_NUMBEROFCONNECTIONS + 0x10000;
		public const int ETHERNETIP_FIRSTOUTPUTCHANNEL                 = CIP_NUMBEROFCONNECTIONS + 0x20000;
		public const int ETHERNETIP_FIRSTINPUTPARAM                    = CIP_NUMBEROFCONNECTIONS + 0x30000;
		public const int ETHERNETIP_FIRSTOUTPUTPARAM                   = CIP_NUMBEROFCONNECTIONS + 0x40000;
		public const int ETHERNETIP_FIRSTINPUTCIPBASEPARAMN            = CIP_NUMBEROFCONNECTIONS + 0x50000;
		public const int ETHERNETIP_FIRSTOUTPUTCIPBASEPARAMN           = CIP_NUMBEROFCONNECTIONS + 0x60000;
		public const int ETHERNETIP_FIRSTINPUTCIPPARAMN                = CIP_NUMBEROFCONNECTIONS + 0x70000;
		public const int ETHERNETIP_FIRSTOUTPUTCIPPARAMN               = CIP_NUMBEROFCONNECTIONS + 0x80000;
		/// <summary>
		/// These five IDs count down from one below ETHERNETIP_FIRSTINPUTCHANNEL, from 0x1000FFFF
		/// to 0x1000FFFB. That places them above the EtherNet/IP connection path base at
		/// 0x10002001.
		/// </summary>
		public const int ETHERNETIP_TMPCHANNEL                         = ETHERNETIP_FIRSTINPUTCHANNEL - 1;
		public const int ETHERNETIP_TMPBASEPARAMN                      = ETHERNETIP_FIRSTINPUTCHANNEL - 2;
		public const int ETHERNETIP_SWAPBASEPARAM                      = ETHERNETIP_FIRSTINPUTCHANNEL - 3;
		public const int ETHERNETIP_TMPPARAMN                          = ETHERNETIP_FIRSTINPUTCHANNEL - 4;
		public const int ETHERNETIP_SWAPPARAM                          = ETHERNETIP_FIRSTINPUTCHANNEL - 5;

		/// <summary>
		/// Parameters use the same layout as connections, on a separate 0x20000000 base: the count
		/// is at the base, and the first parameter, path and value IDs follow 0x1000 apart.
		/// </summary>
		public const int ETHERNETIP_NUMBEROFPARAMETERS                 = 0x20000000;
		public const int ETHERNETIP_FIRSTPARAMETER                     = 0x20000001;
		public const int ETHERNETIP_FIRSTPARAMETERPATH                 = 0x20001001;
		public const int ETHERNETIP_FIRSTPARAMETERVALUE                = 0x20002001;

		public const string KEYINGBITFIELD                              = "Keying";
		public const string KEYING_DEVICETYPE                           = "CheckDeviceType";
		public const string KEYING_VENDORCODE                           = "CheckVendorCode";
		public const string KEYING_PRODUCTCODE                          = "CheckProductCode";
		public const string KEYING_MAJORREV                             = "CheckMajorRevision";
		public const string KEYING_MINORREV                             = "CheckMinorRevision";
		public const string KEYING_COMPBIT                              = "CompatibilityBit";

		/// <summary>
		/// Struct type names are each followed by their member names. Several member texts repeat:
		/// "Size" and "PathSize" also appear in the DeviceNet connection entry, and "RPI" appears
		/// in both connection structs. A member name is therefore unique only together with its
		/// struct.
		/// </summary>
		public const string STRUCTCIPPARAMETER                          = "StructCIPParameter";
		public const string CIP_PARAMETER_SIZE                          = "Size";
		public const string CIP_PARAMETER_PATHSIZE                      = "PathSize";
		public const string CIP_PARAMETER_ABORTIFERROR                  = "AbortIfError";
		public const string CIP_PARAMETER_JUMPTOLINE                    = "JumpToLine";
		public const string CIP_PARAMETER_LINE                          = "Line";

		public const string STRUCTETHERNETIPCONNECTION                  = "StructEthernetIPConnection";
		public const string ETHERNETIP_CONNECTION_CONNECTIONNUMBER      = "ConnectionNumber";
		public const string ETHERNETIP_CONNECTION_RPI                   = "RPI";
		public const string ETHERNETIP_CONNECTION_TIMEOUTMULTIPLIER     = "TimeoutMultiplier";
		public const string ETHERNETIP_CONNECTION_OTCONNECTIONPARAMS    = "OTConnectionParams";
		public const string ETHERNETIP_CONNECTION_TOCONNECTIONPARAMS    = "TOConnectionParams";
		public const string ETHERNETIP_CONNECTION_TRANSPORTTYPE         = "TransportType";
		public const string ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITSCANNER = "TransmissionInhibitTimeScanner";
		public const string ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITTARGET = "TransmissionInhibitTimeTarget";
		public const string ETHERNETIP_CONNECTION_CONNECTIONFLAGS       = "ConnectionFlags";
		public const string ETHERNETIP_CONNECTION_CONNECTIONPATHSIZE    = "ConnectionPathSize";
		public const string ETHERNETIP_CONNECTION_CONFIG1SIZE           = "Config1Size";
		public const string ETHERNETIP_CONNECTION_CONFIG2SIZE           = "Config2Size";

		public const string STRUCTDEVICENETCONNECTION                   = "StructDeviceNetConnection";
		public const string DEVICENET_CONNECTION_RPI                    = "RPI";
		public const string DEVICENET_CONNECTION_PROD_INHIBITTIME       = "ProductionInhibitTime";
		public const string DEVICENET_CONNECTION_ACK_TIMER              = "AcknowledgeTimer";
		public const string DEVICENET_CONNECTION_CONNECTIONTYPE         = "ConnectionType";
        public const string DEVICENET_CONNECTION_WATCHDOG_TIMEOUTACTION = "WatchdogTimeoutAction";
        public const string DEVICENET_CONNECTION_USE_OUTPUTBIT          = "UseOutputBit";

		public const string STRUCTDEVICENETCONNECTIONENTRY              = "StructDeviceNetConnectionEntry";
		public const string DEVICENET_CONNECTIONENTRY_ENABLE            = "Enable";
		public const string DEVICENET_CONNECTIONENTRY_PATHSIZE          = "PathSize";
		public const string DEVICENET_CONNECTIONENTRY_SIZE              = "Size";

		public const string STRUCTDEVICENETCONFIGINFO                   = "StructDeviceNetConfigAssemblyInfo";
		public const string DEVICENET_CONFIGINFO_PATHSIZE               = "ConfigPathSize";
		public const string DEVICENET_CONFIGINFO_SIZE                   = "ConfigSize"; 

		/// <summary>
		/// Each name and description pair matches the stName and stDescription arguments of
		/// SectionHelper.GetOrCreateSection. That method finds a section by exact Name, or creates
		/// it from both strings when none is found. The DeviceNet section names below have no
		/// description constant.
		/// </summary>
		public const string ETHERNETIP_PARAMETER_SECTION                = "ParameterSection";
		public const string ETHERNETIP_PARAMETER_SECTION_DESCRIPTION    = "Device parameters";
		public const string CIP_CONNECTION_SECTION                      = "Connections";
		public const string CIP_CONNECTION_SECTION_DESCRIPTION          = "Device connections";
		public const string DEVICENET_CONFIG_SECTION                    = "Configuration";
		public const string DEVICENET_INPUT_SECTION                     = "Input";
		public const string DEVICENET_OUTPUT_SECTION                    = "Output";

		public const string ETHERNETIP_PARAMETER_PATH                   = "ParameterPath";
		public const string ETHERNETIP_CONNECTION_PATH                  = "ConnectionPath";

		public const string LOCAL_BITFIELD_BYTE                         = "TBitFieldByte";
		public const string LOCAL_BITFIELD_WORD                         = "TBitFieldWord";
		public const string LOCAL_BITFIELD_DWORD                        = "TBitFieldDWord";

		/// <summary>
		/// Both prefixes end in ':'. For example, LOCAL_TYPES + LOCAL_BITFIELD_BYTE gives
		/// "localTypes:TBitFieldByte".
		/// </summary>
		public const string LOCAL_TYPES                                 = "localTypes:";
		public const string STANDARD_TYPES                              = "std:";

        /// <summary>
        /// Scaling and linking each have a multiplier, a divisor, a base and an offset name, and
        /// there is a separate support flag for each.
        /// </summary>
        public const string CIP_PARAMN_ENTRY                            = "CIPParamN";
        public const string CIP_BASEPARAMN_ENTRY                        = "CIPBaseParamN";
		public const string CIP_PARAMN_NAME                             = "Name";
        public const string CIP_PARAMN_HELPSTRING                       = "HelpString";
		public const string CIP_PARAMN_READONLY                         = "ReadOnly";
		public const string CIP_PARAMN_BITSIZE                          = "BitSize";
		public const string CIP_PARAMN_DATASIZE                         = "DataSize";
		public const string CIP_PARAMN_DATATYPE                         = "DataType";
		public const string CIP_PARAMN_MINVALUE                         = "MinValue";
		public const string CIP_PARAMN_MAXVALUE                         = "MaxValue";
		public const string CIP_PARAMN_DEFAULTVALUE                     = "DefaultValue";
		public const string CIP_PARAMN_SCALING_MULTIPLIER               = "ScalingMultiplier";
		public const string CIP_PARAMN_SCALING_DIVISOR                  = "ScalingDivisor";
		public const string CIP_PARAMN_SCALING_BASE                     = "ScalingBase";
		public const string CIP_PARAMN_SCALING_OFFSET                   = "ScalingOffset";
		public const string CIP_PARAMN_LINKING_MULTIPLIER               = "LinkingMultiplier";
		public const string CIP_PARAMN_LINKING_DIVISOR                  = "LinkingDivisor";
		public const string CIP_PARAMN_LINKING_BASE                     = "LinkingBase";
		public const string CIP_PARAMN_LINKING_OFFSET                   = "LinkingOffset";
		public const string CIP_PARAMN_SUPPORTS_SCALING                 = "SupportsScaling";
		public const string CIP_PARAMN_SUPPORTS_SCALINGLINKS            = "SupportsScalingLinks";
		
		/// <summary>
		/// This composite format string wraps a value in single quotes: string.Format(IECSTRING,
		/// "abc") gives 'abc'. A quote inside the value is not escaped.
		/// </summary>
		public const string IECSTRING                                   = "'{0}'";
	}
}
