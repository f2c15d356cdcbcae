/*
 * Defines shared constant keys and plain data records for Sercos III configuration. The central
 * type is EIDN, a parameter identifier that is held as separate fields, packed into one 32-bit
 * value by Bin, and read from or written to text by Parse and ToString. Function groups, IO
 * monitoring, parameter rows and cross-communication settings each hold EIDNs. CrossCommunication
 * matches settings by object GUID plus the packed EIDN value. FunctionGroupData derives byte size
 * and signedness from bit fields of its Sercos attribute word. Parse does not return a result;
 * malformed text is reported through the global message storage.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{  
	/// <summary>
	/// Every member is static readonly, so the abstract modifier only stops instances being made.
	/// These are fields rather than const values, so they cannot appear in switch case labels or
	/// attribute arguments.
	/// </summary>
	public abstract class Sercos3Constants
	{	
		#region constants
		public static readonly string LANG_DE = "de-de";
		public static readonly string LANG_EN = "en-en";

		public static readonly Int32 SERCOSMASTER_TYPE = 70;
		public static readonly Int32 SERCOSSLAVE_TYPE = 71;
		public static readonly Int32 SERCOSMODUL_TYPE = 72;
		public static readonly Int32 SERCOSMODULSAFETY_TYPE = 73;
		public static readonly Int32 SERCOSSLAVE_CONNECTOR_MODULE_TYPE = 74;
		public static readonly Int32 LOGICAL_TYPE = 151;

		/// <summary>
		/// Kept as uint so they compare directly with EIDN.uiIDN. EIDN.Bin keeps only 12 bits of
		/// the IDN, and all five values here are below 4096.
		/// </summary>
		public static readonly uint IDN1101 = 1101;
		public static readonly uint IDN1500 = 1500;
		public static readonly uint IDN1516 = 1516;
		public static readonly uint IDN1517 = 1517;
		public static readonly uint IDN1830 = 1830;
			
		/// <summary>
		/// Master property keys are spaced 16 apart, running from 256 to 384 in nine steps.
		/// </summary>
		public static readonly int SERCOS_MASTERCYCLETIME = 256;
		public static readonly int SERCOS_MASTERNRTCHANNELTIMEWIDTH = 272;
		public static readonly int SERCOS_MASTERIPMAXTRANSMISSION = 288;
		public static readonly int SERCOS_MASTERTIMINGMETHOD = 304;
		public static readonly int SERCOS_MASTERHOTPLUGENABLE = 320;
		public static readonly int SERCOS_MASTERCOMVERSION = 336;
		public static readonly int SERCOS_MASTERIPADDRESS = 352;
		public static readonly int SERCOS_MASTERSUBNETMASK = 368;
		public static readonly int SERCOS_MASTERTOPOLOGYBYINDEX = 384;

		public static readonly int SERCOS_SUPPORTSCC = 512;
		public static readonly int SERCOS_NUMBEROFCC = 1024;
		public static readonly int SERCOS_FIRSTCCPARAMETER = 1025;
		/// <summary>
		/// Field names for one cross-communication entry. They mirror CCSetting (topological
		/// address, IDN, name, IDN name) for producer and consumer, plus the cycle time held by
		/// CrossCommunication.
		/// </summary>
		public static readonly string SERCOS_CC_PRODUCERTOPOLOGICALADDRESS = "ProducerTopologicalAddress";
		public static readonly string SERCOS_CC_PRODUCERIDN = "ProducerIDN";
		public static readonly string SERCOS_CC_CONSUMERTOPOLOGICALADDRESS = "ConsumerTopologicalAddress";
		public static readonly string SERCOS_CC_CONSUMERIDN = "ConsumerIDN";
		public static readonly string SERCOS_CC_CYCLETIME = "CycleTime";
		public static readonly string SERCOS_CC_PRODUCERNAME = "ProducerName";
		public static readonly string SERCOS_CC_PRODUCERIDNNAME = "ProducerIDNName";
		public static readonly string SERCOS_CC_CONSUMERNAME = "ConsumerName";
		public static readonly string SERCOS_CC_CONSUMERIDNNAME = "ConsumerIDNName";
		/// <summary>
		/// 0x100000000 is 2^32, one past the uint range, so this is a long, matching
		/// CCSetting.lPositionId.
		/// </summary>
		public static readonly long SERCOS_CC_POSITION_ID = 0x100000000;

		public static readonly int SERCOS_DUMMY = 1;
		public static readonly int SERCOS_DIALOGSWITCH = 0x10;
		public static readonly int SERCOS_SLAVEOPTIONAL = 0x10100;
		public static readonly int SERCOS_SLAVEACTIVE = 0x10101;
		public static readonly int SERCOS_SLAVELABELCHECK = 0x10102;
		// bits of the label check mask
		public static readonly uint CHECK_VENDOR = 0x01;
		/// <summary>
		/// The two check bits combine, so a mask of 0x03 requests both the vendor and the device
		/// check.
		/// </summary>
		public static readonly uint CHECK_DEVICE = 0x02;
		public static readonly int SERCOS_SLAVEVENDORNAME = 0x10103;		
		public static readonly int SERCOS_SLAVEVENDORCODE = 0x10104;		
		public static readonly int SERCOS_SLAVEDEVICENAME = 0x10105;		
		public static readonly int SERCOS_SLAVEDEVICEID = 0x10106;		
		public static readonly int SERCOS_SLAVESERCOSADDRESS = 0x10107;		
		public static readonly int SERCOS_SLAVEDEVICENUMBER = 0x10108;		
		public static readonly int SERCOS_SLAVETOPOLOGICALADDRESS = 0x10109;
		public static readonly int SERCOS_SLAVEFSPTYPE = 0x1010A;
		public static readonly int SERCOS_SLAVEPOSSIBLESERCADDRLIST = 0x1010B;
		public static readonly int SERCOS_SLAVEREVISION = 0x1010C;	
		public static readonly int SERCOS_SCPTYPELIST = 0x1010D;

		public static readonly int SERCOS_SLAVEDIAGSTRING = 0x10500;
		public static readonly int SERCOS_SLAVEDIAGSTRINGACK = 0x10501;
		
		public static readonly int SERCOS_SLAVECYCLEFACTOR = 0x10600;
		public static readonly int SERCOS_SLAVECONNECTIONCHECK = 0x10601;

		public static readonly int SERCOS_CONNECTIONCONFIGDEFAULT = 0x10700;
		public static readonly int SERCOS_CONNECTIONCONFIG = 0x10701;

		public static readonly int SERCOS_MODULEDIAGNOSIS = 0x10780;
		public static readonly int NUMBEROFCONNECTIONS = 0x30000;
		public static readonly int FIRSTCONNECTION = 0x30010;
		public static readonly int FIRSTCONNECTIONLIST = 0x31010;
		public static readonly int NUMBEROFSAFETYCONNECTIONSSMP = 0x32000;
		public static readonly int FIRSTSAFETYCONNECTIONSSMP = 0x32010;

		public static readonly int SERCOS_CSOS_SAFETYPARAM = 0x60000;
		public static readonly int SERCOS_CSOS_CONFIGPARAM = 0x60001;

		public static readonly int MODULTYPECODESOLL = 0x10000;
		public static readonly int SDDMAJORREVISION = 0x100010;
		public static readonly int SDDMINORREVISION = 0x100011;
		public static readonly int FUNCTIONGROUPSTARTID = 0x10050;
		public static readonly int FUNCTIONGROUPSTARTIDEXTENDED = 0x10550;
		public static readonly int NUMBEROFREPLACEDFG = 0x20000;
		public static readonly int REPLACEDFGEIDN = 0x20010;
		public static readonly int NUMBEROFREPLACEDPARAM = 0x21000;
		public static readonly int REPLACEDFGPARAMEIDN = 0x21010;
		public static readonly int REPLACEDFGPARAM = 0x21020;

		public static readonly int OUTPUTSTARTADDRESS = 0x1000000;
		public static readonly int INPUTSTARTADDRESS = 0x2000000;

		/// <summary>
		/// The phase 2, 3 and 4 count keys are 0x1000 apart.
		/// </summary>
		public static readonly int NUMBERPARAMSPHASE2 = 0x10000000;
		public static readonly int NUMBERPARAMSPHASE3 = 0x10001000;
		public static readonly int NUMBERPARAMSPHASE4 = 0x10002000;
		public static readonly int NUMBERPARAMSDATAMASKOFFSET = 0x10000;
		public static readonly int NUMBEROFAVAILABLEPARAMS = 0x20000000;
		
		public static readonly string AVAILABLEPARAM_IDN = "IDN";		
		public static readonly string AVAILABLEPARAM_DEFAULTVALUE = "DefaultValue";
		public static readonly string AVAILABLEPARAM_MINVALUE = "MinValue";
		public static readonly string AVAILABLEPARAM_MAXVALUE = "MaxValue";
		public static readonly string AVAILABLEPARAM_REALTIME = "Realtime";
		public static readonly string AVAILABLEPARAM_WRITABLE = "Writable";
		public static readonly string AVAILABLEPARAM_READABLE = "Readable";
		public static readonly string AVAILABLEPARAM_PHASE2WRITEABLE = "Phase2Writeable";
		public static readonly string AVAILABLEPARAM_PHASE3WRITEABLE = "Phase3Writeable";
		public static readonly string AVAILABLEPARAM_PHASE4WRITEABLE = "Phase4Writeable";
		public static readonly string AVAILABLEPARAM_DATATYPE = "DataType";
		public static readonly string AVAILABLEPARAM_DIMENSION = "Dimension";
		public static readonly string AVAILABLEPARAM_SERCOSATTRIBUTE = "SercosAttribute";

		public static readonly string SERCOSPARAMETER_LENGTHOFSTRUCT = "LengthOfStruct";
		public static readonly string SERCOSPARAMETER_IDN = "IDN";
		public static readonly string SERCOSPARAMETER_SIZE = "Size";
		public static readonly string SERCOSPARAMETER_ABORTIFERROR = "AbortIfError";
		public static readonly string SERCOSPARAMETER_JUMPTOLINE = "JumpToLine";
		public static readonly string SERCOSPARAMETER_LINE = "Line";
		public static readonly string SERCOSPARAMETER_SERCOSATTRIBUTE = "SercosAttribute";

		public static readonly string FUNCTIONGROUP_CONFIGWRITEABLE = "CONFIGWRITEABLE";
		public static readonly string FUNCTIONGROUP_CONFIGWRITEPROTECT = "CONFIGWRITEPROTECT";
		public static readonly string FUNCTIONGROUP_CONFIGFG = "CONFIGFG";
		public static readonly string FUNCTIONGROUP_IDN = "IDN";
		public static readonly string FUNCTIONGROUP_OUTCHANNELNBR = "OUTCHANNELNBR";
		public static readonly string FUNCTIONGROUP_OUTCHANNELWIDTH = "OUTCHANNELWIDTH";
		public static readonly string FUNCTIONGROUP_OUTSERCOSATTRIBUTE = "OUTSERCOSATTRIBUTE";
		public static readonly string FUNCTIONGROUP_INCHANNELNBR = "INCHANNELNBR";
		public static readonly string FUNCTIONGROUP_INCHANNELWIDTH = "INCHANNELWIDTH";
		public static readonly string FUNCTIONGROUP_INSERCOSATTRIBUTE = "INSERCOSATTRIBUTE";
		public static readonly string FUNCTIONGROUP_REMOVABLE = "Removable";
		public static readonly string FUNCTIONGROUP_REPLACE = "Replace";
		public static readonly string FUNCTIONGROUP_DIAGIN = "DiagIn";
		public static readonly string FUNCTIONGROUP_DIAGOUT = "DiagOut";
		public static readonly string FUNCTIONGROUP_PDIN = "PDIn";
		public static readonly string FUNCTIONGROUP_PDOUT = "PDOut";
		public static readonly string FUNCTIONGROUP_IOMONITORING = "IoMonitoring";

		public static readonly string FUNCTIONGROUPDATA_CHANNELNBR = "CHANNELNBR";
		public static readonly string FUNCTIONGROUPDATA_CHANNELWIDTH = "CHANNELWIDTH";
		public static readonly string FUNCTIONGROUPDATA_CONFIGURABLEASCC = "ConfigurableAsCC";
		public static readonly string FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContaine";
		public static readonly string FUNCTIONGROUPIOMONITORING_IDN_IN = "IDN_IN";
		public static readonly string FUNCTIONGROUPIOMONITORING_IDN_OUT = "IDN_OUT";
		public static readonly string FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER="ConfigurableOutsideContainerIoMonitoring";

		/// <summary>
		/// Flag bits for a CONFIGFG value: 0x01 disables outputs and 0x02 disables inputs, so 0x03
		/// disables both.
		/// </summary>
		public static readonly int CONSTANT_CONFIGFG_DISABLEINPUTS = 0x02;
		public static readonly int CONSTANT_CONFIGFG_DISABLEOUTPUTS = 0x01;
		public static readonly int CONSTANT_CONFIGWRITEABLE_ENABLE = 0x01;
		public static readonly int SAFETYEPI = 100;
        public static readonly int NBROFSAFETYCONNECTION = 4096;

		public static readonly string PREFIX_COMMON = "Common";
		public static readonly string INTERFACE_XML = "XML";
		public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
		/// <summary>
		/// Evaluates to "Common.File.XML.NativeDescription". Static readonly fields initialise in
		/// textual order, so the three parts must stay declared above this line or they would still
		/// be null here and the key would have empty segments.
		/// </summary>
		public static readonly string FILEKEY_COMMON_XML = PREFIX_COMMON + ".File." + INTERFACE_XML + "." + FILEID_NATIVEDESCRIPTION;

		/// <summary>
		/// All FSP_ values below sit in the upper 16 bits, so a value can be classified by masking
		/// with FSP_MASK and comparing, e.g. (v &amp; FSP_MASK) == FSP_DRIVE.
		/// </summary>
		public static readonly uint FSP_MASK = 0xFFFF0000;
		// I/O device 
		public static readonly uint FSP_IO = 0x00010000;
		// driver device 
		public static readonly uint FSP_DRIVE = 0x00020000;
		// encoder device 
		public static readonly uint FSP_ENCODER = 0x00050000;
		// power supply device 
		public static readonly uint FSP_POWERSUPPLY = 0x00070000;

		/// <summary>
		/// The SCP codes occupy bits 8-15 and SCP_MASK extracts exactly that byte, e.g. 0x0305
		/// &amp; SCP_MASK gives 0x300, which equals SCP_SYNC.
		/// </summary>
		public static readonly uint SCP_FIXCFG = 0x100;
		public static readonly uint SCP_VARCFG = 0x200;
		public static readonly uint SCP_SYNC = 0x300;
		public static readonly uint SCP_WD = 0x400;
		public static readonly uint SCP_DIAG = 0x500;
		public static readonly uint SCP_RTB = 0x600;
		public static readonly uint SCP_HP = 0x700;
		public static readonly uint SCP_SMP = 0x800;
		public static readonly uint SCP_MUX = 0x900;
		public static readonly uint SCP_NRT = 0xA00;
		public static readonly uint SCP_SIG = 0xB00;
		public static readonly uint SCP_MASK = 0xFF00;

		public static readonly string SERCOSIIIMASTERPAGE="SercosIIIMasterPage";
		public static readonly string SERCOSIIIMODULEINITPAGE="SercosIIIModuleInitPage";
		public static readonly string SERCOSIIIIOMAPPINGSAFETYPAGE="SercosIIIIoMappingSafetyPage";
		public static readonly string SERCOSIIIIOMODULESAFETYPAGE="SercosIIIModuleSafetyPage";
		public static readonly string SERCOSIIISLAVEPAGE="SercosIIISlavePage";
		public static readonly string SERCOSIIIMODULEPAGE="SercosIIIModulePage";
		public static readonly string SERCOSIIIMODULEREALTIMEDRIVEPAGE="SercosIIIModuleRealTimeDrivePage";
		public static readonly string SERCOSIIIMODULEREALTIMEDATAPAGE="SercosIIIModuleRealTimeDataPage";
        public static readonly string SERCOSIIICCPAGE = "SercosIIICCPage";

		#endregion constants
	}
	#region structs

	/// <summary>
	/// Holds one parameter identifier as separate parts: P or S kind, parameter set, IDN number, SI
	/// and SE. Bin packs these into a 32-bit value that other classes use as the comparison key.
	/// </summary>
	public class EIDN 
	{
		public uint uiSI;
		public uint uiIDN;
		public uint uiSE;
		public bool bPParameter;
		public ushort usParamSet;
		/// <summary>
		/// Set only by Parse when the SI position is written as "x"; uiSI then keeps its earlier
		/// value, and Bin and ToString still use that value.
		/// </summary>
		public bool bIsSIVariable;

		public EIDN()  
		{
			uiSI = 0;
			uiIDN = 0;
			uiSE = 0;
			usParamSet = 0;
			bPParameter = false;
			bIsSIVariable = false;
		}

		/// <summary>
		/// Bit layout: SI in bits 24-31, SE in 16-23, P flag in bit 15, parameter set in 12-14 and
		/// IDN in 0-11; wider values are truncated. Example: P, set 2, IDN 1500, SI 3, SE 4 gives
		/// 0x03000000|0x40000|0x8000|0x2000|0x5DC = 0x0304A5DC.
		/// </summary>
		public uint Bin
		{
			get 
			{
				uint i = ((((((uint)(usParamSet & 7)) << 12) | (uint)(uiIDN & ((uint)0x0FFF)))
					| (uint)((uiSI & 0xFF) << 24))
					| (uint)((uiSE & 0xFF) << 16));
				i = i | (uint)((bPParameter == true)?0x8000:0);
				return i;
			}
			// Inverse of the getter. bIsSIVariable is not changed by this setter, so the object
			// keeps its earlier SI-variable state.
			set 
			{
				bPParameter = (((value & 0x8000) != 0)? true : false);
				usParamSet = (ushort)((value >> 12) & 7);
				uiIDN = (value & 0x0FFF);
				uiSI = (value >> 24)& 0xFF;
				uiSE = (value >> 16) & 0xFF;
			}
		}

	  	/// <summary>
	  	/// Compares the low 24 bits of both packed values (SE, P flag, parameter set and IDN) and
	  	/// ignores SI. A null argument throws.
	  	/// </summary>
	  	public bool CompareWithoutSI(EIDN idncompare) 
	  	{
	    	uint ididx = this.Bin;
	    	uint idncompareidx = idncompare.Bin;
	    	if ( (ididx & 0xFFFFFF) == (idncompareidx & 0xFFFFFF) )
	    		return true;
	    	return false;
	  	}

		/// <summary>
		/// Accepts "P-0-1500.1.2" (five parts), "P-0-1500" (three parts with a prefix) or
		/// "1500.1.2" (three parts without a prefix). '-' and '.' are interchangeable separators,
		/// and the prefix match ignores case.
		/// </summary>
		public void Parse(string stValue) 
		{
			string[] splits;
			char[] seperators = { '-', '.'};
			bool success = true;
			// This runs outside the try blocks, so a null string throws here. An empty string
			// gives one part and takes the failure branch.
			splits = stValue.Trim().Split(seperators);

			if (splits.Length == 5)
			{
				try
				{
					if ((splits[0].ToUpperInvariant() == "P") || (splits[0].ToUpperInvariant() == "S"))
					{
						if (splits[0].ToUpperInvariant() =="P")
						{
							bPParameter = true;
						}
						else
						{
							bPParameter = false;
						}
					}
					else
					{
						// A bad prefix marks failure, but the numeric parts are still parsed into
						// the fields.
						success = false;
					}
					// The &= keeps any earlier failure. Each TryParse writes its field directly,
					// storing 0 when the text is not a number.
					success &= ushort.TryParse (splits[1] , out usParamSet);
					success &= uint.TryParse (splits[2] , out uiIDN);
					// "x" or "X" marks SI as variable; uiSI is then left unwritten.
					if(splits[3].ToLowerInvariant()!="x")
						success &= uint.TryParse(splits[3] , out uiSI);
					else
						bIsSIVariable = true;
					success &= uint.TryParse (splits[4] , out uiSE);
				}
				catch { }
			}
			else if (splits.Length == 3) 
			{
				try
				{
					// With three parts, a P/S prefix means kind, set and IDN, leaving SI and SE
					// unchanged. Without a prefix the parts are IDN, SI and SE, leaving the kind
					// and set unchanged.
					if ((splits[0].ToUpperInvariant() == "P") || (splits[0].ToUpperInvariant() == "S"))
					{
						if (splits[0].ToUpperInvariant() =="P")
						{
							bPParameter = true;
						}
						else
						{
							bPParameter = false;
						}
						success &= ushort.TryParse (splits[1] , out usParamSet);
						success &= uint.TryParse (splits[2] , out uiIDN);
					}
					else
					{
						success &= uint.TryParse (splits[0] , out uiIDN);
						if(splits[1].ToLowerInvariant()!="x")
							success &= uint.TryParse(splits[1] , out uiSI);
						else
							bIsSIVariable = true;
						success &= uint.TryParse (splits[2] , out uiSE);
					}
				}
				catch { }
			}
			else 
			{
				// Any other part count fails without touching any field, e.g. "P-0-1500.1" splits
				// into four parts.
				success = false;
			}

			// The method returns nothing, so failure shows only as an error message carrying the
			// input text in the global storage. Fields assigned before the failure keep their new
			// values.
			if (!success) 
			{
				string stMessage = string.Format(strings.ErrorEIDNWrong, stValue);
				Sercos3Message msg = new Sercos3Message(stMessage, Severity.Error, Guid.Empty, 0L);
				PELTELOR.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(Sercos3MessageCategory.Instance, msg);
			}
		}

		/// <summary>
		/// Writes the five-part form that Parse reads back, with the IDN padded to four digits,
		/// e.g. "S-0-0017.0.0". A variable SI is printed as its stored number.
		/// </summary>
		public override string ToString() {
			return string.Format ("{0:S}-{1:D}-{2:D04}.{3:D}.{4:D}", (bPParameter ? "P" : "S"), usParamSet, uiIDN, uiSI, uiSE);
		}
	}

	/// <summary>
	/// Describes one function group. All sub-objects (EIDN, four data descriptions, IO monitoring)
	/// are created up front, so a new instance has none of them null.
	/// </summary>
	public class FunctionGroupItem 
	{
		public ushort uiFunctionGroupNumber;
		public ushort uiConfigWriteable;
		public ushort uiConfigFG;
		public EIDN EIDN;
		public bool bReplace;
		public FunctionGroupData PDOut = new FunctionGroupData();
		public FunctionGroupData PDIn = new FunctionGroupData();
		public FunctionGroupData DiagOut = new FunctionGroupData();
		public FunctionGroupData DiagIn = new FunctionGroupData();
		public FunctionGroupIoMonitoring IoMonitoring = new FunctionGroupIoMonitoring();
		public string stName = string.Empty;
		public string stFGComment = string.Empty;
		/// <summary>
		/// New groups start out removable.
		/// </summary>
		public bool bRemovable = true;

		public FunctionGroupItem() 
		{
			uiConfigFG = 0;
			EIDN = new EIDN();
			stName = string.Empty;
		}
	}

	/// <summary>
	/// Input and output identifiers are separate, and bEnabled starts false.
	/// </summary>
	public class FunctionGroupIoMonitoring
	{
		public bool bEnabled;
		public EIDN EIDN_IN;
		public EIDN EIDN_OUT;
		public bool bConfigurableOutsideContainer;

		public FunctionGroupIoMonitoring()
		{
			EIDN_IN = new EIDN();
			EIDN_OUT = new EIDN();
			bConfigurableOutsideContainer = false;
		}
	}

	/// <summary>
	/// Describes one data direction of a function group. The constructor creates EIDN only, so
	/// QuantityEIDN and WidthEIDN start null.
	/// </summary>
	public class FunctionGroupData 
	{
		public EIDN EIDN;
		public ushort uiChannelNbr;
		public ushort uiChannelWidth;
		public ushort uiChannelNbrDefault;
		public ushort uiChannelWidthDefault;
		public EIDN QuantityEIDN;
		public EIDN WidthEIDN;
		public bool bConfigurableAsCC;
		public bool bConfigurableOutsideContainer;
		public uint ulSercosAttribute;
		public string stPDComment = string.Empty;
		public string stDataType = string.Empty;
		public List<MultipleChannel> liMultipleChannels = new List<MultipleChannel>();
		public List<string> liChannelNames = new List<string>();
		 
		public FunctionGroupData()
		{
			EIDN = new EIDN();
			bConfigurableAsCC = false;
			bConfigurableOutsideContainer = false;
			uiChannelNbr = 0;
			uiChannelWidth = 0;
			ulSercosAttribute = 0;
		}

		/// <summary>
		/// Reads bits 16-18 of ulSercosAttribute: 1 gives 2 bytes, 2 gives 4 and 3 gives 8. Any
		/// other value, including the 0 of a new object, gives 0.
		/// </summary>
		public int ByteSize
		{
			get
			{
				if ((ulSercosAttribute & 0x00070000) == 0x00010000) //2 Byte
				{
					return 2;

				}
				else if((ulSercosAttribute & 0x00070000) == 0x00020000) //4 Byte
				{
					return 4;
				}
				else if((ulSercosAttribute & 0x00070000) == 0x00030000) //8 Byte
				{
					return 8;
				}
				else
				{
					return 0;
				}

			}
			set
			{
				// The size bits are cleared first, so an unsupported size such as 1 or 16 leaves
				// them 0 and the getter then returns 0. Other attribute bits are preserved.
				ulSercosAttribute &= ~0x00070000u;
				switch (value)
				{
					case 2:
						ulSercosAttribute |= 0x00010000;
						break;
					case 4:
						ulSercosAttribute |= 0x00020000;
						break;
					case 8:
						ulSercosAttribute |= 0x00030000;
						break;
				}
			}
		}

		/// <summary>
		/// Only bit 21 counts as signed. A field of zero, as on a new object, reads as unsigned.
		/// </summary>
		public bool IsSigned
		{
			get
			{
				if ((ulSercosAttribute & 0x00200000) != 0) return true;
				return false;
			}
			set
			{
				// Clears bits 20-22, then writes 2 for signed or 1 for unsigned, so after any
				// assignment the field is nonzero.
				ulSercosAttribute &= ~0x00700000u;
				if (value == true)
				{
					ulSercosAttribute |= 0x00200000;
				}
				else
				{
					ulSercosAttribute |= 0x00100000;
				}
			}
		}
	}
	#endregion
	#region Help Classes

	/// <summary>
	/// One row of a parameter list. The constructor sets most strings to "", but stDataMask stays
	/// null. command, bAfterModuleParams, uiExportLine and uiEIDNOffset keep their default values.
	/// </summary>
	internal class IDNITEM 
	{
		public uint uiLine;
		public uint ulSize;
		public string stName;
		public string stDimension;
		public string stDataType;
		public string stValue;
		public string stMinimum;
		public string stMaximum;
		public string stDefault;
		public string stFlags;
		public string stComment;
		public bool bAbortWhenError;
		public bool bJumpLineWhenError;
		public uint uiJumpLine;
		public EIDN EIDN;
		public bool bIsReadable;
		public bool bIsMappable;
		public bool bIsWritable;
		public bool bPhase2Writeable;
		public bool bPhase3Writeable;
		public bool bPhase4Writeable;
		public uint ulSercosAttribute;
		public string stDataMask;
		public IDNCOMMAND command;
		public bool bAfterModuleParams;
		public uint uiExportLine;
		public uint uiEIDNOffset;
		/// <summary>
		/// These initialisers run before the constructor body.
		/// </summary>
		public bool bIsList = false;
		public string stEIDNList = string.Empty;
		public string stListType = string.Empty;
		public IDNITEM() 
		{
			uiLine = 0;
			ulSize = 0;
			stName = "";
			stMinimum = "";
			stMaximum = "";
			stDataType = "";
			stValue = "";
			stDefault = "";
			stFlags = "";
			stComment = "";
			stDimension = "";
			bAbortWhenError = false;
			bJumpLineWhenError = false;
			uiJumpLine = 0;
			bIsReadable = false;
			bIsMappable = false;
			bIsWritable = false;
			bPhase2Writeable = false;
			bPhase3Writeable = false;
			bPhase4Writeable = false;
			ulSercosAttribute = 0;
			EIDN = new EIDN();
		}
	}

	public class Condition
	{
		public string stBitDescription = string.Empty;
		public string stAttribute = string.Empty;
		public string stAttributeValue = string.Empty;
		public string stConditionName = string.Empty;
	}

	/// <summary>
	/// One end of a cross-communication link. Initialisers such as new ushort() and new Guid()
	/// yield zero, false and Guid.Empty, while stName and stIDNName start null.
	/// </summary>
	internal class CCSetting 
	{
		public ushort usTopologicalAddress = new ushort();
		public bool bEnabled = new bool();
		public Guid ObjectGuid = new Guid();
		public string stName;
		public string stIDNName;
		public long lPositionId = new long();
		public EIDN IDN = new EIDN();
	}
 
	/// <summary>
	/// One producer with its consumers and a shared cycle time. Settings count as the same when
	/// both ObjectGuid and EIDN Bin are equal, even if their names, address or position differ.
	/// </summary>
	internal class CrossCommunication 
	{
		public CrossCommunication() 
		{
		}

		/// <summary>
		/// Linear scan that returns false on an empty list. The Consumer list itself does not
		/// reject duplicates.
		/// </summary>
		public bool ContainsConsumer(CCSetting consumer) 
		{
			foreach (CCSetting consumerOfList in Consumer) 
			{
				if ((consumer.ObjectGuid == consumerOfList.ObjectGuid) && (consumer.IDN.Bin == consumerOfList.IDN.Bin)) 
				{
					return true;
				}
			}
			return false;
		}

		public bool ProducerEquals(CCSetting producer) 
		{
			if ((producer.ObjectGuid == this.Producer.ObjectGuid) && (producer.IDN.Bin == this.Producer.IDN.Bin)) 
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Producer and Consumer are created with the object, so they are non-null unless
		/// reassigned.
		/// </summary>
		public CCSetting Producer = new CCSetting();
		public List<CCSetting> Consumer = new List<CCSetting>();
		public uint uiCycleTime = new uint();
	}

    /// <summary>
    /// A named group of parameters whose children may be further sections, forming a tree.
    /// </summary>
    public class SercosPropritarySection : SercosParameter
    {
        public SercosPropritarySection()
        {

        }

        /// <summary>
        /// Copies the name and recursively copies each child, choosing a parameter copy or a
        /// section copy by the child's IsSection value. Children are appended to the existing
        /// Parameters list, so cloning into a non-empty section adds to it.
        /// </summary>
        public void Clone(SercosPropritarySection original)
        {
            stSectionName = original.stSectionName;

            foreach (SercosParameter param in original.Parameters)
            {
                if (!param.IsSection)
                {
                    SercosPropritaryParameter baseParam = new SercosPropritaryParameter();
                    baseParam.Clone(param as SercosPropritaryParameter);
                    Parameters.Add(baseParam);
                }
                else
                {
                    SercosPropritarySection curSection = new SercosPropritarySection();
                    curSection.Clone(param as SercosPropritarySection);
                    Parameters.Add(curSection);
                }
            }
        }

        public bool IsSection
        {
            get
            {
                return true;
            }
        }
        public string stSectionName = string.Empty;
        public List<SercosParameter> Parameters = new List<SercosParameter>();
    }
	#endregion
}
