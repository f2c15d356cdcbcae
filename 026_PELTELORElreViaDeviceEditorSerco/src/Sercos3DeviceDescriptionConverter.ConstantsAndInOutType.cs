/*
 * Holds the fixed strings a Sercos3 device description converter uses to name data types, struct
 * parameters and their display labels, plus one shared XML serializer and a small data-type
 * helper. Most parameter groups come in three forms: a raw parameter name, a human-readable
 * display name, and a prefixed name built by joining a group prefix, an underscore and the raw
 * name. The serializer is created lazily for SDDML.Device, with a few properties hidden from XML.
 * InOutType.ConvertTypes maps incoming type names onto a smaller set of standard names, and
 * CreateInOutType adds the "std:" prefix and asks a builder for the matching value type.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	#region class Sercos3DeviceDescriptionConverter

	public partial class Sercos3DeviceDescriptionConverter : PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverter4
	{
		#region properties STD-File

		/// <summary>
		/// Static readonly initializers run in textual order within a file, so this must stay above
		/// every field that concatenates it; moved below them, those fields would see null and
		/// become ":BIT" and the like, because concatenating null adds nothing.
		/// </summary>
		private static readonly string PREFIX_STD = "std";
		/// <summary>
		/// Gives "std:BIT". Each field in this group is the std prefix, a colon and an upper-case
		/// type name, which is the same form CreateInOutType builds at runtime.
		/// </summary>
		public static readonly string PREFIX_STD_BIT = PREFIX_STD + ":" + "BIT";
		public static readonly string PREFIX_STD_BOOL = PREFIX_STD + ":" + "BOOL";
		public static readonly string PREFIX_STD_INT = PREFIX_STD + ":" + "INT";
		public static readonly string PREFIX_STD_SINT = PREFIX_STD + ":" + "SINT";
		public static readonly string PREFIX_STD_DINT = PREFIX_STD + ":" + "DINT";
		public static readonly string PREFIX_STD_UDINT = PREFIX_STD + ":" + "UDINT";
		public static readonly string PREFIX_STD_UINT = PREFIX_STD + ":" + "UINT";
		public static readonly string PREFIX_STD_USINT = PREFIX_STD + ":" + "USINT";
		public static readonly string PREFIX_STD_BYTE = PREFIX_STD + ":" + "BYTE";// standard datatype 8bit
		public static readonly string PREFIX_STD_WORD = PREFIX_STD + ":" + "WORD";// standard datatype 16bit
		public static readonly string PREFIX_STD_DWORD = PREFIX_STD + ":" + "DWORD";// standard datatype 32bit
		public static readonly string PREFIX_STD_LWORD = PREFIX_STD + ":" + "LWORD";// standard datatype 64bit
		public static readonly string PREFIX_STD_STRING = PREFIX_STD + ":" + "STRING";
		/// <summary>
		/// The parentheses and length belong to the type name itself, so this gives the literal
		/// "std:STRING(10)" and is a different name from plain "std:STRING".
		/// </summary>
		public static readonly string PREFIX_STD_STRING10 = PREFIX_STD + ":" + "STRING(10)";
		public static readonly string PREFIX_STD_STRING255 = PREFIX_STD + ":" + "STRING(255)";
		public static readonly string PREFIX_STD_REAL = PREFIX_STD + ":" + "REAL";
		public static readonly string PREFIX_STD_LREAL = PREFIX_STD + ":" + "LREAL";
		
		#endregion properties STD-File

		#region Common User-Defined Files
		
		/// <summary>
		/// Also used as a middle segment in INTERFACE_COMMON_SERCOS3_MODULE below, so changing it
		/// changes that interface name as well.
		/// </summary>
		public static readonly string INTERFACE_SERCOS3 = "Sercos3";
		public static readonly string PREFIX_COMMON = "Common";
		public static readonly string PREFIX_LOCAL = "local";
		public static readonly string PREFIX_LOCAL_TYPES = "localTypes";
		/// <summary>
		/// Gives "Common.SercosIIIMaster", while the module interface below gives
		/// "Common.Sercos3.Module"; the master and slave names spell the bus name in their own
		/// literal rather than using INTERFACE_SERCOS3.
		/// </summary>
		public static readonly string INTERFACE_COMMON_SERCOS3_MASTER = PREFIX_COMMON + "." + "SercosIIIMaster";
		public static readonly string INTERFACE_COMMON_SERCOS3_SLAVE = PREFIX_COMMON + "." + "SercosIIISlave";
		public static readonly string INTERFACE_COMMON_SERCOS3_MODULE = PREFIX_COMMON + "." + INTERFACE_SERCOS3 + "." + "Module";

		#endregion Common User-Defined Files

		#region STRUCTAVAILABLEPARAMS

		/// <summary>
		/// Names the struct whose raw parameter names follow; the prefixed names further down
		/// combine PREFIX_STRUCTAVAILABLEPARAMS with these raw names, not this struct name.
		/// </summary>
		public static readonly string STRUCTAVAILABLEPARAMS = "StructAvailableParams";
		// Parameternames SercosAttributes
		public static readonly string SERCOS_PARAMETER_IDN = "IDN";
		/// <summary>
		/// The raw names in this group are joined with struct prefixes, so a raw value changed here
		/// also changes every prefixed name built from it. SERCOS_PARAMETER_IDN, for example, is
		/// reused by three different struct prefixes.
		/// </summary>
		public static readonly string SERCOS_PARAMETER_IDN_IN = "IDN_IN";
		public static readonly string SERCOS_PARAMETER_IDN_OUT = "IDN_OUT";
		public static readonly string SERCOS_PARAMETER_DEFAULTVALUE = "DefaultValue";
		public static readonly string SERCOS_PARAMETER_MINVALUE = "MinValue";
		public static readonly string SERCOS_PARAMETER_MAXVALUE = "MaxValue";
		public static readonly string SERCOS_PARAMETER_REALTIME = "Realtime";
		public static readonly string SERCOS_PARAMETER_WRITABLE = "Writable";
		public static readonly string SERCOS_PARAMETER_READABLE = "Readable";
		public static readonly string SERCOS_PARAMETER_PHASE2WRITEABLE = "Phase2Writeable";
		public static readonly string SERCOS_PARAMETER_PHASE3WRITEABLE = "Phase3Writeable";
		public static readonly string SERCOS_PARAMETER_PHASE4WRITEABLE = "Phase4Writeable";
		public static readonly string SERCOS_PARAMETER_DATATYPE = "DataType";
		public static readonly string SERCOS_PARAMETER_DIMENSION = "Dimension";
		public static readonly string SERCOS_PARAMETER_SERCOSATTRIBUTE = "SercosAttribute";

		//Properties-Display-Names
		public static readonly string SERCOS_NAME_IDN = "IDN";
		/// <summary>
		/// Display labels pair with the raw parameter names above by suffix. Only some labels
		/// differ from their raw names: IDN, IDN_IN, IDN_OUT and Dimension are identical, while
		/// DefaultValue becomes "Default Value".
		/// </summary>
		public static readonly string SERCOS_NAME_IDN_IN = "IDN_IN";
		public static readonly string SERCOS_NAME_IDN_OUT = "IDN_OUT";
		public static readonly string SERCOS_NAME_DEFAULTVALUE = "Default Value";
		public static readonly string SERCOS_NAME_MINVALUE = "Minimum Value";
		public static readonly string SERCOS_NAME_MAXVALUE = "Maximum Value";
		public static readonly string SERCOS_NAME_REALTIME = "Realtime access";
		public static readonly string SERCOS_NAME_WRITABLE = "IDN is writable";
		public static readonly string SERCOS_NAME_READABLE = "IDN is readable";
		public static readonly string SERCOS_NAME_PHASE2WRITEABLE = "IDN is writeable in phase 2";
		public static readonly string SERCOS_NAME_PHASE3WRITEABLE = "IDN is writeable in phase 3";
		public static readonly string SERCOS_NAME_PHASE4WRITEABLE = "IDN is writeable in phase 4";
		public static readonly string SERCOS_NAME_DATATYPE = "Datatype";
		public static readonly string SERCOS_NAME_DIMENSION = "Dimension";
		public static readonly string SERCOS_NAME_SERCOSATTRIBUTE = "SercosAttribute";

		//prefix names for StructAvailableParams
		public static readonly string PREFIX_STRUCTAVAILABLEPARAMS = "AvailableParams";
		// StructAvailableParams with prefix
		public static readonly string SERCOS3_PREFX_PARAMETER_IDN = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_IDN;
		/// <summary>
		/// Gives "AvailableParams_DefaultValue"; every field in this run follows the form
		/// PREFIX_STRUCTAVAILABLEPARAMS + "_" + raw name.
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_DEFAULTVALUE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_DEFAULTVALUE;
		public static readonly string SERCOS3_PREFX_PARAMETER_MINVALUE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_MINVALUE;
		public static readonly string SERCOS3_PREFX_PARAMETER_MAXVALUE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_MAXVALUE;
		public static readonly string SERCOS3_PREFX_PARAMETER_REALTIME = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_REALTIME;
		public static readonly string SERCOS3_PREFX_PARAMETER_WRITABLE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_WRITABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_READABLE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_READABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_PHASE2WRITEABLE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_PHASE2WRITEABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_PHASE3WRITEABLE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_PHASE3WRITEABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_PHASE4WRITEABLE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_PHASE4WRITEABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_DATATYPE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_DATATYPE;
		public static readonly string SERCOS3_PREFX_PARAMETER_DIMENSION = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_DIMENSION;
		public static readonly string SERCOS3_PREFX_PARAMETER_SERCOSATTRIBUTE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_SERCOSATTRIBUTE;

		#endregion STRUCTAVAILABLEPARAMS

		#region STRUCTSERCOSPARAMETER
		/// <summary>
		/// Raw names for this struct start with SERCOS_PARAMETER_LENGTHOFSTRUCT. The IDN and
		/// SercosAttribute names come from the StructAvailableParams group rather than being
		/// declared again here.
		/// </summary>
		public static readonly string STRUCTSERCOSPARAMETER = "StructSercosParameter";
		// Parameternames SercosAttributes
		public static readonly string SERCOS_PARAMETER_LENGTHOFSTRUCT = "LengthOfStruct";
		public static readonly string SERCOS_PARAMETER_LENGTHOFSTRUCTIOMONITORING = "LengthOfStructIoMonitoring";
		public static readonly string SERCOS_PARAMETER_SIZE = "Size";
		public static readonly string SERCOS_PARAMETER_ABORTIFERROR = "AbortIfError";
		public static readonly string SERCOS_PARAMETER_JUMPTOLINE = "JumpToLine";
		public static readonly string SERCOS_PARAMETER_LINE = "Line";
		// display names StructSercosParameter
		public static readonly string SERCOS_NAME_LENGTHOFSTRUCT = "Length of struct";
		/// <summary>
		/// Display labels for this group. Raw names such as LengthOfStructIoMonitoring have no
		/// label or prefixed form in this file.
		/// </summary>
		public static readonly string SERCOS_NAME_SIZE = "Size in Bytes";
		public static readonly string SERCOS_NAME_ABORTIFERROR = "Abort if error";
		public static readonly string SERCOS_NAME_JUMPTOLINE = "Jump to line if error";
		public static readonly string SERCOS_NAME_LINE = "Line";

		/// <summary>
		/// Prefix for the StructSercosParameter names; with the reused raw IDN name,
		/// SERCOS3_PREFX_PARAMETER_PIDN gives "SercosParameter_IDN".
		/// </summary>
		public static readonly string PREFIX_STRUCTSERCOSPARAMETER = "SercosParameter";
		public static readonly string SERCOS3_PREFX_PARAMETER_LENGTHOFSTRUCT = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_LENGTHOFSTRUCT;
		public static readonly string SERCOS3_PREFX_PARAMETER_PIDN = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_IDN;
		public static readonly string SERCOS3_PREFX_PARAMETER_SIZE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_SIZE;
		public static readonly string SERCOS3_PREFX_PARAMETER_ABORTIFERROR = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_ABORTIFERROR;
		public static readonly string SERCOS3_PREFX_PARAMETER_JUMPTOLINE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_JUMPTOLINE;
		public static readonly string SERCOS3_PREFX_PARAMETER_LINE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_LINE;
		/// <summary>
		/// Built from the raw SercosAttribute name of the StructAvailableParams group, so it gives
		/// "SercosParameter_SercosAttribute".
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_PSERCOSATTRIBUTE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_SERCOSATTRIBUTE;

		#endregion STRUCTSERCOSPARAMETER

		#region STRUCTINOUTCHANNEL
		public static readonly string STRUCTINOUTCHANNEL = "StructInOutChannel";
		// Parameternames SercosAttributes for Function groups with one or two channels for cross communication
		public static readonly string SERCOS_PARAMETER_CONFIGWRITEABLE = "CONFIGWRITEABLE";
		/// <summary>
		/// Unlike the other groups, the raw names for the in/out channel struct are all upper case,
		/// so prefixed names such as "InOutChannel_CONFIGFG" keep that casing.
		/// </summary>
		public static readonly string SERCOS_PARAMETER_CONFIGFG = "CONFIGFG";
		public static readonly string SERCOS_PARAMETER_OUTCHANNELNBR = "OUTCHANNELNBR";
		public static readonly string SERCOS_PARAMETER_OUTCHANNELWIDTH = "OUTCHANNELWIDTH";
		public static readonly string SERCOS_PARAMETER_OUTSERCOSATTRIBUTE = "OUTSERCOSATTRIBUTE";
		public static readonly string SERCOS_PARAMETER_INCHANNELNBR = "INCHANNELNBR";
		public static readonly string SERCOS_PARAMETER_INCHANNELWIDTH = "INCHANNELWIDTH";
		public static readonly string SERCOS_PARAMETER_INSERCOSATTRIBUTE = "INSERCOSATTRIBUTE";

		// display names StructInOutChannel
		public static readonly string SERCOS_NAME_CONFIGWRITEABLE = "Config Writeable";
		/// <summary>
		/// Labels for the in/out channel parameters, matched to the raw names above by suffix.
		/// </summary>
		public static readonly string SERCOS_NAME_CONFIGFG = "Config Function Group";
		public static readonly string SERCOS_NAME_OUTCHANNELNBR = "Numbers of Outchannels";
		public static readonly string SERCOS_NAME_OUTCHANNELWIDTH = "Width of one Outchannel";
		public static readonly string SERCOS_NAME_OUTSERCOSATTRIBUTE = "SercosAttribute Out";
		public static readonly string SERCOS_NAME_INCHANNELNBR = "Numbers of Inchannels";
		public static readonly string SERCOS_NAME_INCHANNELWIDTH = "Width of one Inchannel";
		public static readonly string SERCOS_NAME_INSERCOSATTRIBUTE = "SercosAttribute In";

		//prefix names SercosParameter for Functiongroups with prefix
		public static readonly string PREFIX_STRUCTINOUTCHANNEL = "InOutChannel";
		/// <summary>
		/// Reuses the raw LengthOfStruct name from the StructSercosParameter group under the in/out
		/// prefix, giving "InOutChannel_LengthOfStruct".
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_LENGTHOFSTRUCT;
		// StructInOutChannel with prefix
		public static readonly string SERCOS3_PREFX_PARAMETER_CONFIGWRITEABLE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_CONFIGWRITEABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_CONFIGFG = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_CONFIGFG;
		/// <summary>
		/// The three IDN names here reuse the StructAvailableParams raw names, giving
		/// "InOutChannel_IDN", "InOutChannel_IDN_IN" and "InOutChannel_IDN_OUT".
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_IOIDN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_IDN;
		public static readonly string SERCOS3_PREFX_PARAMETER_IOIDN_IN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_IDN_IN;
		public static readonly string SERCOS3_PREFX_PARAMETER_IOIDN_OUT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_IDN_OUT;
		public static readonly string SERCOS3_PREFX_PARAMETER_OUTCHANNELNBR = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_OUTCHANNELNBR;
		public static readonly string SERCOS3_PREFX_PARAMETER_OUTCHANNELWIDTH = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_OUTCHANNELWIDTH;
		public static readonly string SERCOS3_PREFX_PARAMETER_OUTSERCOSATTRIBUTE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_OUTSERCOSATTRIBUTE;
		public static readonly string SERCOS3_PREFX_PARAMETER_INCHANNELNBR = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_INCHANNELNBR;
		public static readonly string SERCOS3_PREFX_PARAMETER_INCHANNELWIDTH = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_INCHANNELWIDTH;
		public static readonly string SERCOS3_PREFX_PARAMETER_INSERCOSATTRIBUTE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_INSERCOSATTRIBUTE;

		#endregion STRUCTINOUTCHANNEL

		#region STRUCTFUNCTIONGROUP
		/// <summary>
		/// The constant is named for an extended function group, but its value is
		/// "StructExtendedChannel"; anything matching on the struct name sees only the value.
		/// </summary>
		public static readonly string STRUCT_EXTENDED_FUNCTIONGROUP = "StructExtendedChannel";
		// Parameternames SercosAttributes for Function groups with one or two channels for cross communication
		public static readonly string SERCOS_FUNCTIONGROUP_REMOVABLE = "Removable";
		public static readonly string SERCOS_FUNCTIONGROUP_REPLACE = "Replace";
		public static readonly string SERCOS_FUNCTIONGROUP_DIAGIN = "DiagIn";
		public static readonly string SERCOS_FUNCTIONGROUP_DIAGOUT = "DiagOut";
		public static readonly string SERCOS_FUNCTIONGROUP_IOMONITORING = "IoMonitoring";
		public static readonly string SERCOS_FUNCTIONGROUP_PDIN = "PDIn";
		public static readonly string SERCOS_FUNCTIONGROUP_PDOUT = "PDOut";
		// Function Group
		public static readonly string STRUCT_FUNCTIONGROUPDATA = "StructFunctionGroupData";
		//Functiongroup with one or two channels for cross communication
		public static readonly string SERCOS_FUNCTIONGROUPDATA_CHANNELNBR = "CHANNELNBR";
		/// <summary>
		/// Raw names for function group data. CHANNELNBR, CHANNELWIDTH and SERCOSATTRIBUTE are
		/// upper case, while the two Configurable names use mixed case.
		/// </summary>
		public static readonly string SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH = "CHANNELWIDTH";
		public static readonly string SERCOS_FUNCTIONGROUPDATA_SERCOSATTRIBUTE = "SERCOSATTRIBUTE";
		public static readonly string SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC = "ConfigurableAsCC";
		/// <summary>
		/// The prefixed name SERCOS3_PREFX_FG_CHANNELOUTSIDEC is built from this exact value, so
		/// both change together if it is edited.
		/// </summary>
		public static readonly string SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContaine";
		//Data for iomonitoring
		public static readonly string SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContainerIoMonitoring";
		/// <summary>
		/// The I/O monitoring struct name and its container flag are kept as raw strings only; no
		/// prefixed form is built for them here.
		/// </summary>
		public static readonly string STRUCT_FUNCTIONGROUPIOMONITORING = "StructFunctionGroupIoMonitoring";
		// Functiongroup with prefix
		public static readonly string SERCOS3_PREFX_PARAMETER_IOREMOVABLE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_REMOVABLE;
		/// <summary>
		/// Function group names use the in/out channel prefix instead of a prefix of their own, so
		/// this gives "InOutChannel_Replace" in the same namespace as the channel parameters.
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_IOREPLACE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_REPLACE;
		public static readonly string SERCOS3_PREFX_PARAMETER_DIAGIN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_DIAGIN;
		public static readonly string SERCOS3_PREFX_PARAMETER_DIAGOUT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_DIAGOUT;
		public static readonly string SERCOS3_PREFX_PARAMETER_PDIN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_PDIN;
		public static readonly string SERCOS3_PREFX_PARAMETER_PDOUT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_PDOUT;
		public static readonly string SERCOS3_PREFX_PARAMETER_IOMONITORING = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_IOMONITORING;

		// Functiongroups display names
		public static readonly string SERCOS_NAME_CONFIGREMOVABLE = "Function group removable";
		/// <summary>
		/// Display labels for the function group flags above, paired by suffix, for example
		/// IOREPLACE with CONFIGREPLACE.
		/// </summary>
		public static readonly string SERCOS_NAME_CONFIGREPLACE = "Function group replace";
		public static readonly string SERCOS_NAME_CONFIGDIAGIN = "Diag in";
		public static readonly string SERCOS_NAME_CONFIGDIAGOUT = "Diag out";
		public static readonly string SERCOS_NAME_CONFIGPDIN = "Process data in";
		public static readonly string SERCOS_NAME_CONFIGPDOUT = "Process data out";
		public static readonly string SERCOS_NAME_CONFIGIOMONITORING = "Io monitoring";

		//FG with prefix
		public static readonly string SERCOS3_PREFX_FG_CHANNELNBR = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CHANNELNBR;
		/// <summary>
		/// Gives "InOutChannel_CHANNELWIDTH". That differs from
		/// SERCOS3_PREFX_PARAMETER_INCHANNELWIDTH and OUTCHANNELWIDTH, so single-channel and
		/// two-channel widths get distinct prefixed names.
		/// </summary>
		public static readonly string SERCOS3_PREFX_FG_CHANNELWIDTH = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH;
		public static readonly string SERCOS3_PREFX_FG_CHANNELCC = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC;
		public static readonly string SERCOS3_PREFX_FG_CHANNELOUTSIDEC = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER;
		public static readonly string SERCOS_NAME_FG_CHANNELNBR = "Number of channels";
		public static readonly string SERCOS_NAME_FG_CHANNELWIDTH = "Width of channels";
		public static readonly string SERCOS_NAME_FG_CHANNELCC = "Configurable as cross communication";
		public static readonly string SERCOS_NAME_FG_CHANNELOUTSIDEC = "Configurable outside container";

		#endregion STRUCTFUNCTIONGROUP

		/// <summary>
		/// Names of bit field types for byte, word and double word widths. Unlike the standard
		/// types, they carry no "std:" prefix.
		/// </summary>
		public static readonly string BITFIELDBYTE = "TBitFieldByte";
		public static readonly string BITFIELDWORD = "TBitFieldWord";
		public static readonly string BITFIELDDWORD = "TBitFieldDWord";

		/// <summary>
		/// Identifiers for device image and icon files.
		/// </summary>
		public static readonly string FILEID_DEVICEIMAGE = "DeviceImage";
		public static readonly string FILEID_DEVICEICON = "DeviceIcon";

		#region StructConnection
		
		/// <summary>
		/// Connection struct name; its prefixed names use PREFIX_STRUCTCONNECTION ("Connection")
		/// rather than this value.
		/// </summary>
		public static readonly string STRUCTCONNECTION = "StructConnection";
		// Sercos parameters
		public static readonly string SERCOS_PARAMETER_TELEGRAMTYPE = "TelegramType";
		/// <summary>
		/// The raw names keep their own spelling, which is not always the constant name;
		/// SERCOS_PARAMETER_CONLENGTH, for example, holds "LengthOfCon".
		/// </summary>
		public static readonly string SERCOS_PARAMETER_CONNECTIONINSTANCE = "ConnectionInstance";
		public static readonly string SERCOS_PARAMETER_CONSETUP = "ConSetup";
		public static readonly string SERCOS_PARAMETER_CONNBR = "ConNbr";
		public static readonly string SERCOS_PARAMETER_CONLENGTH = "LengthOfCon";
		public static readonly string SERCOS_PARAMETER_PRODUCERCYCLETIME = "ProducerCycleTime";
		public static readonly string SERCOS_PARAMETER_ALLOWEDDATALOSSES = "AllowedDataLosses";
		public static readonly string SERCOS_PARAMETER_ASSIGNEDCONNECTION = "AssignedConnection";
		// display names StructConnection
		public static readonly string SERCOS_NAME_TELEGRAMTYPE = "Telegram type";
		/// <summary>
		/// Labels for the connection parameters, paired with the raw names by suffix.
		/// </summary>
		public static readonly string SERCOS_NAME_CONNECTIONINSTANCE = "Connection instance";
		public static readonly string SERCOS_NAME_CONSETUP = "Connection setup";
		public static readonly string SERCOS_NAME_CONNBR = "Connection number";
		public static readonly string SERCOS_NAME_CONLENGTH = "Length of connection";
		public static readonly string SERCOS_NAME_PRODUCERCYCLETIME = "Producer cycle time";
		public static readonly string SERCOS_NAME_ALLOWEDDATALOSSES = "Allowed data losses";
		public static readonly string SERCOS_NAME_ASSIGNEDCONNECTION = "Assigned connection";
		//prefix names for StructConnection
		public static readonly string PREFIX_STRUCTCONNECTION = "Connection";
		// StructConnection with prefix
		public static readonly string SERCOS3_PREFX_PARAMETER_TELEGRAMTYPE = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_TELEGRAMTYPE;
		/// <summary>
		/// Gives "Connection_ConnectionInstance"; the remaining fields follow the same
		/// prefix-plus-underscore form.
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_CONNECTIONINSTANCE = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONNECTIONINSTANCE;
		public static readonly string SERCOS3_PREFX_PARAMETER_CONSETUP = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONSETUP;
		public static readonly string SERCOS3_PREFX_PARAMETER_CONNBR = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONNBR;
		public static readonly string SERCOS3_PREFX_PARAMETER_CONLENGTH = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONLENGTH;
		public static readonly string SERCOS3_PREFX_PARAMETER_PRODUCERCYCLETIME = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_PRODUCERCYCLETIME;
		public static readonly string SERCOS3_PREFX_PARAMETER_ALLOWEDDATALOSSES = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_ALLOWEDDATALOSSES;
		public static readonly string SERCOS3_PREFX_PARAMETER_ASSIGNEDCONNECTION = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_ASSIGNEDCONNECTION;

		#endregion StructConnection

		#region STRUCTSAFETYSMPSESSION

		/// <summary>
		/// For the two safety structs, the prefixed names join the struct name itself with the raw
		/// name, since there is no separate prefix constant.
		/// </summary>
		public static readonly string STRUCTSAFETYSMPSESSION = "Struct_Safety_SMP_Session";
		// Parameternames SercosAttributes
		public static readonly string SERCOS_NAME_SESSIONID = "Session ID";
		/// <summary>
		/// SERCOS3_PREFX_PARAMETER_SESSIONID therefore becomes
		/// "Struct_Safety_SMP_Session_SessionID".
		/// </summary>
		public static readonly string SERCOS_PARAMETER_SESSIONID = "SessionID";
		// StructSafetySmpSession with prefix
		public static readonly string SERCOS3_PREFX_PARAMETER_SESSIONID = STRUCTSAFETYSMPSESSION + "_" + SERCOS_PARAMETER_SESSIONID;

		//containerIDN
		public static readonly string SERCOS_NAME_CONTAINERIDN = "Container IDN";
		/// <summary>
		/// Gives the prefixed name "Struct_Safety_SMP_Session_ContainerIDN", so the container IDN
		/// sits under the session struct.
		/// </summary>
		public static readonly string SERCOS_PARAMETER_CONTAINERIDN = "ContainerIDN";
		public static readonly string SERCOS3_PREFX_PARAMETER_CONTAINERIDN = STRUCTSAFETYSMPSESSION + "_" + SERCOS_PARAMETER_CONTAINERIDN;


		#endregion STRUCTSAFETYSMPSESSION

		#region STRUCTSAFETYCONNECTIONSMP

		/// <summary>
		/// Prefix for the four session channel names and the IEC module id below, for example
		/// "Struct_SAFETY_CONNECTION_SMP_IecModId".
		/// </summary>
		public static readonly string STRUCTSAFETYCONNECTIONSMP = "Struct_SAFETY_CONNECTION_SMP";
		// Parameternames SercosAttributes
		public static readonly string SERCOS_SMPSESSIONIECMODID = "IecModId";
		/// <summary>
		/// In this group the raw name has no PARAMETER segment, such as SERCOS_SMPSESSIONIECMODID.
		/// Each raw name is followed by its label and its prefixed form.
		/// </summary>
		public static readonly string SERCOS_NAME_SMPSESSIONIECMODID = "Smp IecModId";
		// StructSafetyConnectionSmp with prefix
		public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONIECMODID = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONIECMODID;


		//cyclic in parameter
		public static readonly string SERCOS_SMPSESSIONCYCLICIN = "SmpSessionCyclicIn";
		/// <summary>
		/// Together with the cyclic out and acyclic in/out entries below, one of four parallel
		/// triples, each with a raw name, a label and a prefixed name.
		/// </summary>
		public static readonly string SERCOS_NAME_SMPSESSIONCYCLICIN = "Smp Session Cyclic In";
		public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICIN = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONCYCLICIN;
		
		//cyclic out parameter
		public static readonly string SERCOS_SMPSESSIONCYCLICOUT = "SmpSessionCyclicOut";
		public static readonly string SERCOS_NAME_SMPSESSIONCYCLICOUT = "Smp Session Cyclic Out";
		public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICOUT = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONCYCLICOUT;
		
		//acyclic in parameter
		public static readonly string SERCOS_SMPSESSIONACYCLICIN = "SmpSessionAcyclicIn";
		public static readonly string SERCOS_NAME_SMPSESSIONACYCLICIN = "Smp Session Acyclic In";
		public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICIN = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONACYCLICIN;
		
		//acyclic out parameter
		public static readonly string SERCOS_SMPSESSIONACYCLICOUT = "SmpSessionAcyclicOut";
		/// <summary>
		/// Keep the exact member name SERCOS_NAME_SMPSESSIONASCYCLICOUT when referring to this
		/// label.
		/// </summary>
		public static readonly string SERCOS_NAME_SMPSESSIONASCYCLICOUT = "Smp Session Acyclic Out";
		public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICOUT = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONACYCLICOUT;


		#endregion STRUCTSAFETYCONNECTIONSMP

		#region DeviceDescriptionBuilder convert

		/// <summary>
		/// A fixed identifier parsed from its braced string form once, during type initialization.
		/// </summary>
		private static readonly Guid GUID_DEVICEDESCRIPTIONBUILDER = new Guid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}");

		/// <summary>
		/// The XmlSerializer is built only on the first read of Value, and that instance is reused.
		/// A serializer built with XmlAttributeOverrides is not cached by the framework, so
		/// building it on every call would regenerate its serialization code each time. Lazy's
		/// default mode lets only one thread run the factory.
		/// </summary>
		internal static readonly Lazy<XmlSerializer> S_DeviceSerializer = new Lazy<XmlSerializer>(
			() =>
			{
				// tell the serializer to ignore all elements not declared in this class
				XmlAttributes lxmlAttributes = new XmlAttributes();
				// One XmlAttributes instance marked XmlIgnore is shared by every override below;
				// each property it is added for is skipped both when writing and when reading XML.
				lxmlAttributes.XmlIgnore = true;

				// create the attributes overrides
				XmlAttributeOverrides lxmlAttributeOverrides = new XmlAttributeOverrides();

				// use these overrides for all properties that are not defined in this class and cannot externally be set to null
				lxmlAttributeOverrides.Add(typeof(SDDML.IOFGType), "IO_type", lxmlAttributes);
				// The override is keyed by the declaring type and member name, so only these
				// members of SDDML.DataObject are ignored; other types with a Quantity or Width
				// member are unaffected.
				lxmlAttributeOverrides.Add(typeof(SDDML.DataObject), "Quantity", lxmlAttributes);
				lxmlAttributeOverrides.Add(typeof(SDDML.DataObject), "Width", lxmlAttributes);
				lxmlAttributeOverrides.Add(typeof(SDDML.SubDeviceType), "SCP", lxmlAttributes);

				// SDDML.Device is the root type, so the ignore rules apply to Device and to any of
				// the listed types reached from it.
				return new XmlSerializer(typeof(SDDML.Device), lxmlAttributeOverrides);
			}
		);

		#endregion DeviceDescriptionBuilder convert

		#region helpers

		public partial class InOutType
		{
			/// <summary>
			/// Maps an incoming type name to a standard type name without the "std:" prefix.
			/// Matching is exact and case-sensitive; a null argument throws at StartsWith.
			/// </summary>
			public static string ConvertTypes(string stype)
			{
				// The initial empty value never reaches the caller: an ARRAY name returns early,
				// and every switch branch assigns a value.
				string types = string.Empty;
				// Array type names are returned unchanged rather than mapped; "ARRAY [0..3] OF
				// BYTE" comes back as is, and CreateInOutType then turns it into "std:ARRAY [0..3]
				// OF BYTE".
				if (stype.StartsWith("ARRAY"))
				{
					return stype;
				}
				switch (stype)
				{
					// BOOL collapses to BIT, so this mapping never yields "BOOL" and
					// CreateInOutType never builds "std:BOOL".
					case "BIT":
					case "BOOL": types = "BIT";
						break;
					case "BYTE": types = "BYTE";
						break;
					case "INT": types = "INT";
						break;
					case "UINT": types = "UINT";
						break;
					case "USINT":
					// Aliases fold into one name: "UINT8" and "USINT" both give "USINT", and
					// "INT8" and "SINT" both give "SINT".
					case "UINT8": types = "USINT";
						break;
					case "SINT":
					case "INT8": types = "SINT";
						break;
					case "DINT": types = "DINT";
						break;
					case "UDINT": types = "UDINT";
						break;
					case "DWORD": types = "DWORD";
						break;
					case "WORD": types = "WORD";
						break;
					case "REAL32":
					// "REAL32" and "FLOAT" both become "REAL", and "REAL64" becomes "LREAL".
					case "FLOAT": types = "REAL";
						break;
					case "REAL64": types = "LREAL";
						break;

					// Every unlisted name falls back to "BYTE". That includes "LWORD", "STRING",
					// the empty string, and names differing only in case, such as "bool" or "array
					// …".
					default: types = "BYTE";
						break;
				}

				return types;
			}

			/// <summary>
			/// Combines the std prefix with ConvertTypes to form the value type name, returns that
			/// name through svalueType, and returns the value type that builder creates for it. For
			/// example, "UINT8" gives "std:USINT".
			/// </summary>
			public static PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateInOutType(string stype, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder builder, out string svalueType)
			{
				// svalueType is assigned before the builder call, so it already holds the name
				// when CreateValueType runs, including when builder is null and the call throws.
				svalueType = PREFIX_STD + ":" + ConvertTypes(stype);
				return builder.CreateValueType(svalueType);
			}
		}
		#endregion helpers
	}

	#endregion
}
