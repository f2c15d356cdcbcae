/*
 * Defines the data the EtherCAT description converter fills while reading device and module
 * descriptions, with helpers that turn it into builder types and XML. The factory creates
 * converters, and InOutType registers array types with a builder once per identifier and wraps
 * other types as standard value types. ETCDevice gathers one device's identity, sync managers,
 * FMMUs, PDOs, mailbox, DC and watchdog data and timeouts; its copy constructor shares those lists
 * with the original, while RXTXPDO and XMLPDOENTRY copy their data in Clone. ObjectNode embeds a
 * serializable object in an XmlDocument tree, and SafetyConfig with its parts describes the
 * safety_config XML.
 */
using System;
using System.IO;
using System.Xml ;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;		// NumberFormatInfo
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat
{
	#region class EthercatDeviceDescriptionConverterFactory

	[TypeGuid("{3992C588-7BDB-4A7C-908D-F444808D8CD2}")]
	public class EthercatDeviceDescriptionConverterFactory : PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterFactory
	{
		#region IDeviceDescriptionConverterFactory Member
		/// <summary>
		/// Name and FileFilter are looked up in the resource strings on every read, so they follow
		/// the current resources rather than a cached value.
		/// </summary>
		public string Name
		{
			get{ return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EthercatDeviceDescriptionConverter_Name"); }
		}
		/// <summary>
		/// Each call returns a new converter, so converters made by one factory share no state
		/// through it.
		/// </summary>
		public DeviceObject.IDeviceDescriptionConverter Create()
		{
			return new EthercatDeviceDescriptionConverter();
		}
		public string FileFilter
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EthercatDeviceDescriptionConverter_Filter"); }
		}

		#endregion
	}

	#endregion

	#region class EthercatDeviceDescriptionConverter

	/// <summary>
	/// The device description converter for the Ethercat device description format
	/// </summary>
	public partial class EthercatDeviceDescriptionConverter : PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverter4, PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterMessages
		
	{

		#region class InOutType

		public partial class InOutType
		{

			/// <summary>
			/// Creates an standard Ethercat Type depending on the text
			/// </summary>
			public static string CreateArrayType(string stype,PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder builder)
			{
				// Returns the local identifier for an array type text and registers that array
				// type with the builder the first time it is seen. For text that IsArrayType
				// rejects, it returns an empty string and touches nothing.
				ICompiledType type;	
				if (IsArrayType(stype,out type))
				{
					// ContainsTypeName and AddArrayType exist only on IBuilder4, so for an array
					// text the builder passed in must implement it.
					PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder4 builder4 = builder as DeviceObject.DeviceDescriptionBuilder.IBuilder4;	// creation interface for inout types
					string st = EthercatDeviceDescriptionConverter.BuildIecIdentifier(stype);
					// Registration happens once per identifier: a later call with the same text
					// finds the name and only returns it, so the builder never receives the same
					// array type twice.
					if (!builder4.ContainsTypeName(st))
					{
						// create array type
						ILiteralExpression lower; 
						ILiteralExpression upper;
					
						IArrayType arrayType = type as IArrayType;
						// If the compiled type is not an IArrayType, nothing is registered, but st
						// is still returned below.
						if (arrayType != null)
						{
							int idim;
							idim = arrayType.Dimensions.Length;
						
							// Only one, two or three dimensions are handled, and any other count
							// throws. In each case every bound must be a literal so that its
							// LongValue can be read; a bound given by any other expression makes
							// that case throw as well.
							switch (idim)
							{
								default: 
									throw new System.Exception("unknown type " + stype);
								case 1:
								{
									lower = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;	
									upper = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
									if (lower != null && upper != null)
									{
										// The element type is named "std:" followed by
										// type.BaseType.BaseType, and the bounds are narrowed from
										// long to int; for a text with bounds 0..7, lower and
										// upper are passed as 0 and 7.
										builder4.AddArrayType(st,"std:" + type.BaseType.BaseType,(int) lower.LongValue,(int) upper.LongValue);
									}
									else 
									{
										throw new System.Exception("unknown type " + stype);
									}
									break;
								}
								case 2:
								{	
									lower = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;	
									upper = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
									ILiteralExpression lower1 = arrayType.Dimensions[1].LowerBorder as ILiteralExpression;	
									ILiteralExpression upper1 = arrayType.Dimensions[1].UpperBorder as ILiteralExpression;
									if (lower != null && upper != null && lower1 != null && upper1 != null)
									{
										// Bound pairs are passed in dimension order: first the
										// lower and upper of dimension 0, then those of dimension
										// 1.
										builder4.AddArrayType(st,"std:" + type.BaseType.BaseType,(int) lower.LongValue,(int) upper.LongValue,(int) lower1.LongValue,(int) upper1.LongValue);
									}
									else 
									{
										throw new System.Exception("unknown type " + stype);
									}
									break;
								}
								case 3:
								{
									lower = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;	
									upper = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
									ILiteralExpression lower1 = arrayType.Dimensions[1].LowerBorder as ILiteralExpression;	
									ILiteralExpression upper1 = arrayType.Dimensions[1].UpperBorder as ILiteralExpression;
									ILiteralExpression lower2 = arrayType.Dimensions[2].LowerBorder as ILiteralExpression;	
									ILiteralExpression upper2 = arrayType.Dimensions[2].UpperBorder as ILiteralExpression;
								
									if (lower != null && upper != null && lower1 != null && upper1 != null && lower2 != null && upper2 != null)
									{
										// Three dimensions follow the same order, ending with the
										// lower and upper bound of dimension 2.
										builder4.AddArrayType(st,"std:" + type.BaseType.BaseType,(int) lower.LongValue,(int) upper.LongValue,(int) lower1.LongValue,(int) upper1.LongValue,(int) lower2.LongValue,(int) upper2.LongValue);
									}
									else 
									{
										throw new System.Exception("unknown type " + stype);
									}
									break;
								}	// case 3:
							}	// switch (dim)
						} // if (arrayType != null)
					}	// if type not created yet
					// st is returned whether the type was just created or already known, so every
					// caller gets the same identifier for the same text.
					return st;
				}
				// An empty string marks a text that is not an array type.
				return string.Empty;
			}

			/// <summary>
			/// Builds the builder value type for a type text and returns its full prefixed name
			/// through svalueType. Array texts get PREFIX_LOCAL_TYPES and the identifier from
			/// CreateArrayType, which registers the array first if needed. Other texts get
			/// PREFIX_STD and the name from ConvertTypes.
			/// </summary>
			public static PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateInOutType(string stype,PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder builder, out string svalueType)
			{
				ICompiledType type;	
				if (IsArrayType(stype,out type))
				{
					svalueType = EthercatDeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" +  CreateArrayType(stype,builder);
				}
				else 
				{
					svalueType = EthercatDeviceDescriptionConverter.PREFIX_STD + ":" + ConvertTypes(stype);
				}
				// In the array branch, CreateArrayType has already run, so the array type is
				// registered with the builder before the value type is created from its name.
				return builder.CreateValueType(svalueType);
			}
		}	// class InOutType



		#endregion

		#region Class PortData
		/// <summary>
		/// Container for Config data
		/// </summary>
		internal class PortData
		{
			/// <summary>
			/// Port number and label are fixed here; the class offers only getters, so they cannot
			/// change afterwards.
			/// </summary>
			public PortData(int iPortNumber, string stPortLabel)
			{
				_iPortNumber = iPortNumber;
				_stPortLabel = stPortLabel;
			}

			public string PortLabel
			{
				get { return _stPortLabel; }
			}
      
			public int PortNumber
			{
				get { return _iPortNumber; }
			}

			private string _stPortLabel;
			private int _iPortNumber;
		}
		#endregion
	}
	#endregion

   #region ETC Classes
   /// <summary>
   /// Pairs a device entry from a description file with its vendor and the name of the file it came
   /// from; sFileName starts empty rather than null.
   /// </summary>
   public class ETCXmlDevice
   {
      public EtherCATInfoClass.EtherCATInfoDescriptionsDevice Device;
      public EtherCATInfoClass.EtherCATInfoVendor Vendor;
      public string sFileName = string.Empty;
   }

   /// <summary>
   /// One module read from a module description, with its vendor, source file name, hide flag, and
   /// the device name and revision strings recorded with it; the last two fields hold a safety
   /// module entry.
   /// </summary>
   public class ETCModule
	{
		public EtherCATModuleClass.EtherCATModuleVendor Vendor;
		public EtherCATModuleClass.ModuleType      Module;
		public string sFileName = string.Empty;
		public bool bHide;
		public string stDeviceName = string.Empty;
		public string stRevision = string.Empty;
		public bool bIsSafetyModule;
		public EtherCATInfoClass.EtherCATInfoDescriptionsModule safetyModule;

      /// <summary>
      /// Builds an id of the form vendor_ident_rest. The vendor id comes from
      /// XMLFileHelper.GetHexValue and is written as uppercase hex with no leading zeros. The
      /// module ident comes from GetStringValueHex, left-padded with zeros to eight characters. The
      /// rest is "0" for a hidden module, otherwise ModuleClass, "_" and Value. For example, if the
      /// vendor id gives 2 and the ident gives "1A2B", a hidden module yields "2_00001A2B_0".
      /// Vendor, Module and Module.Type must be non-null.
      /// </summary>
      public string GetDeviceIdString()
      {
         StringBuilder sb = new StringBuilder();
         int workingNumber=0;

         // Vendor ID
         XMLFileHelper.GetHexValue(Vendor.Id, out workingNumber);
         sb.Append(workingNumber.ToString("X"));

         sb.Append("_");
         // ModulIdent or more exactly TYPE element or HIDE element
         string tempstr = EthercatDeviceDescriptionConverter.GetStringValueHex(Module.Type.ModuleIdent);
         tempstr = tempstr.PadLeft(8, '0');		// fill string right-aligned with 0s, so it has always at least 8 characters
         // PadLeft never truncates, so an ident longer than eight characters is appended
         // unchanged.
         sb.Append(tempstr);

         sb.Append("_");
         // A hidden module's id ends in "0" instead of class and value, so hidden modules with the
         // same vendor and ident get the same id.
         if (bHide)
         {
            sb.Append("0");
         }
         else
         {
            tempstr = Module.Type.ModuleClass;
            sb.Append(tempstr);
            sb.Append("_");
            tempstr = Module.Type.Value;
            sb.Append(tempstr);
         }

         return(sb.ToString());
      }
   }

   //std907: Helpclass for FQuameVik module
   public class ETCLogicalDevice : ETCDevice
   {
      /// <summary>
      /// Starts as a copy of original through the ETCDevice copy constructor, so it shares that
      /// device's sync manager, FMMU, PDO and other lists, and then adds the given safety module.
      /// </summary>
      public ETCLogicalDevice(ETCDevice original, PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule module)
         : base(original)
      {
         this.SafetyModule = module;
      }
      public EtherCATInfoClass.EtherCATInfoDescriptionsModule SafetyModule;

      /// <summary>
      /// Hides rather than overrides ETCDevice.GetDeviceIdString, so this version runs only when
      /// called through an ETCLogicalDevice reference. It returns sInstanceName plus " FQuameVik".
      /// When the safety module has a Type and a non-empty Crc32, a space and that Crc32 are
      /// appended; for example, instance "Dev1" with Crc32 "ABCD" gives "Dev1 FQuameVik ABCD".
      /// </summary>
      public string GetDeviceIdString()
      {
         string instName = sInstanceName + " FQuameVik";
         if ((SafetyModule != null) && (SafetyModule.Type != null) && (! string.IsNullOrEmpty(SafetyModule.Crc32)))
            instName = instName + " " + SafetyModule.Crc32.ToString();
         return (instName);
      }
   }

	/// <summary>
	/// Everything read for one device from its description: identity strings, sync manager, FMMU,
	/// PDO, mailbox, DC and watchdog entries, EEPROM data, protocol flags and state-change
	/// timeouts. The ArrayLists are untyped, so code reading them must know which element type was
	/// stored.
	/// </summary>
	public class ETCDevice
	{
		public string					sID;
		public string					sVendorName;
		public string					sName;
		public string           sfullName;
		public string           sdevicePhys;
		public string				sInstanceName = string.Empty;
			
		public bool             bInvisible;
		/// <summary>
		/// The copy constructor shares these lists rather than copying them, so an element added to
		/// one device's list also appears in every copy made from it.
		/// </summary>
		public ArrayList        sm = new ArrayList();
		public ArrayList        fmmu = new ArrayList();
		public ArrayList        rxpdo = new ArrayList();
		public ArrayList        txpdo = new ArrayList();
		public ArrayList        mlbx = new ArrayList();
      public ArrayList        dc = new ArrayList();
      public ArrayList        watchdog = new ArrayList();
      //std866: define timeouts 
      public uint    uiPreOpTimeout = 3000;
      public uint    uiSafeOpTimeout = 10000;
      public uint    uiMailboxTimeout = 1000;
      public uint    uiBackToInitTimeout = 5000;
      public uint    uiBackToSafeopTimeout = 200;

      //std701:
      public List<ETCSlot> liSlotInfo = new List<ETCSlot>();
      /// <summary>
      /// Slot and module PDO group lists start empty; the copy constructor replaces them with the
      /// original's lists only when those are non-empty.
      /// </summary>
      public List<ETCModulePdoGroup> liModulePdoGroup = new List<ETCModulePdoGroup>();

      //std710: 
      public List<string> liInfoReferences = new List<string>();
		public string stDictionaryFile = string.Empty;
		// attributes from the XML Definition

		// Type
		public string					sProductCode;
		public bool					   bCheckProductCode;
		public string					sProductRevision;
		public string					sProductRevisionNo;
		public string					sSerialNo;

		public string					sTcSmClass;
		public string					sTcCfgModeSafeOp;

		// number of sm, fmmu, rx-,txpdo containing the device
		public int						nNumberofFMMUs;
		public int						nNumberofSYNCMs;
		public int						nNumberofRxPDOs;
		public int						nNumberofTxPDOs;
		
		// constructor
		public ETCDevice()
		{
			// sProductCode and sProductRevisionNo start as "0" so that GetDeviceIdString can pad
			// them without meeting null.
			sID = "unknown";
			sVendorName = "unknown";
			sName = "unknown";
			sProductCode = "0";
			sProductRevisionNo = "0";
		}

		// copy constructor, the lists are shared with the original
		public ETCDevice(ETCDevice original)
		{
			// Copies value fields and string references, and takes over the reference-typed
			// members it copies, including ethercatInfo and descriptionDevice, so both devices
			// refer to the same objects.
			this.sID = original.sID;
			this.sVendorName = original.sVendorName;
			this.sName = original.sName;
			this.sInstanceName = original.sInstanceName;
			this.sfullName = original.sfullName;
			this.sdevicePhys = original.sdevicePhys;
			this.bInvisible = original.bInvisible;
			this.sm = original.sm;
			this.fmmu = original.fmmu;
			this.rxpdo = original.rxpdo;
			this.txpdo = original.txpdo;
			this.mlbx = original.mlbx;
			this.dc = original.dc;
			this.sProductCode = original.sProductCode;
			this.bCheckProductCode = original.bCheckProductCode;
			this.sProductRevision = original.sProductRevision;
			this.sProductRevisionNo = original.sProductRevisionNo;
			this.sSerialNo = original.sSerialNo;
			this.sTcSmClass = original.sTcSmClass;
			this.sTcCfgModeSafeOp = original.sTcCfgModeSafeOp;
			this.nNumberofFMMUs = original.nNumberofFMMUs;
			this.nNumberofSYNCMs = original.nNumberofSYNCMs;
			this.nNumberofRxPDOs = original.nNumberofRxPDOs;
			this.nNumberofTxPDOs = original.nNumberofTxPDOs;
			this.uidefaultInputBitsize = original.uidefaultInputBitsize;
			this.uidefaultOutputBitsize = original.uidefaultOutputBitsize;
			this.sdefaultInputputDesc = original.sdefaultInputputDesc;
			this.sdefaultOutputDesc = original.sdefaultOutputDesc;
			this.sOutpType = original.sOutpType;
			this.sFileName = original.sFileName;
			this.bhasMailboxState = original.bhasMailboxState;
			this.uiMlbxEntries = original.uiMlbxEntries;
			this.watchdog = original.watchdog;
			this.bHide = original.bHide;
			this.bNoProductCheck = original.bNoProductCheck;
			this.RevisionCheck = original.RevisionCheck;

			// keep the own empty lists if the original has none
			if (original.liInfoReferences != null && original.liInfoReferences.Count > 0)
			{
				this.liInfoReferences = original.liInfoReferences;
			}
			if (original.liSlotInfo != null && original.liSlotInfo.Count > 0)
			{
				this.liSlotInfo = original.liSlotInfo;
			}
			if (original.liModulePdoGroup != null && original.liModulePdoGroup.Count > 0)
			{
				this.liModulePdoGroup = original.liModulePdoGroup;
			}

			this.stDictionaryFile = original.stDictionaryFile;
			this.ethercatInfo = original.ethercatInfo;
			this.descriptionDevice = original.descriptionDevice;
			this.bSupportsSafeCRC = original.bSupportsSafeCRC;
			this.bDownloadModuleIdentList = original.bDownloadModuleIdentList;
			this.stIdSuffix = original.stIdSuffix;
			this.uiPreOpTimeout = original.uiPreOpTimeout;
			this.uiSafeOpTimeout = original.uiSafeOpTimeout;
			this.uiMailboxTimeout = original.uiMailboxTimeout;
			this.uiBackToInitTimeout = original.uiBackToInitTimeout;
			this.uiBackToSafeopTimeout = original.uiBackToSafeopTimeout;
			this.bIsSafety = original.bIsSafety;
			this.bHasCoE = original.bHasCoE;
			this.bHasQuameVik = original.bHasQuameVik;
			this.bHasFoE = original.bHasFoE;
			this.bHasEoE = original.bHasEoE;
			this.bHasAoE = original.bHasAoE;
			this.bHasVoE = original.bHasVoE;
		}

		/// <summary>
		/// Returns a shallow copy made by the copy constructor: the clone has its own scalar
		/// fields, but adding to sm, fmmu, rxpdo, txpdo, mlbx, dc or watchdog of either object
		/// changes both.
		/// </summary>
		public ETCDevice Clone()
		{
			return new ETCDevice(this);
		}

		/// <summary>
		/// Joins sID, "_", the product code and the revision number, each left-padded with zeros to
		/// eight characters with no separator between them, and then "_" plus stIdSuffix when that
		/// is set. For example, sID "2", code "1A" and revision "3" give "2_0000001A00000003", and
		/// suffix "x" makes it "2_0000001A00000003_x".
		/// </summary>
		public string GetDeviceIdString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(sID);

			sb.Append("_");
			// ModulIdent or more exactly TYPE element or HIDE element
			string tempstr = sProductCode.PadLeft(8, '0');		// fill string right-aligned with 0s, so it has always at least 8 characters
			sb.Append(tempstr);

			tempstr = sProductRevisionNo.PadLeft(8, '0');		// fill string right-aligned with 0s, so it has always at least 8 characters
			sb.Append(tempstr);

         if(!string.IsNullOrEmpty(stIdSuffix))
         {
            sb.Append("_");
            sb.Append(stIdSuffix);
         }

			return(sb.ToString());
		}
       
      /// <summary>
      /// Returns sProductRevisionNo with the third and fourth characters removed once it has at
      /// least four characters: "12345678" becomes "125678", while "123" comes back unchanged. A
      /// null revision gives an empty string.
      /// </summary>
      public string GetDeviceVersionString() {
         StringBuilder sb = new StringBuilder();

         sb.Append(sProductRevisionNo);
         if (sb.Length >= 4)
            sb.Remove(2,2);

         return (sb.ToString());

      }

		public string sdefaultOutputDesc;
		public string sOutpType;
		public string sdefaultInputputDesc;

		public uint uidefaultOutputBitsize;
		public uint uidefaultInputBitsize;

		// for preload of the module file
		public string sFileName;

		// should we read the mailbox state as polling
		public bool bhasMailboxState;
		// number of mailbox entries
		public uint uiMlbxEntries;

   public string stIdSuffix;

		public bool bHide;
   
   /// <summary>
   /// EEPROM byte size, configuration bytes and bootstrap bytes of the device.
   /// </summary>
   public uint    uiEepromByteSize;
   public byte[]  uiEepromConfigData;
   public byte[]  uiEepromBootstrap;
   public bool   bNoProductCheck;
   public EtherCATInfoClass.DeviceTypeTypeCheckRevisionNo RevisionCheck;
   /// <summary>
   /// Parsed description objects; the copy constructor passes the same references to the copy.
   /// </summary>
   public EtherCATInfoClass.EtherCATInfo ethercatInfo;
   public EtherCATInfoClass.EtherCATInfoDescriptionsDevice descriptionDevice;

   public bool bIsSafety;

   public bool bUseLrdLwr;
   public bool bAssignToPDI;

   //std600: Support for CRC of safety parameter chunk
   public bool bSupportsSafeCRC;

   public List<PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.ModuleType> liSafetyModuleIds = new List<PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.ModuleType>();

   //std616
   public List<PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule> liSafetyModule = new List<PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule>();

   public List<int> liProfileNumber = new List<int>();
   public List<int> liAddInfo = new List<int>();

   //s3979: support hard-coded config-Mailboxes
   public bool bHasCoE;
   public bool bHasQuameVik;
   public bool bHasFoE;
   public bool bHasEoE;
   public bool bHasAoE;
   public bool bHasVoE;

   public int iNbrChannels;

   public bool bDownloadModuleIdentList = false;
}

	/// <summary>
	/// A module class name with the Name entries read for it; both start empty rather than null, so
	/// names can be added without a null check.
	/// </summary>
	public class ETCModuleClass
	{
		public string stClass = string.Empty;
		public List<EtherCATModuleClass.NameType> liNames = new List<EtherCATModuleClass.NameType>();
   }

   /// <summary>
   /// One slot of a modular device: instance limits, default-module data, and the allowed module
   /// classes, idents and modules. Each list starts empty.
   /// </summary>
   public class ETCSlot
   {
	   public uint uiMinInstances;
	   public uint uiMaxInstances;
	   public bool bHasDefault;
	   public uint uiDefaultModuleIndent;
	   public ETCModule defaultModule;
	   public bool bUseSlots = false;

	   public List<ETCModuleClass> liClasses = new List<ETCModuleClass>();
	   public List<string> liModuleIdent = new List<string>();
	   public List<ETCModule> liModules = new List<ETCModule>();
   }

   /// <summary>
   /// Alignment and the RxPdo and TxPdo references of a module PDO group, kept as text.
   /// </summary>
   public class ETCModulePdoGroup
   {
      public string stAlignment;
      public string stRxPdo;
      public string stTxPdo;
   }

	///<summary>
	///	SM defintion used later in the device and as object on the device
	///</summary>
	public class ETCSM
	{
		public string	sMinSize;
		public string	sMaxSize;
		public string	sDefaultSize;
		public string	sStartAddress;
		public string	sControlByte;
		public string	sEnable;
		public string	sVirtual;
		public string	sType;

		/// <summary>
		/// The numeric fields sit beside the string fields above, and nothing in this class
		/// converts between the two forms, so each must be filled on its own.
		/// </summary>
		public short wPhysStartAdr;
		public uint	uiLength;

		public byte byFlagTypeDir;
		public byte byFlagEvent;
		public byte byFlagCtrl;
		public byte byreserved;
	}

	///<summary>
	///	FMMU definition used later in the device and as objects
	///</summary>
	public class ETCFMMU 
	{
		public string	sOpOnly;
		public string	sType;
		public string	sSm;
		public string	sSu;

		/// <summary>
		/// As in ETCSM, the numeric fields are separate from the string fields and must be filled
		/// on their own.
		/// </summary>
		public uint		dwGlobStartAdr;
		public uint		uiLength;
		public byte		byStartBit;
		public byte		byEndBit;
		public uint		uiPhysStartAdr;
		public byte		byLogicalStartBit;
		public byte		byAccess;

		public uint		dwFlags;
	}

	public class XMLPDOENTRY
	{
		// index of the entry
		public string		sIndex;
		// subindex
		public string		sSubIndex;
		//size in bit
		public string		sSize;
		// Bit Offset in the pdo
		public string		sOffs;
		// name
		public string		sName;
		// Datatype
		public string		sDataType;
		// if set standard cannot be changed 
		public string		sDefault;
		// comment
		public string		sComment;
      // big endian storage to be used if SU = 1
      public string     sSU;
      //despite that hint explicit device profile28
      public bool bDependOnSlot;
      public bool bDependOnSlotGroup;

      /// <summary>
      /// Copies every field of original into this existing instance, overwriting what was there.
      /// All fields are strings or bools, so afterwards the two entries share nothing that can be
      /// changed through one of them.
      /// </summary>
      public void Clone(XMLPDOENTRY original)
      {
         this.sIndex = original.sIndex;
         this.sSubIndex = original.sSubIndex;
         this.sSize = original.sSize;
         this.sOffs = original.sOffs;
         this.sName = original.sName;
         this.sDataType = original.sDataType;
         this.sDefault = original.sDefault;
         this.sComment = original.sComment;
         this.sSU = original.sSU;
         this.bDependOnSlot = original.bDependOnSlot;
         this.bDependOnSlotGroup = original.bDependOnSlotGroup;
      
      }
	}

	/// <summary>
	/// One Rx or Tx PDO with its entries, excluded PDO indexes, flags and sync manager and SU
	/// assignment; iSm and iSu start at -1 until set.
	/// </summary>
	public class RXTXPDO
	{
      public int iPdoCount;
      public int iPdoEntryCount;
      public int iExcludeCount;
      public PDOTYPE Type;
      public UInt32 uiIndex;

      public string sName;
		public string[] Exclude;
      public XMLPDOENTRY[] Entry;

      //flags
      public bool bFixed = false;
      public bool bMandatory = false;
      public bool bVirtual = false;
      //for SM selection
      public int iSm = -1;

      //64b profile attribute31: sm assignment
		public int iSu = -1;

      //should careful: wether its part of the explicit device
      public bool bDependOnSlot;
      public bool bDependOnSlotGroup;

      //some tools need additional xml tag in modular device
      public bool bOverwrittenByModule;

      /// <summary>
      /// Unlike the ETCDevice copy constructor, this copies Entry element by element into new
      /// XMLPDOENTRY objects and Exclude into a new array, so editing the clone's entries leaves
      /// the original unchanged. When original.Entry or original.Exclude is null, this instance
      /// keeps its own current array for that field instead of becoming null.
      /// </summary>
      public void Clone(RXTXPDO original)
      {
         this.iPdoCount = original.iPdoCount;
         this.iPdoEntryCount = original.iPdoEntryCount;
         this.iExcludeCount = original.iExcludeCount;
         this.Type = original.Type;
         this.uiIndex = original.uiIndex;
         this.sName = original.sName;

         if (original.Entry != null)
         {
            this.Entry = new XMLPDOENTRY[original.Entry.Length];
            for (int i = 0; i < original.Entry.Length; i++)
            {
               this.Entry[i] = new XMLPDOENTRY();
               this.Entry[i].Clone(original.Entry[i]);
            }
         }
         if (original.Exclude != null)
         {
            this.Exclude = new string[original.Exclude.Length];
            for (int i = 0; i < original.Exclude.Length; i++)
            {
               this.Exclude[i] = original.Exclude[i];
            }
         }

         
         this.bFixed = original.bFixed;
         this.bMandatory = original.bMandatory;
         this.bVirtual= original.bVirtual;
         this.iSm = original.iSm;
         this.iSu = original.iSu;
         this.bDependOnSlot = original.bDependOnSlot;
         this.bDependOnSlotGroup = original.bDependOnSlotGroup;
         this.bOverwrittenByModule = original.bOverwrittenByModule;

      }
   }

	/// <summary>
	/// Mailbox settings of a device as text, plus the init command arrays per protocol and the
	/// flags bIsCoE and bIsQuameVik.
	/// </summary>
	public class MLBX
	{
		public string sDS402Channels;
		public string sSdoInfo; 
		public string sPdoAssign;
		public string sPdoConfig;

		public XMLCOEINITCMDS[] CoeInitcomand;
		public SOEINITCMDS[] QuamevikInitcomand;
		public EOEINITCMDS[] EoeInitcomand;
		public string stEDSFile;
      public string sCompleteAccess;
      public bool bIsQuameVik;
      public bool bIsCoE;
	}


   /// <summary>
   /// Holds an init command with index, subindex and offset as numbers, whereas XMLCOEINITCMDS
   /// keeps the same values as text.
   /// </summary>
   public class COEINITCMDS
   {
	   public COEINITCMDS()
	   {}

	   public string sTransition;
	   public uint uiIndex;
	   public ushort usSubIndex;
	   public uint uiOffs;
	   public string sData;
	   public string sComment;
   }

	public class XMLCOEINITCMDS
	{
		public XMLCOEINITCMDS()
		{}

		/// <summary>
		/// sTransition starts as "PS" and keeps that value unless it is set.
		/// </summary>
		public string sTransition = "PS";
		public string sIndex;
		public string sSubIndex;
		public string sOffs;
		public string sData;
		public string sComment;
		public bool bCompleteAccess;
	}

	public class SOEINITCMDS
	{
		public SOEINITCMDS()
		{}

		/// <summary>
		/// Like XMLCOEINITCMDS, sTransition starts as "PS"; iChn starts at 0.
		/// </summary>
		public string sTransition = "PS";
		public string sIDN;
		public string sData;
		public string sComment;
		public int iChn;
	}

	public class EOEINITCMDS
	{
		public EOEINITCMDS()
		{}

		/// <summary>
		/// Unlike XMLCOEINITCMDS and SOEINITCMDS, sTransition has no default and stays null until
		/// it is set.
		/// </summary>
		public string sTransition;
		public string sData;
		public string sComment;
	}

  

   /// <summary>
   /// One distributed-clock operation mode, with the assign-activate value and the Sync0 and Sync1
   /// cycle and shift values kept as text.
   /// </summary>
   public class DCOPMODE
   {
      public string sName;
      public string sDesc;
      public string sAssignActivate;
      public string sCycleTSync0;
      public string sShiftTSync0;
      public string sCycleTSync1;
      public string sShiftTSync1;
		
   }

	public class WATCHDOG
	{
		public string stReg0400; // Watchdog Divider
		public string stReg0410; // Watchdog Time PDI
		public string stReg0420; // Watchdog Time Process Data
	}
	#endregion

	/// <summary>
	/// Abstract with a protected constructor, so the class only groups the id constants. These are
	/// static readonly fields rather than const, so they are read at run time and cannot be used as
	/// switch case labels.
	/// </summary>
	abstract class ModuleTypeIds {
		protected ModuleTypeIds() {}

		public static readonly int EthMaster = 0x40;
		public static readonly int EthSlave = 0x41;
		public static readonly int EthExplicit = 0x43;
		public static readonly int PciMaster = 0x100;
		public static readonly int PciSlave = 0x101;
	}
	
	/// <summary>
	/// An XmlElement that stands for any object XmlSerializer can handle: when written, it emits
	/// the object's serialized XML in place of its own element named "xml". This lets the object
	/// sit in an XmlDocument tree and be written out with it.
	/// </summary>
	public class ObjectNode : XmlElement
	{
		/// <summary>
		/// The base element is created in its own new XmlDocument, and the wrapped object is kept
		/// by reference.
		/// </summary>
		public ObjectNode(object serializableObject) : base(string.Empty, "xml", string.Empty, new XmlDocument())
		{
			this.serializableObject = serializableObject;
		}
      

		/// <summary>
		/// Creates an XmlSerializer for the object's runtime type on every call and serializes into
		/// w; the element's own name, attributes and children are never written.
		/// </summary>
		public override void WriteTo(XmlWriter w)
		{
			System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(serializableObject.GetType());
			xs.Serialize(w, serializableObject);
		}

		/// <summary>
		/// Ignores deep: every clone wraps the same object instance, so a change to that object
		/// shows in every copy when written.
		/// </summary>
		public override XmlNode CloneNode(bool deep)
		{
			return new ObjectNode(serializableObject);
		}

		private object serializableObject;
	}

   #region Safety Config Data Model Element
   /// <summary>
   /// Class to declare the hmi2xml-rooting element to support serialization by System.Xml.Serialization.XmlSerializer
   /// </summary>
   [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
   [System.Xml.Serialization.XmlRootAttribute("safety_config", Namespace = "", IsNullable = false)]
   public class SafetyConfig
   {

      #region Private Fields
      /// <summary>
      /// connectorID is written as an attribute of the safety_config root element.
      /// </summary>
      private int _connectorID;

      private MappingParameter _mappingParameter;

      /// <summary>
      /// Both parameter lists stay null until their first Add call, so a config with no parameters
      /// of a kind has null there, and XmlSerializer then writes no element for that list.
      /// </summary>
      private System.Collections.Generic.List<SafetyConfigParameter> _protocolParameters;

      private System.Collections.Generic.List<SafetyConfigParameter> _deviceParameters;
      #endregion Private Fields

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("connectorID")]
      public int ConnectorID
      {
         get
         {
            return this._connectorID;
         }
         set
         {
            this._connectorID = value;
         }
      }
      /// <remarks/>
      [System.Xml.Serialization.XmlElement(ElementName = "mapping_parameter_ids")]
      public MappingParameter MappingParameter
      {
         get
         {
            return this._mappingParameter;
         }
         set
         {
            this._mappingParameter = value;
         }
      }
      /// <remarks/>
      public void AddProtocolParameter(SafetyConfigParameter param)
      {
         // Creates the list lazily on the first add, so later adds append to the same list in call
         // order.
         if (_protocolParameters == null)
         {
            _protocolParameters = new System.Collections.Generic.List<SafetyConfigParameter>();
         }
         _protocolParameters.Add(param);
      }
      
      /// <summary>
      /// Get-only: the list can be changed only through AddProtocolParameter or by editing the
      /// returned list, and reading it before any add returns null.
      /// </summary>
      [System.Xml.Serialization.XmlArray("protocol_parameters")]
      [System.Xml.Serialization.XmlArrayItem("safety_config_parameter", IsNullable = false)]
      public System.Collections.Generic.List<SafetyConfigParameter> ProtocolParameters
      {
         get
         {
            return _protocolParameters;
         }
      }
      /// <remarks/>
      public void AddDeviceParameter(SafetyConfigParameter param)
      {
         if (_deviceParameters == null)
         {
            _deviceParameters = new System.Collections.Generic.List<SafetyConfigParameter>();
         }
         _deviceParameters.Add(param);
      }

      /// <summary>
      /// Same lazy rule as ProtocolParameters: null until AddDeviceParameter is first called.
      /// </summary>
      [System.Xml.Serialization.XmlArray("device_parameters")]
      [System.Xml.Serialization.XmlArrayItem("safety_config_parameter", IsNullable = false)]
      public System.Collections.Generic.List<SafetyConfigParameter> DeviceParameters
      {
         get
         {
            return _deviceParameters;
         }
      }
   }
   /// <remarks/>
   public class MappingParameter
   {
      /// <remarks/>
      [System.Xml.Serialization.XmlElement(ElementName = "inputs")]
      public IdRange Inputs
      {
         get
         {
            return this._inputRange;
         }
         set
         {
            this._inputRange = value;
         }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlElement(ElementName = "outputs")]
      public IdRange Outputs
      {
         get
         {
            return this._outputRange;
         }
         set
         {
            this._outputRange = value;
         }
      }

      /// <summary>
      /// Both ranges start as new IdRange objects, so mapping_parameter_ids always carries inputs
      /// and outputs, with start_id and end_id 0 unless they are set.
      /// </summary>
      private IdRange _inputRange = new IdRange();

      private IdRange _outputRange = new IdRange();
   }
      
   /// <remarks/>
   public class IdRange
   {

      #region Private Fileds
      private long _startId;

      private long _endID;
      #endregion Private Fields

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("start_id")]
      public long StartID
      {
         get
         {
            return this._startId;
         }
         set
         {
            this._startId = value;
         }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("end_id")]
      public long EndID
      {
         get
         {
            return this._endID;
         }
         set
         {
            this._endID = value;
         }
      }

   }
   
   /// <remarks/>
   public class SafetyConfigParameter
   {

      #region Private Fields
      private int paramID;

      /// <summary>
      /// _components starts as an empty list, but the setter accepts any list, including null.
      /// </summary>
      private System.Collections.Generic.List<Component> _components = new System.Collections.Generic.List<Component>();
      #endregion Private Fields

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("paramID")]
      public int ParamID
      {
         get
         {
            return this.paramID;
         }
         set
         {
            this.paramID = value;
         }
      }
      /// <remarks/>
      [System.Xml.Serialization.XmlElement(ElementName = "component")]
      public System.Collections.Generic.List<Component> Components
      {
         get
         {
            return this._components;
         }
         set
         {
            this._components = value;
         }
      }
   }

   /// <remarks/>
   public class Component
   {
      #region Private Fields
      private string _path;

      /// <summary>
      /// _sections starts as an empty list; each entry is written as a param_section element.
      /// </summary>
      private System.Collections.Generic.List<Section> _sections = new System.Collections.Generic.List<Section>();
      #endregion Private Fields

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("path")]
      public string Path
      {
         get
         {
            return this._path;
         }
         set
         {
            this._path = value;
         }
      }
      /// <remarks/>
      [System.Xml.Serialization.XmlElement(ElementName = "param_section")]
      public System.Collections.Generic.List<Section> Sections
      {
         get
         {
            return this._sections;
         }
         set
         {
            this._sections = value;
         }
      }
   }
   /// <remarks/>
   public class Section
   {

      #region Private Fields
      /// <summary>
      /// Offset and Length are counted in bits: Offset 8 with Length 16 covers bits 8 through 23.
      /// </summary>
      private uint offset;

      private uint length;
      #endregion Private Fields

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("bit_offset")]
      public uint Offset
      {
         get
         {
            return this.offset;
         }
         set
         {
            this.offset = value;
         }
      }

      /// <remarks/>
      [System.Xml.Serialization.XmlAttributeAttribute("bit_length")]
      public uint Length
      {
         get
         {
            return this.length;
         }
         set
         {
            this.length = value;
         }
      }
   }

   #endregion

}  // end of Namespace PELTELOR.ElreVia.Ethercat
